/*
 * Sends plates and raw alarm structures through CHCNetSDK's Send helpers into connectors built by
 * Camera, then checks what each connector raises or writes to Trace. Each test subscribes to
 * LprPlate or CountPeople, calls ConnectEthernet, sends, and asserts on the collected event
 * arguments or on the TraceLog text. Alarm structures are built in the callbacks given to
 * SendAlarm, and union fields are filled through UnionBytes with the byte size the union takes.
 * The number SendAlarm or SendPlate returns is asserted as the count of connectors expected to
 * receive the alarm.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DeviceConnections;
using LprConnector.Classes;
using Xunit;

namespace LprConnector.Tests
{
	public class AlarmTests
	{
		/// <summary>
		/// Encodes text as GBK into a zero-padded buffer of fixed size, the form the license field
		/// takes; text longer than size makes Array.Copy throw rather than truncate.
		/// </summary>
		static byte[] Gbk(string text, int size)
		{
			byte[] bytes = new byte[size];
			byte[] encoded = Encoding.GetEncoding("GBK").GetBytes(text);
			Array.Copy(encoded, bytes, encoded.Length);
			return bytes;
		}

		[Fact]
		public void PlateReadRaisesLprPlateWithSnapshot()
		{
			using (Camera camera = new Camera())
			{
				List<LprPlateReceived> plates = new List<LprPlateReceived>();
				camera.Connector.LprPlate += (sender, e) => plates.Add(e);
				Assert.True(camera.Connector.ConnectEthernet());
				// Removes snapshots left by earlier runs, whatever their user ID, so the later
				// Single check finds only the file this plate writes.
				foreach (string old in Directory.GetFiles(".", "ITS_UserID_*_Pictype_1_Num1.jpg"))
				{
					File.Delete(old);
				}

				// One camera is connected, so one delivery is expected.
				Assert.Equal(1, CHCNetSDK.SendPlate("京A12345"));

				LprPlateReceived plate = Assert.Single(plates);
				// Id and name come from the arguments Camera.Create passes, and Ip is the host it
				// logs into.
				Assert.Equal("7", plate.IdDevice);
				Assert.Equal("Gate camera", plate.Name);
				Assert.Equal("京A12345", plate.Plate);
				Assert.Equal("127.0.0.1", plate.Ip);
				// The path in the event and the file in the working directory must both hold
				// exactly the bytes of CHCNetSDK.BlankJpeg.
				Assert.Equal(CHCNetSDK.BlankJpeg, File.ReadAllBytes(plate.PathPhoto));
				Assert.Equal(CHCNetSDK.BlankJpeg, File.ReadAllBytes(Assert.Single(Directory.GetFiles(".", "ITS_UserID_*_Pictype_1_Num1.jpg"))));
			}
		}

		[Fact]
		public void OlderPlateAlarmRaisesLprPlate()
		{
			using (Camera camera = new Camera())
			{
				List<LprPlateReceived> plates = new List<LprPlateReceived>();
				camera.Connector.LprPlate += (sender, e) => plates.Add(e);
				Assert.True(camera.Connector.ConnectEthernet());

				// The older plate result structure: byAbsTime gets its full 32 bytes, and the
				// plate is GBK-encoded into the 16-byte license field.
				CHCNetSDK.SendAlarm(CHCNetSDK.COMM_UPLOAD_PLATE_RESULT, copyToUnmanaged =>
				{
					CHCNetSDK.NET_DVR_PLATE_RESULT result = new CHCNetSDK.NET_DVR_PLATE_RESULT();
					result.byAbsTime = new byte[32];
					result.struPlateInfo.sLicense = Gbk("粤B7788", 16);
					return result;
				});

				Assert.Equal("粤B7788", Assert.Single(plates).Plate);
			}
		}

		[Fact]
		public void PeopleCountRaisesCountPeopleForEachStatisticsMode()
		{
			// With isLpr false the connector reports itself as a people counter, as the two type
			// checks confirm.
			using (Camera camera = new Camera(isLpr: false))
			{
				Assert.Equal(DevicesType.HIKVISION_COUNTPEOPLE, camera.Connector.DeviceType);
				Assert.Equal(TimeTrackDevicesType.HIKVISION_COUNTPEOPLE, camera.Connector.TimeTrackDeviceType);
				List<CountPeopleReceived> counts = new List<CountPeopleReceived>();
				camera.Connector.CountPeople += (sender, e) => counts.Add(e);
				Assert.True(camera.Connector.ConnectEthernet());

				// Expected as the first event: entries 12, exits 5, Type 0 and the single-frame
				// text.
				CHCNetSDK.SendPeopleCount(12, 5);
				CHCNetSDK.UNION_STATTIME period = new CHCNetSDK.UNION_STATTIME
				{
					tmStart = new CHCNetSDK.NET_DVR_TIME { dwYear = 2024, dwMonth = 3, dwDay = 15, dwHour = 10, dwMinute = 0, dwSecond = 0 },
					tmEnd = new CHCNetSDK.NET_DVR_TIME { dwYear = 2024, dwMonth = 3, dwDay = 15, dwHour = 10, dwMinute = 30, dwSecond = 45 }
				};
				// byMode 1 selects period statistics; the start and end are packed into the
				// 48-byte union, and the second event is expected to carry Type 1 with both times
				// formatted as yyyyMMdd HH:mm:ss.
				CHCNetSDK.SendAlarm(CHCNetSDK.COMM_ALARM_PDC, copyToUnmanaged => new CHCNetSDK.NET_DVR_PDC_ALRAM_INFO
				{
					byMode = 1,
					dwEnterNum = 3,
					dwLeaveNum = 4,
					uStatModeParam = new CHCNetSDK.NET_DVR_STATISTIC_UNION { byRes = CHCNetSDK.UnionBytes(period, 48) }
				});

				// One event per alarm, in the order they were sent.
				Assert.Equal(2, counts.Count);
				Assert.Equal(new[] { 12, 5, 0 }, new[] { counts[0].NumberEntries, counts[0].NumberExits, counts[0].Type });
				Assert.Contains("single frame statistics", counts[0].Text);
				Assert.Equal("127.0.0.1", counts[0].Ip);
				Assert.Equal(new[] { 3, 4, 1 }, new[] { counts[1].NumberEntries, counts[1].NumberExits, counts[1].Type });
				Assert.Contains("start time：20240315 10:00:00，end time：20240315 10:30:45", counts[1].Text);
			}
		}

		[Fact]
		public void OtherAlarmsAreLogged()
		{
			// Year offset, month, day, hour, minute and second packed at bit offsets 26, 22, 17,
			// 12, 6 and 0; two of the asserted log lines expect this value decoded.
			const uint packed = (24u << 26) | (3u << 22) | (15u << 17) | (10u << 12) | (30u << 6) | 45u;
			using (Camera camera = new Camera())
			using (TraceLog log = new TraceLog())
			{
				Assert.True(camera.Connector.ConnectEthernet());

				// Relate channels 0 and 2 are set, and the log is expected to list them one-based
				// as 1 and 3, each followed by a backslash.
				CHCNetSDK.SendAlarm(CHCNetSDK.COMM_ALARM_V30, copyToUnmanaged =>
				{
					CHCNetSDK.NET_DVR_ALARMINFO_V30 alarm = new CHCNetSDK.NET_DVR_ALARMINFO_V30
					{
						dwAlarmInputNumber = 2,
						byAlarmRelateChannel = new byte[CHCNetSDK.MAX_CHANNUM_V30],
						byChannel = new byte[CHCNetSDK.MAX_CHANNUM_V30],
						byDiskNumber = new byte[CHCNetSDK.MAX_DISKNUM_V30]
					};
					alarm.byAlarmRelateChannel[0] = 1;
					alarm.byAlarmRelateChannel[2] = 1;
					return alarm;
				});
				// A rule alarm whose event parameters are all zero, with target ID 31, is expected
				// to be logged as other behaviour analysis with the decoded time and device IP.
				CHCNetSDK.SendAlarm(CHCNetSDK.COMM_ALARM_RULE, copyToUnmanaged =>
				{
					CHCNetSDK.NET_VCA_RULE_ALARM alarm = new CHCNetSDK.NET_VCA_RULE_ALARM { dwAbsTime = packed };
					alarm.struRuleInfo.uEventParam.byRes = new byte[84];
					alarm.struTargetInfo.dwID = 31;
					alarm.struDevInfo.struDevIP.sIpV4 = "127.0.0.1";
					return alarm;
				});
				// An unknown command is expected to be logged by its number.
				CHCNetSDK.SendAlarm(0x7777, copyToUnmanaged => new CHCNetSDK.NET_DVR_TIME());
				// More points than the region holds: the handler's failure is logged, not thrown into the SDK.
				Assert.Equal(1, CHCNetSDK.SendAlarm(CHCNetSDK.COMM_ALARM_RULE, copyToUnmanaged =>
				{
					CHCNetSDK.NET_VCA_RULE_ALARM alarm = new CHCNetSDK.NET_VCA_RULE_ALARM();
					alarm.struRuleInfo.wEventTypeEx = (ushort)CHCNetSDK.VCA_RULE_EVENT_TYPE_EX.ENUM_VCA_EVENT_INTRUSION;
					// dwPointNum says 11 points, but only 10 positions exist; SendAlarm still
					// reports one delivery, and the error text is expected in the log.
					alarm.struRuleInfo.uEventParam.byRes = CHCNetSDK.UnionBytes(new CHCNetSDK.NET_VCA_INTRUSION
					{
						struRegion = new CHCNetSDK.NET_VCA_POLYGON { dwPointNum = 11, struPos = new CHCNetSDK.NET_VCA_POINT[10] }
					}, 84);
					return alarm;
				}));
				// Face detection is expected to log the front-end device IP and the decoded time.
				CHCNetSDK.SendAlarm(0x4010, copyToUnmanaged =>
				{
					CHCNetSDK.NET_DVR_FACE_DETECTION alarm = new CHCNetSDK.NET_DVR_FACE_DETECTION { dwAbsTime = packed };
					alarm.struDevInfo.struDevIP.sIpV4 = "127.0.0.5";
					return alarm;
				});

				// Read once after every alarm has been sent, because ToString flushes the listener
				// first.
				string text = log.ToString();
				Assert.Contains("triggered recording channel：1\\3\\", text);
				Assert.Contains("strAlarmTime: 2024-03-15 10:30:45 | strDevIP: 127.0.0.1 | strAlarmMsg: other behaviour analysis alarm，Object ID：31", text);
				Assert.Contains("alarm message type：" + 0x7777, text);
				Assert.Contains("Error processing alarm " + CHCNetSDK.COMM_ALARM_RULE, text);
				Assert.Contains("Front-end devices：127.0.0.5，Alarm time：2024-03-15 10:30:45", text);
			}
		}

		[Fact]
		public void EachCameraGetsItsOwnPlatesWhileAnotherDisconnects()
		{
			// Each Camera has its own listener on its own port, so the two connectors log in
			// separately.
			using (Camera first = new Camera())
			using (Camera second = new Camera())
			{
				List<object> senders = new List<object>();
				first.Connector.LprPlate += (sender, e) => senders.Add(sender);
				second.Connector.LprPlate += (sender, e) => senders.Add(sender);
				Assert.True(first.Connector.ConnectEthernet());
				Assert.True(second.Connector.ConnectEthernet());

				// Two deliveries are expected, and each handler must receive its own connector as
				// sender.
				Assert.Equal(2, CHCNetSDK.SendPlate("ABC123"));
				Assert.Single(senders, first.Connector);
				Assert.Single(senders, second.Connector);

				senders.Clear();
				// After the second camera disconnects, only the first is expected to receive the
				// plate.
				Assert.True(second.Connector.Disconnect());
				Assert.Equal(1, CHCNetSDK.SendPlate("ABC123"));
				Assert.Same(first.Connector, Assert.Single(senders));
			}
		}

		[Fact]
		public void NoAlarmReachesTheHostWithoutRealTimeRecognition()
		{
			// Connecting still succeeds, but with real-time recognition off SendPlate is expected
			// to report no delivery and no event is raised.
			using (Camera camera = new Camera(realTimePlatesRecognition: false))
			{
				int events = 0;
				camera.Connector.LprPlate += (sender, e) => events++;
				Assert.True(camera.Connector.ConnectEthernet());

				Assert.Equal(0, CHCNetSDK.SendPlate("ABC123"));
				Assert.Equal(0, events);
			}
		}
	}
}
