// Stand-in for Unity's web and online services: WWW/WWWForm (HTTP to hosts redirected to this machine), Network.player, Analytics (printed), Social (sign-in that succeeds, scores printed).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly MultipartFormDataContent content = new MultipartFormDataContent();
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			var part = new ByteArrayContent(contents);
			part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType ?? "application/octet-stream");
			content.Add(part, fieldName, fileName ?? fieldName + ".dat");
		}
	}

	public class WWW : CustomYieldInstruction
	{
		// Host setting: host name (as in the URL) -> "address:port" on this machine; other hosts but loopback are refused.
		public static readonly Dictionary<string, string> redirects = new Dictionary<string, string>();
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// Reading keepWaiting blocks the calling thread for up to ten seconds. Unity's WWW returns
		/// at once and is polled again next frame.
		/// </summary>
		public override bool keepWaiting => !task.Wait(10000); // frames run faster than real time: a reply is awaited in the frame
		public WWW(string url) { task = Run(url, null); }
		public WWW(string url, WWWForm form) { task = Run(url, form); }

		async Task Run(string url, WWWForm form)
		{
			try
			{
				var uri = new UriBuilder(url);
				if (redirects.TryGetValue(uri.Host, out string to))
				{
					string[] hp = to.Split(':');
					uri.Host = hp[0];
					uri.Port = hp.Length > 1 ? int.Parse(hp[1]) : 80;
				}
				else if (!uri.Uri.IsLoopback) throw new Exception("Cannot resolve destination host");
				using HttpResponseMessage r = form == null ? await client.GetAsync(uri.Uri) : await client.PostAsync(uri.Uri, form.content);
				bytes = await r.Content.ReadAsByteArrayAsync();
				text = System.Text.Encoding.UTF8.GetString(bytes);
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message; text = ""; bytes = new byte[0];
			}
		}
	}

	public struct NetworkPlayer
	{
		/// <summary>
		/// The address is always loopback here, where Unity reports the device's own address.
		/// </summary>
		public string ipAddress => "127.0.0.1";
	}

	public static class Network
	{
		public static NetworkPlayer player => new NetworkPlayer();
	}

	public static class Social
	{
		public static readonly SocialPlatforms.LocalUser localUser = new SocialPlatforms.LocalUser();
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine("[social] score " + score + " " + board);
			callback(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser
	{
		public bool authenticated { get; private set; }
		public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Console.WriteLine("[analytics] " + customEventName + " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}");
			return AnalyticsResult.Ok;
		}
	}
}
