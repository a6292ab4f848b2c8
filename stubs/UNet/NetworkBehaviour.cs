// Stand-in for UNet's NetworkBehaviour, SyncVar/Command/ClientRpc attributes and NetworkServer: this process is the only host; Spawn marks objects as server-owned.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    /// <summary>
    /// These are bare markers here: with no weaver, assigning a SyncVar field neither dirties it
    /// nor runs its hook, and Commands and ClientRpcs run only where they are called.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { public string hook; }
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }

    public class NetworkBehaviour : MonoBehaviour
    {
        [NonSerialized] internal bool m_IsServer, m_IsLocalPlayer;
        [NonSerialized] internal NetworkInstanceId m_NetId;
        [NonSerialized] uint m_DirtyBits;
        public bool isServer { get { return m_IsServer; } }
        public bool isLocalPlayer { get { return m_IsLocalPlayer; } }
        public NetworkInstanceId netId { get { return m_NetId; } }
        [field: NonSerialized] protected bool syncVarHookGuard { get; set; }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
        public virtual void OnStartServer() { }
        public virtual void OnStartLocalPlayer() { }
        public void SetDirtyBit(uint dirtyBit) { m_DirtyBits |= dirtyBit; }
        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (EqualityComparer<T>.Default.Equals(value, fieldValue)) return;
            fieldValue = value;
            SetDirtyBit(dirtyBit);
        }
        internal void ResetNet() { m_IsServer = m_IsLocalPlayer = false; m_NetId = default(NetworkInstanceId); m_DirtyBits = 0; }
    }

    public static class NetworkServer
    {
        public static bool active { get; internal set; }
        static uint nextId = 1;
        static readonly HashSet<GameObject> spawned = new HashSet<GameObject>();

        /// <summary>
        /// Needs no NetworkIdentity, which UNet requires, and an inactive server is skipped
        /// silently where UNet logs an error.
        /// </summary>
        public static void Spawn(GameObject obj)
        {
            if (!active) return;
            var id = new NetworkInstanceId(nextId++);
            spawned.Add(obj);
            foreach (var b in obj.GetComponents<NetworkBehaviour>()) { b.m_NetId = id; b.m_IsServer = true; }
            foreach (var b in obj.GetComponents<NetworkBehaviour>()) { b.OnStartServer(); }
        }

        public static void UnSpawn(GameObject obj)
        {
            spawned.Remove(obj);
            foreach (var b in obj.GetComponents<NetworkBehaviour>()) { b.ResetNet(); }
        }

        internal static void Shutdown()
        {
            active = false;
            foreach (var go in spawned) if (go != null) foreach (var b in go.GetComponents<NetworkBehaviour>()) { b.ResetNet(); }
            spawned.Clear();
        }
    }
}
