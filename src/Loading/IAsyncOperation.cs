/*
	Script for managing asynchronous downloads (and all downloads are expected to be async)
	e.g. http://docs.unity3d.com/Documentation/ScriptReference/WWW.html
*/

namespace Loading
{
    public interface IAsyncOperation
    {
        //start loading
        void Start();

        //will return a value between 0 and 1, indicating the progress of the download (0 -> 1)
        //should be independent of Start() being called or not
        float progress { get; }

        //this will return true if the process of loading is completed
        //should be independent of Start() being called or not
        bool isDone { get; }

        /// <summary>
        /// Failure is a separate flag, so a finished load is not proof of success; check this
        /// alongside isDone.
        /// </summary>
        bool didFail { get; }

        string errorMessage { get; }
    }
}
