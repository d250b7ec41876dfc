// Stand-in for the game's world server, which is not rebuilt here: one in-memory world that the host
// fills. WorldClient answers each call on a later frame step, as a network reply would, with copies.
using System;
using System.Collections.Generic;
using System.Reflection;
using GameLogic;
using UnityEngine;

public class WorldServer
{
    // *host*: the server the clients talk to, and the world it holds.
    public static WorldServer main = new WorldServer();
    public WorldState world = new WorldState();

    internal static T Copy<T>(T original) =>
        original == null ? original : (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
}

public class WorldClient
{
    static WorldServer server => WorldServer.main;

    static void Reply(Action reply) => Engine.Later(reply);

    public void GetWorldObject(WorldObjectID objectID, Action<bool, object> callback)
    {
        object found = objectID.type == WorldObjectType.Player ? server.world.players.GetValueOrDefault(objectID.id)
            : objectID.type == WorldObjectType.Colony ? server.world.colonies.GetValueOrDefault(objectID.id)
            : server.world.gridPoints.GetValueOrDefault(objectID.id);
        found = WorldServer.Copy(found);
        Reply(() => callback(found != null, found));
    }
}
