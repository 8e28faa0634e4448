/*
 * Checks the connector's login lifecycle against a Camera listener and where nothing listens.
 * Connect, disconnect and reconnect succeed on one connector; a failed login leaves Connected
 * false and is logged through Trace; unsupported calls either raise ErrorConnectingDevice or throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using DeviceConnections;
using Connector = LprConnector.LprConnector;
using Xunit;

namespace LprConnector.Tests
{
	public class ConnectionTests
	{
		[Fact]
		public void ConnectsToTheCameraAndDisconnects()
		{
			using (Camera camera = new Camera())
			{
				Assert.True(camera.Connector.ConnectEthernet());
				Assert.True(camera.Connector.Connected);

				Assert.True(camera.Connector.Disconnect());
				Assert.False(camera.Connector.Connected);

				// A connector that has disconnected must be able to log in again.
				Assert.True(camera.Connector.ConnectEthernet());
			}
		}

		[Fact]
		public void ConnectFailsWhereNothingListens()
		{
			// FreePort stops its listener before returning, so the login finds nothing on that
			// port.
			Connector connector = Camera.Create(Camera.FreePort());
			using (TraceLog log = new TraceLog())
			{
				Assert.False(connector.ConnectEthernet());
				Assert.False(connector.Connected);
				Assert.Contains("NET_DVR_Login_V30 failed", log.ToString());
			}
		}

		[Fact]
		public void UnsupportedOperationsReportOrThrow()
		{
			Connector connector = Camera.Create(Camera.FreePort());
			List<DeviceConnErrorEventArgs> errors = new List<DeviceConnErrorEventArgs>();
			connector.ErrorConnectingDevice += (sender, e) => errors.Add(e);

			// ReadCard reports failure through the event with the unlock message instead of
			// throwing, while getDoorName throws.
			Assert.False(connector.ReadCard());

			DeviceConnErrorEventArgs error = Assert.Single(errors);
			Assert.Equal("7", error.IdDevice);
			Assert.Equal("Gate camera", error.Name);
			Assert.Equal("Unlock is not supported by this device", error.ErrorString);

			Assert.Throws<NotSupportedException>(() => connector.getDoorName());
		}
	}
}
