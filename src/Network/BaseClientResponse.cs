/*
 * Carries the outcome of one HTTP exchange: the BestHTTP request and response, status code,
 * success flag, error text, result object and client actions.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using GameLogic;

namespace Network
{
    public struct BaseClientResponse
    {
        public HTTPRequest httpRequest;
        public HTTPResponse httpResponse;
        public int httpStatusCode;
        public bool success;
        public string error;
        public System.Object result;
        /// <summary>
        /// Copying this struct copies the reference, so every copy shares one list.
        /// </summary>
        public List<IClientAction> actions;
    }
}
