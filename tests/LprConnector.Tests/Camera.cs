using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;
using Connector = LprConnector.LprConnector;

// The SDK's state is one per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LprConnector.Tests
{
	/// <summary>
	/// A camera at 127.0.0.1 that accepts the SDK's login, and a connector to it built as the
	/// platform builds one. Disposing disconnects and stops the camera.
	/// </summary>
	sealed class Camera : IDisposable
	{
		public readonly TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
		public readonly Connector Connector;

		public Camera(bool realTimePlatesRecognition = true, bool isLpr = true)
		{
			Listener.Start();
			Connector = Create(((IPEndPoint)Listener.LocalEndpoint).Port, realTimePlatesRecognition, isLpr);
		}

		public static Connector Create(int port, bool realTimePlatesRecognition = true, bool isLpr = true)
		{
			return new Connector("7", "Gate camera", "Gate", "127.0.0.1", port, true, "admin", "secret", realTimePlatesRecognition,
				false, false, false, false, false, false, 0, isLpr, false, 0, 0, 0, false, false, 0, false);
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose()
		{
			Connector.Disconnect();
			Listener.Stop();
		}
	}

	/// <summary>
	/// Collects what the connector writes through Trace while it is open.
	/// </summary>
	sealed class TraceLog : IDisposable
	{
		readonly StringWriter text = new StringWriter();
		readonly TextWriterTraceListener listener;

		public TraceLog()
		{
			listener = new TextWriterTraceListener(text);
			Trace.Listeners.Add(listener);
		}

		public override string ToString()
		{
			listener.Flush();
			return text.ToString();
		}

		public void Dispose()
		{
			Trace.Listeners.Remove(listener);
		}
	}
}
