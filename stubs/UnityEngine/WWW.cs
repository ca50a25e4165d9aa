// Stand-in for UnityEngine.WWW and WWWForm: real HTTP GET/POST through HttpClient (file:// URLs read the file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();
		static readonly List<WWW> s_Pending = new List<WWW>();

		readonly Task m_Task;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();

		public string url { get; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_Task = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)
				? Task.Run(() => ReadFile(url.Substring(7)))
				: Send(postData, headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers));
			lock (s_Pending) s_Pending.Add(this);
		}

		void ReadFile(string path)
		{
			try { m_Bytes = File.ReadAllBytes(path); }
			catch (Exception e) { m_Error = "Couldn't open file " + path + ": " + e.Message; }
		}

		async Task Send(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				foreach (var h in headers)
				{
					if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				using (HttpResponseMessage res = await s_Client.SendAsync(req).ConfigureAwait(false))
				{
					m_Bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					m_Headers["STATUS"] = "HTTP/" + res.Version.ToString(2) + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (var h in res.Headers.Concat(res.Content.Headers))
						m_Headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if (!res.IsSuccessStatusCode) m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = "Couldn't connect to server: " + (e.InnerException ?? e).Message;
			}
		}

		/// <summary>The player waits up to this long (real time) for a pending request before running a frame, so game time keeps pace with the network.</summary>
		internal static void WaitPending(float seconds)
		{
			Task[] tasks;
			lock (s_Pending)
			{
				s_Pending.RemoveAll(w => w.m_Task.IsCompleted);
				tasks = s_Pending.Select(w => w.m_Task).ToArray();
			}
			if (tasks.Length > 0) Task.WaitAny(tasks, TimeSpan.FromSeconds(seconds));
		}

		void Wait() { m_Task.Wait(); }

		public bool isDone => m_Task.IsCompleted;
		/// <summary>
		/// The progress here jumps from 0 to 1, while Unity reports fractions as the download
		/// proceeds.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
		public string error { get { Wait(); return m_Error; } }
		public byte[] bytes { get { Wait(); return m_Bytes; } }
		public string text { get { Wait(); return Encoding.UTF8.GetString(m_Bytes); } }
		public Dictionary<string, string> responseHeaders { get { Wait(); return m_Headers; } }
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(8, 8);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		/// <summary>
		/// This does nothing here, whereas Unity's Dispose aborts a download in progress and
		/// releases it.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
		public static string EscapeURL(string s, Encoding e) => s == null ? null : System.Web.HttpUtility.UrlEncode(s, e);
	}

	public class WWWForm
	{
		readonly StringBuilder m_Body = new StringBuilder();
		public void AddField(string fieldName, string value)
		{
			if (m_Body.Length > 0) m_Body.Append('&');
			m_Body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
		}
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public byte[] data => Encoding.UTF8.GetBytes(m_Body.ToString());
		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
	}
}
