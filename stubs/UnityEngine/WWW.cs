// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through HttpClient in the background; a request is seen done at the next
// frame boundary (EngineHost waits for it there), so runs repeat exactly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable, IStandInBusy
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		readonly Task m_task;
		bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) req.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) && req.Content != null)
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			m_task = Send(req);
			EngineHost.s_requests.Add(this);
		}

		async Task Send(HttpRequestMessage req)
		{
			try
			{
				using (HttpResponseMessage res = await s_client.SendAsync(req, m_cancel.Token).ConfigureAwait(false))
				{
					m_bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e is OperationCanceledException ? "Request aborted" : e.Message;
			}
		}

		// called by EngineHost at a frame boundary
		internal void Complete()
		{
			try { m_task.Wait(); } catch (Exception) { }
			m_done = true;
		}

		public bool isDone { get { return m_done; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public float progress { get { return m_done ? 1f : 0f; } }
		public bool IsBusy { get { return !m_done && !m_cancel.IsCancellationRequested; } }

		public void Dispose()
		{
			if (!m_done) m_cancel.Cancel();
			EngineHost.s_requests.Remove(this);
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	// Fields sent as application/x-www-form-urlencoded.
	public class WWWForm
	{
		readonly StringBuilder m_body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_body.Length > 0) m_body.Append('&');
			m_body.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
		}

		internal byte[] data { get { return Encoding.UTF8.GetBytes(m_body.ToString()); } }

		internal Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}
	}
}
