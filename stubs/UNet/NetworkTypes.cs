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
        public uint Value { get { return m_Value; } }
        public static NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value == b.m_Value; }
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value != b.m_Value; }
        public override bool Equals(object obj) { return obj is NetworkInstanceId && this == (NetworkInstanceId)obj; }
        public override int GetHashCode() { return (int)m_Value; }
        public override string ToString() { return m_Value.ToString(); }
    }

    public class NetworkConnection { public int connectionId; public string address = "localhost"; }
    public class NetworkMessage { public short msgType; public NetworkConnection conn; public NetworkReader reader; }
    public class ConnectionConfig { public byte NetworkDropThreshold = 5; }

    public static class Utility
    {
        static readonly Dictionary<NetworkID, NetworkAccessToken> tokens = new Dictionary<NetworkID, NetworkAccessToken>();
        public static void SetAccessTokenForNetwork(NetworkID netId, NetworkAccessToken accessToken) { tokens.Add(netId, accessToken); }
    }

    public class NetworkWriter
    {
        readonly MemoryStream ms = new MemoryStream();
        readonly BinaryWriter w;
        public NetworkWriter() { w = new BinaryWriter(ms); }
        public void Write(int v) { w.Write(v); }
        public void Write(uint v) { w.Write(v); }
        public void Write(bool v) { w.Write(v); }
        public void Write(float v) { w.Write(v); }
        public void Write(string v) { w.Write(v ?? ""); }
        public void Write(Vector2 v) { w.Write(v.x); w.Write(v.y); }
        public void Write(Vector3 v) { w.Write(v.x); w.Write(v.y); w.Write(v.z); }
        public void Write(NetworkInstanceId v) { w.Write(v.Value); }
        public void WritePackedUInt32(uint v) { w.Write7BitEncodedInt((int)v); }
        public byte[] ToArray() { w.Flush(); return ms.ToArray(); }
    }

    public class NetworkReader
    {
        readonly BinaryReader r;
        public NetworkReader(byte[] buffer) { r = new BinaryReader(new MemoryStream(buffer)); }
        public int ReadInt32() { return r.ReadInt32(); }
        public uint ReadUInt32() { return r.ReadUInt32(); }
        public bool ReadBoolean() { return r.ReadBoolean(); }
        public float ReadSingle() { return r.ReadSingle(); }
        public string ReadString() { return r.ReadString(); }
        public Vector2 ReadVector2() { return new Vector2(r.ReadSingle(), r.ReadSingle()); }
        public Vector3 ReadVector3() { return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); }
        public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(r.ReadUInt32()); }
        public uint ReadPackedUInt32() { return (uint)r.Read7BitEncodedInt(); }
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    public class StringMessage { public string value; }
}
