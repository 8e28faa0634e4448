/*
 * Drives a network camera through the CHCNetSDK native library and turns the alarms it pushes into
 * plate, people-count and log events of the DeviceConnection base. The constructor initialises the
 * SDK and may register one process-wide callback. ConnectEthernet logs in, records the instance in
 * a static table keyed by login id and arms the alarm channel, and Disconnect undoes these steps
 * in reverse. MsgCallback_V31 finds the owning instance, and AlarmMessageHandle picks a parser by
 * command code; the parser marshals the native structure, saves any attached pictures and then
 * raises an event or only logs. Doors unlock by HTTP post, and most other overrides do no device
 * work.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using DeviceConnections;
using LprConnector.Classes;
using AccessUtils;


namespace LprConnector
{
	#region LRP Connector

	/// <summary>
	/// Each instance holds one SDK login (m_lUserID) and its alarm handle. The static members are
	/// shared because the SDK keeps one message callback for the whole process, so alarms from
	/// every login arrive through the same delegate and must be routed back to their owner.
	/// </summary>
	public class LprConnector : DeviceConnection
	{

		WebRequest myWebRequest = null;
		WebRequest myWebRequest1 = null; // for unlock

		/// <summary>
		/// Set by the constructor from the first 16 bytes of the SDK's local-address buffer,
		/// decoded as UTF-8 without trimming, so unused bytes of that slot stay in the string as
		/// NUL characters. It stays null when the lookup fails or reports no address.
		/// </summary>
		private string ipDestination = null;
		private string HTTP_Req = null;
		/// <summary>
		/// Holds the most recent NET_DVR_GetLastError code. It is read right after a failed SDK
		/// call so that the number logged belongs to that call and not to a later one.
		/// </summary>
		uint iLastErr = 0;

		/// <summary>
		/// SDK login id, -1 until NET_DVR_Login_V30 succeeds in ConnectEthernet. It is the key into
		/// m_connectors, the index into m_lAlarmHandle and the handle passed to JPEG capture.
		/// </summary>
		Int32 m_lUserID = -1;


		/// <summary>
		/// Result of NET_DVR_Init in the constructor. When it is false, the constructor returns
		/// before it reads the local address or registers the callback.
		/// </summary>
		private bool m_bInitSDK = false;

		/// <summary>
		/// Listen handle checked by Disconnect. It starts at -1, and NET_DVR_StopListen_V30 runs
		/// only when the handle is zero or above.
		/// </summary>
		private int iListenHandle = -1;
		/// <summary>
		/// Alarm channel handles indexed by login id. The constructor sets all 200 slots to -1, the
		/// value that Disconnect reads as not armed.
		/// </summary>
		private int[] m_lAlarmHandle = new int[200];

		static CHCNetSDK.MSGCallBack_V31 m_falarmData_V31 = null;
		/// <summary>
		/// The connected instances by login id, so that MsgCallback_V31 hands each alarm to its own.
		/// </summary>
		static Hashtable m_connectors = Hashtable.Synchronized(new Hashtable());

		/// <summary>
		/// Scratch copies filled by ProcessCommAlarm_RULE when it reads the rule-event union. Each
		/// alarm overwrites the previous value, so they hold only the last event of their kind.
		/// </summary>
		CHCNetSDK.NET_VCA_TRAVERSE_PLANE m_struTraversePlane = new CHCNetSDK.NET_VCA_TRAVERSE_PLANE();
		CHCNetSDK.NET_VCA_AREA m_struVcaArea = new CHCNetSDK.NET_VCA_AREA();
		CHCNetSDK.NET_VCA_INTRUSION m_struIntrusion = new CHCNetSDK.NET_VCA_INTRUSION();

		/// <summary>
		/// Scratch copies for ProcessCommAlarm_PDC, one per statistics mode. On each alarm only the
		/// one matching byMode is refreshed.
		/// </summary>
		CHCNetSDK.UNION_STATFRAME m_struStatFrame = new CHCNetSDK.UNION_STATFRAME();
		CHCNetSDK.UNION_STATTIME m_struStatTime = new CHCNetSDK.UNION_STATTIME();



		/// <summary>
		/// NET_DVR_Cleanup ends every login in the process, so it runs once, when the process exits.
		/// </summary>
		static LprConnector()
		{
			// A static constructor runs once per type, so this handler is attached once per
			// process however many connectors are created.
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => CHCNetSDK.NET_DVR_Cleanup();
		}

		/// <summary>
		/// Selects the device type, initialises the SDK and, when RealTimePlatesRecognition is set,
		/// registers the shared alarm callback. No login happens here. NET_DVR_Init runs for every
		/// instance constructed. If init fails, the type fields are already set but no callback is
		/// registered.
		/// </summary>
		public LprConnector(string idDevice, string name, string location, string ip, int port, bool enable,
		                             string communicationLogin, string communicationPassword, bool realTimePlatesRecognition,
		                             bool timeDevice, bool accessDevice, bool deleteMovimentsAfterImport, bool isIntegrated,
		                             bool needCardConversion, bool needSentTwoCards, int numberToAddTwoCards, bool isLpr,
		                             bool useGroups, int addHoursInDaylightSavings, int deviceTimeZone, int valueAddInSummerTime,
		                             bool timeAndAccessMovementDefinedInDevice,bool exclusiveTaskDevice, int secondsToIgnoreMovementsFromIntegrationDevice, bool realTimeMovs)
			: base(idDevice, name, location, ip, port, enable, communicationLogin, communicationPassword, false, realTimePlatesRecognition,
				 timeDevice, accessDevice, deleteMovimentsAfterImport, isIntegrated, needCardConversion, needSentTwoCards,
				 numberToAddTwoCards, useGroups, addHoursInDaylightSavings, deviceTimeZone, valueAddInSummerTime,
				 timeAndAccessMovementDefinedInDevice, exclusiveTaskDevice, secondsToIgnoreMovementsFromIntegrationDevice, realTimeMovs)
		{

			// isLpr only chooses between the two device type pairs. The rest of the connector
			// behaves the same for both, and which event fires depends on the alarm code the
			// device sends.
			if (isLpr)
			{
				_deviceType = DevicesType.LPR;
				_timeTrackDeviceType = TimeTrackDevicesType.LPR;
			}
			else
			{
				_deviceType = DevicesType.HIKVISION_COUNTPEOPLE;
				_timeTrackDeviceType = TimeTrackDevicesType.HIKVISION_COUNTPEOPLE;
			}

			m_bInitSDK = CHCNetSDK.NET_DVR_Init();
			if (m_bInitSDK == false)
			{
				LogMessage("NET_DVR_Init error!");
				return;
			}

			else
			{

				// The buffer is sized as 16 blocks of 16 bytes. Only the first 16 bytes are read
				// below, and only when dwValidNum reports at least one address.
				byte[] strIP = new byte[16 * 16];
				uint dwValidNum = 0;
				bool bEnableBind = false;

				//get local pc ip

				if (CHCNetSDK.NET_DVR_GetLocalIP(strIP, ref dwValidNum, ref bEnableBind))
				{
					if (dwValidNum != 0)
					{
						ipDestination = Encoding.UTF8.GetString(strIP, 0, 16);
						// Index 0 is passed with binding enabled, which matches the first address
						// that was just read into ipDestination.
						CHCNetSDK.NET_DVR_SetValidIP(0, true);

					}

				}

				/* For Debug */
				CHCNetSDK.NET_DVR_SetLogToFile(3, "C:\\SdkLog\\", true);

				for (int i = 0; i < 200; i++)
				{
					m_lAlarmHandle[i] = -1;
				}

				//register the fuction return to call the alarm info


				if (RealTimePlatesRecognition)
				{
					if (m_falarmData_V31 == null)
					{
						// The delegate is kept in a field so it stays reachable while the SDK
						// holds its function pointer. A delegate held only by a local could be
						// garbage collected, and the next alarm would then call into a collected
						// delegate. The field is static and the null check means every instance
						// registers the same delegate, as the SDK keeps one for the process.
						m_falarmData_V31 = new CHCNetSDK.MSGCallBack_V31(MsgCallback_V31);
					}

					// Every instance with real-time recognition makes this call, each time with
					// the same static delegate and a zero user pointer. pUser therefore says
					// nothing about the sender, and MsgCallback_V31 routes by login id instead.
					CHCNetSDK.NET_DVR_SetDVRMessageCallBack_V31(m_falarmData_V31, System.IntPtr.Zero);
				}

			}	

		}

		/// <summary>
		/// Captures a still from channel 1 of this login into a new GUID-named JPEG, then raises
		/// LprPlate with the plate text and that path. The event is raised whether or not the
		/// capture succeeded, so its path can name a file that was never written. Any exception is
		/// logged and swallowed, and in that case no event is raised.
		/// </summary>
		public void PlateReceived(String strAlarmTime, String strDevIP, string plate)
		{

			try
			{
				string pathScreenShot = "";

				// If the pathScreenShot setting is missing, the prefix stays empty. The JPEG then
				// gets a bare file name, which is resolved against the process's current
				// directory.
				if (ConfigurationManager.AppSettings["pathScreenShot"] != null)
				{
					pathScreenShot = ConfigurationManager.AppSettings["pathScreenShot"].ToString();
				}

				// The separator is added only when a folder is configured. For example, shots
				// becomes shots\ and the file becomes shots\<guid>.jpg, instead of a file named
				// shots<guid>.jpg beside the folder.
				if (pathScreenShot != "" && pathScreenShot.EndsWith("\\") == false)
				{
					pathScreenShot = pathScreenShot + "\\";
				}


				string pathRecivedPhoto = pathScreenShot + Guid.NewGuid().ToString() + ".jpg";

				Int32 lChannel = 1;
				CHCNetSDK.NET_DVR_JPEGPARA lpJpegPara;
				lpJpegPara.wPicQuality = 0;
				lpJpegPara.wPicSize = 0xff;

				LogMessage("PlateReceived: m_lUserID: " + m_lUserID + ", path: " + pathRecivedPhoto);

				// NET_DVR_CaptureJPEGPicture writes the file itself. On failure the error code is
				// read at once and logged, and control still falls through to the event below.
				if (!CHCNetSDK.NET_DVR_CaptureJPEGPicture(m_lUserID, lChannel, ref lpJpegPara, pathRecivedPhoto))
				{
					iLastErr = CHCNetSDK.NET_DVR_GetLastError();
					LogMessage("NET_DVR_CaptureJPEGPicture failed, error code= " + iLastErr);
				}
				else
				{
					//Capture the JPEG file
					LogMessage("Successful to capture the JPEG file and the saved file is " + pathRecivedPhoto);
				}



				// The event carries strDevIP from the alarm rather than this instance's configured
				// address, together with this instance's id and name.
				base.LprPlate(this, new LprPlateReceived(_idDevice, plate, _name, pathRecivedPhoto, strDevIP));

			}
			catch (System.Exception ex)
			{
				LogMessage("Error processing plate: " + ex.Message, ex);
			}

		}

		//*********************************************************
		public void CountPeopleReceived(int numberEntries, int numberExits, int type, string str, string ip)
		{
			// Forwards the counts to the base CountPeople event together with the summary text
			// built by ProcessCommAlarm_PDC. The type argument is the statistics mode set there, 0
			// or 1.
			LogMessage(String.Format("CountPeopleReceived: numberEntries {0} | numberExits: {1} | type: {2}", numberEntries, numberExits, type));
			base.CountPeople(this, new CountPeopleReceived(_idDevice, str, _name, numberEntries, numberExits, type, ip));
		}

		/// <summary>
		/// Sink for every alarm that is neither a plate nor a people count. It only writes the
		/// three values to the log, so those alarms have no other effect.
		/// </summary>
		public void UpdateClientList(string strAlarmTime, string strDevIP, string strAlarmMsg)
		{
			LogMessage(String.Format("strAlarmTime: {0} | strDevIP: {1} | strAlarmMsg: {2}", strAlarmTime, strDevIP, strAlarmMsg));
			return;
		}

		/// <summary>
		/// The signature must match CHCNetSDK.MSGCallBack_V31. The SDK holds one callback for the
		/// process, so each alarm is handed to the instance that owns its login. Exceptions thrown
		/// by the handlers are logged here rather than thrown back into the SDK.
		/// </summary>
		public bool MsgCallback_V31(Int32 lCommand, ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			//通过lCommand来判断接收到的报警信息类型，不同的lCommand对应不同的pAlarmInfo内容
			LprConnector connector = (LprConnector)m_connectors[pAlarmer.lUserID] ?? this;
			// The boxed lUserID matches the boxed int keys of m_connectors by value. When no entry
			// exists, for example after Disconnect removed it, the alarm falls back to this: the
			// instance whose method the static delegate was bound to, which is the first instance
			// created with real-time recognition.
			try
			{
				connector.AlarmMessageHandle(lCommand, ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
			}
			catch (Exception ex)
			{
				connector.LogMessage("Error processing alarm " + lCommand, ex);
			}
			return true; //回调函数需要有返回，表示正常接收到数据；若这里没有返回TRUE，SDK后续将不再回调该函数
		}


		/// <summary>
		/// Routes by lCommand to one parser. Each parser reads pAlarmInfo as one specific
		/// structure, so the code must match the layout or PtrToStructure reads the wrong fields.
		/// Only the two plate parsers and the people-count parser raise events. The others log
		/// through UpdateClientList, except alarm type 3 in the two general parsers, which is
		/// dropped.
		/// </summary>
		public void AlarmMessageHandle(Int32 lCommand, ref  CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			switch (lCommand)
			{
				case CHCNetSDK.COMM_ALARM: //0x1100 移动侦测、视频丢失、遮挡、IO信号量等报警，对应结构体NET_DVR_ALARMINFO
					ProcessCommAlarm(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case CHCNetSDK.COMM_ALARM_V30: //4000 移动侦测、视频丢失、遮挡、IO信号量等报警，对应结构体NET_DVR_ALARMINFO_V30
					ProcessCommAlarm_V30(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case CHCNetSDK.COMM_ALARM_RULE: //1102 行为分析信息，对应结构体NET_VCA_RULE_ALARM
					ProcessCommAlarm_RULE(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case CHCNetSDK.COMM_UPLOAD_PLATE_RESULT: //0x2800 交通抓拍结果(老报警，新报警扩展为：COMM_ITS_PLATE_RESULT)
					ProcessCommAlarm_Plate(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case CHCNetSDK.COMM_ITS_PLATE_RESULT: //12368(0x3050)交通抓拍结果(新报警，老报警为：COMM_UPLOAD_PLATE_RESULT))
					ProcessCommAlarm_ITSPlate(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case CHCNetSDK.COMM_ALARM_PDC: //客流量统计报警信息 0x1103
					ProcessCommAlarm_PDC(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case 0x3056: //0x3056 车位状态信息(老报警)
					ProcessCommAlarm_PARK(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case 0x5100: //0x5100 诊断结果(人脸抓拍，能量值智能)
					ProcessCommAlarm_VQD(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case 0x1112: //0x1112 人脸抓拍结果
					ProcessCommAlarm_FaceSnap(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case 0x2902: //0x2902 人脸黑名单比对信息
					ProcessCommAlarm_FaceMatch(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case 0x4010: //0x4010 人脸侦测的结果
					ProcessCommAlarm_FaceDetect(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case 0x1127: //0x1127 报告CID事件
					ProcessCommAlarm_CIDAlarm(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case CHCNetSDK.COMM_ALARM_ACS: //0x5002 门禁主机报警信息
					ProcessCommAlarm_AcsAlarm(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				case 0x5200: //0x5200 门禁身份证刷卡信息
					ProcessCommAlarm_IDInfoAlarm(ref pAlarmer, pAlarmInfo, dwBufLen, pUser);
					break;
				// Unknown codes are logged with their number and the local time. Nothing is read
				// from pAlarmInfo.
				default:
					string stringIP = pAlarmer.sDeviceIP;
					string stringAlarm = "upload alarm，alarm message type：" + lCommand;
					UpdateClientList(DateTime.Now.ToString(), stringIP, stringAlarm);
					break;
			}
		}


		/// <summary>
		/// Reads NET_DVR_ALARMINFO and logs a description. For the channel and disk cases, the
		/// description lists each flagged index 1-based. For example, flags at indexes 0 and 2 give
		/// "1 \ 3 \ ". Only array entries equal to 1 count as flagged.
		/// </summary>
		public void ProcessCommAlarm(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_DVR_ALARMINFO struAlarmInfo = new CHCNetSDK.NET_DVR_ALARMINFO();
			// The new instance above is replaced by the marshaled copy. Later reads see this
			// managed copy, not the SDK's buffer.
			struAlarmInfo = (CHCNetSDK.NET_DVR_ALARMINFO)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_DVR_ALARMINFO));

			//报警设备IP地址
			string stringIP = pAlarmer.sDeviceIP;


			string alarmType = "";
			int i = 0;

			//报警信息类型
			switch (struAlarmInfo.dwAlarmType)
			{
				case 0:
					alarmType = "IO alarm, alarm input number：" + struAlarmInfo.dwAlarmInputNumber + "，triggered recording channel：";
					for (i = 0; i < CHCNetSDK.MAX_CHANNUM; i++)
					{
						if (struAlarmInfo.dwAlarmRelateChannel[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 1:
					alarmType = "HDD full，alarm disk number：";
					for (i = 0; i < CHCNetSDK.MAX_DISKNUM; i++)
					{
						if (struAlarmInfo.dwDiskNumber[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 2:
					alarmType = "video loss，alarm channel number：";
					for (i = 0; i < CHCNetSDK.MAX_CHANNUM; i++)
					{
						if (struAlarmInfo.dwChannel[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				// Type 3 returns before anything is logged, so such alarms leave no trace.
				case 3:
					return;
				case 4:
					alarmType = "HDD unformatted, alarm disk number：";
					for (i = 0; i < CHCNetSDK.MAX_DISKNUM; i++)
					{
						if (struAlarmInfo.dwDiskNumber[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 5:
					alarmType = "Read or Write HDD error，alarm disk number：";
					for (i = 0; i < CHCNetSDK.MAX_DISKNUM; i++)
					{
						if (struAlarmInfo.dwDiskNumber[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 6:
					alarmType = "Tampering alarm，alarm channel：";
					for (i = 0; i < CHCNetSDK.MAX_CHANNUM; i++)
					{
						if (struAlarmInfo.dwChannel[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 7:
					alarmType = "Input or Output video standard mismatch,alarm channel:";
					for (i = 0; i < CHCNetSDK.MAX_CHANNUM; i++)
					{
						if (struAlarmInfo.dwChannel[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 8:
					alarmType = "illegal access";
					break;
				// Any code above 8 ends here, with no channel or disk list.
				default:
					alarmType = "other unknown alarm info";
					break;
			}

			UpdateClientList(DateTime.Now.ToString(), stringIP, alarmType);
			return;
		}

		/// <summary>
		/// Uses the same scheme as ProcessCommAlarm over the V30 structure. Its flags are byte
		/// arrays sized by the V30 limits, and it adds types 9 to 15. Separators differ by case:
		/// the IO list uses a bare backslash and the disk-full list a single space. Anything that
		/// parses these log lines has to allow for both.
		/// </summary>
		private void ProcessCommAlarm_V30(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_DVR_ALARMINFO_V30 struAlarmInfoV30 = new CHCNetSDK.NET_DVR_ALARMINFO_V30();
			struAlarmInfoV30 = (CHCNetSDK.NET_DVR_ALARMINFO_V30)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_DVR_ALARMINFO_V30));

			//报警设备IP地址
			string stringIP = pAlarmer.sDeviceIP;

			string alarmType = "";
			int i;

			switch (struAlarmInfoV30.dwAlarmType)
			{
				case 0:
					alarmType = "IO alarm，alarm input number：" + struAlarmInfoV30.dwAlarmInputNumber +  "，triggered recording channel：";
					for (i = 0; i < (int)CHCNetSDK.MAX_CHANNUM_V30; i++)
					{
						if (struAlarmInfoV30.byAlarmRelateChannel[i] == 1)
						{
							alarmType += (i + 1) + "\\";
						}
					}
					break;
				case 1:
					alarmType = "HDD full，alarm disk number：";
					for (i = 0; i < CHCNetSDK.MAX_DISKNUM_V30; i++)
					{
						if (struAlarmInfoV30.byDiskNumber[i] == 1)
						{
							alarmType += (i + 1) + " ";
						}
					}
					break;
				case 2:
					alarmType = "Video loss，alarm channel：";
					for (i = 0; i < CHCNetSDK.MAX_CHANNUM_V30; i++)
					{
						if (struAlarmInfoV30.byChannel[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 3:
					return;
				case 4:
					alarmType = "HDD unformatted, alarm disk number：";
					for (i = 0; i < CHCNetSDK.MAX_DISKNUM_V30; i++)
					{
						if (struAlarmInfoV30.byDiskNumber[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 5:
					alarmType = "Read or Write HDD error，alarm disk number：";
					for (i = 0; i < CHCNetSDK.MAX_DISKNUM_V30; i++)
					{
						if (struAlarmInfoV30.byDiskNumber[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 6:
					alarmType = "Tampering alarm，alarm channel：";
					for (i = 0; i < CHCNetSDK.MAX_CHANNUM_V30; i++)
					{
						if (struAlarmInfoV30.byChannel[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 7:
					alarmType = "Input or Output video standard mismatch,alarm channel:";
					for (i = 0; i < CHCNetSDK.MAX_CHANNUM_V30; i++)
					{
						if (struAlarmInfoV30.byChannel[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 8:
					alarmType = "illegal access";
					break;
				case 9:
					alarmType = "Video siganl exception, alarm channel:";
					for (i = 0; i < CHCNetSDK.MAX_CHANNUM_V30; i++)
					{
						if (struAlarmInfoV30.byChannel[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 10:
					alarmType = "recording/capture is abnormal，alarm channel:";
					for (i = 0; i < CHCNetSDK.MAX_CHANNUM_V30; i++)
					{
						if (struAlarmInfoV30.byChannel[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 11:
					alarmType = "Intelligent scene changed，alarm channel:";
					for (i = 0; i < CHCNetSDK.MAX_CHANNUM_V30; i++)
					{
						if (struAlarmInfoV30.byChannel[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 12:
					alarmType = "RAID is abnormal";
					break;
				case 13:
					alarmType = "recording resolution does not match with which of front-end camera，alarm channel:";
					for (i = 0; i < CHCNetSDK.MAX_CHANNUM_V30; i++)
					{
						if (struAlarmInfoV30.byChannel[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				case 15:
					alarmType = "VCA，alarm channel:";
					for (i = 0; i < CHCNetSDK.MAX_CHANNUM_V30; i++)
					{
						if (struAlarmInfoV30.byChannel[i] == 1)
						{
							alarmType += (i + 1) + " \\ ";
						}
					}
					break;
				// Type 14 has no case and is reported as unknown, along with every value above 15.
				default:
					alarmType = "other unknown alarm info";
					break;
			}

			UpdateClientList(DateTime.Now.ToString(), stringIP, alarmType);
			return;
		}


		/// <summary>
		/// Reads a behaviour-analysis alarm and decodes the event-specific union according to
		/// wEventTypeEx. It saves any capture picture, then logs the result stamped with the
		/// device's packed time and the IPv4 address from struDevInfo, not from pAlarmer.
		/// </summary>
		private void ProcessCommAlarm_RULE(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_VCA_RULE_ALARM struRuleAlarmInfo = new CHCNetSDK.NET_VCA_RULE_ALARM();
			struRuleAlarmInfo = (CHCNetSDK.NET_VCA_RULE_ALARM)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_VCA_RULE_ALARM));

			String strRuleInfo = "";

			// dwSize is the marshaled size of the union member. Every branch below allocates
			// exactly that much, so each structure read back from the buffer has to fit within the
			// union's size.
			uint dwSize = (uint)Marshal.SizeOf(struRuleAlarmInfo.struRuleInfo.uEventParam);

			//Rule Information
			switch (struRuleAlarmInfo.struRuleInfo.wEventTypeEx)
			{
				case (ushort)CHCNetSDK.VCA_RULE_EVENT_TYPE_EX.ENUM_VCA_EVENT_TRAVERSE_PLANE:
					{
						// A C union arrives as one fixed managed field. The branch writes that
						// field to unmanaged memory and reads it back as the event's own
						// structure, then frees the buffer straight after the read.
						IntPtr ptrTraverseInfo = Marshal.AllocHGlobal((Int32)dwSize);
						Marshal.StructureToPtr(struRuleAlarmInfo.struRuleInfo.uEventParam, ptrTraverseInfo, false);
						m_struTraversePlane = (CHCNetSDK.NET_VCA_TRAVERSE_PLANE)Marshal.PtrToStructure(ptrTraverseInfo, typeof(CHCNetSDK.NET_VCA_TRAVERSE_PLANE));
						Marshal.FreeHGlobal(ptrTraverseInfo);
						strRuleInfo = "Line crossing，Object ID：" + struRuleAlarmInfo.struTargetInfo.dwID;
						break;
					}
				case (ushort)CHCNetSDK.VCA_RULE_EVENT_TYPE_EX.ENUM_VCA_EVENT_ENTER_AREA:
					{
						IntPtr ptrEnterInfo = Marshal.AllocHGlobal((Int32)dwSize);
						Marshal.StructureToPtr(struRuleAlarmInfo.struRuleInfo.uEventParam, ptrEnterInfo, false);
						m_struVcaArea = (CHCNetSDK.NET_VCA_AREA)Marshal.PtrToStructure(ptrEnterInfo, typeof(CHCNetSDK.NET_VCA_AREA));
						Marshal.FreeHGlobal(ptrEnterInfo);
						strRuleInfo = "Target entering area，Object ID：" + struRuleAlarmInfo.struTargetInfo.dwID;
						break;
					}
				case (ushort)CHCNetSDK.VCA_RULE_EVENT_TYPE_EX.ENUM_VCA_EVENT_EXIT_AREA:
					{
						IntPtr ptrExitInfo = Marshal.AllocHGlobal((Int32)dwSize);
						Marshal.StructureToPtr(struRuleAlarmInfo.struRuleInfo.uEventParam, ptrExitInfo, false);
						m_struVcaArea = (CHCNetSDK.NET_VCA_AREA)Marshal.PtrToStructure(ptrExitInfo, typeof(CHCNetSDK.NET_VCA_AREA));
						Marshal.FreeHGlobal(ptrExitInfo);
						strRuleInfo = "Target leaving area，Object ID：" + struRuleAlarmInfo.struTargetInfo.dwID;
						break;
					}
				case (ushort)CHCNetSDK.VCA_RULE_EVENT_TYPE_EX.ENUM_VCA_EVENT_INTRUSION:
					{
						IntPtr ptrIntrusionInfo = Marshal.AllocHGlobal((Int32)dwSize);
						Marshal.StructureToPtr(struRuleAlarmInfo.struRuleInfo.uEventParam, ptrIntrusionInfo, false);
						m_struIntrusion = (CHCNetSDK.NET_VCA_INTRUSION)Marshal.PtrToStructure(ptrIntrusionInfo, typeof(CHCNetSDK.NET_VCA_INTRUSION));
						Marshal.FreeHGlobal(ptrIntrusionInfo);
						Int32 i = 0;
						string strRegion = "";
						// Only the first dwPointNum entries of struPos are used. For example,
						// three points print as (x1,y1)(x2,y2)(x3,y3), with the floats in their
						// default string form.
						for (i = 0; i < m_struIntrusion.struRegion.dwPointNum; i++)
						{
							strRegion = strRegion + "(" + m_struIntrusion.struRegion.struPos[i].fX + "," + m_struIntrusion.struRegion.struPos[i].fY + ")";
						}
						strRuleInfo = "Intrusion detection，Object ID：" + struRuleAlarmInfo.struTargetInfo.dwID + "，Region range：" + strRegion;
						break;
					}
				default:
					{
						strRuleInfo = "other behaviour analysis alarm，Object ID：" + struRuleAlarmInfo.struTargetInfo.dwID;
						break;
					}
			}

			//Capture Information
			if (struRuleAlarmInfo.dwPicDataLen != 0)
			{
				// The file name is fixed and relative. FileMode.Create truncates an existing file,
				// so each rule alarm with a picture overwrites the previous one in the current
				// directory.
				FileStream fs = new FileStream("Behaviour analysis alarm capture.jpg", FileMode.Create);
				int iLen = (int)struRuleAlarmInfo.dwPicDataLen;
				byte[] by = new byte[iLen];
				Marshal.Copy(struRuleAlarmInfo.pImage, by, 0, iLen);
				fs.Write(by, 0, iLen);
				fs.Close();
			}

			//Current time
			string strRuleTime = ((struRuleAlarmInfo.dwAbsTime >> 26) + 2000).ToString();
			// dwAbsTime packs the time in bit fields. The line above adds 2000 to the bits from 26
			// up. Then come the month in bits 22–25, the day in 17–21, the hour in 12–16, the
			// minute in 6–11 and the second in 0–5. Each field is masked and printed with two
			// digits, so a minute field of 7 prints as 07.
			string strRuleTime1 = ((Int32)(struRuleAlarmInfo.dwAbsTime >> 22) & 15).ToString("d2");
			string strRuleTime2 = ((Int32)(struRuleAlarmInfo.dwAbsTime >> 17) & 31).ToString("d2");
			string strRuleTime3 = ((Int32)(struRuleAlarmInfo.dwAbsTime >> 12) & 31).ToString("d2");
			string strRuleTime4 = ((Int32)(struRuleAlarmInfo.dwAbsTime >> 6) & 63).ToString("d2");
			string strRuleTime5 = ((Int32)(struRuleAlarmInfo.dwAbsTime >> 0) & 63).ToString("d2");
			// The parts are joined as year-month-day hour:minute:second. This is the only parser
			// that passes the device time, rather than the local clock, to UpdateClientList.
			string strRuleTime6 = strRuleTime + "-" + strRuleTime1 + "-" + strRuleTime2 + " " + strRuleTime3 + ":" + strRuleTime4 + ":" + strRuleTime5;

			//IP
			string strIP = struRuleAlarmInfo.struDevInfo.struDevIP.sIpV4;

			UpdateClientList(strRuleTime6, strIP, strRuleInfo);
		}

		/// <summary>
		/// Handles the older plate result. It saves up to three pictures under names built from the
		/// login id, decodes the plate, and calls PlateReceived, which takes its own snapshot and
		/// raises LprPlate.
		/// </summary>
		private void ProcessCommAlarm_Plate(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_DVR_PLATE_RESULT struPlateResultInfo = new CHCNetSDK.NET_DVR_PLATE_RESULT();
			uint dwSize = (uint)Marshal.SizeOf(struPlateResultInfo);

			struPlateResultInfo = (CHCNetSDK.NET_DVR_PLATE_RESULT)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_DVR_PLATE_RESULT));
			String str = "";


			//保存抓拍的图片
			if (struPlateResultInfo.byResultType == 1 && struPlateResultInfo.dwPicLen != 0)
			{
				// The close-range picture is saved only when byResultType is 1 and its length is
				// non-zero. The plate and far-range pictures below depend on their lengths alone.
				// Names repeat for each login, so each alarm overwrites the last set of files.
				String str1 = "Plate_UserID_" + pAlarmer.lUserID + "_close-range picture.jpg";
				FileStream fs = new FileStream(str1, FileMode.Create);
				int iLen = (int)struPlateResultInfo.dwPicLen;
				byte[] by = new byte[iLen];
				Marshal.Copy(struPlateResultInfo.pBuffer1, by, 0, iLen);
				fs.Write(by, 0, iLen);
				fs.Close();
			}

			if (struPlateResultInfo.dwPicPlateLen != 0)
			{
				String str7 = "Plate_UserID_" + pAlarmer.lUserID + "_license plate picture.jpg";
				FileStream fs1 = new FileStream(str7, FileMode.Create);
				int iLen1 = (int)struPlateResultInfo.dwPicPlateLen;
				byte[] by1 = new byte[iLen1];
				Marshal.Copy(struPlateResultInfo.pBuffer2, by1, 0, iLen1);
				fs1.Write(by1, 0, iLen1);
				fs1.Close();
			}

			if (struPlateResultInfo.dwFarCarPicLen != 0)
			{
				String str7 = "Plate_UserID_" + pAlarmer.lUserID + "_far-range picture.jpg";
				FileStream fs1 = new FileStream(str7, FileMode.Create);
				int iLen1 = (int)struPlateResultInfo.dwFarCarPicLen;
				byte[] by1 = new byte[iLen1];
				Marshal.Copy(struPlateResultInfo.pBuffer5, by1, 0, iLen1);
				fs1.Write(by1, 0, iLen1);
				fs1.Close();
			}

			string stringIP = pAlarmer.sDeviceIP;
			//抓拍时间，建议使用此设备上传的时间：strTmpTime
			string stringTime = System.Text.Encoding.UTF8.GetString(struPlateResultInfo.byAbsTime);
			//抓拍结果
			string stringPlateLicense = System.Text.Encoding.GetEncoding("GBK").GetString(struPlateResultInfo.struPlateInfo.sLicense).TrimEnd('\0');

			// The GBK decode above is trimmed of trailing NUL padding, so a plate shorter than its
			// buffer comes out clean. The vehicle index goes only to the log.
			string stringPlateLicense2 = "ProcessCommAlarm_Plate: capture upload，license plate：" + stringPlateLicense + "，Serial number of vehicle：" + struPlateResultInfo.struVehicleInfo.dwIndex;
			LogMessage(stringPlateLicense2);

			// PlateReceived is given DateTime.Now text, not the device time decoded into
			// stringTime.
			PlateReceived(DateTime.Now.ToString(), stringIP, stringPlateLicense);

			return;
		}

		/// <summary>
		/// Handles the newer ITS plate result. Each of the first dwPicNum entries that has data is
		/// written to a file named by login id, picture type and 1-based position. For example, the
		/// second picture, of type 1, for login 0 goes to ITS_UserID_[0]_Pictype_1_Num2.jpg.
		/// </summary>
		private void ProcessCommAlarm_ITSPlate(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_ITS_PLATE_RESULT struITSPlateResultInfo = new CHCNetSDK.NET_ITS_PLATE_RESULT();
			uint dwSize = (uint)Marshal.SizeOf(struITSPlateResultInfo);

			struITSPlateResultInfo = (CHCNetSDK.NET_ITS_PLATE_RESULT)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_ITS_PLATE_RESULT));
			String str = "";

			for (int i = 0; i < struITSPlateResultInfo.dwPicNum; i++)
			{
				if (struITSPlateResultInfo.struPicInfo[i].dwDataLen != 0)
				{
					str = "ITS_UserID_[" + pAlarmer.lUserID + "]_Pictype_" + struITSPlateResultInfo.struPicInfo[i].byType + "_Num" + (i + 1) + ".jpg";
					FileStream fs = new FileStream(str, FileMode.Create);
					int iLen = (int)struITSPlateResultInfo.struPicInfo[i].dwDataLen;
					byte[] by = new byte[iLen];
					Marshal.Copy(struITSPlateResultInfo.struPicInfo[i].pBuffer, by, 0, iLen);
					fs.Write(by, 0, iLen);
					fs.Close();
				}
			}

			string stringIP = pAlarmer.sDeviceIP;
			//抓拍时间
			string stringTime = string.Format("{0:D4}", struITSPlateResultInfo.struSnapFirstPicTime.wYear) + string.Format("{0:D2}", struITSPlateResultInfo.struSnapFirstPicTime.byMonth) +
				string.Format("{0:D2}", struITSPlateResultInfo.struSnapFirstPicTime.byDay) + " " +
				string.Format("{0:D2}", struITSPlateResultInfo.struSnapFirstPicTime.byHour) + ":" +
				string.Format("{0:D2}", struITSPlateResultInfo.struSnapFirstPicTime.byMinute) + ":" +
				string.Format("{0:D2}", struITSPlateResultInfo.struSnapFirstPicTime.bySecond) + ":" +
				string.Format("{0:D3}", struITSPlateResultInfo.struSnapFirstPicTime.wMilliSec);

			// From here on the local clock is used. PlateReceived below also receives its own
			// DateTime.Now text, so the snap time formatted above is not passed on.
			stringTime = DateTime.Now.ToString();

			//抓拍结果
			string stringPlateLicense = System.Text.Encoding.GetEncoding("GBK").GetString(struITSPlateResultInfo.struPlateInfo.sLicense).TrimEnd('\0');

			string stringPlateLicense2 = "ProcessCommAlarm_ITSPlate: capture upload，license plate：" + stringPlateLicense + "，Serial number of vehicle：" + struITSPlateResultInfo.struVehicleInfo.dwIndex;
			LogMessage(stringPlateLicense2);

			PlateReceived(DateTime.Now.ToString(), stringIP, stringPlateLicense);

			return;
		}

		/// <summary>
		/// Reads a people-counting alarm and builds a summary whose tail depends on byMode. It then
		/// raises CountPeople through CountPeopleReceived with the enter and leave counts.
		/// </summary>
		private void ProcessCommAlarm_PDC(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_DVR_PDC_ALRAM_INFO struPDCInfo = new CHCNetSDK.NET_DVR_PDC_ALRAM_INFO();
			uint dwSize = (uint)Marshal.SizeOf(struPDCInfo);
			struPDCInfo = (CHCNetSDK.NET_DVR_PDC_ALRAM_INFO)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_DVR_PDC_ALRAM_INFO));

			string str = "People counting statistics，Enter number：" + struPDCInfo.dwEnterNum + "，Exit number：" + struPDCInfo.dwLeaveNum;

			uint dwUTCSize = (uint)Marshal.SizeOf(struPDCInfo.uStatModeParam);
			// The union is copied to unmanaged memory once and read back as whichever structure
			// byMode selects. The buffer is freed only after both checks.
			IntPtr ptrUTCInter = Marshal.AllocHGlobal((Int32)dwUTCSize);
			Marshal.StructureToPtr(struPDCInfo.uStatModeParam, ptrUTCInter, false);
			int iStatMode = 0;


			if (struPDCInfo.byMode == 0)//Timing method: single frame statistics
			{
				iStatMode = 0;
				m_struStatFrame = (CHCNetSDK.UNION_STATFRAME)Marshal.PtrToStructure(ptrUTCInter, typeof(CHCNetSDK.UNION_STATFRAME));

				str += "，single frame statistics，Counting relative time mark：" + m_struStatFrame.dwRelativeTime + "，Counting absolute time mark：" + m_struStatFrame.dwAbsTime;

			}

			if (struPDCInfo.byMode == 1)//Timing method: minimum period statistics
			{
				iStatMode = 1;
				m_struStatTime = (CHCNetSDK.UNION_STATTIME)Marshal.PtrToStructure(ptrUTCInter, typeof(CHCNetSDK.UNION_STATTIME));
				string strStartTime = string.Format("{0:D4}", m_struStatTime.tmStart.dwYear) +  //start time
									  string.Format("{0:D2}", m_struStatTime.tmStart.dwMonth) +
									  string.Format("{0:D2}", m_struStatTime.tmStart.dwDay) + " " +
									  string.Format("{0:D2}", m_struStatTime.tmStart.dwHour) + ":" +
									  string.Format("{0:D2}", m_struStatTime.tmStart.dwMinute) + ":" +
									  string.Format("{0:D2}", m_struStatTime.tmStart.dwSecond);

				string strStopTime = string.Format("{0:D4}", m_struStatTime.tmEnd.dwYear) +  //end time
									 string.Format("{0:D2}", m_struStatTime.tmEnd.dwMonth) +
									 string.Format("{0:D2}", m_struStatTime.tmEnd.dwDay) + " " +
									 string.Format("{0:D2}", m_struStatTime.tmEnd.dwHour) + ":" +
									 string.Format("{0:D2}", m_struStatTime.tmEnd.dwMinute) + ":" +
									 string.Format("{0:D2}", m_struStatTime.tmEnd.dwSecond);

				str += "，minimum period statistics，start time：" + strStartTime + "，end time：" + strStopTime;
			}
			Marshal.FreeHGlobal(ptrUTCInter);


			string strIP = pAlarmer.sDeviceIP;

			// Convert.ToInt32 throws OverflowException for a count above int.MaxValue.
			// MsgCallback_V31 then catches and logs it, and no CountPeople is raised. For a byMode
			// other than 0 or 1, the type stays 0 and the summary has no time part.
			CountPeopleReceived(Convert.ToInt32(struPDCInfo.dwEnterNum), Convert.ToInt32(struPDCInfo.dwLeaveNum),
				iStatMode, str, strIP);
		}

		/// <summary>
		/// Saves every parking picture that has both data and a buffer, naming each file by device
		/// IP, login id, type and 1-based index. It then logs the parking state and the GBK plate.
		/// It raises no plate event, so parking plates never reach LprPlate.
		/// </summary>
		private void ProcessCommAlarm_PARK(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_ITS_PARK_VEHICLE struParkInfo = new CHCNetSDK.NET_ITS_PARK_VEHICLE();
			uint dwSize = (uint)Marshal.SizeOf(struParkInfo);
			struParkInfo = (CHCNetSDK.NET_ITS_PARK_VEHICLE)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_ITS_PARK_VEHICLE));

			// 保存抓拍图片
			String str;
			string str2 = pAlarmer.sDeviceIP;

			for (int i = 0; i < struParkInfo.dwPicNum; i++)
			{
				if (struParkInfo.struPicInfo[i].dwDataLen != 0 && struParkInfo.struPicInfo[i].pBuffer != IntPtr.Zero)
				{
					str = "Device_Park_[" + str2 + "]_lUerID_[" + pAlarmer.lUserID + "]_Pictype_" +
						  struParkInfo.struPicInfo[i].byType +
						  "_Num" + (i + 1) + ".jpg";
					FileStream fs = new FileStream(str, FileMode.Create);
					int iLen = (int)struParkInfo.struPicInfo[i].dwDataLen;
					byte[] by = new byte[iLen];
					Marshal.Copy(struParkInfo.struPicInfo[i].pBuffer, by, 0, iLen);
					fs.Write(by, 0, iLen);
					fs.Close();
				}
			}

			string strParkError = "Parking data upload，Parking exception：" + struParkInfo.byParkError + "，Parking space No.：" + struParkInfo.byParkingNo +
								  ", Parking space status：" + struParkInfo.byLocationStatus + "，License plate number：" +
								  System.Text.Encoding.GetEncoding("GBK").GetString(struParkInfo.struPlateInfo.sLicense).TrimEnd('\0');
			UpdateClientList(DateTime.Now.ToString(), str2, strParkError);
			return;
		}

		/// <summary>
		/// Formats the diagnosis check time as yyyyMMdd HH:mm:ss from its separate fields into
		/// stringPlateLicense, which here holds a time. It then logs that time with the stream,
		/// monitor and result fields.
		/// </summary>
		private void ProcessCommAlarm_VQD(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_DVR_DIAGNOSIS_UPLOAD struDiagnosisInfo = new CHCNetSDK.NET_DVR_DIAGNOSIS_UPLOAD();
			uint dwSize = (uint)Marshal.SizeOf(struDiagnosisInfo);
			struDiagnosisInfo = (CHCNetSDK.NET_DVR_DIAGNOSIS_UPLOAD)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_DVR_DIAGNOSIS_UPLOAD));

			string stringIP = pAlarmer.sDeviceIP;


			string stringPlateLicense = string.Format("{0:D4}", struDiagnosisInfo.struCheckTime.dwYear) +
										string.Format("{0:D2}", struDiagnosisInfo.struCheckTime.dwMonth) +
										string.Format("{0:D2}", struDiagnosisInfo.struCheckTime.dwDay) + " " +
										string.Format("{0:D2}", struDiagnosisInfo.struCheckTime.dwHour) + ":" +
										string.Format("{0:D2}", struDiagnosisInfo.struCheckTime.dwMinute) + ":" +
										string.Format("{0:D2}", struDiagnosisInfo.struCheckTime.dwSecond);

			string str = "VQD result，stream ID：" + struDiagnosisInfo.sStreamID + "，Monitor IP：" + struDiagnosisInfo.sMonitorIP +
					"，Monitor channel number：" + struDiagnosisInfo.dwChanIndex +
					"，checking time：" + stringPlateLicense + "，byResult：" + struDiagnosisInfo.byResult +
					"，bySignalResult：" + struDiagnosisInfo.bySignalResult + "，byBlurResult：" + struDiagnosisInfo.byBlurResult;
			UpdateClientList(DateTime.Now.ToString(), stringIP, str);
			return;
		}

		/// <summary>
		/// Saves the background picture, if any, to one file per device IP and login, overwritten
		/// on each alarm. It then logs the front-end device address with the packed alarm time,
		/// decoded as in ProcessCommAlarm_RULE.
		/// </summary>
		private void ProcessCommAlarm_FaceSnap(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_VCA_FACESNAP_RESULT struFaceSnapInfo = new CHCNetSDK.NET_VCA_FACESNAP_RESULT();
			uint dwSize = (uint)Marshal.SizeOf(struFaceSnapInfo);
			struFaceSnapInfo = (CHCNetSDK.NET_VCA_FACESNAP_RESULT)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_VCA_FACESNAP_RESULT));

			string stringIP = pAlarmer.sDeviceIP;

			String str;
			//save image
			if (struFaceSnapInfo.dwBackgroundPicLen != 0 && struFaceSnapInfo.pBuffer2 != IntPtr.Zero)
			{
				str = "Device_FaceSnap_CapPic_[" + stringIP + "]_lUerID_[" + pAlarmer.lUserID + "].jpg";
				FileStream fs = new FileStream(str, FileMode.Create);
				int iLen = (int)struFaceSnapInfo.dwBackgroundPicLen;
				byte[] by = new byte[iLen];
				Marshal.Copy(struFaceSnapInfo.pBuffer2, by, 0, iLen);
				fs.Write(by, 0, iLen);
				fs.Close();
			}
			//save time
			string strTimeYear = ((struFaceSnapInfo.dwAbsTime >> 26) + 2000).ToString();
			string strTimeMonth = ((Int32)(struFaceSnapInfo.dwAbsTime >> 22) & 15).ToString("d2");
			string strTimeDay = ((Int32)(struFaceSnapInfo.dwAbsTime >> 17) & 31).ToString("d2");
			string strTimeHour = ((Int32)(struFaceSnapInfo.dwAbsTime >> 12) & 31).ToString("d2");
			string strTimeMinute = ((Int32)(struFaceSnapInfo.dwAbsTime >> 6) & 63).ToString("d2");
			string strTimeSecond = ((Int32)(struFaceSnapInfo.dwAbsTime >> 0) & 63).ToString("d2");
			string strTime = strTimeYear + "-" + strTimeMonth + "-" + strTimeDay + " " + strTimeHour + ":" + strTimeMinute + ":" + strTimeSecond;
			string strFaceSnapInfo = "Face capture result，Front-end Device：" + struFaceSnapInfo.struDevInfo.struDevIP.sIpV4 + "，Alarm time：" + strTime;
			UpdateClientList(DateTime.Now.ToString(), stringIP, strFaceSnapInfo);
			return;
		}

		/// <summary>
		/// Saves the snapped face and the list picture, each only when it has data. The list
		/// picture's name includes fSimilarity, so alarms with different scores create separate
		/// files. The time is unpacked from the snap's dwAbsTime.
		/// </summary>
		private void ProcessCommAlarm_FaceMatch(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_VCA_FACESNAP_MATCH_ALARM struMatchInfo = new CHCNetSDK.NET_VCA_FACESNAP_MATCH_ALARM();
			uint dwSize = (uint)Marshal.SizeOf(struMatchInfo);
			struMatchInfo = (CHCNetSDK.NET_VCA_FACESNAP_MATCH_ALARM)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_VCA_FACESNAP_MATCH_ALARM));

			string stringIP = pAlarmer.sDeviceIP;

			//save image
			String str;
			if (struMatchInfo.struSnapInfo.dwSnapFacePicLen != 0 && struMatchInfo.struSnapInfo.pBuffer1 != IntPtr.Zero)//抓拍图片
			{
				str = "Device_FaceMatch_FacePic_[" + stringIP + "]_lUerID_[" + pAlarmer.lUserID + "].jpg";
				FileStream fs = new FileStream(str, FileMode.Create);
				int iLen = (int)struMatchInfo.struSnapInfo.dwSnapFacePicLen;
				byte[] by = new byte[iLen];
				Marshal.Copy(struMatchInfo.struSnapInfo.pBuffer1, by, 0, iLen);
				fs.Write(by, 0, iLen);
				fs.Close();
			}
			if (struMatchInfo.struBlackListInfo.dwBlackListPicLen != 0 && struMatchInfo.struBlackListInfo.pBuffer1 != IntPtr.Zero)//黑名单图片
			{
				str = "Device_FaceMatch_BlackListPic_[" + stringIP + "]_lUerID_[" + pAlarmer.lUserID + "]" +
					"_fSimilarity[" + struMatchInfo.fSimilarity + "].jpg";
				FileStream fs = new FileStream(str, FileMode.Create);
				int iLen = (int)struMatchInfo.struBlackListInfo.dwBlackListPicLen;
				byte[] by = new byte[iLen];
				Marshal.Copy(struMatchInfo.struBlackListInfo.pBuffer1, by, 0, iLen);
				fs.Write(by, 0, iLen);
				fs.Close();
			}
			//save time
			string strTimeYear = ((struMatchInfo.struSnapInfo.dwAbsTime >> 26) + 2000).ToString();
			string strTimeMonth = ((Int32)(struMatchInfo.struSnapInfo.dwAbsTime >> 22) & 15).ToString("d2");
			string strTimeDay = ((Int32)(struMatchInfo.struSnapInfo.dwAbsTime >> 17) & 31).ToString("d2");
			string strTimeHour = ((Int32)(struMatchInfo.struSnapInfo.dwAbsTime >> 12) & 31).ToString("d2");
			string strTimeMinute = ((Int32)(struMatchInfo.struSnapInfo.dwAbsTime >> 6) & 63).ToString("d2");
			string strTimeSecond = ((Int32)(struMatchInfo.struSnapInfo.dwAbsTime >> 0) & 63).ToString("d2"); ;
			string strTime = strTimeYear + "-" + strTimeMonth + "-" + strTimeDay + " " + strTimeHour + ":" + strTimeMinute + ":" + strTimeSecond;
			string strSnapInfo = "Face comparison alarm, capture deivces：" + struMatchInfo.struSnapInfo.struDevInfo.struDevIP.sIpV4 + "，Capture time：" + strTime
								+ "，similarity：" + struMatchInfo.fSimilarity;
			UpdateClientList(DateTime.Now.ToString(), stringIP, strSnapInfo);
			return;
		}

		/// <summary>
		/// Only logs. No pictures are saved, and the alarm time comes from the packed dwAbsTime.
		/// </summary>
		private void ProcessCommAlarm_FaceDetect(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_DVR_FACE_DETECTION struFaceDetection = new CHCNetSDK.NET_DVR_FACE_DETECTION();
			uint dwSize = (uint)Marshal.SizeOf(struFaceDetection);
			struFaceDetection = (CHCNetSDK.NET_DVR_FACE_DETECTION)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_DVR_FACE_DETECTION));

			string stringIP = pAlarmer.sDeviceIP;

			string strTimeYear = ((struFaceDetection.dwAbsTime >> 26) + 2000).ToString();
			string strTimeMonth = ((Int32)(struFaceDetection.dwAbsTime >> 22) & 15).ToString("d2");
			string strTimeDay = ((Int32)(struFaceDetection.dwAbsTime >> 17) & 31).ToString("d2");
			string strTimeHour = ((Int32)(struFaceDetection.dwAbsTime >> 12) & 31).ToString("d2");
			string strTimeMinute = ((Int32)(struFaceDetection.dwAbsTime >> 6) & 63).ToString("d2");
			string strTimeSecond = ((Int32)(struFaceDetection.dwAbsTime >> 0) & 63).ToString("d2"); ;
			string strTime = strTimeYear + "-" + strTimeMonth + "-" + strTimeDay + " " + strTimeHour + ":" + strTimeMinute + ":" + strTimeSecond;
			string str = "Face detection result, Front-end devices：" + struFaceDetection.struDevInfo.struDevIP.sIpV4 + "，Alarm time：" + strTime;
			UpdateClientList(DateTime.Now.ToString(), stringIP, str);
			return;
		}

		/// <summary>
		/// The trigger time arrives as separate fields, so it is formatted directly with two-digit
		/// parts. The code and description byte arrays are decoded as UTF-8 and trimmed of NUL
		/// padding.
		/// </summary>
		private void ProcessCommAlarm_CIDAlarm(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_DVR_CID_ALARM struCIDAlarm = new CHCNetSDK.NET_DVR_CID_ALARM();
			uint dwSize = (uint)Marshal.SizeOf(struCIDAlarm);
			struCIDAlarm = (CHCNetSDK.NET_DVR_CID_ALARM)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_DVR_CID_ALARM));

			string stringIP = pAlarmer.sDeviceIP;


			string strYear = struCIDAlarm.struTriggerTime.wYear.ToString();
			string strMonth = struCIDAlarm.struTriggerTime.byMonth.ToString("d2");
			string strDay = struCIDAlarm.struTriggerTime.byDay.ToString("d2");
			string strHour = struCIDAlarm.struTriggerTime.byHour.ToString("d2");
			string strMinute = struCIDAlarm.struTriggerTime.byMinute.ToString("d2");
			string strSecond = struCIDAlarm.struTriggerTime.bySecond.ToString("d2");
			string strTime = strYear + "-" + strMonth + "-" + strDay + " " + strHour + ":" + strMinute + ":" + strSecond;

			string str = "CID event number，sCIDCode：" + System.Text.Encoding.UTF8.GetString(struCIDAlarm.sCIDCode).TrimEnd('\0') +
					"，sCIDDescribe：" + System.Text.Encoding.UTF8.GetString(struCIDAlarm.sCIDDescribe).TrimEnd('\0') +
					"，Report type：" + struCIDAlarm.byReportType + "，Zone number：" + struCIDAlarm.wDefenceNo + "，alarm triggering time：" + strTime;
			UpdateClientList(DateTime.Now.ToString(), stringIP, str);
			return;
		}

		/// <summary>
		/// Saves the capture picture when there is one. It then logs the major and minor codes, the
		/// card number decoded as UTF-8, the reader number and the event time.
		/// </summary>
		private void ProcessCommAlarm_AcsAlarm(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			CHCNetSDK.NET_DVR_ACS_ALARM_INFO struAcsAlarm = new CHCNetSDK.NET_DVR_ACS_ALARM_INFO();
			uint dwSize = (uint)Marshal.SizeOf(struAcsAlarm);
			struAcsAlarm = (CHCNetSDK.NET_DVR_ACS_ALARM_INFO)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_DVR_ACS_ALARM_INFO));

			string stringIP = pAlarmer.sDeviceIP;

			String str;
			//save capture picture;
			if (struAcsAlarm.dwPicDataLen != 0 && struAcsAlarm.pPicData != IntPtr.Zero)
			{
				str = "Device_Acs_CapturePic_[" + stringIP + "]_lUerID_[" + pAlarmer.lUserID + "].jpg";
				FileStream fs = new FileStream(str, FileMode.Create);
				int iLen = (int)struAcsAlarm.dwPicDataLen;
				byte[] by = new byte[iLen];
				Marshal.Copy(struAcsAlarm.pPicData, by, 0, iLen);
				fs.Write(by, 0, iLen);
				fs.Close();
			}

			string strYear = struAcsAlarm.struTime.dwYear.ToString();
			string strMonth = struAcsAlarm.struTime.dwMonth.ToString("d2");
			string strDay = struAcsAlarm.struTime.dwDay.ToString("d2");
			string strHour = struAcsAlarm.struTime.dwHour.ToString("d2");
			string strMinute = struAcsAlarm.struTime.dwMinute.ToString("d2");
			string strSecond = struAcsAlarm.struTime.dwSecond.ToString("d2");
			string strTime = strYear + "-" + strMonth + "-" + strDay + " " + strHour + ":" + strMinute + ":" + strSecond;

			string strAcsAlarmInfo = "Access controller alarm info，dwMajor：" + struAcsAlarm.dwMajor + "，dwMinor：" + struAcsAlarm.dwMinor +
							   "，Card number：" + System.Text.Encoding.UTF8.GetString(struAcsAlarm.struAcsEventInfo.byCardNo).TrimEnd('\0') +
							   "，Card Reader number：" + struAcsAlarm.struAcsEventInfo.dwCardReaderNo + "，Alarm triggering time：" + strTime;
			UpdateClientList(DateTime.Now.ToString(), stringIP, strAcsAlarmInfo);
			return;
		}

		/// <summary>
		/// Writes up to three files per swipe: the capture picture, the identity picture and the
		/// fingerprint data, each only when both its length and its pointer are set. It then logs
		/// the card number and the name, decoded as UTF-8. File names depend only on device IP and
		/// login, so each swipe overwrites the previous files.
		/// </summary>
		private void ProcessCommAlarm_IDInfoAlarm(ref CHCNetSDK.NET_DVR_ALARMER pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
		{
			String str;
			CHCNetSDK.NET_DVR_ID_CARD_INFO_ALARM struIDCardInfoAlarm = new CHCNetSDK.NET_DVR_ID_CARD_INFO_ALARM();
			uint dwSize = (uint)Marshal.SizeOf(struIDCardInfoAlarm);
			struIDCardInfoAlarm = (CHCNetSDK.NET_DVR_ID_CARD_INFO_ALARM)Marshal.PtrToStructure(pAlarmInfo, typeof(CHCNetSDK.NET_DVR_ID_CARD_INFO_ALARM));

			string stringIP = pAlarmer.sDeviceIP;
			//save capture picture
			if (struIDCardInfoAlarm.dwCapturePicDataLen != 0 && struIDCardInfoAlarm.pCapturePicData != IntPtr.Zero)
			{
				str = "Device_ID_CapturePic_[" + stringIP + "]_lUerID_[" + pAlarmer.lUserID + "].jpg";
				FileStream fs = new FileStream(str, FileMode.Create);
				int iLen = (int)struIDCardInfoAlarm.dwCapturePicDataLen;
				byte[] by = new byte[iLen];
				Marshal.Copy(struIDCardInfoAlarm.pCapturePicData, by, 0, iLen);
				fs.Write(by, 0, iLen);
				fs.Close();
			}
			//save identity picture
			if (struIDCardInfoAlarm.dwPicDataLen != 0 && struIDCardInfoAlarm.pPicData != IntPtr.Zero)
			{
				str = "Device_ID_IDPic_[" + stringIP + "]_lUerID_[" + pAlarmer.lUserID + "].jpg";
				FileStream fs = new FileStream(str, FileMode.Create);
				int iLen = (int)struIDCardInfoAlarm.dwPicDataLen;
				byte[] by = new byte[iLen];
				Marshal.Copy(struIDCardInfoAlarm.pPicData, by, 0, iLen);
				fs.Write(by, 0, iLen);
				fs.Close();
			}
			//save fingerprint data
			if (struIDCardInfoAlarm.dwFingerPrintDataLen != 0 && struIDCardInfoAlarm.pFingerPrintData != IntPtr.Zero)
			{
				str = "Device_ID_FingerPrint_[" + stringIP + "]_lUerID_[" + pAlarmer.lUserID + "].data";
				FileStream fs = new FileStream(str, FileMode.Create);
				int iLen = (int)struIDCardInfoAlarm.dwFingerPrintDataLen;
				byte[] by = new byte[iLen];
				Marshal.Copy(struIDCardInfoAlarm.pFingerPrintData, by, 0, iLen);
				fs.Write(by, 0, iLen);
				fs.Close();
			}


			string strYear = struIDCardInfoAlarm.struSwipeTime.wYear.ToString();
			string strMonth = struIDCardInfoAlarm.struSwipeTime.byMonth.ToString("d2");
			string strDay = struIDCardInfoAlarm.struSwipeTime.byDay.ToString("d2");
			string strHour = struIDCardInfoAlarm.struSwipeTime.byHour.ToString("d2");
			string strMinute = struIDCardInfoAlarm.struSwipeTime.byMinute.ToString("d2");
			string strSecond = struIDCardInfoAlarm.struSwipeTime.bySecond.ToString("d2");
			string strTime = strYear + "-" + strMonth + "-" + strDay + " " + strHour + ":" + strMinute + ":" + strSecond;
			string strIDCardInfoAlarm = "Identity Card swiping info，dwMajor：" + struIDCardInfoAlarm.dwMajor + "，dwMinor：" + struIDCardInfoAlarm.dwMinor +
				"，Identity Card number：" + System.Text.Encoding.UTF8.GetString(struIDCardInfoAlarm.struIDCardCfg.byIDNum).TrimEnd('\0') +
				"，Name：" + System.Text.Encoding.UTF8.GetString(struIDCardInfoAlarm.struIDCardCfg.byName).TrimEnd('\0') + "，Swiping card time：" + strTime;
			UpdateClientList(DateTime.Now.ToString(), stringIP, strIDCardInfoAlarm);
			return;
		}
		#endregion

		/// <summary>
		///  Connect the device by the use of ethernet
		/// </summary>
		/// <returns>True if the device was connected or false
		/// otherwise</returns>
		public override bool ConnectEthernet()
		{
			// Cleared first, so a failed attempt leaves the connector reported as disconnected.
			Connected = false;
			
			try
			{
				string IP = Ip;
				// The cast keeps the low 16 bits of the configured port. For example, 8000 passes
				// as 8000.
				Int16 Port = (short)base.Port;
				string UserName = CommunicationLogin;
				string Password = CommunicationPassword;

				CHCNetSDK.NET_DVR_DEVICEINFO_V30 DeviceInfo = new CHCNetSDK.NET_DVR_DEVICEINFO_V30();

				LogMessage("DVRIPAddress : " + IP);
				LogMessage("DVRPortNumber : " + Port);
				LogMessage("DVRUserName : " + UserName);
				LogMessage("DVRPassword : ****");


				m_lUserID = CHCNetSDK.NET_DVR_Login_V30(IP, Port, UserName, Password, ref DeviceInfo);

				LogMessage("m_lUserID: " + m_lUserID);

				// A negative id means the login failed. The error code is read at once, and the
				// method returns false without touching m_connectors or the connected flags.
				if (m_lUserID < 0)
				{
					iLastErr = CHCNetSDK.NET_DVR_GetLastError();
					LogMessage("NET_DVR_Login_V30 failed, error code= " + iLastErr);

					return false;
				}
				// Recorded before arming, so alarms arriving as soon as the channel opens already
				// find this instance. A second connector with the same login id replaces the
				// entry.
				m_connectors[m_lUserID] = this;


				// Arming depends on the same flag that decides in the constructor whether the
				// callback is registered.
				if (RealTimePlatesRecognition)
				{
					CHCNetSDK.NET_DVR_SETUPALARM_PARAM struAlarmParam = new CHCNetSDK.NET_DVR_SETUPALARM_PARAM();
					struAlarmParam.dwSize = (uint)Marshal.SizeOf(struAlarmParam);
					struAlarmParam.byLevel = 1; //0- level zero, 1 - level one
					struAlarmParam.byAlarmInfoType = 1;//智能交通设备有效，新报警信息类型
					struAlarmParam.byFaceAlarmDetection = 1;//1-人脸侦测

				
					//alarm arm
					m_lAlarmHandle[m_lUserID] = CHCNetSDK.NET_DVR_SetupAlarmChan_V41(m_lUserID, ref struAlarmParam);
					// A failed arm is logged, but the connection still counts as made. The slot
					// then holds a negative value, and Disconnect skips the close.
					if (m_lAlarmHandle[m_lUserID] < 0)
					{
						iLastErr = CHCNetSDK.NET_DVR_GetLastError();
						LogMessage("Failed to arm, Error code:" + iLastErr);
					}

				}

				Connected = true;
				_connected = true;
			}
			catch (Exception ex)
			{
				// Any exception is reported through ErrorConnectingDevice, and the method then
				// returns whatever _connected held.
				_lastError = LastError.Unknown;
				_lastErrorString = GetStringFromLastError() + "\n" + ex.Message + "\nSource : " + ex.Source;
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
			}

			return _connected;
		}

		/// <summary>
		/// Disconnects the LPR, logout any device attachedt to it
		/// </summary>
		public override bool Disconnect()
		{
			try {

				// The alarm channel is disarmed before logout because the handle belongs to the
				// login session that is closed below. With no login (m_lUserID -1) or a slot still
				// at -1, arming never happened, so the close call is skipped.
				if (m_lUserID >= 0 && !(m_lAlarmHandle[m_lUserID] < 0 ))
				{

					if (CHCNetSDK.NET_DVR_CloseAlarmChan_V30(m_lAlarmHandle[m_lUserID]) == false)
					{
						iLastErr = CHCNetSDK.NET_DVR_GetLastError();
						LogMessage("Failed to disarm, Error code:" + iLastErr);
					}
				}

				// iListenHandle starts at -1, so StopListen runs only if a listen handle was
				// stored.
				if (!(iListenHandle < 0))
				{
					CHCNetSDK.NET_DVR_StopListen_V30(iListenHandle);
				}


				// Logout uses the current m_lUserID even when no login happened. Removing the
				// entry stops routing to this instance, and later alarms for this id fall back to
				// the delegate's owner. m_lUserID and the alarm slot keep their values afterwards.
				CHCNetSDK.NET_DVR_Logout(m_lUserID);
				m_connectors.Remove(m_lUserID);
				// The SDK is one for the process and other instances may still be logged in, so
				// NET_DVR_Cleanup runs only when the process exits (see the static constructor).

				Connected = false;
				_connected = false;
				return true;
			}
			catch (Exception ex)
			{
				// Any exception marks the error as Unknown, raises ErrorConnectingDevice and
				// returns false, leaving the connected flags as they were.
				_lastError = LastError.Unknown;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}


		/// <summary>
		/// Restart the device
		/// </summary>
		/// <returns>True if the device was sucessfuly restarted or false
		/// otherwise</returns>
		public override bool Restart(string idDevices)
		{
			// Reports success without contacting the device.
			try
			{
				return true;
			}
			catch (Exception ex)
			{
				_lastError = LastError.RestartNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// This overload reports success without sending anything. Only UnlockDoor(int, int) posts
		/// to the device.
		/// </summary>
		public override bool UnlockDoor(string idDevices, int delay, int doorNumber, bool manualClosing)
		{
			try
			{
				return true;
			}
			catch (Exception ex)
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return true;
			}
		}


		


		/// <summary>
		/// Read the finger print data
		/// </summary>
		/// <returns>A string with the data or finger print if succed 
		/// otherwise an empty string</returns>
		public override string ReadFingerPrint()
		{
			// Shows the throw/catch pattern used by most overrides below. The throw always lands
			// in the catch, which sets _lastError, builds the text with GetStringFromLastError,
			// raises ErrorConnectingDevice and returns a fixed value. Here the code is set to
			// Success, yet the error event still fires and the result is empty.
			try
			{

				throw new Exception();
			}
			catch
			{
				_lastError = LastError.Success;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return String.Empty;
			}

		}

		/// <summary>
		/// Uses the same pattern, but returns an empty DataTable with no columns rather than null.
		/// </summary>
		public override DataTable ReadFingerPrintZKUSBv10()
		{
			try
			{

				throw new Exception();
			}
			catch
			{
				_lastError = LastError.Success;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return new DataTable();
			}

		}

		/// <summary>
		/// Switches the types of locks including turn stile lock, door lock and alarm light lock
		/// </summary>
		/// <param name="idDevice">the device id</param>
		/// <param name="doorNumber">the door number</param>
		/// <param name="activate">enables or disables the lock</param>
		/// <returns>true if the device was sucessfuly configured or false
		/// otherwise</returns>
		public override bool SwitchRelay(string idDevice, int doorNumber, bool activate)
		{
			// Raises the error event with Success as the code and returns false. No relay is
			// touched.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.Success;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// This method updates the SDK. Every software that
		/// uses this remote classes must call this function at the 
		/// begin of the software.
		/// </summary>
		/// <returns>True if the initializes with success
		/// false otherwise</returns>
		public override bool InitSDK()
		{
			// NET_DVR_Init is called by the constructor. This override only reports
			// UnlockNotSupported and returns false.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		///  Sets to match device access period of time
		/// </summary>
		/// <returns>True os success false otherwise</returns>
		public override bool SetAccessPeriodOfTime(DateTime startTime1, DateTime stopTime1, DateTime startTime2, DateTime stopTime2, DateTime startTime3, DateTime stopTime3)
		{
			// Reports SetAccessPeriodOfTimeNotSupported through the error event but returns true,
			// so callers that check the result see success.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.SetAccessPeriodOfTimeNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return true;
			}
		}

		#region Inbio 160 methods

		/// <summary>
		/// Remove a key from the hashtable of door readers id where the
		/// key is the serial number.
		/// </summary>
		/// <param name="key">The serial number of the device</param>
		/// <returns>true if the key was removed or false
		/// otherwise</returns>
		public override bool RemoveIDFromHashTable(string key)
		{
			// Returns false after the error event. Nothing is removed, and m_connectors is
			// untouched.
			try
			{
				throw new Exception();
			}
			catch (Exception)
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// In a very complicated way gets the firmware version
		/// </summary>
		/// <returns>a string with the version separated by comma if the version
		/// was sucessfuly readed or string empty othewise.</returns>

		public override string FirmwareVersion()
		{
			// Returns an empty string after the error event. The device info filled at login lives
			// only in a local of ConnectEthernet.
			try
			{
				throw new Exception();
			}
			catch (Exception)
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return string.Empty;
			}
		}

		/// <summary>
		/// Sets the device time to the time of this computer
		/// </summary>
		/// <param name="timeZoneGMT">Thimezone atribute of the device</param>
		/// <returns>True if the device date and time was sucessfully setted
		/// false otherwise</returns>
		public override bool SetDeviceTime(int timeZoneGMT)
		{
			// Returns false after the error event, and the device clock is not set.
			try
			{
				throw new Exception();
			}
			catch (Exception)
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// Starts real time reads
		/// </summary>
		/// <returns>True if the command was sucessfully executed 
		/// otherwise false</returns>
		public override bool StartRealTimeReads()
		{
			// Alarm delivery is started by ConnectEthernet and stopped by Disconnect. This
			// override and StopRealTimeReads only raise the error event and return false.
			try
			{
				throw new Exception();
			}
			catch (Exception)
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// Stops the real time reads
		/// </summary>
		public override bool StopRealTimeReads()
		{
			// Returns false after the error event. Disconnect is what closes the alarm channel.
			try
			{
				throw new Exception();
			}
			catch (Exception)
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// General method used to connect by serial port
		/// </summary>
		/// <returns> True if connection was sucessfully made
		/// false otherwise </returns>
		public override bool ConnectCOM()
		{
			// Only Ethernet is supported here. The method returns false after the error event.
			try
			{
				throw new Exception();
			}
			catch (Exception)
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// To cancel the current operation
		/// </summary>
		/// <returns>true if the command was suceesfully executed or false otherwise</returns>
		public override bool CancelOperation()
		{

			// Returns true and changes no state.
			return true;
		}

		/// <summary>
		/// Prepare the device to identify and capture the 
		/// finger print.
		/// </summary>
		/// <returns>True if the device is ready or false
		/// otherwise</returns>
		public override bool StartIdentifyMode()
		{
			// Fingerprint identification is not available through this connector. The method
			// returns false after the error event.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// Start to enroll a new fingerprint to the device
		/// </summary>
		/// <param name="userId">The user id</param>
		/// <param name="fingerID">The finger id (0- 9)</param>
		/// <returns>True if the device is prepared to enroll or false
		/// otherwise</returns>
		public override bool StartEnroll(int userId, int fingerID)
		{
			// Returns false after the error event, and no enrolment starts.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// This overload and the template-bytes overload below both return false after the error
		/// event. No enrol data reaches the device.
		/// </summary>
		public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// Returns false after the error event, and no face data is sent.
		/// </summary>
		public override bool SetFace(int machineNumber, int dwEnrollNumber, int faceIndex, string strFaceData, int length)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// Both SetUserInfo overloads return true without sending the user to the device.
		/// </summary>
		public override bool SetUserInfo(int dwEnrollNumber, string name, string password, int privilege, bool enabled, string RFIDCardnumber, string startTime, string endTime)
		{
			return true;
		}

		public override bool SetUserInfo(int dwEnrollNumber, string name, string password, int privilege, bool enabled, string RFIDCardnumber, bool hasAccess, string group, string startTime, string endTime)
		{
			return true;
		}

		/// <summary>
		/// Gets one user info
		/// </summary>
		/// <param name="dwEnrollNumber">The device id</param>
		/// <returns>A data table with the device data or null otherwise</returns>
		public override DataTable GetUserInfo(int dwEnrollNumber)
		{
			// Returns null after the error event, so callers must handle a null table.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return null;
			}
		}

		/// <summary>
		/// Get all user info from the device
		/// </summary>
		/// <returns>A DataTable with all users stored in the device 
		/// or null otherwise</returns>
		public override DataTable GetAllUserInfo()
		{
			// Returns null after the error event.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return null;
			}
		}

		/// <summary>
		/// Gel all users info
		/// </summary>
		/// <returns>A data table with the device datas or null otherwise</returns>
		public override DataTable GetAllUserInfo(bool getFingerPrints, bool getFaces, bool getPalm)
		{
			// Unlike the overload without arguments, this returns the table built by
			// AccessUtils.GenerateUserInformationTable rather than null.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return AccessUtils.AccessUtils.GenerateUserInformationTable();
			}
		}

		/// <summary>
		/// Returns -1 after the error event.
		/// </summary>
		public override int GetDeviceInfo(int dwInfo)
		{

			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return -1;
			}
		}

		/// <summary>
		/// Sends the sound control code the beep
		/// </summary>
		/// <returns>True, if success, or False if fails.</returns>
		public override bool Beep(int delayMS)
		{
			// Returns false after the error event, and no sound is played.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// Sends the sound control code to play the indexed WAV file
		/// </summary>
		/// <returns>True, if success, or False if fails.</returns>
		public override bool PlaySound(int index)
		{
			// PlaySound, ClearLCD and WriteToLCD return true without sending anything and without
			// raising the error event.
			try
			{
				return true;
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// Clear LCD
		/// </summary>
		/// <returns>True, if success, or False if fails.</returns>
		public override bool ClearLCD()
		{
			try
			{
				return true;
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// Write to LCD
		/// </summary>
		/// <returns>True, if success, or False if fails.</returns>
		public override bool WriteToLCD(int row, int col, string text)
		{
			try
			{
				return true;
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}


		/// <summary>
		/// Gets the product code
		/// </summary>
		public override string ProductCode()
		{
			// Returns an empty string after the error event.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns -1 after the error event, as GetDeviceInfo does.
		/// </summary>
		public override int GetDeviceStatus(int dwInfo)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return -1;
			}
		}

		/// <summary>
		/// Gets the logs transactions logs
		/// </summary>
		/// <returns>A datatable a list of loged transactions or null otherwise.</returns>
		public override DataTable GetGeneralLogData(bool byPeriod, DateTime startDate, DateTime endDate)
		{
			// Returns null after the error event. GetNewRecords calls this from its own catch, so
			// that path raises the event twice.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return null;
			}
		}

		/// <summary>
		/// Deletes on enrolldata in the device
		/// </summary>
		/// <param name="dwEnrollnumber">The enrollment id</param>
		/// <returns>True if success or false otherwise</returns>
		public override bool DeleteEnrollData(int dwEnrollnumber, int dwBackupNumber)
		{
			// Returns true and deletes nothing.
			return true;
		}

		/// <summary>
		/// Gets a template of a finger captured in the device
		/// </summary>
		///  <param name="dwEnrollNumber">The enrollment id</param>
		///  <param name="dwEMachineNumber">The machine which is storing the template</param>
		///  <param name="dwBackupNumber">The enroll backup number</param>
		/// <returns>A table with the template or null otherwise</returns>
		public override DataTable GetEnrollDataStr(int dwEnrollNumber, int dwEMachineNumber, int dwBackupNumber)
		{
			// Returns null after the error event.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return null;
			}
		}

		///<summary>
		///Deletes all administrator users from the device
		///</summary>
		///<returns>True if success or false otherwise</returns>
		public override bool ClearAdministrators()
		{
			// ClearAdministrators, ClearLog, ClearAllData and EnableDevice all return true and
			// leave the device unchanged.
			return true;
		}

		/// <summary>
		/// Clears the transaction logs stored in the device
		/// </summary>
		/// <returns>True if success or false otherwise</returns>
		public override bool ClearLog(bool byPeriod, DateTime startDate, DateTime endDate)
		{
			return true;
		}

		/// <summary>
		/// Clears all data stored in the device
		/// </summary>
		/// <returns>True if success or false otherwise</returns>
		public override bool ClearAllData()
		{
			return true;
		}

		/// <summary>
		/// Enables or Disables the device
		/// </summary>
		/// <param name="enable">if true enables the device,
		/// if false disables the device</param>
		/// <returns>True if success or false otherwise</returns>
		public override bool EnableDevice(bool enable)
		{
			return true;
		}

		/// <summary>
		/// The method returns void, so the error event is the only signal the caller gets.
		/// </summary>
		public override void SetCardNumber(int index, uint cardNumber)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
			}
		}

		/// <summary>
		/// RefreshData and ReleaseMovimentsOnBuffer both return false after the error event.
		/// </summary>
		public override bool RefreshData()
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		public override bool ReleaseMovimentsOnBuffer()
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// Returns true without sending the time zones.
		/// </summary>
		public override bool SetUserTZ(int enrollNumber, ArrayList timeZoneIds)
		{
			return true;
		}

		/// <summary>
		/// Raises the error event yet returns true, as SetGroupTZ and both throwing
		/// SetCompleteUserInfo overloads do.
		/// </summary>
		public override bool EnableUser(int enrollNumber, bool enable)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return true;
			}
		}

		public override bool SetUserGroup(int enrollNumber, string idGroup, int userGroup)
		{
			return true;
		}

		public override bool SetGroupTZ(int groupId, ArrayList timeZoneIds)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return true;
			}
		}

		public override bool SetTZInfo(int timeZoneNumber, Hashtable weekTimeZone)
		{
			return true;
		}


		/// <summary>
		/// Raises the error event but returns true. SetTZInfo above returns true with no event.
		/// </summary>
		public override bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, byte[] templates, int rfidCustomID, byte[] faceTemplates)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return true;
			}
		}

		public override bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, byte[] templates, int rfidCustomID, int scheduleGroup, byte[] faceTemplates)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return true;
			}
		}

		/// <summary>
		/// The DataTable overload returns true with no error event, unlike the two overloads above.
		/// </summary>
		public override bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, string RFIDCardnumber, int numberOfFingers, byte[] templates, int cardCustomID, int scheduleGroup, DataTable dtFaces)
		{
			return true;
		}

		/// <summary>
		/// Get the most recent records going back in time until it find a certain amount
		/// of records, should't go backwards the date passed in parameter.
		/// </summary>
		/// <returns>A table of type <see cref="System.Data.DataTable">Generallogdata</see> 
		/// that represents the records returned or null otherwise.</returns>
		public override DataTable GetNewRecords()
		{
			// Trace: the throw lands in this catch, which raises ErrorConnectingDevice.
			// GetGeneralLogData then raises it a second time and returns null. One call therefore
			// yields two events and a null table.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return GetGeneralLogData(false, DateTime.Now, DateTime.Now);
			}
		}

		/// <summary>
		/// Raises the error event and then returns true. Restart(string) returns true with no
		/// event.
		/// </summary>
		public override bool Restart()
		{
			try
			{

				throw new Exception();
			}
			catch (Exception)
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return true;
			}
		}

		/// <summary>
		/// Unlocks TNA Doors
		/// </summary>
		/// <param name="delay">Number of seconds to keep the door unlocked</param>
		/// <param name="doorNumber">The door number</param>
		public override bool UnlockDoor(int delay, int doorNumber)
		{
			// Opens the door by posting to relay doorNumber. If that post succeeded, it starts a
			// thread that waits delay seconds and posts the same relay again; delay 5 sleeps 5000
			// ms. A failed first post starts no thread. The second post's result is not checked.
			// IsBackground is set at the start of the thread, so the wait does not keep the
			// process alive.
			try
			{
				bool res = doPost(doorNumber);

				if (res)
				{
					new Thread(() =>
					{
						Thread.CurrentThread.IsBackground = true;
						Thread.Sleep(delay * 1000);
						doPost(doorNumber);
					}).Start();
				}
				return res;
			}
			catch (Exception ex)
			{
				// doPost handles its own exceptions, so this catch sees only failures around it,
				// and it still returns true.
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return true;
			}
		}

		/// <summary>
		/// Sends an empty POST with the connector's login credentials and returns true once a
		/// response arrives without exception. WebRequest throws WebException for HTTP error
		/// statuses, which lands in the catch and yields false.
		/// </summary>
		private bool doPost(int doorNumber)
		{
			try
			{
				// The door number becomes the relay query value on relays.cgi at the configured
				// address and port; door 2 gives relay=2. This local hides the HTTP_Req field.
				string HTTP_Req = "http://" + _ip + ":" + _port + "/relays.cgi?relay=" + doorNumber; // Relay open

				// Locals, so the delayed post from UnlockDoor's thread and another unlock call
				// don't share one request.
				WebRequest myWebRequest1 = WebRequest.Create(HTTP_Req);
				myWebRequest1.Credentials = new NetworkCredential(_communicationLogin, _communicationPassword);
				myWebRequest1.Method = "POST";
				myWebRequest1.ContentType = "";
				myWebRequest1.ContentLength = 0;


				// The body is not read. Closing the response stream is the only cleanup.
				Stream stream = myWebRequest1.GetResponse().GetResponseStream();



				stream.Close();
				return true;
			}
			catch (Exception ex)
			{
				LogMessage("Error do post to device: " + _ip, ex);
				return false;
			}
		}

		/// <summary>
		/// Read the Rf Id from the device
		/// </summary>
		/// <returns>True if the card was read or false otherwise</returns>
		public override bool ReadCard()
		{
			// Returns false after the error event.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// SetTimeZone and SetUserAuthorize return true and send nothing.
		/// </summary>
		public override bool SetTimeZone(string idTimeZone, int Sun1, int Sun2, int Sun3, int Mon1, int Mon2, int Mon3, int Tue1, int Tue2, int Tue3, int Wed1, int Wed2, int Wed3, int Thu1, int Thu2, int Thu3, int Fri1, int Fri2, int Fri3, int Sat1, int Sat2, int Sat3, int Hol1Time1, int Hol1Time2, int Hol1Time3, int Hol2Time1, int Hol2Time2, int Hol2Time3, int Hol3Time1, int Hol3Time2, int Hol3Time3)
		{
			return true;
		}

		public override bool SetUserAuthorize(string idEmployee, string idTimeZone, int AuthorizeDoorId)
		{
			return true;
		}

		/// <summary>
		/// Constants that represent the configurations for inbio160
		/// </summary>
		public override bool SetInBioConfigurations(string door1Name, string door2Name, string door3Name, string door4Name, int door1LockDuration, int door2LockDuration, int door3LockDuration, int door4LockDuration, int door1PunchTime, int door2PunchTime, int door3PunchTime, int door4PunchTime, string door1Sensor, string door2Sensor, string door3Sensor, string door4Sensor, int door1StatusDelay, int door2StatusDelay, int door3StatusDelay, int door4StatusDelay, bool door1Lock, bool door2Lock, bool door3Lock, bool door4Lock)
		{
			// The InBio-only members here throw NotSupportedException instead of raising the error
			// event, so callers get an exception rather than a return value.
			throw new NotSupportedException();
		}

		public override string getDoorName()
		{
			throw new NotSupportedException();
		}

		public override DataTable GetAllUserInfoInbioDoors(bool getFingerPrints, int doorsInBio)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Uses Success as the error code with the error event and returns false, like SwitchRelay.
		/// </summary>
		public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes, int versionFingerPrint)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.Success;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		public override string getWorkCode(string workCodeId)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns an empty string without throwing, unlike getWorkCode and deleteWorkCode on
		/// either side.
		/// </summary>
		public override string setWorkCode(string workCodeId, string workCodeName)
		{
			return "";
		}

		public override string deleteWorkCode(string workCodeId)
		{
			throw new NotSupportedException();
		}

		public override bool setInbioParameters(string value)
		{
			throw new NotSupportedException();
		}

		public override bool setInbioEvents(string value)
		{
			throw new NotSupportedException();
		}

		public override bool deleteInbioEvents(string value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns true without contacting the device or checking m_lUserID, so it reports a live
		/// connection even before ConnectEthernet.
		/// </summary>
		public override bool CheckConnection()
		{
			return true;
		}

		/// <summary>
		/// Read and return tag
		/// </summary>
		/// <returns>Tag informations</returns>
		public override string ReadTag()
		{
			// Returns an empty string after the error event.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return "";
			}
		}


		/// <summary>
		/// Write tag
		/// </summary>
		/// <returns>True if the tag was written or false otherwise</returns>
		public override bool WriteTag(string tagNumber)
		{
			// Returns false after the error event, and no tag is written.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// Prepare the device to identify and capture the 
		/// finger print.
		/// </summary>
		/// <returns>Template or null otherwise</returns>
		public override Byte[] StartEnrollWithReturn(int userId, int fingerID)
		{
			// Returns null after the error event, so no template comes back.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return null;
			}
		}

		/// <summary>
		/// Read and return the Rf Id from the device
		/// </summary>
		/// <returns>Card info</returns>
		public override string ReadCardWithReturn()
		{
			// Returns an empty string after the error event. ReadSystemInfo and ReadConfig below
			// do the same.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return "";
			}
		}

		/// <summary>
		/// Read and return system info
		/// </summary>
		/// <returns>system info</returns>
		public override string ReadSystemInfo()
		{
			// Returns an empty string after the error event.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return "";
			}
		}

		/// <summary>
		/// Read and return configs
		/// </summary>
		/// <returns>configs</returns>
		public override string ReadConfig()
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return "";
			}
		}

		/// <summary>
		/// Send config
		/// </summary>
		/// <returns>configs</returns>
		public override bool SetConfigurations(bool dhcp, bool useServer, bool syncTime, string ipAddress, string gateway, string subnetMask, string serverIP, string port)
		{
			// Raises the error event yet returns true, and the network settings are not applied.
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return true;
			}
		}


		/// <summary>
		/// This method and deleteInbioMultiCard both raise the error event and return true.
		/// </summary>
		public override bool setInbioMultiCard(string index, string doorId, string group1, string group2, string group3, string group4, string group5)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return true;
			}
		}

		public override bool deleteInbioMultiCard(string index, string group)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return true;
			}
		}

		/// <summary>
		/// Returns false after the error event.
		/// </summary>
		public override bool SetPalm(int machineNumber, int dwEnrollNumber, int index, string template)
		{
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// Proceeds database operations on the device (read, create, and delete)
		/// </summary>
		/// <param name="type">1 - Read - 2 - Delete - 3 - Create - 4 - Update</param>
		/// <param name="tableName">abbreviated name of the Inbio table</param>
		/// <param name="data">Parameters for the database operation</param>
		/// <param name="filter">Possible filtering of the operation</param>
		/// <param name="options">Extra options for the database operation</param>
		/// <param name="strResult">Return information from the operation</param>
		/// <returns>true is the information was sent to the device</returns>
		public override bool InbioData(int type, string tableName, string data, string filter, string options, out string strResult)
		{
			// strResult is assigned before the try because an out parameter must be set on every
			// path, including the return in the catch.
			strResult = "";
			try
			{
				throw new Exception();
			}
			catch
			{
				_lastError = LastError.UnlockNotSupported;
				_lastErrorString = GetStringFromLastError();
				ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
				return false;
			}
		}

		/// <summary>
		/// Sends the inbio information to the Inbio
		/// </summary>
		public override bool SendInbioInformation()
		{
			// Returns true and sends nothing.
			return true;
		}


		/// <summary>
		/// Captures channel 1 of the current login to &lt;path&gt;\&lt;guid&gt;.jpg and returns
		/// that path. It returns an empty string when the SDK reports failure. A null path throws
		/// NullReferenceException at EndsWith.
		/// </summary>
		public override string ScreenShot(string path)
		{
			// For example, shots becomes shots\, so the file lands inside that folder rather than
			// beside it.
			if (path.EndsWith("\\") == false)
			{
				path = path + "\\";
			}


			string pathRecivedPhoto = path + Guid.NewGuid().ToString() + ".jpg";

			LogMessage("path: " + pathRecivedPhoto);

			Int32 lChannel = 1;
			CHCNetSDK.NET_DVR_JPEGPARA lpJpegPara;
			lpJpegPara.wPicQuality = 0;
			lpJpegPara.wPicSize = 0xff;

			LogMessage("ScreenShot: m_lUserID: " + m_lUserID);

			// Unlike PlateReceived, a failed capture clears the returned path, so callers can test
			// the result for emptiness.
			if (!CHCNetSDK.NET_DVR_CaptureJPEGPicture(m_lUserID, lChannel, ref lpJpegPara, pathRecivedPhoto))
			{
				iLastErr = CHCNetSDK.NET_DVR_GetLastError();
				LogMessage("ScreenShot: NET_DVR_CaptureJPEGPicture failed, error code= " + iLastErr);
				pathRecivedPhoto = "";

			}
			else
			{
				//Capture the JPEG file
				LogMessage("ScreenShot: Successful to capture the JPEG file and the saved file is " + pathRecivedPhoto);
			}

			return pathRecivedPhoto;
		}


		/// <summary>
		/// The LED panel overrides return true and send nothing.
		/// </summary>
		public override bool SendTextLedPanel(int window, string text, string color, int font)
		{
			return true;
		}

		public override bool SendStaticTextLedPanel(int window, string text, string color, int font, int width, int height)
		{
			return true;
		}

		public override bool SendPictureLedPanel(int window, int width, int height, string picture)
		{
			return true;
		}

		#region Suprema

		/// <summary>
		/// The Suprema overrides return true and change nothing.
		/// </summary>
		public override bool SupremaRemoveDoor()
		{
			return true;
		}

		public override bool SupremaAddDoor(string doorName, int timeout, int relay, int doorPort, int doorSwitchType)
		{
			return true;
		}

		public override bool SupremaAuthConfig(string authMode, bool useServerMatching, bool useFullAccess, int authTimeout)
		{
			return true;
		}

		public override bool SupremSystemConfig(int timezone, bool syncTime, bool useInterphone, bool keyEncrypted, bool useJobCode, bool useAlphanumericID, int cameraFrequency, bool secureTamper)
		{
			return true;
		}
		#endregion

		/// <summary>
		/// Returns true. No count is held here to clear, because counts are only forwarded by
		/// CountPeopleReceived.
		/// </summary>
		public override bool ClearCountPeople()
		{
			return true;
		}

		#endregion
	}
}
