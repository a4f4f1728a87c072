/*
 * Keeps a module's external symbol names with an address for each, all starting at 0, and lets
 * callers read an address by the symbol's position in the input list.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	[Serializable]
	internal class ExtSymbolInfo
	{

		private ArrayList aOrderedSymbols;

		public uint nStartAddr;

		public Hashtable oSymbols;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FormSymbolTable(ArrayList asymbols)
		{
			this.oSymbols = new Hashtable();
			this.aOrderedSymbols = new ArrayList();
			if (asymbols != null)
			{
				for (int i = 0; i < asymbols.Count; i++)
				{
					// Hashtable.Add throws ArgumentException on a repeated or null name, leaving
					// the table partly filled.
					this.oSymbols.Add((string)asymbols[i], (uint)0);
					this.aOrderedSymbols.Add(asymbols[i]);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExtSymbolInfo()
		{
			this.oSymbols = new Hashtable();
			this.aOrderedSymbols = new ArrayList();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public uint getAddress(int index)
		{
			string text = (string)this.aOrderedSymbols[index];
			return (uint)this.oSymbols[text];
		}
	}
}
