/*
 * Computes and sends the coefficients for a two-channel block biquad and builds its assembly
 * routine as a list of text lines. ReceiveData takes the UI settings for one repeat, gets
 * coefficients from EQAlg.GetCoef, and may negate the numerator. It writes five values per repeat
 * to the DSP in one call, then stores their truncated forms in that repeat's entry of gendataarr.
 * Code emits a different instruction sequence for one repeat than for several, using RepCount,
 * BlockSize, Text and SizeState32Mem.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Northwoods.Go;
using SharcPubLib;

namespace SharcPubLib
{
	///<summary>
	///Two Channel Generic filter class with all the needed functions for the audio framework
	///</summary>
	[Serializable]															
	[AlgFriendlyName("2 Channel Single Precision Floating Point (Block)")]
	public class GenSecOrderFilt2ChBlk:GenSecOrderFilt2Ch, IBlockAlg   
	{
        #region Constructor

		/// <summary>
		/// Serialization constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
        public GenSecOrderFilt2ChBlk(SerializationInfo info, StreamingContext context):base(info, context)
		{
			// ReceiveData reads gendataarr[repcount], so the list needs an entry for each repeat
			// before coefficients arrive.
			gendataarr = new ArrayList();
		}
        /// <summary>
        /// Default constructor--initializes an empty node, that has no input 
        /// or output, and no part specified.  Such a node cannot be compiled, 
        /// nor transferred to the target.
        /// </summary>
		public GenSecOrderFilt2ChBlk():base()
		{
			// Starts empty, as in the serialization constructor.
			gendataarr = new ArrayList();
		}
		#endregion  // constructor

		#region Properties
		/// <summary>
		/// Size of AlgBlockRtState on the DSP in 32-bit words
		/// </summary>
		public override long SizeState32Mem
		{
			get
			{
				// Six words plus four per repeat; for example, RepCount 2 gives 14.
				return 6 + RepCount * 4;
			}
		}

		/// <summary>
		/// Size of AlgSimdCirc on the DSP in 32-bit words
		/// </summary>
        public override long SizeSIMDCirc32Mem
		{
			get
			{
				// This block reserves no SIMD circular memory.
				return 0;
			}
		}
		#endregion  // properties

		#region Methods

		/// <summary>
		/// Writes the coefficients for the filter if frsp is selected 
		/// @param : rarr: ArrayList containing the UIs for this edge
		/// @param : repcount: The repeat count  for this edge		
		/// @value : void 
		/// </summary>
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			// Holds the truncated coefficients for this repeat and is zeroed if anything below
			// fails.
			GenSecOrderFilt2Ch.AlgDataStructure tmpstruct = (GenSecOrderFilt2Ch.AlgDataStructure)gendataarr[repcount];
			WeldeLin.FilterCoefficients tmpCoef = RALDARENCtrls.EQAlg.GetCoef(rarr, FS);
			bool invert = false;
			// Defaults apply when the UI entries below are not UIData: no inversion, and flip set
			// to true.
			bool flip = true;
			int idx = this._algCellIdx;
			int tmpstride = 0;
			try 
			{	
				// Sets up packarr before the code below fills packarr[0] through packarr[4].
				InitializePack(repcount); 
				// Skips past the UI repeats of earlier cells; for example, idx 2 with repeat
				// lengths 3 and 2 gives tmpstride 5, so repcount 1 reads UI repeat 6.
				if (idx > 0)
				{	for (int i=0; i<idx; i++)
					{	tmpstride += _cell.UIs.RepeatLength(i);	}
				}
				if (_cell.UIs.GetUIRep(tmpstride + repcount)["Invert"] is Analog.Data.UIData)
					invert = (bool)((Analog.Data.UIData)_cell.UIs.GetUIRep(tmpstride + repcount)["Invert"]).Data;
				if (_cell.UIs.GetUIRep(tmpstride + repcount)["34"] is Analog.Data.UIData)
					flip = (bool)((Analog.Data.UIData)_cell.UIs.GetUIRep(tmpstride + repcount)["34"]).Data;
				// Negating B0, B1 and B2 happens only when invert is true and flip has not been
				// set to false.
				if(invert)
				{
					if(flip)
					{		tmpCoef.B0 = -tmpCoef.B0;
							tmpCoef.B1 = -tmpCoef.B1;
							tmpCoef.B2 = -tmpCoef.B2;
					}
				}

				packarr[0].DoubleValue = tmpCoef.B0;
				packarr[0].mode = 1;
				packarr[0].parameterName = Text + "_B0_" + (repcount + 1);
				// Each repeat owns five consecutive words from 5*repcount, in the order B2, B1,
				// B0, -A2, -A1; repeat 1 uses addresses 5 to 9.
				packarr[0].address = (uint)(5*repcount + 2);
				tmpstruct.b0 = packarr[0].TruncatedValue;					
	
				packarr[1].DoubleValue = tmpCoef.B1;
				packarr[1].mode = 1;
				packarr[1].parameterName = Text + "_B1_" + (repcount + 1);
				packarr[1].address = (uint)(5*repcount + 1);						
				tmpstruct.b1 = packarr[1].TruncatedValue;					
	
				packarr[2].DoubleValue = tmpCoef.B2;
				packarr[2].mode = 1;
				packarr[2].parameterName = Text + "_B2_" + (repcount + 1);
				packarr[2].address = (uint)(5*repcount);						
				tmpstruct.b2 = packarr[2].TruncatedValue;					

				// A1 and A2 are sent negated, and their stored forms are negated back so tmpstruct
				// keeps the original sign.
				packarr[3].DoubleValue = -tmpCoef.A1;
				packarr[3].mode = 1;
				packarr[3].parameterName = Text + "_A1_" + (repcount + 1);	
				packarr[3].address = (uint)(5*repcount + 4);						
				tmpstruct.a1 = -packarr[3].TruncatedValue;					

				packarr[4].DoubleValue = -tmpCoef.A2;
				packarr[4].mode = 1;
				packarr[4].parameterName = Text + "_A2_" + (repcount + 1);
				packarr[4].address = (uint)(5*repcount + 3);						
				tmpstruct.a2 = -packarr[4].TruncatedValue;					
			    // All five values go out in one write, only after every entry is set.
			    Dsp.Write(packarr);
			}
			catch
			{
				// Any exception raised in the try block lands here, so a failed call leaves zero
				// coefficients and reports it as an invalid-coefficient error.
				tmpstruct.a1 = 0;
				tmpstruct.a2 = 0;
				tmpstruct.b0 = 0;
				tmpstruct.b1 = 0;
				tmpstruct.b2 = 0;
				throw new ArgumentOutOfRangeException("","Invalid Coefficients:  Received NaN or Infinity from Audio UI");
			}
			// Runs only after a successful write, because the catch always throws.
			this.CalculateTF();
		}

		/// <summary>
		/// Function that returns the code needed for this node
		/// @value : ArrayList
		/// </summary>
		public override ArrayList Code
		{
			get
			{
				// Each entry is one line of assembly source; labels are built from Text, so each
				// node needs its own Text to keep labels distinct.
				ArrayList DMcode = new ArrayList();
				DMcode.Add("//SIMD Specific Instructions");
				DMcode.Add(".ALIGN 2;");
				DMcode.Add(".EXTERNAL _FiltBlkStateBase0;");
				DMcode.Add("_FiltBlkTransform:");
				DMcode.Add("	PUSH STS;");
				DMcode.Add("	PUSH I0;");
				DMcode.Add("	PUSH I1;");
				DMcode.Add("	PUSH L0;");
				DMcode.Add("	PUSH L1;");
				DMcode.Add("	PUSH M0;");
				DMcode.Add("	PUSH M1;");
				// I1 is loaded from the external state base and I0 is loaded through the pointer
				// held in I5.
				DMcode.Add("	I1 = DM(_FiltBlkStateBase0);");
				DMcode.Add("	I0 = I5;");	  
				DMcode.Add("	I0 = dm(I0,M14);");	  
				// A single repeat takes the shorter sequence without the repeat loops.
				if(RepCount != 1)
				{
					DMcode.Add("	L0=" + -(5*RepCount + 1) + ";");
					DMcode.Add("	CALL _GenBiQuadOptB_32;");
					DMcode.Add("	L0=0;");
					DMcode.Add("	I0=DM(I5,M14);");
					DMcode.Add("	I1=DM(I5,M13);");
					DMcode.Add("");
					DMcode.Add("");
					// Emits four words per repeat plus four, two fewer than SizeState32Mem;
					// RepCount 2 gives "12;".
					DMcode.Add((4 + RepCount * 4) + ";");
					DMcode.Add("");
					// The loop count is half the block size with integer division; BlockSize 64
					// gives CNTR=32.
					DMcode.Add("	CNTR=" + (BlockSize/2) + "; DO " + Text + "_End UNTIL CE;");
					DMcode.Add("	PM(I0,M12)=DM(I1,M8);");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					// Loops once per repeat.
					DMcode.Add("	CNTR=" + RepCount + "; DO " + Text + "_Dmv0_Loop UNTIL CE;");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add(Text + "_Dmv0_Loop:PM(I0,M12)=DM(I1,M8),DM(I1,M8)=PM(I0,M12);");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("	CNTR=" + RepCount + "; DO " + Text);
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add(Text);
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add(Text + "_Start:");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					// Five coefficient words per repeat, matching the addresses used in
					// ReceiveData.
					DMcode.Add((5 * RepCount).ToString());
					DMcode.Add("");
					// With RepCount 2 this emits 13.
					DMcode.Add((SizeState32Mem - 1).ToString());
					DMcode.Add("");
				}
				else
				{
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("	I0=DM(I5,M14);");
					DMcode.Add("	I1=DM(I5,M13);");
					DMcode.Add("");
					DMcode.Add("");
					// The single-repeat path uses the same half-block loop count as the
					// multi-repeat path.
					DMcode.Add("	CNTR=" + (BlockSize/2) + "; DO " + Text + "_End UNTIL CE;");
					DMcode.Add("	PM(I0,M12)=DM(I1,M8);");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add(Text + "_Start:");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
					DMcode.Add("");
				}
				// Shared exit for both paths.
				DMcode.Add("	POP STS;");
				DMcode.Add("	RTS;");
				return DMcode;
			}
		}
		#endregion  //methods
	}
}
