// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that answers the API commands csNetManager sends,
// from the request's own fields and a small state per user, kept in a file (State.cs); master data and resources come from data/.
// It is not the real server: it lets the game's code run. The request/reply encoding is the game's own
// (csFileManager.EncriptString/DecriptString), handed in by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public partial class Server
	{
		readonly Func<string, string> _encode;
		readonly Func<string, string> _decode;
		readonly HttpListener _listener = new HttpListener();
		readonly Dictionary<string, Func<Request, object>> _commands = new Dictionary<string, Func<Request, object>>();
		readonly object _lock = new object();
		readonly HashSet<string> _withoutUser = new HashSet<string> { "/apiUser/loginWithoutId", "/apiResource/lastVersion", "/apiResource/lastFiles", "/apiUser/tryMoveDevice" };

		public string Url { get; private set; }
		public string DataDir { get; private set; }
		public Dictionary<string, User> Users = new Dictionary<string, User>();
		public List<string> Log = new List<string>();

		public Server(string dataDir, Func<string, string> encode, Func<string, string> decode)
		{
			DataDir = Path.GetFullPath(dataDir);
			_encode = encode;
			_decode = decode;
			RegisterCommands();
			LoadState();
		}

		public Server Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			_listener.Prefixes.Add(Url + "/");
			_listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
			return this;
		}

		public void Stop()
		{
			try { _listener.Stop(); } catch (Exception) { }
		}

		void Loop()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = _listener.GetContext(); } catch (Exception) { return; }
				try { Handle(ctx); }
				catch (Exception e)
				{
					Console.Error.WriteLine("server: " + e);
					try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
				}
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			if (path.StartsWith("/files/"))
			{
				ServeFile(ctx, path.Substring("/files/".Length));
				return;
			}
			if (path.StartsWith("/webview/"))
			{
				ServePage(ctx, path.Substring("/webview/".Length));
				return;
			}
			string body = new StreamReader(ctx.Request.InputStream, Encoding.ASCII).ReadToEnd();
			Request req = new Request(path, ParseForm(body));
			object reply;
			lock (_lock)
			{
				Log.Add(path);
				req.User = UserFor(req);
				Func<Request, object> cmd;
				if (!_commands.TryGetValue(path, out cmd)) reply = Fail(404, "unknown command " + path);
				// Without a user the command can't be served: 8000 sends the game back to the title, which logs in again.
				else if (req.User == null && !_withoutUser.Contains(path)) reply = Fail(8000, "Your user was not found. Please start again.");
				else reply = cmd(req);
				SaveState();
			}
			Reply r = reply as Reply ?? new Reply { Code = 200, Data = reply };
			var root = new Dictionary<string, object>();
			root["code"] = r.Code;
			root["res_time"] = Now();
			if (r.Message != null) root["res_message"] = r.Message;
			root["res_data"] = r.Data ?? new Dictionary<string, object>();
			byte[] bytes = Encoding.ASCII.GetBytes(_encode(Json.Write(root)));
			ctx.Response.ContentType = "text/plain";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		// The resource archives: "<name>.zip", built from data/documents/ (see Archive).
		void ServeFile(HttpListenerContext ctx, string name)
		{
			byte[] bytes;
			lock (_lock) bytes = name == ArchiveName + ".zip" ? Archive() : null;
			if (bytes == null) ctx.Response.StatusCode = 404;
			else ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		// The web pages the game opens (csWebView): data/server/webview/<page>.html. The notice and Q&A pages list the
		// server's notices and questions (Commands.Account.cs) where the page holds <!--entries-->.
		void ServePage(HttpListenerContext ctx, string page)
		{
			string file = Path.Combine(DataDir, "server", "webview", page + ".html");
			bool known = page.Length > 0 && page.IndexOfAny(new[] { '/', '\\', '.' }) < 0 && File.Exists(file);
			string text = known ? File.ReadAllText(file) : "";
			if (page == "notice") text = text.Replace("<!--entries-->", PageEntries(Notices(), 2, 3));
			if (page == "qna") text = text.Replace("<!--entries-->", PageEntries(QuestionsAndAnswers(), 0, 1));
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			ctx.Response.StatusCode = known ? 200 : 404;
			ctx.Response.ContentType = "text/html; charset=utf-8";
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		// Each row's title and content (\n: a new line) as a heading and a paragraph.
		static string PageEntries(List<string[]> rows, int title, int content)
		{
			var html = new StringBuilder();
			foreach (string[] f in rows)
				html.Append("<h2>" + WebUtility.HtmlEncode(f[title]) + "</h2><p>" + WebUtility.HtmlEncode(f[content]).Replace("\\n", "<br>") + "</p>");
			return html.ToString();
		}

		Dictionary<string, string> ParseForm(string body)
		{
			var form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				string v = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
				if (k == "_enc_type") form[k] = v;
				else form[Plain(k)] = Plain(v);
			}
			return form;
		}

		// The game's decoder gives one char per byte and does not wrap below zero; the low byte is the sent byte.
		string Plain(string enc)
		{
			if (string.IsNullOrEmpty(enc)) return "";
			string s = _decode(enc);
			byte[] b = new byte[s.Length];
			for (int i = 0; i < s.Length; i++) b[i] = (byte)(s[i] & 0xFF);
			return Encoding.UTF8.GetString(b);
		}

		// An id that the server does not know (its state file removed) is taken back with a fresh state,
		// so a later start of the game finds its user again.
		User UserFor(Request req)
		{
			User u;
			string id = req["_user_id"];
			if (id.Length == 0) return null;
			return Users.TryGetValue(id, out u) ? u : NewUser(id, req["_uuid"]);
		}

		public static Reply Fail(int code, string message)
		{
			return new Reply { Code = code, Message = message };
		}
	}

	public class Reply
	{
		public int Code;
		public string Message;
		public object Data;
	}

	public class Request
	{
		public string Path;
		public Dictionary<string, string> Form;
		public User User;

		public Request(string path, Dictionary<string, string> form) { Path = path; Form = form; }

		public string this[string key]
		{
			get { string v; return Form.TryGetValue(key, out v) ? v : ""; }
		}
	}
}
