/*
 * COM interop declaration of a Windows Firewall rule, exposing the rule's settings as read-write
 * properties. Calls bind by dispatch ID, so each DispId must equal the COM member's ID. Strings
 * cross the boundary as BSTRs, and setters pass values inward only.
 */
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
	[ComImport]
	[TypeIdentifier]
	[Guid("AF230D27-BABA-4E42-ACED-F524F22CFCE2")]
	public interface INetFwRule
	{
		[DispId(1)]
		string Name
		{
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(1)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(2)]
		string Description
		{
			[DispId(2)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(2)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(3)]
		string ApplicationName
		{
			[DispId(3)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(3)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// Holds an IP protocol number, e.g. 6 for TCP and 17 for UDP.
		/// </summary>
		[DispId(5)]
		int Protocol
		{
			[DispId(5)]
			get;
			[DispId(5)]
			[param: In]
			set;
		}

		[DispId(6)]
		string LocalPorts
		{
			[DispId(6)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(6)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(8)]
		string LocalAddresses
		{
			[DispId(8)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(8)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(9)]
		string RemoteAddresses
		{
			[DispId(9)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(9)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// Uses NET_FW_RULE_DIRECTION_, so inbound is 1 and outbound is 2.
		/// </summary>
		[DispId(11)]
		NET_FW_RULE_DIRECTION_ Direction
		{
			[DispId(11)]
			get;
			[DispId(11)]
			[param: In]
			set;
		}

		[DispId(13)]
		string InterfaceTypes
		{
			[DispId(13)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(13)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(14)]
		bool Enabled
		{
			[DispId(14)]
			get;
			[DispId(14)]
			[param: In]
			set;
		}

		[DispId(16)]
		int Profiles
		{
			[DispId(16)]
			get;
			[DispId(16)]
			[param: In]
			set;
		}

		[DispId(17)]
		bool EdgeTraversal
		{
			[DispId(17)]
			get;
			[DispId(17)]
			[param: In]
			set;
		}

		/// <summary>
		/// Uses NET_FW_ACTION_, where 0 blocks and 1 allows.
		/// </summary>
		[DispId(18)]
		NET_FW_ACTION_ Action
		{
			[DispId(18)]
			get;
			[DispId(18)]
			[param: In]
			set;
		}
	}
}
