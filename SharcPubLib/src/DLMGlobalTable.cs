/*
 * Pairs a parameter name with a packed byte payload; the default instance has an empty name and a
 * null payload.
 */
using System;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	[Serializable]
	internal class DLMGlobalTable
	{

		public byte[] packdata;

		public string paramname;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DLMGlobalTable()
		{
			this.paramname = string.Empty;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DLMGlobalTable(string param, byte[] data)
		{
			this.paramname = param;
			this.packdata = data;
		}
	}
}
