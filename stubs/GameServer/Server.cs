// Stand-in for the game's API server and its resource server: HTTP on 127.0.0.1 only.
// POST {root}/index.php?f=<code> with a form body answers {"request","response","data","message"};
// GET {root}/res/<version>/... serves resource bundles and GET {root}/present/<image> campaign images.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		public const string UUIDHeader = "X-Device-UUID";
		static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public int Port { get; private set; }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
		public bool Maintenance { get; set; }
		/// <summary>Requests whose current_appversion is lower get app_version_result "ng".</summary>
		public string MinAppVersion { get; set; }

		readonly HttpListener listener = new HttpListener();
		readonly Game game;
		string stateFile;
		readonly ResourceFiles resources;

		Server(string folder)
		{
			game = new Game(Path.Combine(folder, "data"));
			resources = new ResourceFiles(Path.Combine(folder, "resources"), game.ResourceVersion);
			game.Resources = resources;
		}

		/// <summary>Port 0 takes a free port. With a state file, the players outlive the server: read at the
		/// start, written after each request.</summary>
		public static Server Start(int port, string stateFile = null)
		{
			for (int tries = 0; ; tries++)
			{
				Server s = new Server(Path.Combine(AppContext.BaseDirectory, "GameServer"));
				s.stateFile = stateFile;
				if (stateFile != null && File.Exists(stateFile)) s.game.Load(File.ReadAllText(stateFile));
				s.Port = port != 0 ? port : FreePort();
				s.listener.Prefixes.Add(s.BaseUrl + "/");
				try { s.listener.Start(); }
				catch (HttpListenerException) { if (port != 0 || tries > 5) throw; continue; }
				new Thread(s.Loop) { IsBackground = true }.Start();
				return s;
			}
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public void Stop()
		{
			listener.Close();
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
			}
		}

		void Answer(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			string type = "application/octet-stream";
			byte[] body;
			try
			{
				if (ctx.Request.HttpMethod == "POST" && path.EndsWith("/index.php"))
				{
					type = "application/json; charset=utf-8";
					body = Encoding.UTF8.GetBytes(Api(ctx.Request, path.Substring(0, path.Length - "/index.php".Length)));
				}
				else if (path.Contains("/present/"))
					body = game.HasCampaignImage(path.Substring(path.IndexOf("/present/") + 9)) ? ResourceFiles.BlankPng : null;
				else if (path.Contains("/res/"))
					body = resources.Get(path.Substring(path.IndexOf("/res/") + 5));
				else
					body = null;
			}
			catch (Exception e)
			{
				ctx.Response.StatusCode = 500;
				body = Encoding.UTF8.GetBytes(e.ToString());
			}
			if (body == null)
			{
				ctx.Response.StatusCode = 404;
				body = Encoding.UTF8.GetBytes("not found: " + path);
			}
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = body.Length;
			try { ctx.Response.OutputStream.Write(body, 0, body.Length); ctx.Response.Close(); }
			catch (Exception) { }
		}

		string Api(HttpListenerRequest req, string prefix)
		{
			string raw;
			using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8)) raw = r.ReadToEnd();
			Dictionary<string, string> form = ParseForm(raw);
			string f;
			if (!form.TryGetValue("f", out f)) f = req.QueryString["f"] ?? "";
			Dictionary<string, object> reply = new Dictionary<string, object> { { "request", f } };
			lock (game)
			{
				if (Maintenance)
				{
					// Not "2000": with no data, that would read as an unregistered player.
					reply["response"] = "5100";
					reply["maintenance"] = new Dictionary<string, object> { { "mode", 1 }, { "message", "ただいまメンテナンス中です。\nしばらくお待ちください。" } };
				}
				else if (MinAppVersion != null && Older(req.QueryString["current_appversion"], MinAppVersion))
				{
					reply["response"] = "5101";
					reply["app_version_result"] = "ng";
					reply["message"] = "新しいバージョンのアプリをご利用ください。";
				}
				else
				{
					Reply r = game.Handle(f, req.Headers[UUIDHeader] ?? "", form, req.Url.GetLeftPart(UriPartial.Authority) + prefix);
					reply["response"] = r.Code;
					reply["data"] = r.Data;
					if (r.Message != null) reply["message"] = r.Message;
					reply["app_version_result"] = "ok";
				}
				if (stateFile != null) File.WriteAllText(stateFile, game.Save());
				// Serialized under the lock, since the data may hold the player's own collections.
				return JsonSerializer.Serialize(reply, JsonOptions);
			}
		}

		/// <summary>
		/// Values may be sent raw (free text, JSON), so a pair starts only at an '&amp;' followed by
		/// a key and '='. Values are kept as sent; Game decodes the escaped ones.
		/// </summary>
		static Dictionary<string, string> ParseForm(string body)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in Regex.Split(body, "&(?=[A-Za-z_][A-Za-z0-9_]*=)"))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0) form[pair.Substring(0, eq)] = pair.Substring(eq + 1);
			}
			return form;
		}

		static bool Older(string version, string min)
		{
			Version a, b;
			if (Version.TryParse(version, out a) && Version.TryParse(min, out b)) return a < b;
			return string.CompareOrdinal(version ?? "", min) < 0;
		}
	}

	static class Program
	{
		// dotnet run --project stubs/GameServer -- --port 8080 [--maintenance] [--min-app-version X]
		static void Main(string[] args)
		{
			int port = 8080;
			bool maintenance = false;
			string minVersion = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
				else if (args[i] == "--maintenance") maintenance = true;
				else if (args[i] == "--min-app-version" && i + 1 < args.Length) minVersion = args[++i];
			}
			Server server = Server.Start(port);
			server.Maintenance = maintenance;
			server.MinAppVersion = minVersion;
			Console.WriteLine("game server on " + server.BaseUrl);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
