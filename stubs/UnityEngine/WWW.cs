// Stand-in for the Unity engine's WWW: real HTTP requests through HttpClient, file urls read from disk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDoneChecker
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data = new byte[0];
		string errorText;
		Dictionary<string, string> headersReceived = new Dictionary<string, string>();

		public string url { get; private set; }

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
				Task.Run(() => Send(postData, headers ?? new Dictionary<string, string>()));
			else
				ReadFile();
		}

		void ReadFile()
		{
			try
			{
				string path = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(new Uri(url).LocalPath) : url;
				data = File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				errorText = "Couldn't open file " + url + ": " + e.Message;
			}
			done = true;
		}

		// The hosts setting, like a hosts-file line: UNITY_WWW_HOSTS="https://name.example=http://127.0.0.1:8080;...".
		static string Route(string url)
		{
			string hosts = Environment.GetEnvironmentVariable("UNITY_WWW_HOSTS") ?? "";
			foreach (string entry in hosts.Split(';'))
			{
				int eq = entry.IndexOf('=');
				if (eq > 0 && url.StartsWith(entry.Substring(0, eq), StringComparison.OrdinalIgnoreCase))
					return entry.Substring(eq + 1) + url.Substring(eq);
			}
			return url;
		}

		async Task Send(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Route(url));
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				using (HttpResponseMessage response = await client.SendAsync(request))
				{
					Dictionary<string, string> received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers.Concat(response.Content.Headers))
						received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					received["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					data = await response.Content.ReadAsByteArrayAsync();
					headersReceived = received;
					if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				errorText = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			done = true;
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? errorText : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd() : ""; } }
		public Dictionary<string, string> responseHeaders { get { return done ? headersReceived : new Dictionary<string, string>(); } }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}
	}
}
