/*
 * Exercises ScreenShot and UnlockDoor. ScreenShot returns an empty string before ConnectEthernet
 * and a .jpg path under the given folder after it. UnlockDoor is checked against an HttpListener
 * on a free port that records the method, path with query and Basic credentials of each request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace LprConnector.Tests
{
	public class DoorAndScreenShotTests
	{
		[Fact]
		public void ScreenShotSavesAJpegOnceConnected()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			using (Camera camera = new Camera())
			{
				Assert.Equal("", camera.Connector.ScreenShot(folder));
				Assert.True(camera.Connector.ConnectEthernet());

				string path = camera.Connector.ScreenShot(folder);

				// The path uses backslash separators; replacing them lets File.Exists find the
				// file where the separator is a slash.
				Assert.StartsWith(folder + "\\", path);
				Assert.EndsWith(".jpg", path);
				Assert.True(File.Exists(path.Replace('\\', '/')));
			}
			Directory.Delete(folder, true);
		}

		[Fact]
		public void UnlockDoorPostsTwiceToTheRelayWithTheDeviceLogin()
		{
			int port = Camera.FreePort();
			HttpListener relay = new HttpListener();
			relay.Prefixes.Add("http://127.0.0.1:" + port + "/");
			relay.AuthenticationSchemes = AuthenticationSchemes.Basic;
			relay.Start();
			List<string> posts = new List<string>();
			// The loop stops after two requests; closing each response sends the default status
			// 200.
			Task receiving = Task.Run(() =>
			{
				while (posts.Count < 2)
				{
					HttpListenerContext context = relay.GetContext();
					HttpListenerBasicIdentity identity = (HttpListenerBasicIdentity)context.User.Identity;
					posts.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + identity.Name + ":" + identity.Password);
					context.Response.Close();
				}
			});

			// Door 0 with value 2: both posts are expected to target relay=2 and carry the login
			// given by Camera.Create.
			Assert.True(Camera.Create(port).UnlockDoor(0, 2));

			// Bounded to 10 seconds, so a missing second post fails the test instead of hanging
			// it.
			Assert.True(receiving.Wait(10000));
			relay.Stop();
			Assert.Equal(new[] { "POST /relays.cgi?relay=2 admin:secret", "POST /relays.cgi?relay=2 admin:secret" }, posts);
			// Once the relay has stopped, nothing listens on the port, so UnlockDoor is expected
			// to return false.
			Assert.False(Camera.Create(port).UnlockDoor(0, 2));
		}
	}
}
