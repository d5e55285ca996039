/*
 * COM interop view of the firewall policy, exposing only its rule collection.
 */
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
	[ComImport]
	[Guid("98325047-C671-4174-8D81-DEFCD3F03186")]
	[TypeIdentifier]
	public interface INetFwPolicy2
	{
		[DispId(7)]
		INetFwRules Rules
		{
			[DispId(7)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
}
