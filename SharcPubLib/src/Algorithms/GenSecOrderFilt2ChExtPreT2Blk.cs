/*
 * Loads one repeat's designed second-order coefficients into the processor for a two-channel,
 * block-processed filter and builds the assembly text for the stage. ReceiveData reads the
 * inversion options from the cell's UI, optionally negates the numerator, and stores each repeat's
 * b0 in gainsfilt. It then multiplies the stored b0 values of all repeats into one shared gain
 * word and writes the remaining coefficients divided by b0. Because gainsfilt persists across
 * calls, each call's gain uses b0 values stored by earlier repeats. The size properties and Code
 * both scale with RepCount and BlockSize.
 */
using System;
using WeldeLin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib;
using System.Runtime.Serialization;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Analog.Data;
using RALDARENCtrls;

namespace SharcPubLib
{
	[Serializable, TreeToolBoxAtt("Second Order.Extended Precision.2 Ch.Type 2"), AlgFriendlyName("2 Channel Extended Precision Floating Point Type 2(Block)")]
	public class GenSecOrderFilt2ChExtPreT2Blk : GenSecOrderFilt2ChExtPrec, IBlockAlg
	{
		/// <summary>
		/// Product of the stored b0 of every repeat, recomputed from 1 on each ReceiveData call.
		/// </summary>
		private double gain;
		/// <summary>
		/// b0 per repeat index, kept between calls; entries of repeats not yet loaded stay 0, so
		/// the product is 0 until every repeat has stored its b0.
		/// </summary>
		private double[] gainsfilt;

		public GenSecOrderFilt2ChExtPreT2Blk()
		{
      
			Color = Color.SpringGreen;
			gainsfilt = new double[17];
			gendataarr = new ArrayList();
      
		}
		/// <summary>
		/// Sets the same colour and fresh arrays as the default constructor, so stored b0 values
		/// start from zero again after loading.
		/// </summary>
		public GenSecOrderFilt2ChExtPreT2Blk(SerializationInfo info, StreamingContext context) : base(info, context)
		{
      
			Color = Color.SpringGreen;
			gainsfilt = new double[17];
			gendataarr = new ArrayList();    
		}

