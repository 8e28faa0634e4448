// The platform's part, and no more: it creates an LprConnector for a plate camera, listens to its
// events, connects, lets the stand-in camera read the plates given, takes a screenshot, unlocks
// door 1 and disconnects.
using System;
using System.Configuration;
using System.IO;
using System.Threading;
using LprConnector.Classes;

namespace LprExample
{
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 4)
			{
				Console.Error.WriteLine("usage: LprExample.exe <ip> <port> <login> <password> [plate ...]");
				return 2;
			}
			string pathScreenShot = ConfigurationManager.AppSettings["pathScreenShot"];
			Directory.CreateDirectory(pathScreenShot);

			LprConnector.LprConnector camera = new LprConnector.LprConnector("1", "Gate camera", "Main gate", args[0], int.Parse(args[1]), true,
				args[2], args[3], true, false, false, false, false, false, false, 0, true, false, 0, 0, 0, false, false, 0, false);
			// The connector's paths are Windows-style (folder\file.jpg); '/' finds the file on either system.
			camera.LprPlate += (sender, e) => Console.WriteLine("LprPlate: device {0} ({1}) at {2}, plate {3}, snapshot {4} (exists: {5})",
				e.IdDevice, e.Name, e.Ip, e.Plate, e.PathPhoto, File.Exists(e.PathPhoto.Replace('\\', '/')));
			camera.CountPeople += (sender, e) => Console.WriteLine("CountPeople: device {0} ({1}) at {2}, entries {3}, exits {4}, type {5}: {6}",
				e.IdDevice, e.Name, e.Ip, e.NumberEntries, e.NumberExits, e.Type, e.Text);
			camera.ErrorConnectingDevice += (sender, e) => Console.WriteLine("ErrorConnectingDevice: device {0} ({1}) at {2}, {3:u}: {4}",
				e.IdDevice, e.Name, e.Ip, e.Date, e.ErrorString);

			if (!camera.ConnectEthernet())
			{
				Console.WriteLine("Could not connect to the camera at {0}:{1}", args[0], args[1]);
				return 1;
			}
			for (int i = 4; i < args.Length; i++)
			{
				CHCNetSDK.SendPlate(args[i]);
			}
			Console.WriteLine("ScreenShot: " + camera.ScreenShot(pathScreenShot));
			Console.WriteLine("UnlockDoor: " + camera.UnlockDoor(1, 1));
			// The second post follows one second after the first.
			Thread.Sleep(2000);
			camera.Disconnect();
			return 0;
		}
	}
}
