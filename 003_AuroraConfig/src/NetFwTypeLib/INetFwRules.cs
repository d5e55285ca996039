/*
 * COM interop declaration of the firewall rule collection, with rules added by object and removed
 * by name.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
	[ComImport]
	[Guid("9C4C6277-5027-441E-AFAE-CA1F542DA009")]
	[TypeIdentifier]
	public interface INetFwRules : IEnumerable
	{
		[DispId(2)]
		void Add([In] [MarshalAs(UnmanagedType.Interface)] INetFwRule rule);

		[DispId(3)]
		void Remove([In] [MarshalAs(UnmanagedType.BStr)] string Name);

		/// <summary>
		/// DispId -4 is the standard enumerator ID; the custom marshaler wraps the returned COM
		/// enumerator so foreach works.
		/// </summary>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();
	}
}
