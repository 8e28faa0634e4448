// Stand-in for the door relay device at the camera's address, which is not here. It answers the
// relay page that LprConnector.UnlockDoor posts to, with Basic authentication, and prints each
// post. It is also what the SDK stand-in's login reaches at that address.
using System;
using System.Net;

namespace RelayDevice
{
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length != 3)
			{
				Console.Error.WriteLine("usage: RelayDevice.exe <port> <login> <password>");
				return 2;
			}
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
			listener.AuthenticationSchemes = AuthenticationSchemes.Basic;
			listener.Start();
			Console.WriteLine("Relay device listening on 127.0.0.1:" + args[0]);

			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				HttpListenerBasicIdentity identity = (HttpListenerBasicIdentity)context.User.Identity;
				string relay = context.Request.QueryString["relay"];
				if (identity.Name != args[1] || identity.Password != args[2])
				{
					context.Response.StatusCode = 401;
					context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"relay\"");
				}
				else if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/relays.cgi" && relay != null)
				{
					Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} relay {1} opened", DateTime.Now, relay);
					context.Response.StatusCode = 200;
				}
				else
				{
					context.Response.StatusCode = 404;
				}
				context.Response.Close();
			}
		}
	}
}
