/*
 * Selects one of twelve block inputs, emits its assembly listing and sends the chosen input to the
 * processor. ReserveResources and ReturnResources push and pop one AlgDataStructure per call on
 * gendataarr. ReceiveData must come after those reservations: it copies one value into each record
 * and writes the position of the last non-zero value through a FixInt32Package. Code does not read
 * that state and builds the same fixed listing as the other block selectors.
 */
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace SharcPubLib
{
	/// <summary>
	/// 12:1 Multiplexer
	/// </summary>
	[AlgFriendlyName("12 Channel Mux (Block)")]
	[TreeToolBoxAtt("Multiplexers.Switch." + "No Slew (Standard).12 Ch")]
	[PinsAttribute(12, 12)]
	[PinNameAtt(new string[] {
			"Input",
			"Input",
			"Input",
			"Input",
			"Input",
			"Input",
			"Input",
			"Input",
			"Input",
			"Input",
			"Input",
			"Input"
		}, new string[] {
			"Output ch1",
			"Output ch2",
			"Output ch3",
			"Output ch4",
			"Output ch5",
			"Output ch6",
			"Output ch7",
			"Output ch8",
			"Output ch9",
			"Output ch10",
			"Output ch11",
			"Output ch12"
		})]
	[Serializable()]
	public class Mux12ChSwitchBlk : BaseSharcAlgorithm, IMux12, ISharcDSP, ISharc46xDSP, IBlockAlg
	{
		// Per-instance record: one is added for each ReserveResources call, and ReceiveData fills
		// its scale.
		private class AlgDataStructure
		{
			public double scale;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public AlgDataStructure()
            {
            }
        }

		// Replaced by InitializePack on every ReceiveData call, so it holds only the most recent
		// selection.
		private FixInt32Package pack;

		// Used as a stack: records are appended on reserve and removed from the end on return, and
		// ReceiveData pairs record i with received value i.
		private ArrayList gendataarr;

		/// <summary>
		/// Amount of State32 or PM memory used (depending on CPUType) per instance.
		/// </summary>
		public override long SizeState32Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0L;
            }
		}

		/// <summary>
		/// Amount of State48 or DM memory used per instance.
		/// </summary>
		public override long SizeState48Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0L;
            }
		}

		/// <summary>
		/// Amount of State Parameter or PM memory used per instance.
		/// </summary>
		public override long SizeParamMem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // One parameter word per instance, matching the single selection value written in
                // ReceiveData; every other memory size is zero.
                return 1L;
            }
		}

		/// <summary>
		/// Amount of Circular DM memory used per instance. 
		/// </summary>
		public override long SizeCirc32Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0L;
            }
		}

		/// <summary>
		/// The amount of Circular or DM memory used per instance.
		/// </summary>
		public override long SizeCirc48Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0L;
            }
		}

        /// <summary>
        /// ReserveResources 
        /// </summary>
        /// <param name="repcount"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int repcount)
		{
			AlgDataStructure algDataStructure = new AlgDataStructure();
			gendataarr.Add(algDataStructure);
			return true;
		}

        /// <summary>
        /// ReturnResources from pool
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
		{
			// Removes the most recently reserved record; on an empty list RemoveAt(-1) throws, so
			// each call must match an earlier ReserveResources.
			gendataarr.RemoveAt(gendataarr.Count - 1);
		}

        /// <summary>
        /// Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mux12ChSwitchBlk() : base()
		{
			gendataarr = new ArrayList();
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mux12ChSwitchBlk(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The list starts empty here as well, because reserved records are not read back from
			// info.
			gendataarr = new ArrayList();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializePack(int rep)
		{
			pack = new FixInt32Package(this, base.Dsp, string.Empty, 32, 0, -1, "Selection");
		}

        /// <summary>
        /// ReceiveData from graph members after ReserveResources
        /// </summary>
        /// <param name="dataarr"></param>
        /// <param name="repcount"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
		{
            try
			{
				InitializePack(dataarr.Count);
				AlgDataStructure algDataStructure;
				for (int i = 0; i < dataarr.Count; i++)
				{
					// Requires at least dataarr.Count reserved records, one per received value.
					algDataStructure = (AlgDataStructure)gendataarr[i];
					algDataStructure.scale = (double)dataarr[i];
					// Each non-zero entry overwrites the selection, so the last one wins: for {0,
					// 1, 0, 2} the value written is 3, its zero-based position. If every entry is
					// zero, the package keeps the values it was constructed with.
					if ((double)dataarr[i] != 0.0)
					{
						pack.DoubleValue = i;
						pack.mode = 1;
						pack.parameterName = base.Text + "Selection";
						pack.address = 0u;
					}
				}
				// Written once after the whole list is scanned, so only one selection reaches the
				// processor per call.
				base.Dsp.Write(pack);
                CalculateTF();
            }
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// CodeGeneration
		/// </summary>
		public override ArrayList Code
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				ArrayList arrayList = new ArrayList();
				arrayList.Add("#define SLEW");
				arrayList.Add("#define NOSLEW");
				arrayList.Add("#define USEPARAMS");
				arrayList.Add("#define NOINIT");
				arrayList.Add(".section/dm seg_dmda;");
				arrayList.Add("." + Text + "_scale:4;");
				arrayList.Add(".var padscale;");
				arrayList.Add(".var .dat_mux_12ch;");
				arrayList.Add(".var next;");
				arrayList.Add(".section/pm pm_code;");
				arrayList.Add("dis m_mode1;");
				arrayList.Add(".var .dat_mux_12ch;");
				arrayList.Add("#define USEMUTE");
				ArrayList arrayList2 = arrayList;
				// Slot 1 is filled below with the BlockSize count, so the joined line matches the
				// other selectors: BlockSize 48 gives ".SDFASTSAFE .var 12_data[" + Text + "];".
				string[] array = new string[5] { ".SDFASTSAFE .var ", null, "_data[", Text, "];" };
				int num = BlockSize / 4;
				array[1] = num.ToString();
				arrayList2.Add(string.Concat(array));
				arrayList.Add("l4 = 0;");
				arrayList.Add("l5 = 0;");
				arrayList.Add("l4 = 0;");
				arrayList.Add(Text + "_mute:");
				arrayList.Add(Text + "_code:");
				arrayList.Add("rts;");
				arrayList.Add("null=pm(0x3FFF);");
				// When the target Dsp implements ISharc46xDSP, the closing line is repeated.
				if (base.Dsp is ISharc46xDSP)
				{
					arrayList.Add("null=pm(0x3FFF);");
				}
				return arrayList;
			}
		}
	}
}
