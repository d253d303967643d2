// Stand-in for Unity's legacy networking and its master server, in process: there is no other
// game to reach. Events arrive on a later frame, to every active script with a method of that name.
// Written from what src/ calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode { Server, Others, All }
    public enum MasterServerEvent { RegistrationSucceeded, HostListReceived }
    public enum NetworkConnectionError { NoError, ConnectionFailed }
    public enum NetworkDisconnection { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPC : Attribute { }

    public struct NetworkPlayer
    {
        public string ipAddress;
    }

    public class HostData
    {
        public string gameName;
        public int connectedPlayers;
        internal string gameType;
    }

    public static class Network
    {
        internal static bool isServer;

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            isServer = true;
            Engine.Later(() => Engine.SendToAll("OnServerInitialized"));
            return NetworkConnectionError.NoError;
        }

        public static bool HavePublicAddress() => false;

        // No other program can be reached, so joining fails on a later frame.
        public static NetworkConnectionError Connect(HostData host)
        {
            Engine.Later(() => Engine.SendToAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
            return NetworkConnectionError.NoError;
        }

        public static void RemoveRPCs(NetworkPlayer player) { }

        internal static void Reset()
        {
            isServer = false;
            MasterServer.hosts.Clear();
        }
    }

    public static class MasterServer
    {
        internal static readonly List<HostData> hosts = new List<HostData>();
        static string listed;

        public static void RequestHostList(string gameType) => Engine.Later(() =>
        {
            listed = gameType;
            Engine.SendToAll("OnMasterServerEvent", MasterServerEvent.HostListReceived);
        });

        // The hosts registered in this process for the type last asked for.
        public static HostData[] PollHostList() => hosts.Where(h => h.gameType == listed).ToArray();

        public static void RegisterHost(string gameType, string gameName)
        {
            hosts.Add(new HostData { gameType = gameType, gameName = gameName, connectedPlayers = 1 });
            Engine.Later(() => Engine.SendToAll("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
        }
    }

    public class NetworkView : Behaviour
    {
        // Calls the [RPC] method of that name on the scripts of this object, for All, and for Server
        // when this game is the server. Others and a single player have nobody here.
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (mode != RPCMode.All && !(mode == RPCMode.Server && Network.isServer)) return;
            args ??= new object[0];
            foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToList())
                if (Engine.FindMethod(b.GetType(), name, args.Length)?.GetCustomAttribute<RPC>() != null)
                    Engine.Call(b, name, args);
        }

        public void RPC(string name, NetworkPlayer target, params object[] args) { }
    }
}
