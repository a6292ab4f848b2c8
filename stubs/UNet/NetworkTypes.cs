// Stand-in for UNet's small types: NetworkInstanceId, NetworkConnection, NetworkMessage, ConnectionConfig, Utility and NetworkWriter/NetworkReader (binary).
using System.Collections.Generic;
using System.IO;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    public struct NetworkInstanceId
    {
        readonly uint m_Value;
        public NetworkInstanceId(uint value) { m_Value = value; }
        public static NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value == b.m_Value; }
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value != b.m_Value; }
    }

    public class NetworkConnection { }
    public class NetworkMessage { }
    public class ConnectionConfig { public byte NetworkDropThreshold = 5; }

    public static class Utility
    {
        static readonly Dictionary<NetworkID, NetworkAccessToken> tokens = new Dictionary<NetworkID, NetworkAccessToken>();
        public static void SetAccessTokenForNetwork(NetworkID netId, NetworkAccessToken accessToken) { tokens.Add(netId, accessToken); }
    }

    /// <summary>
    /// Unlike UNet's NetworkWriter, this one has no ToArray or AsArray, so what is written cannot
    /// be taken out.
    /// </summary>
    public class NetworkWriter
    {
        readonly MemoryStream ms = new MemoryStream();
        readonly BinaryWriter w;
        public NetworkWriter() { w = new BinaryWriter(ms); }
        public void Write(int v) { w.Write(v); }
        public void Write(bool v) { w.Write(v); }
        public void Write(Vector3 v) { w.Write(v.x); w.Write(v.y); w.Write(v.z); }
    }

    public class NetworkReader
    {
        readonly BinaryReader r;
        public NetworkReader(byte[] buffer) { r = new BinaryReader(new MemoryStream(buffer)); }
        public int ReadInt32() { return r.ReadInt32(); }
        public bool ReadBoolean() { return r.ReadBoolean(); }
        public Vector3 ReadVector3() { return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); }
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    public class StringMessage { }
}
