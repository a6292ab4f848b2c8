// Stand-in for UNet's matchmaker (UnityEngine.Networking.Match/.Types): matches live in an in-process list and every request answers at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
    public class NetworkAccessToken { public NetworkAccessToken(string accessToken) { } }
}

namespace UnityEngine.Networking.Match
{
    public class BasicResponse { public bool success; }
    public class CreateMatchResponse : BasicResponse { public NetworkID networkId; public string accessTokenString; }
    public class JoinMatchResponse : BasicResponse { public NetworkID networkId; public string accessTokenString; }
    public class ListMatchResponse : BasicResponse { public List<MatchDesc> matches = new List<MatchDesc>(); }
    public class MatchDesc
    {
        public NetworkID networkId; public string name; public int maxSize, currentSize;
        internal bool advertise; internal string password;
    }
    public class MatchInfo
    {
        public MatchInfo(CreateMatchResponse r) { }
        public MatchInfo(JoinMatchResponse r) { }
    }

    public class NetworkMatch : MonoBehaviour
    {
        public delegate void ResponseDelegate<T>(T response);
        /// <summary>
        /// Matches live only in this process's memory, so matches made elsewhere never show, unlike
        /// Unity's online matchmaker.
        /// </summary>
        static readonly List<MatchDesc> all = new List<MatchDesc>();
        static ulong nextId = 1;

        /// <summary>
        /// Calls back before returning, where UNet's matchmaker answers later from a web request;
        /// ListMatches, JoinMatch and DestroyMatch do the same.
        /// </summary>
        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, ResponseDelegate<CreateMatchResponse> callback)
        {
            var m = new MatchDesc { networkId = (NetworkID)nextId++, name = matchName, maxSize = (int)matchSize, currentSize = 1, advertise = matchAdvertise, password = matchPassword };
            all.Add(m);
            callback(new CreateMatchResponse { success = true, networkId = m.networkId, accessTokenString = "token" + (ulong)m.networkId });
        }

        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, ResponseDelegate<ListMatchResponse> callback)
        {
            var list = all.Where(m => m.advertise && m.name.Contains(matchNameFilter)).Skip(startPageNumber * resultPageSize).Take(resultPageSize).ToList();
            callback(new ListMatchResponse { success = true, matches = list });
        }

        public void JoinMatch(NetworkID netId, string matchPassword, ResponseDelegate<JoinMatchResponse> callback)
        {
            var m = all.Find(x => x.networkId == netId);
            bool ok = m != null && m.password == matchPassword && m.currentSize < m.maxSize;
            callback(new JoinMatchResponse { success = ok, networkId = netId, accessTokenString = ok ? "token" + (ulong)netId : null });
        }

        public void DestroyMatch(NetworkID netId, ResponseDelegate<BasicResponse> callback)
        {
            bool ok = all.RemoveAll(x => x.networkId == netId) > 0;
            if (callback != null) callback(new BasicResponse { success = ok });
        }
    }
}