		public override long SizeState48Mem
		{
			get
			{
				// Four state words per repeat, so RepCount 3 gives 12.
				return RepCount*4;
			}
		}
		public override long SizeCirc48Mem
		{
			get
			{
				return 0;
			}
		}
		public override long SizeParamMem
		{
			get
			{
				// Four coefficient words per repeat plus one shared gain word: RepCount 3 gives
				// 13, and the gain sits at address 12, the last slot.
				return 4*RepCount + 1;
			}
		}
		public override long SizeScratchExtPreMem
		{
			get
			{
				// Two scratch words per sample of the block.
				return BlockSize*2;
			}
		}

		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			AlgDataStructure algdata = (AlgDataStructure)gendataarr[repcount];
			FilterCoefficients filt = EQAlg.GetCoef(rarr, FS);
			bool invoutput = false;
			bool infront = true;
			int algprecCellIdx = _algCellIdx;
			int uiidx = 0;
			//get the U/I interface index
			try
			{
				InitializePack(repcount); 
				//Create the repeat length sizes for each cell
				if (algprecCellIdx>0)
				{
					// The UI index is the sum of the repeat lengths of earlier cells: with lengths
					// 2 and 3 and _algCellIdx 2, uiidx is 5, so repeat 1 reads UI set 6.
					for (int uiloop=0;uiloop<algprecCellIdx;uiloop++)
					{
						uiidx += _cell.UIs.RepeatLength(uiloop);
					}
				}

				// Each option is read only when present as UIData; otherwise the defaults stay,
				// which are no inversion and in front.
				if (_cell.UIs.GetUIRep(uiidx+repcount)["Invert"] is UIData)
					invoutput = (bool)(_cell.UIs.GetUIRep(uiidx+repcount)["Invert"] as UIData).Data;
				if (_cell.UIs.GetUIRep(uiidx+repcount)["Infront"] is UIData)
					infront = (bool)(_cell.UIs.GetUIRep(uiidx+repcount)["Infront"] as UIData).Data;

				gain = 1;
				//if inverting output in front then make the numerator coeffs negative
				if (invoutput)
				{
					// Negation happens only when both options are set; an inverting stage that is
					// not in front keeps its coefficients here.
					if (infront)
					{
						filt.B0 = -filt.B0;
						filt.B1 = -filt.B1;
						filt.B2 = -filt.B2;
					}
				}

				// Stored after any negation, so an inverted stage adds a negative factor to the
				// gain.
				gainsfilt[repcount] = filt.B0;

				for (int loop1=0;loop1<RepCount;loop1++)
				{
					
					// For example, stored b0 values 2 and 0.5 give a gain of 1.
					gain = gain*gainsfilt[loop1];

				}

				packarr[0].DoubleValue = gain;
				packarr[0].mode = 1;
				packarr[0].parameterName = Text + "_b0" + (repcount+1).ToString();
				// Every repeat writes its gain to the same address after all the coefficient
				// blocks, so the last write holds the full product.
				packarr[0].address = (uint)(4*RepCount);
				algdata.b0 = filt.B0;

				// b1 and b2 are divided by b0 because b0 now lives in the shared gain; a b0 of 0
				// yields infinity or NaN rather than an exception.
				packarr[1].DoubleValue = filt.B1/filt.B0;
				packarr[1].mode = 1;
				packarr[1].parameterName = Text + "_b1" + (repcount+1).ToString();
				// Each repeat owns four words at 4*repcount: a2 at +0, a1 at +1, b2 at +2 and b1
				// at +3, so repeat 1 uses words 4 to 7.
				packarr[1].address = (uint)(4*repcount+3);
				algdata.b1 = filt.B1;

				packarr[2].DoubleValue = filt.B2/filt.B0;
				packarr[2].mode = 1;
				packarr[2].parameterName = Text + "_b2" + (repcount+1).ToString();
				packarr[2].address = (uint)(4*repcount+2);
				algdata.b2 = filt.B2;

				// The feedback coefficients are stored negated.
				packarr[3].DoubleValue = -filt.A1;
				packarr[3].mode = 1;
				packarr[3].parameterName = Text + "_a1" + (repcount+1).ToString();
				packarr[3].address = (uint)(4*repcount+1);
				algdata.a1 = filt.A1;

				packarr[4].DoubleValue = -filt.A2;
				packarr[4].mode = 1;
				packarr[4].parameterName = Text + "_a2" + (repcount+1).ToString();
				packarr[4].address = (uint)(4*repcount);
				algdata.a2 = filt.A2;    

				Dsp.Write(packarr);
          
			}
			catch
			{
				algdata.a1 = 0;
				algdata.a2 = 0;
				algdata.b0 = 0;
				algdata.b1 = 0;
				algdata.b2 = 0;
				throw new System.ArgumentOutOfRangeException("","Algorithm could not load Data Correctly");
			}
			CalculateTF();
		}
    
    
		public override ArrayList Code
		{
			get
			{
				// The list is rebuilt on every get, with one line of assembly text per entry.
				ArrayList temparr = new ArrayList();
				temparr.Add("NEWLINE();");
				temparr.Add("PrintReal(f0,1);");
				temparr.Add("NEWLINE();");
				temparr.Add("CALLP(DoIO);");
				temparr.Add("call InLoop;");
				temparr.Add("count = dm(__iBlock);");
				temparr.Add("CALLP(Do2Ch2ChNDelay);");
				temparr.Add("NEWLINE();");
				temparr.Add("CALLP(GenProcRestUnBlk2,PM);");

				// With more than one repeat the BLOCKSIZE==1 branch gets counters; otherwise only
				// the bare #else and #endif pair is emitted.
				if (RepCount>1)
				{
					temparr.Add("#if (BLOCKSIZE==1)");
					temparr.Add("cntr = " + this.BlockSize + ";");
					temparr.Add("NEWLINE();");
					temparr.Add("cntr = " + (-this.BlockSize) + ";");
				}
				temparr.Add("#else");
				temparr.Add("#endif");
				temparr.Add("CALLP(GenProcRest,PM);");
				// With BlockSize 64 these lines read cntr = -63, r4 = -64 and cntr = 2*RepCount.
				temparr.Add("cntr = " + (-(this.BlockSize - 1)) + ";");
				temparr.Add("r4 = " + (-this.BlockSize) + ";");
				temparr.Add("cntr = " + (RepCount*2) + ";");

				if (RepCount>1)
				{
					temparr.Add("r0 = dm(__gain1);");
					temparr.Add("f0 = pm(r0 + (0));");
					temparr.Add("r1 = dm(__currZm1_1);");
					temparr.Add("f1 = pm(r1 + (0));");
					temparr.Add("r2 = dm(__currZm1_2);");
					temparr.Add("f2 = pm(r2 + (0));");
					temparr.Add("r3 = dm(__currZm2_1);");
					temparr.Add("f3 = pm(r3 + (0));");
					temparr.Add("r4 = dm(__currZm2_2);");
					temparr.Add("f4 = pm(r4 + (0));");
					temparr.Add("f5 = 0;");
					// Loops run BlockSize-1 times, and each label is the instance's Text plus a
					// suffix, so instances with different Text get different labels.
					temparr.Add("do (pc, " + (this.BlockSize - 1) + ") until ce; " + this.Text + "_loop1:");
					temparr.Add("f10 = pm(i0,m4);");
					temparr.Add("f12 = f1;");
					temparr.Add("f1 = f0*f10;");
					temparr.Add("f0 = f0* f12;");
					temparr.Add("f5 = f5+f1;");
					temparr.Add("r4 = dm(__currZm2_2);");
					temparr.Add("f4 = pm(r4 + (0));");
					temparr.Add(Text + "_output = mr0;");
					temparr.Add("f5 = f5 + f3;");
					temparr.Add("f10 = f10 * f1;");
					temparr.Add("f2,f4= pm(r3,m5);");
					temparr.Add("f2 = f10 * f2,mr = f5 + f4;");
					temparr.Add("f3 = f5;");
					temparr.Add("f5, mr = mr + f2;");
					temparr.Add("f2 = pm(i1, m4);");
					temparr.Add("f10, f1 = f0*f2,pm(i1, m4) = f3,f3 = f2;");
				}

				// Three or more repeats add a loop over the RepCount-2 middle stages.
				if (RepCount>2)
				{
					temparr.Add("#if (BLOCKSIZE>1)");
					temparr.Add("do (pc, " + (RepCount - 2) + ") until ce; " + this.Text + "_loop2:");
					temparr.Add("f0,f2 = f10* f3,pm(i1, m4) = f1;");
					temparr.Add("pm(i1,m7) = f10;");
					temparr.Add("modify(i1, m6);");
					temparr.Add("modify(i0, m6);");
					temparr.Add("#endif");
					temparr.Add("f1 = pm(r1 + (0));");
					temparr.Add("f12 = pm(i1, m5);");
					temparr.Add("f2 = pm(r2 + (0));");
					temparr.Add("f11 = pm(i1, m5);");
					temparr.Add("NOP;");
					temparr.Add("f8 = pm(i0, m4);");
					temparr.Add("do (pc, " + (this.BlockSize - 1) + ") until ce; " + this.Text + "_loop3:");
					temparr.Add("f10 = f0*f8, f12 = pm(i1, m4);");
					temparr.Add("f9 = f1*f12;");
					temparr.Add("f1 = f0*f10;");
					temparr.Add("f13 = f2*f11;");
					temparr.Add("f5 = f10+f9;");
					temparr.Add(Text + "_mid = f5;");
					temparr.Add("f5 = f5 + f3;");
					temparr.Add("f11 = f12;");
					temparr.Add("f12 = f5;");
					temparr.Add("pm(i1, m4) = f12;");
					temparr.Add("pm(i1, m4) = f11;");
					temparr.Add(Text + "_stage = f5;");
					temparr.Add("#endif");
				}

				// This register setup is always emitted: i0 on the input buffer, i1 on the state
				// buffer, and modifiers of plus or minus 1 and 2.
				temparr.Add("i0 = dm(__inBuf);");
				temparr.Add("i1 = dm(__stateBuf);");
				temparr.Add("m4 = 1;");
				temparr.Add("m5 = -1;");
				temparr.Add("m6 = 2;");
				temparr.Add("m7 = -2;");
				temparr.Add("r0 = dm(__gain1);");
				temparr.Add("f0 = pm(r0 + (0));");
				temparr.Add("r1 = dm(__currZm1_1);");
				temparr.Add("f1 = pm(r1 + (0));");
				temparr.Add("r2 = dm(__currZm1_2);");
				temparr.Add("f2 = pm(r2 + (0));");
				temparr.Add("r3 = dm(__currZm2_1);");
				temparr.Add("f3 = pm(r3 + (0));");
				temparr.Add("r4 = dm(__currZm2_2);");
				temparr.Add("f4 = pm(r4 + (1));");
				temparr.Add("f5 = 0;");
				temparr.Add("do (pc, " + (this.BlockSize - 1) + ") until ce; " + this.Text + "_loop4:");
				temparr.Add("f10 = pm(i0,m4);");
				temparr.Add("f12 = f1;");
				temparr.Add("f9 = f2*f3;");
				temparr.Add("f13 = f4*f10;");
				temparr.Add("f1 = f0*f10;");
				temparr.Add("f0 = f0* f12;");
				temparr.Add("f5 = f5+f1;");
				temparr.Add("r4 = dm(__currZm2_2);");
				temparr.Add("f4 = pm(r4 + (0));");
				temparr.Add(Text + "_out = mr0;");
				temparr.Add("f5 = f5 + f3;");
				temparr.Add("f3 = f5;");
				temparr.Add("pm(i1, m4) = f3;");
				temparr.Add("pm(i1, m7) = f10;");
				temparr.Add("modify(i1, m7);");
				// The loop count is 2*RepCount+1, so RepCount 3 gives 7.
				temparr.Add("lcntr = " + (RepCount*2 + 1) + ";");
				temparr.Add("#endif");
				temparr.Add("CALLP(GenProcRest,PM);");

				return temparr;

			}
		}
	}
}
