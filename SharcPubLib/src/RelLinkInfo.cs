/*
 * Holds the relocation records and load addresses of one external code module. FillRelInfo splits
 * a flat list of counts and records into four per-kind lists, widening the older record format so
 * both formats end up with the same shape. SetBaseAddress fixes the bases, AddAddressOffset adds
 * to running offsets, and the nAddr properties report base plus offset.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	internal class RelLinkInfo
	{

		public uint nBaseAddrCodeA{
			[MethodImpl(MethodImplOptions.NoInlining)] get {
			return this._naddrcodeblocka;
		}
		
		}

		/// <summary>
		/// Effective address is the base from SetBaseAddress plus every offset added so far, e.g.
		/// base 0x1000 with offsets 0x20 and 0x10 gives 0x1030.
		/// </summary>
		public uint nAddrCodeA{
			[MethodImpl(MethodImplOptions.NoInlining)] get {
			return (this._naddrcodeblocka + this._noffsetcodeblocka);
		}
		
		}

		public uint nBaseAddrCodeB{
			[MethodImpl(MethodImplOptions.NoInlining)] get {
			return this._naddrcodeblockb;
		}
		
		}

		public uint nAddrCodeB{
			[MethodImpl(MethodImplOptions.NoInlining)] get {
			return (this._naddrcodeblockb + this._noffsetcodeblockb);
		}
		
		}

		public uint nOffsetCodeBlockA{
			[MethodImpl(MethodImplOptions.NoInlining)] get {
			return this._noffsetcodeblocka;
		}
		
		}

		public uint nOffsetCodeBlockB{
			[MethodImpl(MethodImplOptions.NoInlining)] get {
			return this._noffsetcodeblockb;
		}
		
		}

		public uint nAddrParam{
			[MethodImpl(MethodImplOptions.NoInlining)] get {
			return (this._naddrparam + this._noffsetparam);
		}
		
		}

		public uint nOfsetParam{
			[MethodImpl(MethodImplOptions.NoInlining)] get {
			return this._noffsetparam;
		}
		
		}

		public ArrayList aTableInCodeRelInfo;

		public ArrayList aCodeInCodeRelInfo;

		public ArrayList aBuffInCodeRelInfo;

		public ArrayList aConstInCodeRelInfo;

		public Hashtable hGlobalStateOffset;

		private uint _naddrcodeblocka;

		private uint _naddrcodeblockb;

		private uint _noffsetcodeblocka;

		private uint _noffsetcodeblockb;

		private uint _naddrparam;

		private uint _noffsetparam;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RelLinkInfo()
		{
			this.aTableInCodeRelInfo = new ArrayList();
			this.aCodeInCodeRelInfo = new ArrayList();
			this.aBuffInCodeRelInfo = new ArrayList();
			this.aConstInCodeRelInfo = new ArrayList();
			this.hGlobalStateOffset = new Hashtable();
		}

		/// <summary>
		/// Resets only the four relocation lists; hGlobalStateOffset, the bases and the offsets
		/// keep their values.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearRelInfo()
		{
			this.aTableInCodeRelInfo = new ArrayList();
			this.aCodeInCodeRelInfo = new ArrayList();
			this.aBuffInCodeRelInfo = new ArrayList();
			this.aConstInCodeRelInfo = new ArrayList();
		}

		/// <summary>
		/// A list stays empty when its count is zero, because ClearRelInfo runs first. Each count
		/// is unboxed with an int cast, so a count slot holding anything but a boxed int throws
		/// InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FillRelInfo(ArrayList aGlobalRelInfo, uint nExtModVersion)
		{
			this.ClearRelInfo();
			if (nExtModVersion > 0u)
			{
				// In the newer layout each count is followed by its records, 2 values per table or
				// code entry, 3 per buffer and 4 per constant, so counts 1,0,1,0 sit at indices 0,
				// 3, 4 and 8.
				int nTables = (int)aGlobalRelInfo[0];
				int nCodes = (int)aGlobalRelInfo[2 * nTables + 1];
				int nBuffers = (int)aGlobalRelInfo[2 * nTables + 2 * nCodes + 2];
				int nConsts = (int)aGlobalRelInfo[2 * nTables + 2 * nCodes + 3 * nBuffers + 3];
				if (nTables > 0)
				{
					// GetRange returns a view onto aGlobalRelInfo rather than a copy, so later
					// changes to that list show through here.
					this.aTableInCodeRelInfo = aGlobalRelInfo.GetRange(1, 2 * nTables);
				}
				if (nCodes > 0)
				{
					this.aCodeInCodeRelInfo = aGlobalRelInfo.GetRange(2 * nTables + 2, 2 * nCodes);
				}
				if (nBuffers > 0)
				{
					this.aBuffInCodeRelInfo = aGlobalRelInfo.GetRange(2 * nTables + 2 * nCodes + 3, 3 * nBuffers);
				}
				if (nConsts > 0)
				{
					this.aConstInCodeRelInfo = aGlobalRelInfo.GetRange(2 * nTables + 2 * nCodes + 3 * nBuffers + 4, nConsts * 4);
					return;
				}
			}
			else
			{
				// The older layout has one value fewer per record (1, 1, 2 and 3), so the counts
				// sit at 0, nTables+1, nTables+nCodes+2 and nTables+nCodes+2*nBuffers+3.
				int nTables = (int)aGlobalRelInfo[0];
				int nCodes = (int)aGlobalRelInfo[nTables + 1];
				int nBuffers = (int)aGlobalRelInfo[nTables + nCodes + 2];
				int nConsts = (int)aGlobalRelInfo[nTables + nCodes + 2 * nBuffers + 3];
				if (nTables > 0)
				{
					ArrayList range = aGlobalRelInfo.GetRange(1, nTables);
					this.aTableInCodeRelInfo = new ArrayList();
					foreach (object obj in range)
					{
						// A 0 is put before each record to match the newer layout's width; e.g.
						// [2, a, b, ...] yields [0, a, 0, b].
						this.aTableInCodeRelInfo.Add(0);
						this.aTableInCodeRelInfo.Add((int)obj);
					}
				}
				if (nCodes > 0)
				{
					ArrayList range2 = aGlobalRelInfo.GetRange(nTables + 2, nCodes);
					this.aCodeInCodeRelInfo = new ArrayList();
					foreach (object obj in range2)
					{
						this.aCodeInCodeRelInfo.Add(0);
						this.aCodeInCodeRelInfo.Add((int)obj);
					}
				}
				if (nBuffers > 0)
				{
					ArrayList range3 = aGlobalRelInfo.GetRange(nTables + nCodes + 3, 2 * nBuffers);
					this.aBuffInCodeRelInfo = new ArrayList();
					for (int i = 0; i < range3.Count; i += 2)
					{
						this.aBuffInCodeRelInfo.Add(0);
						this.aBuffInCodeRelInfo.Add(range3[i]);
						this.aBuffInCodeRelInfo.Add(range3[i + 1]);
					}
				}
				if (nConsts > 0)
				{
					ArrayList range4 = aGlobalRelInfo.GetRange(nTables + nCodes + 2 * nBuffers + 4, 3 * nConsts);
					this.aConstInCodeRelInfo = new ArrayList();
					for (int j = 0; j < range4.Count; j += 3)
					{
						this.aConstInCodeRelInfo.Add(0);
						this.aConstInCodeRelInfo.Add(range4[j]);
						this.aConstInCodeRelInfo.Add(range4[j + 1]);
						this.aConstInCodeRelInfo.Add(range4[j + 2]);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddAddressOffset(uint nCodeAddrOffsetA, uint nCodeAddrOffsetB, uint nParamAddrOffset)
		{
			// Offsets accumulate across calls and SetBaseAddress does not reset them, so adding
			// the same offset twice shifts the addresses twice.
			this._noffsetcodeblocka += nCodeAddrOffsetA;
			this._noffsetcodeblockb += nCodeAddrOffsetB;
			this._noffsetparam += nParamAddrOffset;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetBaseAddress(uint nAddrCodeA, uint nAddrCodeB, uint nAddrParam)
		{
			this._naddrcodeblocka = nAddrCodeA;
			this._naddrcodeblockb = nAddrCodeB;
			this._naddrparam = nAddrParam;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetGlobalStateTable(Hashtable hGlobalOffsetTable)
		{
			// Stores the caller's table itself, so later edits by the caller are seen here.
			this.hGlobalStateOffset = hGlobalOffsetTable;
		}
	}
}
