/*
 * Implements one channel of cascaded second-order filter stages for a signal processor, in
 * extended-precision floating point. ReserveResources adds one coefficient record per stage.
 * ReceiveData turns a stage's equaliser settings into b0, b1, b2, a1 and a2, writes them to five
 * parameter words and keeps the truncated values. CalculateTF then multiplies the input pin's
 * response by every stage and passes the result to the output pin. It reuses cached z^-1 and z^-2
 * arrays, which SetFS clears, and Code returns the processor instructions emitted for the block.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.ComplexN;
using Analog.Data;
using RALDARENCtrls;
using WeldeLin;


namespace SharcPubLib
{

	[Serializable] 
	[PinsAttribute(1,1)]
	
	[PinNameAtt(new string[]{"Ch1 Input"},  new string[]{"Ch1 Output"})]

	[AlgFriendlyName("1 Channel Extended Precision Floating Point")]
	[TreeToolBoxAtt("Second Order.Extended Precision.1 Ch")]

	//BaseSharcAlgorithm is an abstract class that includes all of the properties 
	//and functionalties that are needed for a Sharc algorithm
	public class GenSecOrderFiltExtPrec:BaseSharcAlgorithm, IEQ, ISharcDSP, ISharc46xDSP
	{
		#region Parameters
			// One AlgDataStructure per stage, indexed by repetition number. ReceiveData reads it
			// by index, and CalculateTF walks all of it.
			protected ArrayList gendataarr;
			// Five packages for the stage being written, rebuilt by InitializePack on every
			// ReceiveData call.
			protected FloatPackage[] packarr;
		#endregion Parameters
		#region TF data 
			private ComplexArr data;
			// Delay-term arrays are built lazily from the first frequency grid seen and kept until
			// SetFS nulls them.
			private ComplexArr zminusone, zminustwo, result; //for TF calculations
		#endregion TF data

		#region Memory
			public override long SizeState32Mem 
			{get {return 0;}}
		
			public override long SizeState48Mem 
			{get {return 0;}}
		
			// Each stage takes five parameter words, one per coefficient, so RepCount 4 needs 20
			// words at addresses 0 to 19.
			public override long SizeParamMem 
			{get {return 5*RepCount;}}

			public override long SizeCirc32Mem 
			{get {return 0;}}

			// Three fixed circular 48-bit words plus two per stage, so RepCount 4 needs 11.
			public override long SizeCirc48Mem
			{get {return 3 + RepCount*2;}}
		#endregion MemorySize

		#region Constructors
			public GenSecOrderFiltExtPrec ():base()
			{
				gendataarr = new ArrayList();
			}
			// The stage list always starts empty here, so stages must be reserved again before
			// ReceiveData can index them.
			public GenSecOrderFiltExtPrec ( SerializationInfo info, StreamingContext context):base(info,context)
			{
				gendataarr = new ArrayList();
			}
		#endregion Constructors

		#region IAlgorithm Implementation
			#region Resources
				// Adds one empty coefficient record. ReceiveData needs at least repcount+1 of
				// these, otherwise the list lookup throws before the try block.
				public override bool ReserveResources(int b)
				{
					AlgDataStructure g = new AlgDataStructure();
					gendataarr.Add(g);
					return true;
				}
				public override void ReturnResources()
				{
					// Removes only the newest stage, and it throws on an empty list.
					gendataarr.RemoveAt(gendataarr.Count-1);
				}
			#endregion Resources
			protected void InitializePack (int rep)
			{
	#region Read/Write packages specification

				packarr = new FloatPackage[5];
 
			#region Numerator coefficients

				packarr[0] = new FloatPackage( this, Dsp,"",rep, "b0");
				packarr[1] = new FloatPackage( this, Dsp,"",rep, "b1");
				packarr[2] = new FloatPackage( this, Dsp,"",rep, "b2");
 
			#endregion Numerator coefficients

			#region Denominator coefficients

				packarr[3] = new FloatPackage( this, Dsp,"",rep, "a1");
				packarr[4] = new FloatPackage( this, Dsp,"",rep, "a2");
	   
			#endregion Denominator coefficients
	
	#endregion Read/Write packages
			}
			public override void ReceiveData(ArrayList rarr, int repcount)
			{
#region Create the Algorithm Data Structure
				// Looked up outside the try, so a missing stage is not reported as an invalid UI.
				AlgDataStructure d = (AlgDataStructure)gendataarr[repcount];
#endregion Create the Algorithm Data Structure
#region Use EQAlg to calculate the coefficients

				// Returns coefficients in the sign convention that CalculateTF and Polinomial
				// expect. Only a1 and a2 are flipped when written to the chip.
				FilterCoefficients f = EQAlg.GetCoef(rarr, this.FS);
#endregion Use EQAlg to calculate the coefficients

#region Send the parameters to the DSP
				// Defaults apply when the UI repetition has no such entry or it is not UIData.
				bool reverse = false; 
				bool bandFlt = true;
			
				int cellno = this._algCellIdx;

				// Offset of this cell's first UI repetition, summed from the repeat lengths of all
				// earlier cells. For example, if cells 0 and 1 repeat 3 and 2 times, the offset is
				// 5, and repcount 1 reads UI repetition 6.
				int ui_rpt_cnt=0;

				try
				{
					this.InitializePack(repcount);

					if(cellno>0)
					{
						for(int i=0; i<cellno; i++)
						{
							ui_rpt_cnt+= this._cell.UIs.RepeatLength(i);
						}
					}

					if(this._cell.UIs.GetUIRep(ui_rpt_cnt+repcount)["Invert"] is UIData)
						reverse = (bool)(this._cell.UIs.GetUIRep(ui_rpt_cnt+repcount)["Invert"] as UIData).Data;

					if(this._cell.UIs.GetUIRep(ui_rpt_cnt+repcount)["Band filter"] is UIData)
						bandFlt = (bool)(this._cell.UIs.GetUIRep(ui_rpt_cnt+repcount)["Band filter"] as UIData).Data;
				
					if(reverse)
					{
						// The stage is inverted only when both flags are set, by negating the
						// numerator.
						if(bandFlt)
						{
							f.B0 = -f.B0;
							f.B1 = -f.B1;
							f.B2 = -f.B2;
						}
					}

					
			
					//b0
					packarr[0].DoubleValue = f.B0;
					packarr[0].mode = 1;
					packarr[0].parameterName= this.Text + "BNKSEL" + (repcount+1).ToString();	
					// Coefficients sit consecutively in five-word blocks, so stage 2 uses
					// addresses 10 to 14.
					packarr[0].address = (uint)(5*repcount);				
					// Stores the value as the chip will hold it, so the displayed response matches
					// the hardware.
					d.b0 = packarr[0].TruncatedValue; 				
			
					//b1
					packarr[1].DoubleValue = f.B1;
					packarr[1].mode = 1;
					packarr[1].parameterName= this.Text + "NMRCTR" + (repcount+1).ToString();	
					packarr[1].address = (uint)(5*repcount+1);				
					d.b1 = packarr[1].TruncatedValue; 				
				
					//b2
					packarr[2].DoubleValue = f.B2;
					packarr[2].mode = 1;
					packarr[2].parameterName= this.Text + "NMRINIT" + (repcount+1).ToString();	
					packarr[2].address = (uint)(5*repcount+2);				
					d.b2 = packarr[2].TruncatedValue; 				
				
					//a1
					packarr[3].DoubleValue = -f.A1;
					packarr[3].mode = 1;
					packarr[3].parameterName= this.Text + "MRINIT" + (repcount+1).ToString();	
					packarr[3].address = (uint)(5*repcount+3);				
					d.a1 = -packarr[3].TruncatedValue; 				
				
					//a2
					packarr[4].DoubleValue = -f.A2;
					packarr[4].mode = 1;
					packarr[4].parameterName= this.Text + "MR" + (repcount+1).ToString();	
					packarr[4].address = (uint)(5*repcount+4);				
					d.a2 = -packarr[4].TruncatedValue; 				
				
					// Writes all five coefficients in one call, after every package is filled.
					this.Dsp.Write(packarr);
				}
				catch
				{
					// Any failure zeroes this stage's record before rethrowing. CalculateTF is
					// then skipped, because the throw leaves the method.
					d.a1 = 0;
					d.a2 = 0;
					d.b0 = 0;
					d.b1 = 0;
					d.b2 = 0;
					throw new ArgumentOutOfRangeException("","Invalid UI entered." );
				}				
#endregion Send the parameters to the DSP
			
				CalculateTF();
			}		
		#region 'Math' functions
			// With no input response nothing is computed or forwarded. With no stages, the output
			// equals the input.
			public override void CalculateTF()
			{		
				data = Pins[0].TFarr ;
								
				if (Pins[0].TFarr != null)
				{
					if(zminusone == null ||zminustwo == null || result == null)
					{
						zminusone = new ComplexArr(data.WArr, -1);
						zminustwo = new ComplexArr(data.WArr,-2);
						result = new ComplexArr(data.WArr);
					}
					for(int i = 0; i<gendataarr.Count; i++)
					{					
						// Each stage's rational response at the cached z^-1 and z^-2 values scales
						// the running product.
						data *= (result.Polinomial(
								((AlgDataStructure)gendataarr[i]).a1, 
								((AlgDataStructure)gendataarr[i]).a2, 
								((AlgDataStructure)gendataarr[i]).b0, 
								((AlgDataStructure)gendataarr[i]).b1, 
								((AlgDataStructure)gendataarr[i]).b2,
								zminusone ,
								zminustwo ));

					}			
					Pins[1].TFarr = data;
					// Propagates the new response onward so downstream blocks recompute.
					Pins[1].SendToOpposedPin();
				
				}		
			}			
			// Clearing the caches makes the next CalculateTF rebuild them for the current
			// frequency grid.
			public override bool SetFS()
			{	
				bool retval = base.SetFS();
				zminusone = null;
				zminustwo = null;
				result = null;
				return retval;				
			}

		#endregion 'Math' functions
		#endregion IAlgorithm Implementation

		#region 'Get' Code functions
			public override ArrayList Code
			{
				get
				{
					ArrayList CodeStr = new ArrayList();
					// A single stage emits one instruction sequence per input pin. Several stages
					// use a sequence whose symbol names carry RepCount and the pin index.
					if(RepCount == 1 )
					{
						for (int j=0;j<this.PinCount;j++)
							if ((Pins[j] as BasePin).Direction == BasePin.PinDirection.Input)
							{
								CodeStr.Add(@"i = buffer.get(" + (Pins[j] as BasePin).Name + @").getCircArray(0);");                         
								CodeStr.Add(@"//");                         
								CodeStr.Add(@"mr = dm(NMRREP, I7);        mrf = dm(NMRREPf, I7),  f1 = dm(0,I7);"); 
								CodeStr.Add(@"mr = dm(MRINIT, I7);        mrf = dm(MRINITf, I7),  f1 = dm(-1, I7) ;"); 
								CodeStr.Add(@"mr = dm(MR, I7);            mrf = dm(MRf, I7),  f2 = dm(-2, I7) ;"); 
								CodeStr.Add(@"dm(0,I7), d2 = f; //save intnl state");                         
								CodeStr.Add(@"fr7 = d0+d1, d0 = d2, d1 = d3, d2 = f2;");                         
								CodeStr.Add(@"mr = dm(NMRINIT, I7);       mrf = dm(NMRINITf, I7),  f1 = dm(-1, I7) ;"); 
								CodeStr.Add(@"fr7 = fr7+d0, d0 = d1;");                         
								CodeStr.Add(@"af= af xor af;");                         
								CodeStr.Add(@"mr = dm(NMRCTR, I7);        mrf = dm(NMRCTRf, I7);   "); 
								CodeStr.Add(@"fr7 = fr7+d0, dm(1,I7)=f, dm(2, I7) = d0;");
							}
						
					}//if
					else
					{
						for (int j=0; j<base.PinCount; j++)
						{
							if ((Pins[j] as BasePin).Direction== BasePin.PinDirection.Input)
							{	
								CodeStr.Add(@"ib1 = buffer.get(" + (Pins[j] as BasePin).Name + @").getCircArray(0);"); 
								CodeStr.Add(@"//");                         
								CodeStr.Add(@"if RMODE ne BFP_RMODE then jump start_i;");                         
								CodeStr.Add(@"fr7=dm(0, I7);              // i0"); 
								CodeStr.Add(@"start_i:");
								CodeStr.Add(@"// TMP = x + MRINIT * x0 + MR * x1");                         
								CodeStr.Add(@"mr = dm(NMRREP" + this.RepCount.ToString() + @", I7); mrf = dm(" + this.Text + @"NMRREPf" + j.ToString() + @", I7),  f1 = dm(0,I7);");                         
								CodeStr.Add(@"mr = dm(MRINIT, I7); mrf = dm(MRINITf, I7),  f1 = dm(-1, I7) ;");                         
								CodeStr.Add(@"mr = dm(MR, I7);     mrf = dm(MRf, I7),  f2 = dm(-2, I7) ;");                         
								CodeStr.Add(@"dm(0,I7), d2 = f; //save intnl state");                         
								CodeStr.Add(@"fr7 = d0+d1, d1 = d3, d0 = d2, d2 = f2;");                         
								CodeStr.Add(this.Text + @"NMRREPf" + j.ToString() + @" = dm(NMRINIT, I7);"); 
								CodeStr.Add(@"fr7 = fr7+d0; d0 = d1;"); 
								CodeStr.Add(@"af= af xor af;");                         
								CodeStr.Add(@"mr = dm(NMRCTR, I7); mrf = dm(NMRCTRf, I7);"); 
								CodeStr.Add(@"dm(2, I7) = d0;");   
							}
						}//for
					}//else
					return CodeStr;				
				}
			}
		#endregion 'Get' Code functions
		// Holds one stage's truncated coefficients, with a1 and a2 in EQAlg's sign, for response
		// calculation.
		protected class AlgDataStructure									
		{
			public double a1, a2, b0, b1, b2;
		}

	}
}
