/*
 * Block-processing form of the on/off switch. It keeps the parent's state writing and replaces
 * only the generated assembly. ReserveResources takes the DSP's global block size before the base
 * reservation runs, and Code uses that size in the call to the block's processing label.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls;

namespace SharcPubLib
{
	/// <summary>
	/// A class that implements a on off switch by the use of block condition execution.
	/// </summary>
    [Serializable()]
	[AlgFriendlyName("On-Off Switch (Block)")]
	public class OnOffSwitchAlgoBlk : OnOffSwitchAlgorithm,IBlockAlg
	{
		#region costructors
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public OnOffSwitchAlgoBlk(){}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public OnOffSwitchAlgoBlk(SerializationInfo info, StreamingContext context): base(info,context){}
		#endregion

		#region methods
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int nestlevel)
		{
			// Dsp must be a BaseSharcIC. Otherwise the as cast yields null and reading
			// GlobalBlockSize throws.
			this.blockSize = (Dsp as BaseSharcIC).GlobalBlockSize;
			return base.ReserveResources(nestlevel);
		}
		public override System.Collections.ArrayList Code
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				System.Collections.ArrayList retarr = new System.Collections.ArrayList();
				retarr.Add(".SECTION/DM seg_dmda;");
				retarr.Add(".VAR output["+0x0+"];");
				retarr.Add(".VAR temp_param["+0x0+"];");
				retarr.Add(".ENDSEG;");
				retarr.Add(".SECTION/PM seg_pmco;");
				// BlockSize/8 is integer division: a block size of 64 gives 8, and 60 gives 7.
				retarr.Add("MODIFY(i0,"+this.BlockSize/8+"); call "+Text+"_proc;");
				retarr.Add("r12 = PASS r12;");
				retarr.Add("r12 = PASS r12;");
				retarr.Add("r12 = PASS r12;");
				retarr.Add(Text+"_proc:");
				retarr.Add("rts;");
				retarr.Add("call PublicRead;");
				//if 46x
				if(this.Dsp is ISharc46xDSP)
				{
					// Targets that implement ISharc46xDSP get this second PublicRead call; all
					// others get one.
					retarr.Add("call PublicRead;");
				}
				return retarr;
			}
		}
		#endregion
	}
}
