/*
 * Declares a COM-imported queue interface, extending ITransformBase, whose Add method at dispatch
 * id 10 appends a transform object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelriRen {
	[Guid("C0842058-6E87-405C-9FFC-A112EC1C5D41")]
	[TypeIdentifier()]
	[ComImport()]
	public interface ITransformQueue : ITransformBase {
		
		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Add([In()][MarshalAs(UnmanagedType.Interface)] TransformBase pVal);
	}
}
