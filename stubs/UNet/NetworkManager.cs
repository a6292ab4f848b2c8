// Stand-in for UNet's NetworkManager: StartHost runs server and local client in this process and spawns the host's player; a client has no host to reach and is disconnected.
using System;
using System.Collections.Generic;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public GameObject playerPrefab;
        public ConnectionConfig connectionConfig = new ConnectionConfig();
        [NonSerialized] public NetworkMatch matchMaker;
        [NonSerialized] GameObject localPlayer;

        protected void Awake() { singleton = this; }

        public void StartHost(MatchInfo info) { StartHost(); }
        /// <summary>
        /// Opens no socket and ignores networkAddress and networkPort; UNet's host listens on
        /// networkPort.
        /// </summary>
        public void StartHost()
        {
            NetworkServer.active = true;
            var conn = new NetworkConnection();
            if (playerPrefab != null)
            {
                localPlayer = Instantiate(playerPrefab);
                var behaviours = localPlayer.GetComponents<NetworkBehaviour>();
                foreach (var b in behaviours) b.m_IsLocalPlayer = true;
                NetworkServer.Spawn(localPlayer);
                foreach (var b in behaviours) b.OnStartLocalPlayer();
            }
            OnStartHost();
            OnServerConnect(conn);
            OnClientConnect(conn);
        }

        public void StopHost()
        {
            OnStopHost();
            NetworkServer.Shutdown();
            if (localPlayer != null) Destroy(localPlayer);
            localPlayer = null;
            StopClient();
        }

        public void StartClient(MatchInfo info) { StartClient(); }
        /// <summary>
        /// Always disconnects at once, where UNet's client tries to reach networkAddress on
        /// networkPort.
        /// </summary>
        public void StartClient()
        {
            OnClientDisconnect(new NetworkConnection());
        }

        /// <summary>
        /// Does nothing here; UNet's StopClient shuts the client down.
        /// </summary>
        public void StopClient() { }

        public void StartMatchMaker() { matchMaker = gameObject.AddComponent<NetworkMatch>(); }
        public void StopMatchMaker()
        {
            if (matchMaker != null) Destroy(matchMaker);
            matchMaker = null;
        }

        public virtual void OnStartHost() { }
        public virtual void OnStopHost() { }
        public virtual void OnServerConnect(NetworkConnection conn) { }
        public virtual void OnServerDisconnect(NetworkConnection conn) { }
        public virtual void OnClientConnect(NetworkConnection conn) { }
        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }
        public virtual void OnMatchCreate(CreateMatchResponse matchInfo)
        {
            if (!matchInfo.success) return;
            Utility.SetAccessTokenForNetwork(matchInfo.networkId, new Types.NetworkAccessToken(matchInfo.accessTokenString));
            StartHost(new MatchInfo(matchInfo));
        }
        public virtual void OnMatchList(ListMatchResponse matchList) { }
    }
}
