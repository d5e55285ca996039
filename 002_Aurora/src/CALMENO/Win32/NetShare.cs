/*
 * Wraps two netapi32 queries: the local directory behind a named share, and the NetBIOS domain or
 * workgroup of this machine. Each method calls the API and, on a status of 0, marshals the
 * returned buffer into a matching struct, copies one string field out and frees the buffer with
 * NetApiBufferFree. Any other status throws a NetException whose message comes from the
 * FormatMessage table.
 */
using System;
using System.Runtime.InteropServices;

namespace CALMENO.Win32
{
	public class NETShare
	{
		/*
		 * Network Management return codes.
		*/
		private const int NERR_Success = 0;
		/// <summary>
		/// Codes that FormatMessage maps to text; codes not listed fall through to its generic "NET
		/// Error" message.
		/// </summary>
		private const int ERROR_ACCESS_DENIED = 5;
		private const int ERROR_NOT_ENOUGH_MEMORY = 8;
		private const int ERROR_BAD_NETPATH = 53;
		private const int ERROR_NETWORK_ACCESS_DENIED = 65;
		private const int ERROR_INVALID_PARAMETER = 87;
		private const int ERROR_INVALID_NAME = 123;
		private const int ERROR_INVALID_LEVEL = 124;
		private const int ERROR_MORE_DATA = 234;
		private const int NERR_NetNotStarted = 2102;
		private const int NERR_RemoteOnly = 2106;
		private const int NERR_ServerNotStarted = 2114;
		private const int NERR_BufTooSmall = 2123;
		private const int NERR_RemoteErr = 2127;
		private const int NERR_WkstaNotStarted = 2138;
		private const int NERR_BadTransactConfig = 2141;
		private const int NERR_NetNameNotFound = 2310;
		private const int NERR_InvalidComputer = 2351;

		/// <summary>
		/// The field order and types must mirror the native level-2 share record, because
		/// PtrToStructure reads it by position.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private struct SHARE_INFO_2
		{
			[MarshalAs(UnmanagedType.LPWStr)]
			public string shi2_netname;
			public uint shi2_type;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string shi2_remark;
			public uint shi2_permissions;
			public uint shi2_max_uses;
			public uint shi2_current_uses;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string shi2_path;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string shi2_passwd;
		};

		/// <summary>
		/// Declared as a class with sequential layout; PtrToStructure can fill classes as well as
		/// structs.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private class WKSTA_INFO_100
		{
			public int wki100_platform_id; // PLATFORM_ID_NT
			[MarshalAs(UnmanagedType.LPWStr)]
			public string wki100_computername;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string wki100_langroup;
			public int wki100_ver_major;
			public int wki100_ver_minor;
		};

		/// <summary>
		/// Creates a NetException to wrap all network system errors.
		/// </summary>
		public class NetException : Exception
		{
			/// <summary>
			/// The message text is derived from the code; for example, 2310 gives "This shared
			/// resource does not exist.".
			/// </summary>
			public NetException(int errCode) : base(FormatMessage(errCode)) { }

			public NetException(int errCode, Exception ex) : base(FormatMessage(errCode), ex) { }
		}

		/// <summary>
		/// Provides access to the netapi32 library.
		/// </summary>
		[DllImport("Netapi32", CharSet = CharSet.Auto)]
		static extern int NetApiBufferFree(IntPtr Buffer);

		/// <summary>
		/// bufptr receives a buffer allocated by the API, which must be released with
		/// NetApiBufferFree.
		/// </summary>
		[DllImport("Netapi32", CharSet = CharSet.Auto)]
		static extern int NetShareGetInfo([MarshalAs(UnmanagedType.LPWStr)] string servername, [MarshalAs(UnmanagedType.LPWStr)] string netname, int level, ref System.IntPtr bufptr);

		/// <summary>
		/// A null server queries the local computer.
		/// </summary>
		[DllImport("netapi32.dll", CharSet = CharSet.Auto)]
		static extern int NetWkstaGetInfo(string server, int level, out IntPtr info);

		/// <summary>
		/// Returns a text error message for the specified system error code.
		/// </summary>
		private static string FormatMessage(int errCode)
		{
			// Any code not listed, such as 1234, yields "NET Error 1234.".
			switch (errCode)
			{
				case ERROR_ACCESS_DENIED:
					return "The user has insufficient privilege for this operation.";
				case ERROR_NOT_ENOUGH_MEMORY:
					return "Not enough memory.";
				case ERROR_BAD_NETPATH:
					return "The network path was not found.";
				case ERROR_NETWORK_ACCESS_DENIED:
					return "Network access is denied.";
				case ERROR_INVALID_PARAMETER:
					return "Invalid parameter specified.";
				case ERROR_INVALID_NAME:
					return "Invalid name.";
				case ERROR_INVALID_LEVEL:
					return "Invalid level parameter.";
				case ERROR_MORE_DATA:
					return "More data available, buffer too small.";
				case NERR_NetNotStarted:
					return "Device driver not installed.";
				case NERR_RemoteOnly:
					return "This operation can be performed only on a server.";
				case NERR_ServerNotStarted:
					return "Server service not installed.";
				case NERR_BufTooSmall:
					return "The API return buffer is too small.";
				case NERR_RemoteErr:
					return "Error encountered while remotely.  executing function.";
				case NERR_WkstaNotStarted:
					return "The Workstation service is not started.";
				case NERR_BadTransactConfig:
					return "The server is not configured for this transaction;  IPC$ is not shared.";
				case NERR_NetNameNotFound:
					return "This shared resource does not exist.";
				case NERR_InvalidComputer:
					return "Invalid computername specified.";
				default:
					return "NET Error " + errCode + ".";
			}
		}

		/// <summary>
		/// Returns the local path for a shared directory with the info returned from NetShareGetInfo.
		/// </summary>
		public static string GetLocalPath(string host, string netName)
		{
			// Level 2 selects the SHARE_INFO_2 layout. PtrToStructure copies shi2_path into a
			// managed string, so the buffer can be freed before the path is returned.
			string retVal = null;
			IntPtr pBuffer = IntPtr.Zero;
			// A null host targets the local computer.
			int ret = NetShareGetInfo(host, netName, 2, ref pBuffer);
			if (ret == NERR_Success)
			{
				// success
				SHARE_INFO_2 si = (SHARE_INFO_2)Marshal.PtrToStructure(pBuffer, typeof(SHARE_INFO_2));
				retVal = si.shi2_path;
				// free buffer
				NetApiBufferFree(pBuffer);
			}
			else
			{
				// failure
				throw new NetException(ret);
			}
			return retVal;
		}

		/**
		 * Returns the current machine's NetBIOS domain, otherwise empty/null
		 */
		public static string GetMachineNetBiosDomain()
		{
			IntPtr pInfo = IntPtr.Zero;
			// Level 100 matches the WKSTA_INFO_100 layout, and the null server asks about the
			// local computer.
			int res = NetWkstaGetInfo(null, 100, out pInfo);
			if (NERR_Success != res)
			{
				throw new NetException(res);
			}
			WKSTA_INFO_100 info = (WKSTA_INFO_100)Marshal.PtrToStructure(pInfo, typeof(WKSTA_INFO_100));
			// The LAN group is the machine's domain or workgroup name; it is copied into a managed
			// string before the buffer is freed.
			string machDomain = info.wki100_langroup;
			// free buffer
			NetApiBufferFree(pInfo);
			return (machDomain);
		}
	}
}
