// Stand-in of the game's server: HTTP on 127.0.0.1, each endpoint of HttpRequestDefine answered with the client's own ResponseData_* class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using DrariLia;
using MsgPack;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>One request as a handler sees it: the user named by the headers, and the headers.</summary>
		public class Call
		{
			public SeedUser User;
			public HttpListenerRequest Http;
			public string Root;     // http://127.0.0.1:port/
		}

		private delegate ResponseData_Base Handler(Call call, byte[] body);

		private class Route
		{
			public Handler handler;
			public bool open;       // answered without a logged-in user
			public bool always;     // answered during maintenance too
		}

		private readonly Dictionary<string, Route> m_Routes = new Dictionary<string, Route>();
		/// <summary>Plain form POSTs (not MessagePack) by path, answered with the text the handler gives.</summary>
		private readonly Dictionary<string, Func<System.Collections.Specialized.NameValueCollection, string>> m_FormRoutes = new Dictionary<string, Func<System.Collections.Specialized.NameValueCollection, string>>();
		private readonly ObjectPacker m_Packer = new ObjectPacker();
		private readonly object m_Lock = new object();
		private HttpListener m_Listener;
		private Bundles m_Bundles;

		/// <summary>The in-memory state, loaded from the seed file at Start.</summary>
		public Seed State { get; private set; }
		public int Port { get; private set; }

		/// <summary>
		/// At the first start loads the seed, builds the asset bundles from the Resources folder (default:
		/// beside this program) and registers the endpoints; started again after Stop, it keeps them and its
		/// state. Then answers on http://127.0.0.1:port/.
		/// </summary>
		public void Start(int port, string seedPath, string resourcesPath = null)
		{
			if (State == null)
			{
				State = Seed.Load(seedPath, m_Packer);
				m_Bundles = new Bundles(resourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"));
				RegisterTitle();
				RegisterMypage();
				RegisterQuest();
				RegisterBattle();
				RegisterFriend();
				RegisterGacha();
				RegisterFormation();
				RegisterShop();
				RegisterMenu();
				RegisterRedeem();
				RegisterPvp();
				RegisterPvs();
			}
			Port = port;
			m_Listener = new HttpListener();
			m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			m_Listener.Start();
			m_Listener.BeginGetContext(OnContext, m_Listener);
		}

		public void Stop()
		{
			if (m_Listener != null)
			{
				m_Listener.Close();
				m_Listener = null;
			}
		}

		/// <summary>Registers a handler for one entry of HttpRequestDefine; the body is unpacked as TReq.</summary>
		private void On<TReq>(HttpRequest define, Func<Call, TReq, ResponseData_Base> handler, bool open = false, bool always = false)
		{
			m_Routes[define.use_server_index + ":" + define.action] = new Route {
				open = open,
				always = always,
				handler = (call, body) => handler(call, ReadBody<TReq>(body)),
			};
		}

		/// <summary>An empty body, or the single byte the client sends for a null parameter, gives a blank request.</summary>
		private TReq ReadBody<TReq>(byte[] body)
		{
			if (body.Length == 0 || (body.Length == 1 && body[0] == 0x01))
			{
				return (TReq)RuntimeHelpers.GetUninitializedObject(typeof(TReq));
			}
			return m_Packer.Unpack<TReq>(body);
		}

		/// <summary>A failed answer: the code goes into the RESPONSE-CODE header and the body.</summary>
		private static ResponseData_Base Fail(int code)
		{
			return new ResponseData_Base { response_code = code };
		}

		private void OnContext(IAsyncResult ar)
		{
			HttpListener listener = (HttpListener)ar.AsyncState;
			HttpListenerContext ctx;
			try
			{
				ctx = listener.EndGetContext(ar);
				listener.BeginGetContext(OnContext, listener);
			}
			catch (Exception)
			{
				return; // stopped
			}
			try
			{
				Serve(ctx);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + ctx.Request.Url + ": " + e);
				try
				{
					ctx.Response.StatusCode = 500;
					ctx.Response.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		private void Serve(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			string path = req.Url.AbsolutePath.TrimStart('/');
			byte[] body;
			using (var ms = new MemoryStream())
			{
				req.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}

			// A GET is a file: a bundle, or a Resources file (the map and AI files of a battle).
			if (req.HttpMethod == "GET")
			{
				byte[] file = m_Bundles.GetFile(path.StartsWith("resource/") ? path.Substring("resource/".Length) : path);
				Send(ctx, file == null ? 404 : 200, file ?? new byte[0], null);
				return;
			}

			if (m_FormRoutes.TryGetValue(path, out var form))
			{
				string text;
				lock (m_Lock)
				{
					text = form(System.Web.HttpUtility.ParseQueryString(System.Text.Encoding.UTF8.GetString(body)));
				}
				Console.WriteLine("GameServer: " + path + " -> " + text);
				Send(ctx, 200, System.Text.Encoding.UTF8.GetBytes(text), null);
				return;
			}

			Call call = new Call { Http = req, Root = "http://127.0.0.1:" + Port + "/" };
			ResponseData_Base res;
			lock (m_Lock)
			{
				Route route = FindRoute(path);
				if (route == null)
				{
					res = Fail(HttpResponse.CODE_UNKNOWN_ERROR);
				}
				else if (State.maintenance.enable && !route.always)
				{
					res = Fail(HttpResponseDefine.CODE_MAINTENANCE);
				}
				else
				{
					call.User = State.FindUser(req.Headers["User-Id"], req.Headers["Auth-Token"]);
					if (call.User != null)
					{
						call.User.last_access = Seed.Now();
					}
					res = (call.User == null && !route.open) ? Fail(HttpResponseDefine.CODE_FAILED_AUTH_USER) : route.handler(call, body);
				}
				if (res.response_code == -1)
				{
					res.response_code = HttpResponse.CODE_SUCCESS;
				}
			}
			Console.WriteLine("GameServer: " + path + " -> " + res.response_code);
			Send(ctx, 200, m_Packer.Pack(res), res.response_code.ToString());
		}

		/// <summary>
		/// The URL's first segment names the server (login/, app/, pvp/: see ZALVANORLOGIN_GETLIST);
		/// a path without one is matched against every server's paths, the APP server's first.
		/// </summary>
		private Route FindRoute(string path)
		{
			Route route;
			int slash = path.IndexOf('/');
			if (slash > 0)
			{
				int index = Array.IndexOf(ServerNames, path.Substring(0, slash));
				if (index >= 0 && m_Routes.TryGetValue(ServerIndexes[index] + ":" + path.Substring(slash + 1), out route))
				{
					return route;
				}
			}
			foreach (int index in ServerIndexes)
			{
				if (m_Routes.TryGetValue(index + ":" + path, out route))
				{
					return route;
				}
			}
			return null;
		}

		private static readonly string[] ServerNames = { "app", "pvp", "login" };
		private static readonly int[] ServerIndexes = {
			(int)HttpRequestDefine.EServerIndex.APP, (int)HttpRequestDefine.EServerIndex.PVP, (int)HttpRequestDefine.EServerIndex.LOGIN };

		private static void Send(HttpListenerContext ctx, int status, byte[] data, string code)
		{
			ctx.Response.StatusCode = status;
			if (code != null)
			{
				ctx.Response.Headers["RESPONSE-CODE"] = code;
				ctx.Response.Headers["DETAIL-RESPONSE-CODE"] = code;
			}
			ctx.Response.ContentLength64 = data.Length;
			ctx.Response.OutputStream.Write(data, 0, data.Length);
			ctx.Response.Close();
		}
	}
}
