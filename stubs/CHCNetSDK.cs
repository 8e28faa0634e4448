// Stand-in for the camera maker's network SDK (CHCNetSDK) and for the camera behind it. It is not
// the maker's code: it holds only the members that LprConnector uses, written from their callers,
// and does their work on this machine. A login opens a TCP connection to the camera's address,
// captures write a blank placeholder JPEG, and the camera's side (SendAlarm and its helpers) hands
// alarms to the registered message callback the way the SDK does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace LprConnector.Classes
{
	public class CHCNetSDK
	{
		public const int MAX_CHANNUM = 16;
		public const int MAX_DISKNUM = 16;
		public const int MAX_CHANNUM_V30 = 64;
		public const int MAX_DISKNUM_V30 = 33;

		public const int COMM_ALARM = 0x1100;
		public const int COMM_ALARM_RULE = 0x1102;
		public const int COMM_ALARM_PDC = 0x1103;
		public const int COMM_UPLOAD_PLATE_RESULT = 0x2800;
		public const int COMM_ITS_PLATE_RESULT = 0x3050;
		public const int COMM_ALARM_V30 = 0x4000;
		public const int COMM_ALARM_ACS = 0x5002;

		// Error codes returned by NET_DVR_GetLastError.
		public const uint NET_DVR_NOERROR = 0;
		public const uint NET_DVR_NOINIT = 3;
		public const uint NET_DVR_NETWORK_FAIL_CONNECT = 7;
		public const uint NET_DVR_PARAMETER_ERROR = 17;
		public const uint NET_DVR_CREATEFILE_ERROR = 34;
		public const uint NET_DVR_USERNOTEXIST = 47;

		public enum VCA_RULE_EVENT_TYPE_EX : ushort
		{
			ENUM_VCA_EVENT_TRAVERSE_PLANE = 1,
			ENUM_VCA_EVENT_ENTER_AREA = 2,
			ENUM_VCA_EVENT_EXIT_AREA = 3,
			ENUM_VCA_EVENT_INTRUSION = 4
		}

		public delegate bool MSGCallBack_V31(int lCommand, ref NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser);

		#region structs

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_ALARMER
		{
			public int lUserID;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string sDeviceIP;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_DEVICEINFO_V30
		{
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_SETUPALARM_PARAM
		{
			public uint dwSize;
			public byte byLevel;
			public byte byAlarmInfoType;
			public byte byFaceAlarmDetection;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_JPEGPARA
		{
			public ushort wPicSize;
			public ushort wPicQuality;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_TIME
		{
			public uint dwYear;
			public uint dwMonth;
			public uint dwDay;
			public uint dwHour;
			public uint dwMinute;
			public uint dwSecond;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_TIME_EX
		{
			public ushort wYear;
			public byte byMonth;
			public byte byDay;
			public byte byHour;
			public byte byMinute;
			public byte bySecond;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_TIME_V30
		{
			public ushort wYear;
			public byte byMonth;
			public byte byDay;
			public byte byHour;
			public byte byMinute;
			public byte bySecond;
			public ushort wMilliSec;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_IPADDR
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string sIpV4;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_DEV_INFO
		{
			public NET_DVR_IPADDR struDevIP;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_ALARMINFO
		{
			public int dwAlarmType;
			public int dwAlarmInputNumber;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_CHANNUM)]
			public int[] dwAlarmRelateChannel;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_CHANNUM)]
			public int[] dwChannel;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DISKNUM)]
			public int[] dwDiskNumber;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_ALARMINFO_V30
		{
			public uint dwAlarmType;
			public uint dwAlarmInputNumber;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_CHANNUM_V30)]
			public byte[] byAlarmRelateChannel;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_CHANNUM_V30)]
			public byte[] byChannel;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_DISKNUM_V30)]
			public byte[] byDiskNumber;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_POINT
		{
			public float fX;
			public float fY;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_POLYGON
		{
			public uint dwPointNum;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
			public NET_VCA_POINT[] struPos;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_TRAVERSE_PLANE
		{
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_AREA
		{
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_INTRUSION
		{
			public NET_VCA_POLYGON struRegion;
		}

		/// <summary>
		/// The union of a rule's event parameters: a block as large as the largest of them
		/// (NET_VCA_INTRUSION), read back as the struct that wEventTypeEx names.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_EVENT_UNION
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 84)]
			public byte[] byRes;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_RULE_INFO
		{
			public ushort wEventTypeEx;
			public NET_VCA_EVENT_UNION uEventParam;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_TARGET_INFO
		{
			public uint dwID;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_RULE_ALARM
		{
			public uint dwAbsTime;
			public NET_VCA_RULE_INFO struRuleInfo;
			public NET_VCA_TARGET_INFO struTargetInfo;
			public NET_VCA_DEV_INFO struDevInfo;
			public uint dwPicDataLen;
			public IntPtr pImage;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_PLATE_INFO
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
			public byte[] sLicense;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_VEHICLE_INFO
		{
			public uint dwIndex;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_PLATE_RESULT
		{
			public byte byResultType;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] byAbsTime;
			public NET_DVR_PLATE_INFO struPlateInfo;
			public NET_DVR_VEHICLE_INFO struVehicleInfo;
			public uint dwPicLen;
			public IntPtr pBuffer1;
			public uint dwPicPlateLen;
			public IntPtr pBuffer2;
			public uint dwFarCarPicLen;
			public IntPtr pBuffer5;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_ITS_PICTURE_INFO
		{
			public uint dwDataLen;
			public byte byType;
			public IntPtr pBuffer;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_ITS_PLATE_RESULT
		{
			public NET_DVR_TIME_V30 struSnapFirstPicTime;
			public NET_DVR_PLATE_INFO struPlateInfo;
			public NET_DVR_VEHICLE_INFO struVehicleInfo;
			public uint dwPicNum;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public NET_ITS_PICTURE_INFO[] struPicInfo;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct UNION_STATFRAME
		{
			public uint dwRelativeTime;
			public uint dwAbsTime;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct UNION_STATTIME
		{
			public NET_DVR_TIME tmStart;
			public NET_DVR_TIME tmEnd;
		}

		/// <summary>
		/// The union of the statistics modes: a block as large as UNION_STATTIME, read back as
		/// UNION_STATFRAME (byMode 0) or UNION_STATTIME (byMode 1).
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_STATISTIC_UNION
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
			public byte[] byRes;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_PDC_ALRAM_INFO
		{
			public byte byMode;
			public uint dwEnterNum;
			public uint dwLeaveNum;
			public NET_DVR_STATISTIC_UNION uStatModeParam;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_ITS_PARK_VEHICLE
		{
			public byte byParkError;
			public byte byParkingNo;
			public byte byLocationStatus;
			public NET_DVR_PLATE_INFO struPlateInfo;
			public uint dwPicNum;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public NET_ITS_PICTURE_INFO[] struPicInfo;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_DIAGNOSIS_UPLOAD
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string sStreamID;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string sMonitorIP;
			public uint dwChanIndex;
			public NET_DVR_TIME struCheckTime;
			public byte byResult;
			public byte bySignalResult;
			public byte byBlurResult;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_FACESNAP_RESULT
		{
			public uint dwAbsTime;
			public NET_VCA_DEV_INFO struDevInfo;
			public uint dwBackgroundPicLen;
			public IntPtr pBuffer2;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_FACESNAP_INFO_ALARM
		{
			public uint dwAbsTime;
			public NET_VCA_DEV_INFO struDevInfo;
			public uint dwSnapFacePicLen;
			public IntPtr pBuffer1;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_BLACKLIST_INFO_ALARM
		{
			public uint dwBlackListPicLen;
			public IntPtr pBuffer1;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_VCA_FACESNAP_MATCH_ALARM
		{
			public float fSimilarity;
			public NET_VCA_FACESNAP_INFO_ALARM struSnapInfo;
			public NET_VCA_BLACKLIST_INFO_ALARM struBlackListInfo;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_FACE_DETECTION
		{
			public uint dwAbsTime;
			public NET_VCA_DEV_INFO struDevInfo;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_CID_ALARM
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] sCIDCode;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] sCIDDescribe;
			public NET_DVR_TIME_EX struTriggerTime;
			public byte byReportType;
			public ushort wDefenceNo;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_ACS_EVENT_INFO
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] byCardNo;
			public uint dwCardReaderNo;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_ACS_ALARM_INFO
		{
			public uint dwMajor;
			public uint dwMinor;
			public NET_DVR_TIME struTime;
			public NET_DVR_ACS_EVENT_INFO struAcsEventInfo;
			public uint dwPicDataLen;
			public IntPtr pPicData;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_ID_CARD_INFO
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public byte[] byName;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] byIDNum;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NET_DVR_ID_CARD_INFO_ALARM
		{
			public uint dwMajor;
			public uint dwMinor;
			public NET_DVR_ID_CARD_INFO struIDCardCfg;
			public NET_DVR_TIME_EX struSwipeTime;
			public uint dwPicDataLen;
			public IntPtr pPicData;
			public uint dwCapturePicDataLen;
			public IntPtr pCapturePicData;
			public uint dwFingerPrintDataLen;
			public IntPtr pFingerPrintData;
		}

		#endregion

		#region SDK functions

		private static readonly object sync = new object();
		private static bool initialized;
		private static uint lastError;
		private static DateTime initTime;
		// Login id to the camera's address; alarm handle to the login it arms.
		private static Dictionary<int, string> logins = new Dictionary<int, string>();
		private static Dictionary<int, int> alarmChannels = new Dictionary<int, int>();
		private static MSGCallBack_V31 messageCallBack;
		private static IntPtr messageUser;

		private static bool Fail(uint error)
		{
			lock (sync)
			{
				lastError = error;
				return false;
			}
		}

		private static int FreeId<T>(Dictionary<int, T> used)
		{
			int id = 0;
			while (used.ContainsKey(id))
			{
				id++;
			}
			return id;
		}

		public static bool NET_DVR_Init()
		{
			lock (sync)
			{
				if (!initialized)
				{
					initialized = true;
					initTime = DateTime.Now;
				}
				lastError = NET_DVR_NOERROR;
				return true;
			}
		}

		public static bool NET_DVR_Cleanup()
		{
			lock (sync)
			{
				if (!initialized)
				{
					return Fail(NET_DVR_NOINIT);
				}
				initialized = false;
				logins.Clear();
				alarmChannels.Clear();
				messageCallBack = null;
				messageUser = IntPtr.Zero;
				return true;
			}
		}

		public static uint NET_DVR_GetLastError()
		{
			lock (sync)
			{
				return lastError;
			}
		}

		/// <summary>
		/// Writes this machine's IPv4 addresses, 16 bytes each, into strIP and their count into
		/// pValidNum.
		/// </summary>
		public static bool NET_DVR_GetLocalIP(byte[] strIP, ref uint pValidNum, ref bool pEnableBind)
		{
			uint count = 0;
			foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
			{
				foreach (UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
				{
					if (address.Address.AddressFamily == AddressFamily.InterNetwork && (count + 1) * 16 <= strIP.Length)
					{
						byte[] text = Encoding.ASCII.GetBytes(address.Address.ToString());
						Array.Copy(text, 0, strIP, count * 16, text.Length);
						count++;
					}
				}
			}
			pValidNum = count;
			pEnableBind = false;
			return true;
		}

		public static bool NET_DVR_SetValidIP(uint dwIPIndex, bool bEnableBind)
		{
			return true;
		}

		public static bool NET_DVR_SetLogToFile(int nLogLevel, string strLogDir, bool bAutoDel)
		{
			return true;
		}

		public static bool NET_DVR_SetDVRMessageCallBack_V31(MSGCallBack_V31 fMessageCallBack, IntPtr pUser)
		{
			lock (sync)
			{
				messageCallBack = fMessageCallBack;
				messageUser = pUser;
				return true;
			}
		}

		/// <summary>
		/// Logs in to the camera at sDVRIP:wDVRPort: a TCP connection must be accepted there.
		/// Returns the new login id, or -1.
		/// </summary>
		public static int NET_DVR_Login_V30(string sDVRIP, short wDVRPort, string sUserName, string sPassword, ref NET_DVR_DEVICEINFO_V30 lpDeviceInfo)
		{
			lock (sync)
			{
				if (!initialized)
				{
					Fail(NET_DVR_NOINIT);
					return -1;
				}
			}
			try
			{
				using (TcpClient client = new TcpClient())
				{
					// The port travels as a signed short; the camera's port is its unsigned value.
					if (!client.ConnectAsync(sDVRIP, (ushort)wDVRPort).Wait(5000))
					{
						Fail(NET_DVR_NETWORK_FAIL_CONNECT);
						return -1;
					}
				}
			}
			catch (Exception)
			{
				Fail(NET_DVR_NETWORK_FAIL_CONNECT);
				return -1;
			}
			lock (sync)
			{
				int lUserID = FreeId(logins);
				logins[lUserID] = sDVRIP;
				lastError = NET_DVR_NOERROR;
				return lUserID;
			}
		}

		public static bool NET_DVR_Logout(int lUserID)
		{
			lock (sync)
			{
				if (!logins.Remove(lUserID))
				{
					return Fail(NET_DVR_USERNOTEXIST);
				}
				foreach (int handle in new List<int>(alarmChannels.Keys))
				{
					if (alarmChannels[handle] == lUserID)
					{
						alarmChannels.Remove(handle);
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Arms the alarm channel of a login, so that its camera's alarms reach the message
		/// callback. Returns the channel's handle, or -1 for an unknown login.
		/// </summary>
		public static int NET_DVR_SetupAlarmChan_V41(int lUserID, ref NET_DVR_SETUPALARM_PARAM lpSetupParam)
		{
			lock (sync)
			{
				if (!logins.ContainsKey(lUserID))
				{
					Fail(NET_DVR_USERNOTEXIST);
					return -1;
				}
				int handle = FreeId(alarmChannels);
				alarmChannels[handle] = lUserID;
				return handle;
			}
		}

		public static bool NET_DVR_CloseAlarmChan_V30(int lAlarmHandle)
		{
			lock (sync)
			{
				return alarmChannels.Remove(lAlarmHandle) || Fail(NET_DVR_PARAMETER_ERROR);
			}
		}

		/// <summary>
		/// Nothing here starts a listen, so there is no handle to stop.
		/// </summary>
		public static bool NET_DVR_StopListen_V30(int lListenHandle)
		{
			return Fail(NET_DVR_PARAMETER_ERROR);
		}

		/// <summary>
		/// Captures a picture of the login's camera into the file sPicFileName.
		/// </summary>
		public static bool NET_DVR_CaptureJPEGPicture(int lUserID, int lChannel, ref NET_DVR_JPEGPARA lpJpegPara, string sPicFileName)
		{
			lock (sync)
			{
				if (!logins.ContainsKey(lUserID))
				{
					return Fail(NET_DVR_USERNOTEXIST);
				}
				try
				{
					File.WriteAllBytes(sPicFileName, BlankJpeg);
					return true;
				}
				catch (Exception)
				{
					return Fail(NET_DVR_CREATEFILE_ERROR);
				}
			}
		}

		#endregion

		#region the camera's side

		/// <summary>
		/// A blank 8x8 grey baseline JPEG: one quantisation table, one DC and one AC Huffman table
		/// of a single one-bit code each, and one block whose coefficients are all zero.
		/// </summary>
		public static readonly byte[] BlankJpeg = BuildBlankJpeg();

		private static byte[] BuildBlankJpeg()
		{
			List<byte> jpeg = new List<byte> { 0xFF, 0xD8 };
			jpeg.AddRange(new byte[] { 0xFF, 0xDB, 0x00, 0x43, 0x00 });
			for (int i = 0; i < 64; i++)
			{
				jpeg.Add(1);
			}
			jpeg.AddRange(new byte[] { 0xFF, 0xC0, 0x00, 0x0B, 0x08, 0x00, 0x08, 0x00, 0x08, 0x01, 0x01, 0x11, 0x00 });
			foreach (byte tableClass in new byte[] { 0x00, 0x10 })
			{
				jpeg.AddRange(new byte[] { 0xFF, 0xC4, 0x00, 0x14, tableClass, 0x01 });
				jpeg.AddRange(new byte[16]);
			}
			jpeg.AddRange(new byte[] { 0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00, 0x3F, 0xFF, 0xD9 });
			return jpeg.ToArray();
		}

		/// <summary>
		/// Packs a time as the camera's dwAbsTime: year - 2000, month, day, hour, minute and second
		/// in 6, 4, 5, 5, 6 and 6 bits.
		/// </summary>
		public static uint PackAbsTime(DateTime time)
		{
			return (uint)(((time.Year - 2000) << 26) | (time.Month << 22) | (time.Day << 17) | (time.Hour << 12) | (time.Minute << 6) | time.Second);
		}

		/// <summary>
		/// The bytes of a union holding part, size bytes long.
		/// </summary>
		public static byte[] UnionBytes(object part, int size)
		{
			IntPtr buffer = Marshal.AllocHGlobal(size);
			try
			{
				byte[] bytes = new byte[size];
				Marshal.Copy(bytes, 0, buffer, size);
				Marshal.StructureToPtr(part, buffer, false);
				Marshal.Copy(buffer, bytes, 0, size);
				return bytes;
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>
		/// Sends an alarm of command lCommand from the camera of every armed login to the
		/// registered message callback, as the SDK calls it: a NET_DVR_ALARMER with the login's id
		/// and device address, and the alarm struct in unmanaged memory. buildAlarm makes the
		/// struct; the function that it is given copies picture bytes to unmanaged memory and
		/// returns the pointer to put in the struct. All of that memory is freed after the call.
		/// Returns the number of logins whose alarm reached a callback.
		/// </summary>
		public static int SendAlarm(int lCommand, Func<Func<byte[], IntPtr>, object> buildAlarm)
		{
			List<IntPtr> buffers = new List<IntPtr>();
			Func<byte[], IntPtr> copyToUnmanaged = bytes =>
			{
				IntPtr buffer = Marshal.AllocHGlobal(bytes.Length);
				buffers.Add(buffer);
				Marshal.Copy(bytes, 0, buffer, bytes.Length);
				return buffer;
			};
			try
			{
				object alarm = buildAlarm(copyToUnmanaged);
				int size = Marshal.SizeOf(alarm);
				IntPtr pAlarmInfo = Marshal.AllocHGlobal(size);
				buffers.Add(pAlarmInfo);
				Marshal.StructureToPtr(alarm, pAlarmInfo, false);

				MSGCallBack_V31 callBack;
				IntPtr user;
				List<NET_DVR_ALARMER> alarmers = new List<NET_DVR_ALARMER>();
				lock (sync)
				{
					callBack = messageCallBack;
					user = messageUser;
					foreach (int lUserID in alarmChannels.Values)
					{
						alarmers.Add(new NET_DVR_ALARMER { lUserID = lUserID, sDeviceIP = logins[lUserID] });
					}
				}
				if (callBack == null)
				{
					return 0;
				}
				foreach (NET_DVR_ALARMER armed in alarmers)
				{
					NET_DVR_ALARMER alarmer = armed;
					callBack(lCommand, ref alarmer, pAlarmInfo, (uint)size, user);
				}
				return alarmers.Count;
			}
			finally
			{
				foreach (IntPtr buffer in buffers)
				{
					Marshal.FreeHGlobal(buffer);
				}
			}
		}

		/// <summary>
		/// The camera reads a plate: a COMM_ITS_PLATE_RESULT with the plate in GBK and one
		/// picture, the blank JPEG.
		/// </summary>
		public static int SendPlate(string plate)
		{
			DateTime now = DateTime.Now;
			return SendAlarm(COMM_ITS_PLATE_RESULT, copyToUnmanaged =>
			{
				NET_ITS_PLATE_RESULT result = new NET_ITS_PLATE_RESULT();
				result.struSnapFirstPicTime = new NET_DVR_TIME_V30
				{
					wYear = (ushort)now.Year, byMonth = (byte)now.Month, byDay = (byte)now.Day,
					byHour = (byte)now.Hour, byMinute = (byte)now.Minute, bySecond = (byte)now.Second,
					wMilliSec = (ushort)now.Millisecond
				};
				result.struPlateInfo.sLicense = new byte[16];
				byte[] license = Encoding.GetEncoding("GBK").GetBytes(plate);
				Array.Copy(license, result.struPlateInfo.sLicense, Math.Min(license.Length, 15));
				result.dwPicNum = 1;
				result.struPicInfo = new NET_ITS_PICTURE_INFO[6];
				result.struPicInfo[0] = new NET_ITS_PICTURE_INFO { dwDataLen = (uint)BlankJpeg.Length, byType = 1, pBuffer = copyToUnmanaged(BlankJpeg) };
				return result;
			});
		}

		/// <summary>
		/// The camera counts people: a COMM_ALARM_PDC with the entries, the exits and single-frame
		/// statistics (seconds since the SDK started, and the packed time now).
		/// </summary>
		public static int SendPeopleCount(uint enterNum, uint leaveNum)
		{
			UNION_STATFRAME frame = new UNION_STATFRAME
			{
				dwRelativeTime = (uint)(DateTime.Now - initTime).TotalSeconds,
				dwAbsTime = PackAbsTime(DateTime.Now)
			};
			return SendAlarm(COMM_ALARM_PDC, copyToUnmanaged => new NET_DVR_PDC_ALRAM_INFO
			{
				byMode = 0,
				dwEnterNum = enterNum,
				dwLeaveNum = leaveNum,
				uStatModeParam = new NET_DVR_STATISTIC_UNION { byRes = UnionBytes(frame, 48) }
			});
		}

		#endregion
	}
}
