/*
 * Models a cascade of second-order filter sections shared by several channels on a SHARC DSP. It
 * reports how much state, parameter, scratch and extended-precision scratch memory the generated
 * code needs, emits that assembly as a list of text lines, and writes the coefficients to the
 * chip. Memory sizes and the code listing both branch three ways on IOCount: one channel, an even
 * count processed in pairs, or an odd count processed as pairs plus one trailing single-channel
 * section. ReserveResources grows gendataarr by one coefficient record per repetition and
 * ReturnResources trims it. ReceiveData fills one record, writes five packages to Dsp and then
 * calls CalculateTF, which multiplies each input's response by every stored section and hands it
 * to the paired output pin. SetFS drops the cached delay arrays so they are rebuilt on the next
 * response calculation.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Analog.Data;

namespace SharcPubLib
{
	/// <summary>
	/// Pin names are listed for sixteen inputs and sixteen outputs; CalculateTF walks pins two at a
	/// time, treating the even index as an input and the next index as its output.
	/// </summary>
	[Serializable()]
    [AlgFriendlyName("Multi Channel Extended Precision Floating Point")]
    [TreeToolBoxAtt("Second Order.Extended Precision.Multi Ch")]
    [PinsAttribute(1, 1)]
    [PinNameAtt(
		 new String[] {
						  "Filter In1", "Filter In2", "Filter In3",
						  "Filter In4", "Filter In5", "Filter In6",
						  "Filter In7","Filter In8", "Filter In9",
						  "Filter In10", "Filter In11", "Filter In12",
						  "Filter In13","Filter In14", "Filter In15",
						  "Filter In16"
						  
					  },						  
					  new String[] {
									   "Filter Out1", "Filter Out2", "Filter Out3",
									   "Filter Out4","Filter Out5", "Filter Out6",
									   "Filter Out7", "Filter Out8", "Filter Out9",
									   "Filter Out10", "Filter Out11", "Filter Out12",
									   "Filter Out13","Filter Out14", "Filter Out15",
									   "Filter Out16"
								   }
		 )]
  
	public class MChSecOrdFiltext : MultiBaseSharcAlgorithm ,
                                    RALDARENCtrls.IMultiEQ, ISharcDSP, ISharc46xDSP, IBlockAlg
	{
		// Coefficients of one second-order section, holding the truncated values actually sent to
		// the chip. a1 and a2 keep the sign of the design coefficients even though the chip
		// receives them negated.
		protected class AlgDataStructure
		{
            public double a1;
            public double a2;

            public double b0;
            public double b1;
            public double b2;

	    }

		// Five packages in the order b0, b1, b2, a1, a2, recreated by InitializePack on every
		// ReceiveData call and sent together by Dsp.Write.
		protected Analog.BaseLib.IC.FloatPackage[] packarr;

		// Working response for the pin being processed in CalculateTF; it starts as the input
		// pin's TFarr and is multiplied by each section in turn.
		private ComplexArr data;

		// One AlgDataStructure per repetition. ReceiveData indexes it by repcount and CalculateTF
		// by section number; ReserveResources adds entries and ReturnResources removes them.
		protected ArrayList gendataarr;

		//these are for calculating the transfer functions: z^-1 	
		private ComplexArr zminusone = null;
		// These arrays are built lazily from the first input's WArr and reused for every pin and
		// every call until SetFS sets them back to null.
		private ComplexArr zminustwo = null;
		private ComplexArr result = null;
		
		

		#region Parameters		

		
		#endregion

		#region Sharc Targets


		

		#region Memory Model

		// A single channel needs no 32-bit state; any multi-channel count reserves one word.
		public override long SizeState32Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
			{
                if (IOCount == 1) return 0;
                else return 1;
			}
		}
		
		// Examples: one channel with RepCount 3 gives 3*5 = 15; four channels with RepCount 2 give
		// (4+8)*2 = 24; five channels with RepCount 2 give (4+8)*2 + 2*5 = 34, which is two pairs
		// plus one single channel at five words per repetition.
		public override long SizeState48Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
			{
                // The three cases use the same tests as the Code property: one channel, an even
                // count, and an odd count above one.
                if (IOCount == 1) 
                    return RepCount*5;
                else if((IOCount!=1)&&(IOCount%2==0)) 
                    return (4+RepCount*4)*(IOCount/2);
                else
                {
                    if(RepCount==1) 
                        return ((IOCount-1)/2)*(4+RepCount*4) + (RepCount*5);
                    else
                        return (4+RepCount*4)*((IOCount-1)/2) + (RepCount*5);
                }
            }
		}

		// Five parameter words per repetition, one per coefficient; ReceiveData writes repetition
		// r to addresses 5r through 5r+4.
		public override long SizeParamMem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {return RepCount*5;}
		}

		// Neither circular-buffer width is requested, because the generated code keeps its delay
		// values in state memory.
		public override long SizeCirc32Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {return 0;}
		}


		public override long SizeCirc48Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {return 0;}
		}

		// Multi-channel layouts reserve two scratch words; a single channel reserves none.
		public override long SizeScratchMem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {if(IOCount == 1) return 0; else return 2;}
		}

        public override long SizeScratchExtPreMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            
			get
            {
                // Odd counts, one included, request one block of extended-precision scratch. For
                // example, IOCount 3 with BlockSize 64 gives 64, and IOCount 4 gives 0.
                if (IOCount % 2 == 0)
                    return 0;
                else
                    return BlockSize;
            }
        }
        #endregion
		

		#endregion

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MChSecOrdFiltext()
		{
			// The list starts empty, and records appear only through ReserveResources, so
			// ReceiveData needs a reserved index.
			gendataarr = new ArrayList();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MChSecOrdFiltext(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
		{
			// The deserialization path also recreates gendataarr empty after the base class has
			// read its state.
			gendataarr = new ArrayList();
		}

		#region Reserve/Return resources

		// Appends one zeroed record, so the new record's index equals the count before the call.
		// The argument b is not read, and the method always reports success.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
		{
			AlgDataStructure adstruct = new AlgDataStructure();

			gendataarr.Add(adstruct);

			return true;
		}
		// Removes at most one record per call, and only while the list is longer than RepCount, so
		// repeated calls shrink it step by step down to RepCount. An empty list is left alone.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
		{
			if(this.gendataarr.Count == 0)
				return;

			if (this.gendataarr.Count > RepCount)
			{
				gendataarr.RemoveAt(gendataarr.Count-1);
			}
		}

		#endregion

		#region Coefficient Calculation calls
		// Creates new packages for repetition rep, bound to this block and Dsp and tagged with
		// each coefficient's backplane slot. ReceiveData sets their value, mode, name and address
		// afterwards.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void InitializePack(int rep)
		{
			packarr = new FloatPackage[5];

			packarr[0] = new FloatPackage((object)this, (object)Dsp, "", rep, RALDARENCtrls.EQAlg.BackPlaneSlot_B0);
			packarr[1] = new FloatPackage((object)this, (object)Dsp, "", rep, RALDARENCtrls.EQAlg.BackPlaneSlot_B1);
			packarr[2] = new FloatPackage((object)this, (object)Dsp, "", rep, RALDARENCtrls.EQAlg.BackPlaneSlot_B2);
			packarr[3] = new FloatPackage((object)this, (object)Dsp, "", rep, RALDARENCtrls.EQAlg.BackPlaneSlot_A1);
			packarr[4] = new FloatPackage((object)this, (object)Dsp, "", rep, RALDARENCtrls.EQAlg.BackPlaneSlot_A2);
		}

		// Gets coefficients from rarr at sample rate FS, optionally inverts the numerator, writes
		// all five values for repetition repcount and keeps their truncated copies for the
		// displayed response. Any failure inside the try block zeroes the record and throws
		// ArgumentOutOfRangeException, so CalculateTF is not reached.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
		{
            // The record lookup sits outside the try block, so an unreserved repcount throws
            // before any record is zeroed.
            AlgDataStructure adstruct = (AlgDataStructure)gendataarr[repcount];			

			WeldeLin.FilterCoefficients coef = RALDARENCtrls.EQAlg.GetCoef(rarr, FS);

			// Inversion needs both flags. negativeframe defaults to true, so when the
			// negativebutton entry is missing or not UIData, a set Invert alone negates b0,
			// b1 and b2.
			bool zeroredframe = false;
			bool negativeframe = true;
			try
			{
				InitializePack(repcount);

				// Each UI entry is read only when it is UIData; otherwise the default above stays
				// in place.
				if(_cell.UIs.GetUIRep(repcount)["Invert"] is UIData)
				{
					zeroredframe = (bool)(_cell.UIs.GetUIRep(repcount)["Invert"] as UIData).Data;
				}

				if(_cell.UIs.GetUIRep(repcount)["negativebutton"] is UIData)
				{
					negativeframe = (bool)(_cell.UIs.GetUIRep(repcount)["negativebutton"] as UIData).Data;
				}

				if(zeroredframe)
				{
					if(negativeframe)
					{
						// Negating only the feed-forward terms scales the whole section response
						// by -1, while the feedback terms stay untouched.
						coef.B0 = -coef.B0;
						coef.B1 = -coef.B1;
						coef.B2 = -coef.B2;
					}
				}
  
                // Repetition r occupies addresses 5r to 5r+4 in the order b2, b1, b0, a2, a1, so
                // b2, b1 and b0 fall on the CPARAM offsets 0, 1 and 2 of the generated code. For
                // example, repcount 1 puts b0 at 7 and a1 at 9.
                packarr[0].DoubleValue = coef.B0;
                packarr[0].mode = 1;
                // Names carry the 1-based repetition number, so repcount 0 produces names ending
                // in 1.
                packarr[0].parameterName = this.Text + "Param b0" + (repcount + 1).ToString();
                packarr[0].address = (uint)(5 * repcount + 2);
                // The record stores TruncatedValue rather than the design value, so the plotted
                // response follows the coefficient after package conversion.
                adstruct.b0 = packarr[0].TruncatedValue;


                packarr[1].DoubleValue = coef.B1;
                packarr[1].mode = 1;
                packarr[1].parameterName = this.Text + "Param b1" + (repcount + 1).ToString();
                packarr[1].address = (uint)(5 * repcount + 1);
                adstruct.b1 = packarr[1].TruncatedValue;

                packarr[2].DoubleValue = coef.B2;
                packarr[2].mode = 1;
                packarr[2].parameterName = this.Text + "Param b2" + (repcount + 1).ToString();
                packarr[2].address = (uint)(5 * repcount + 0);
                adstruct.b2 = packarr[2].TruncatedValue;

                // Feedback terms go to the chip negated, and the stored copy is negated back so
                // that gendataarr keeps the design sign for Polinomial. For example, coef.A1 =
                // -1.8 is written as 1.8 and stored as about -1.8.
                packarr[3].DoubleValue = -coef.A1;
                packarr[3].mode = 1;
                packarr[3].parameterName = this.Text + "Param a1" + (repcount + 1).ToString();
                packarr[3].address = (uint)(5 * repcount + 4);
                adstruct.a1 = -packarr[3].TruncatedValue;

                packarr[4].DoubleValue = -coef.A2;
                packarr[4].mode = 1;
                packarr[4].parameterName = this.Text + "Param a2" + (repcount + 1).ToString();
                packarr[4].address = (uint)(5 * repcount + 3);
                adstruct.a2 = -packarr[4].TruncatedValue;
				
				// All five packages go out in one write after the record has been filled; if the
				// write throws, the catch zeroes that already updated record.
				Dsp.Write(packarr);
			}
			catch 
			{
				// Zeroing keeps a partly updated record out of later response calculations. The
				// new exception carries a fixed message and no inner exception.
				adstruct.a1 = 0;
				adstruct.a2 = 0;
				adstruct.b0 = 0;
				adstruct.b1 = 0;
				adstruct.b2 = 0;
				throw new ArgumentOutOfRangeException("", "Coefficients not written into DSP");
			}
			
			// Runs after every successful write so the displayed curves follow each coefficient
			// change.
			CalculateTF();
		}

		// For each even-indexed input pin that has a response, multiplies it by the polynomial of
		// sections 0 through FilterCount-1, stores the product on pin i+1 and sends it on. Inputs
		// with a null TFarr are skipped and their output keeps its old response. Every channel
		// uses the same section list. Example: PinCount 4 and FilterCount 2 processes pins 0 and
		// 2, each through sections 0 and 1.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CalculateTF()
		{
			int i, j;
			for(i = 0 ; i < PinCount ; i = (i+2))
			{
				data = Pins[i].TFarr;
				if(Pins[i].TFarr != null)
				{
					// Built once, from the first non-null input's WArr; later pins reuse them, so
					// they assume every input shares that frequency grid until SetFS clears the
					// cache.
					if((zminusone == null) || (zminustwo == null) || (result == null))
					{
						zminusone = new ComplexArr(data.WArr, -1);
						zminustwo = new ComplexArr(data.WArr, -2);
						result = new ComplexArr(data.WArr);
					}

					// Sections are applied in cascade by successive multiplication; gendataarr
					// must hold at least FilterCount records or the index throws.
					for(j=0 ; j < FilterCount ; j++)
						data = data*result.Polinomial(
                            ((AlgDataStructure)gendataarr[j]).a1,
                            ((AlgDataStructure)gendataarr[j]).a2,
                            ((AlgDataStructure)gendataarr[j]).b0,
                            ((AlgDataStructure)gendataarr[j]).b1,
                            ((AlgDataStructure)gendataarr[j]).b2,
                            zminusone, zminustwo);
					

					// The output is stored before forwarding so the connected pin receives the new
					// product.
					Pins[i+1].TFarr = data;
					Pins[i+1].SendToOpposedPin();
				}

			}
						
		}
		// Calls the base first and returns its result unchanged, after clearing the cached arrays
		// so the next CalculateTF rebuilds them from the current WArr.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool SetFS()
		{
			bool returnvalue = base.SetFS();
			zminusone = null;
			zminustwo = null;
			result = null;
			return returnvalue;
		}

    #endregion

    #region Properties

	
	// One more than RepeaterM's repeat count; a repeat count of 3 gives four channels and selects
	// the even layout.
	public int IOCount
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get {return (int)RepeaterM.RepeatCount + 1;}
	}

	// Number of cascaded sections applied in CalculateTF, taken directly from RepeaterN.
	public int FilterCount
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get {return (int)RepeaterN.RepeatCount;}
	}
	

	// IOCount 1 selects OneChannelCode, 2, 4, ... select EvenCode and 3, 5, ... select OddCode,
	// the same split the memory-size properties use.
	public override ArrayList Code
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
		{
            if (IOCount == 1) return OneChannelCode;
            else if ((IOCount != 1) && (IOCount % 2 == 0)) return EvenCode;
            else return OddCode;
		}
	}

	
      
	// Emits one channel: CPARAM offsets for the coefficients, then a function body whose sample
	// loop runs BlockSize-1 times and ends at the Text+"Loop" label. When RepCount is not 1, it
	// adds an outer repetition loop ending at Text+"Rep", a two-entry circular buffer and a link
	// area of 3*RepCount words.
	public ArrayList OneChannelCode
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
		{		
			ArrayList arr = new ArrayList();

			arr.Add(Analog.BaseLib.sharccode.Comments.CODEHEADER_2ND_ORDER_FILTER);

			// Offsets 0 to 4 mirror the five-word layout ReceiveData writes within each
			// repetition.
			arr.Add("CPARAM "+"b02"+","+0+";");
			arr.Add("CPARAM "+"b01"+","+1+";");
			arr.Add("CPARAM "+"b00"+","+2+";");
			arr.Add("CPARAM "+"a11"+","+3+";");
			arr.Add("CPARAM "+"a12"+","+4+";");
			// The buffer and link area appear only for several repetitions; with RepCount 1 the
			// code runs a single straight pass.
			if (this.RepCount != 1)
			{				
				arr.Add("CBUFFER CircBuff = 2;");
			}
         
			if(this.RepCount != 1)
			{
				arr.Add("CLINKAREA Param_Area, 3*"+this.RepCount+";");
			}


			arr.Add("$ReadOnlyAddress = @CFUNCTION;");
            arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTION_BEGIN);

			if(this.RepCount != 1)
			{
				// The repetition loop ends at the Text+"Rep" line near the end, so everything
				// between runs RepCount times.
				arr.Add("CNTR = "+this.RepCount+"; DO "+Text+"Rep UNTIL CE;");
			}

			arr.Add(Analog.BaseLib.sharccode.Comments.CODEINPUTPOINTER);
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEOUTPUTPOINTER);
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFASTLOOP);

			// The two leading reads through I8 are emitted only when repeating.
			if(this.RepCount != 1)
			{
				arr.Add("MYF0 = PM(I8,M13);"); //fetch b01
				arr.Add("MYF0 = PM(I8,M13);"); //fetch b02
			}

			arr.Add(Analog.BaseLib.sharccode.Comments.CODEMAD0_INPUT);

			arr.Add("MS1 = PM(M13,I8);"); //fetch b00

			arr.Add("MX1 = PM(M12,I12);"); //fetch x(n)
			arr.Add("MY1 = PM(I2,M10);"); //fetch x(n-2)
			arr.Add("MYF1 = PM(I12,M14);"); // fetch x(n-1)

			arr.Add("MR0 = MR2;"); //store result
			arr.Add("MR2 = MR2F;");

			// The loop count is BlockSize-1, so BlockSize 64 gives CNTR = 63; the loop ends at the
			// Text+"Loop" line below.
			arr.Add("CNTR = "+(this.BlockSize-1).ToString()+"; DO "+Text+"Loop UNTIL CE;");

			arr.Add("MR4 = MR3;"); //processing
			arr.Add("MR3 = 0;"); 	
		
			arr.Add("MR = MR + MX1*MS1 (SSFR),MS1 = PM(M13,I8);"); //fetch a11

			// With one repetition, the a12 read is replaced by a store through the circular
			// buffer.
			if(this.RepCount != 1)
			{
				arr.Add("MR = MR + MY1*MYF1 (SSFR), MYF1 = PM(I12,M14);"); //fetch a12
			}
			else
			{
				arr.Add("MF = -1;"+			  
						"PM(Circbuff,M2) = MR1;");
			}

			// The labelled line is the last one in the sample loop; the lines after it run once
			// per repetition rather than once per sample.
			arr.Add(Text+"Loop: DM(I12,M14) = MR1;"); //write output

			arr.Add("MS1 = PM(M13,I8), MYF1 = PM(I12,M14);"); //fetch x(n-1) && b02

			arr.Add("MR = MR + MYF0*MS1, PM(I12,M15) = MYF0;"); //fetch b01 << write  x(n-1) as x(n-2) 

			arr.Add("MS1 = PM(M13,I8), PM(I8,M8) = MR0;"); //fetch b00 << write result to memory

			if(this.RepCount != 1)
			{
				arr.Add("MR = MR0 + MR1*MS1, MR1 = PM(I13,M15), MYF0 = PM(I8,M13);"); //fetch a12 && b01
			}
			else
			{
				arr.Add("MR = MR + MR1*MYF0;"); //result calculation
			}
			
			arr.Add("MR = MR + MR0*MYF0;"); //result calculation

			arr.Add("MR = MR + MR1*MS1, PM(I13,M11) = MX1;"); //fetch b00 << write to buffer x(n-1) = x(n)
																	 
			arr.Add("MR0 = 0;"); //zero the middle result	

			arr.Add("MR0 = PM(I8,M13);");
			arr.Add("MY1 = PM(I10,M15);");
			arr.Add("MR = MR + MR0*MX1; MR0 = PM(I8,M13);");
			arr.Add("MR = MR + MR0*MX1; MR0 = PM(I15,M9);");
			arr.Add("MS1 = PM(I8,M13) ;PM(I10,M9) = MX1;");
			arr.Add("MR = MR + MR1*MS1; PM(I15,M9) = MR0;");
			arr.Add("MR0 = PM(I15,M9);");

			if(this.RepCount != 1)
			{
				// Modify registers are reset before the next repetition; blockSize 64 gives M8 =
				// -64.
				arr.Add("M8 = "+(-1*blockSize).ToString()+";");
				arr.Add("M5 = 1;");
			}

			// Saturation is applied before the Rep label, whose line closes the repetition loop.
			arr.Add("SAT MR;"); //saturate the output	

			arr.Add(Text+"Rep: MR0 = 0;");

			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTION_END);

			return arr;

		}
	}


	// Emits an outer loop of IOCount/2 iterations, one per channel pair. RepCount 1 uses a single
	// sample loop of BlockSize iterations. Otherwise, two inner loops labelled Text+"Rep" and
	// Text+"Rep2", each running RepCount times, sit inside the sample loop. Example: IOCount 4 and
	// RepCount 2 give an outer count of 2 and an MF step of 4+4*2 = 12.
	public ArrayList EvenCode
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
		{		
			ArrayList arr = new ArrayList();

			arr.Add(Analog.BaseLib.sharccode.Comments.CODEHEADER_MCH);

			// Pair count; IOCount 6 gives three outer iterations.
			int i = IOCount/2;
			
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTION_BEGIN);

			arr.Add("CNTR = "+i+"; DO "+this.Text+"Outer UNTIL CE;");

			arr.Add(Analog.BaseLib.sharccode.Comments.CODEHEADER_2ND_ORDER_FILTER);
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFIXEDPOINT);
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTIONHEADER);
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTIONHEADER_CIRCBBUFER);
			arr.Add("PM(I2,M10) = MR2;"); //x(n-2)
			arr.Add("PM(I2,M14) = MR2;");
			arr.Add("CPARAM "+"b01"+","+1+";");
			arr.Add("CPARAM "+"b00"+","+2+";");
			arr.Add("PM(I10,M2) = MR1;"); //x(n-1)
			arr.Add("PM(I12,M14) = MR2;");
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTIONHEADER_CIRCBBUFER);
			arr.Add("PM(I2,M10) = MR2;");
			arr.Add("MX1 = PM(I15,M15);");
			arr.Add("CPARAM "+"a12"+","+4+";");

			if(RepCount == 1)
			{
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEINPUTPOINTER);
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEOUTPUTPOINTER);
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEFASTLOOP);
				arr.Add("MY1 = PM(I15,M15);");
				arr.Add("MS1 = PM(I8,M13);"); //fetch b00
				arr.Add("MR = 0 , MYF1 = PM(I10,M12);");
				arr.Add("MYF1 = PM(I10,M14) , MY0 = PM(I10,M12);");			
				arr.Add("MR = MY1*MS1 (SSFR), MS1 = PM(I8,M13);"); //X(n-2)*b00

				arr.Add("CNTR = "+this.BlockSize.ToString()+"; DO "+Text+"Loop UNTIL CE;");

				arr.Add("MS1 = PM(M13,I8);");
				arr.Add("MX1 = PM(M12,I12);");
				arr.Add("MYF1= PM(I10,M14), MY0 = PM(I10,M14);");
				arr.Add("MR = MX1*MS1 (SSFR) ; "+ //b00*x(n) + b02*x(n-2)
					"MS1 = PM(I8,M13);"); //x(n)		
				arr.Add("MY1 = PM(I10,M15);");
				arr.Add("MR = MR + MYF1*MS1 (SSFR) , MS1 = PM(I8,M13);"); //fetch a11 << prevent register missmatch
				arr.Add("MR = MR + MY1*MS1 (SSFR) , MS1 = PM(I8,M13);"); //fetch a12
				arr.Add("MS1 = PM(I8,M13) ; "+ //fetch b01
					"PM(I15,M8) = MR1;"); //store mach result to memory
				arr.Add("MX1 = PM(M12,I12);");
				arr.Add("MR = MR + MR0*MY0 (SSFR) , PM(I10,M8) = MY0;"); //store x(n-1) in x(n-2);			
				arr.Add("MR0 = PM(I8,M13);"); //fetch a11 which has been broken up
				arr.Add("MY1 = PM(I10,M15);");
				arr.Add("MR = MR + MYF0*MS1 (SSFR);"); //b01*x(n-1)
				arr.Add("MR = MR + MR0*MX1; "+
					"MR0 = PM(I8,M13);"); //b01*x(n-2)
				arr.Add("MR = MR + MR0*MX1; "+
					"MR0 = PM(I15,M9);");

				arr.Add(Text+"Loop: DM(I12,M14) =  MR1;"); //write output				
				// The Outer label closes the pair loop; its MF value 4+4*RepCount equals the
				// per-pair state size in SizeState48Mem, 8 for one repetition.
				arr.Add(Text+"Outer: MF = "+(4+(4*RepCount))+";");

				arr.Add("SAT MR;"); //saturate the outputs			

				arr.Add("MS1 = PM(I8,M13) ;"+ //fetch a12
					"PM(I10,M9) = MX1;"); //store x[n-2] in x[n-1]
			}
			else
			{
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEINPUTPOINTER);
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEOUTPUTPOINTER);
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEFASTLOOP);
				arr.Add("MY1 = PM(I15,M15);");
				// Negative steps are loaded before the sample loop. M5 is minus one more than the
				// parameter words of all repetitions, so RepCount 2 gives MF = -12 and M5 = -11.
				arr.Add("MF = -"+(4+(4*RepCount))+";");			
				arr.Add("MR = 0 , MYF1 = PM(I10,M12);");
				arr.Add("M5 = "+(-(5*this.RepCount+1))+";");
				arr.Add("M8 = 1;");

				arr.Add("CNTR = "+this.BlockSize.ToString()+"; DO "+Text+"Loop UNTIL CE;");

				arr.Add("MR = MY1*MS1 (SSFR), MS1 = PM(I8,M13);"); //X(n-2)*b00
				arr.Add("MYF1= PM(I10,M14), MY0 = PM(I10,M14);");

				// The first inner loop runs RepCount times and ends at the Text+"Rep" line.
				arr.Add("CNTR = "+this.RepCount.ToString()+"; DO "+Text+"Rep UNTIL CE;");

				arr.Add("MR = MX1*MS1 (SSFR) ; "+ //b00*x(n) + b02*x(n-2)
					"MS1 = PM(I8,M13);"); //x(n)		
				arr.Add("MY1 = PM(I10,M15);");
				arr.Add("MR = MR + MYF1*MS1 (SSFR) , MS1 = PM(I8,M13);"); //fetch a11 << prevent register missmatch
				arr.Add("MR = MR + MY1*MS1 (SSFR) , MS1 = PM(I8,M13);"); //fetch a12
				arr.Add("MS1 = PM(I8,M13) ; "+ //fetch b01
					"PM(I15,M8) = MR1;"); //store mach result to memory
				arr.Add(Text+"Rep: MR = MR + MR0*MY0 (SSFR) , PM(I10,M8) = MY0;"); //store x(n-1) in x(n-2);			
				arr.Add("MR0 = PM(I8,M13);"); //fetch a11 which has been broken up
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEMAD0_INPUT);
				arr.Add("MR = MR + MYF0*MS1 (SSFR);"); //b01*x(n-1)
				arr.Add("MR = MR + MR0*MX1; "+
					"MR0 = PM(I8,M13);"); //b01*x(n-2)

				// The second inner loop also runs RepCount times and ends at the Text+"Rep2" line.
				arr.Add("CNTR = "+this.RepCount.ToString()+"; DO "+Text+"Rep2 UNTIL CE;");

				arr.Add("MR = MX1*MS1 (SSFR) ; "+
					"MS1 = PM(I8,M13);");
				arr.Add("MY1 = PM(I2,M10);");
				arr.Add("MR = MR + MR0*MX1; "+
					"MR0 = PM(I15,M9);");
				arr.Add("MR = MR + MY1*MS1 (SSFR) , MS1 = PM(I8,M13);");
				arr.Add("MS1 = PM(I8,M13) ; "+
					"PM(I15,M8) = MR1;");
				arr.Add(Text+"Rep2: MS1 = PM(I8,M13) ;"+ //fetch a12
					"PM(I10,M9) = MX1;"); //store x[n-2] in x[n-1]
				arr.Add("MR = MR + MR1*MS1; "+ 
					"PM(I15,M9) = MR0;");
				arr.Add("MR0 = 0;");
				arr.Add("MR = MR + MR1*MS1;");
				arr.Add(Text+"Loop: DM(I12,M14) =  MR1;"); //write output				
				arr.Add(Text+"Outer: MF = "+(4+(4*RepCount))+";");
				// After the pair loop, M5 becomes -5*RepCount, for example -10 for two
				// repetitions.
				arr.Add("M5 = -"+(5*this.RepCount)+";");
				arr.Add("M8 = "+(-1)+";");
				arr.Add("SAT MR;"); //saturate the outputs			
			}

			// The lines from here on are emitted for both RepCount branches and follow
			// CODEFUNCTION_END.
			arr.Add("MR3 = 0;");
			arr.Add("MR0 = 0;");
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTION_END);
			// MF is set to the negative and then the positive per-pair size around the closing
			// stores, for example -8 and 8 when RepCount is 1.
			arr.Add("MF = "+(-(4+(4*RepCount)))+";");
			arr.Add("PM(I2,M10) = MR2;");
			arr.Add("PM(I2,M14) = MR2;");
			arr.Add("PM(I10,M2) = MR1;");
			arr.Add("MF = "+(4 + (RepCount)*4)+";");
			arr.Add("DM(I12,M14) =  MR1;");
			// M9 gets minus twice the channel count, for example -8 for four channels.
			arr.Add("M9 = "+(-1*(IOCount*2))+";");

			return arr;

		}
	}

	
	// Emits code for an odd count above one. The EvenCode pair loop runs (IOCount-1)/2 times, then
	// a single-channel section laid out like OneChannelCode handles the remaining channel. That
	// section uses the labels Text+"Last" and Text+"Rep3" so they stay distinct from the pair
	// loop's labels. Example: IOCount 5 gives two pair iterations followed by one single-channel
	// pass.
	public ArrayList OddCode
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
		{		
			ArrayList arr = new ArrayList();

			arr.Add(Analog.BaseLib.sharccode.Comments.CODEHEADER_MCH);

			// Leaves out the last channel; IOCount 3 gives one pair iteration.
			int i = (IOCount -1)/2;
			
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTION_BEGIN);

			arr.Add("CNTR = "+i+"; DO "+this.Text+"Outer UNTIL CE;");

			arr.Add(Analog.BaseLib.sharccode.Comments.CODEHEADER_2ND_ORDER_FILTER);
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFIXEDPOINT);
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTIONHEADER);
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTIONHEADER_CIRCBBUFER);
			arr.Add("PM(I2,M10) = MR2;"); //x(n-2)
			arr.Add("PM(I2,M14) = MR2;");
			arr.Add("CPARAM "+"b01"+","+1+";");
			arr.Add("CPARAM "+"b00"+","+2+";");
			arr.Add("PM(I10,M2) = MR1;"); //x(n-1)
			arr.Add("PM(I12,M14) = MR2;");
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTIONHEADER_CIRCBBUFER);
			arr.Add("PM(I2,M10) = MR2;");
			arr.Add("MX1 = PM(I15,M15);");
			arr.Add("CPARAM "+"a12"+","+4+";");

			// The pair-loop bodies match EvenCode, except that this RepCount 1 branch ends at SAT
			// without the trailing store and the other branch has no M5 reset after the Outer
			// label.
			if(RepCount == 1)
			{
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEINPUTPOINTER);
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEOUTPUTPOINTER);
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEFASTLOOP);
				arr.Add("MY1 = PM(I15,M15);");
				arr.Add("MS1 = PM(I8,M13);"); //fetch b00
				arr.Add("MR = 0 , MYF1 = PM(I10,M12);");
				arr.Add("MYF1 = PM(I10,M14) , MY0 = PM(I10,M12);");			
				arr.Add("MR = MY1*MS1 (SSFR), MS1 = PM(I8,M13);"); //X(n-2)*b00

				arr.Add("CNTR = "+this.BlockSize.ToString()+"; DO "+Text+"Loop UNTIL CE;");

				arr.Add("MS1 = PM(M13,I8);");
				arr.Add("MX1 = PM(M12,I12);");
				arr.Add("MYF1= PM(I10,M14), MY0 = PM(I10,M14);");
				arr.Add("MR = MX1*MS1 (SSFR) ; "+ //b00*x(n) + b02*x(n-2)
					"MS1 = PM(I8,M13);"); //x(n)		
				arr.Add("MY1 = PM(I10,M15);");
				arr.Add("MR = MR + MYF1*MS1 (SSFR) , MS1 = PM(I8,M13);"); //fetch a11 << prevent register missmatch
				arr.Add("MR = MR + MY1*MS1 (SSFR) , MS1 = PM(I8,M13);"); //fetch a12
				arr.Add("MS1 = PM(I8,M13) ; "+ //fetch b01
					"PM(I15,M8) = MR1;"); //store mach result to memory
				arr.Add("MX1 = PM(M12,I12);");
				arr.Add("MR = MR + MR0*MY0 (SSFR) , PM(I10,M8) = MY0;"); //store x(n-1) in x(n-2);			
				arr.Add("MR0 = PM(I8,M13);"); //fetch a11 which has been broken up
				arr.Add("MY1 = PM(I10,M15);");
				arr.Add("MR = MR + MYF0*MS1 (SSFR);"); //b01*x(n-1)
				arr.Add("MR = MR + MR0*MX1; "+
					"MR0 = PM(I8,M13);"); //b01*x(n-2)
				arr.Add("MR = MR + MR0*MX1; "+
					"MR0 = PM(I15,M9);");

				arr.Add(Text+"Loop: DM(I12,M14) =  MR1;"); //write output				
				arr.Add(Text+"Outer: MF = "+(4+(4*RepCount))+";");

				arr.Add("SAT MR;"); //saturate the outputs			
			}
			else
			{
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEINPUTPOINTER);
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEOUTPUTPOINTER);
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEFASTLOOP);
				arr.Add("MY1 = PM(I15,M15);");
				arr.Add("MF = -"+(4+(4*RepCount))+";");			
				arr.Add("MR = 0 , MYF1 = PM(I10,M12);");
				arr.Add("M5 = "+(-(5*this.RepCount+1))+";");
				arr.Add("M8 = 1;");

				arr.Add("CNTR = "+this.BlockSize.ToString()+"; DO "+Text+"Loop UNTIL CE;");

				arr.Add("MR = MY1*MS1 (SSFR), MS1 = PM(I8,M13);"); //X(n-2)*b00
				arr.Add("MYF1= PM(I10,M14), MY0 = PM(I10,M14);");

				arr.Add("CNTR = "+this.RepCount.ToString()+"; DO "+Text+"Rep UNTIL CE;");

				arr.Add("MR = MX1*MS1 (SSFR) ; "+ //b00*x(n) + b02*x(n-2)
					"MS1 = PM(I8,M13);"); //x(n)		
				arr.Add("MY1 = PM(I10,M15);");
				arr.Add("MR = MR + MYF1*MS1 (SSFR) , MS1 = PM(I8,M13);"); //fetch a11 << prevent register missmatch
				arr.Add("MR = MR + MY1*MS1 (SSFR) , MS1 = PM(I8,M13);"); //fetch a12
				arr.Add("MS1 = PM(I8,M13) ; "+ //fetch b01
					"PM(I15,M8) = MR1;"); //store mach result to memory
				arr.Add(Text+"Rep: MR = MR + MR0*MY0 (SSFR) , PM(I10,M8) = MY0;"); //store x(n-1) in x(n-2);			
				arr.Add("MR0 = PM(I8,M13);"); //fetch a11 which has been broken up
				arr.Add(Analog.BaseLib.sharccode.Comments.CODEMAD0_INPUT);
				arr.Add("MR = MR + MYF0*MS1 (SSFR);"); //b01*x(n-1)
				arr.Add("MR = MR + MR0*MX1; "+
					"MR0 = PM(I8,M13);"); //b01*x(n-2)

				arr.Add("CNTR = "+this.RepCount.ToString()+"; DO "+Text+"Rep2 UNTIL CE;");

				arr.Add("MR = MX1*MS1 (SSFR) ; "+
					"MS1 = PM(I8,M13);");
				arr.Add("MY1 = PM(I2,M10);");
				arr.Add("MR = MR + MR0*MX1; "+
					"MR0 = PM(I15,M9);");
				arr.Add("MR = MR + MY1*MS1 (SSFR) , MS1 = PM(I8,M13);");
				arr.Add("MS1 = PM(I8,M13) ; "+
					"PM(I15,M8) = MR1;");
				arr.Add(Text+"Rep2: MS1 = PM(I8,M13) ;"+ //fetch a12
					"PM(I10,M9) =  MX1;"); //store x[n-2] in x[n-1]
				arr.Add("MR = MR + MR1*MS1; "+ 
					"PM(I15,M9) = MR0;");
				arr.Add("MR0 = 0;");
				arr.Add("MR = MR + MR1*MS1;");
				arr.Add(Text+"Loop: DM(I12,M14) =  MR1;"); //write output				
				arr.Add(Text+"Outer: MF = "+(4+(4*RepCount))+";");
				arr.Add("M8 = "+(-1)+";");
				arr.Add("SAT MR;"); //saturate the outputs			
			}

			arr.Add("MR3 = 0;");
			arr.Add("MR0 = 0;");
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTION_END);
			// The pair section closes with the same stores as EvenCode; the M9 line moves to the
			// end of the single-channel section.
			arr.Add("MF = "+(-(4+(4*RepCount)))+";");
			arr.Add("PM(I2,M10) = MR2;");
			arr.Add("PM(I2,M14) = MR2;");
			arr.Add("PM(I10,M2) = MR1;");
			arr.Add("MF = "+(4 + (RepCount)*4)+";");
			arr.Add("DM(I12,M14) =  MR1;");

			// Start of the single-channel section for the leftover channel, with its own header,
			// CPARAM entries and, for several repetitions, a circular buffer and link area.
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEHEADER_2ND_ORDER_FILTER);
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFIXEDPOINT);
			arr.Add("PM(I2,M10) = MR2;");
			arr.Add("CPARAM "+"b01"+","+1+";");
			arr.Add("CPARAM "+"b00"+","+2+";");
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFIXEDPOINT);
			arr.Add("PM(I2,M10) = MR2;");
			arr.Add("CPARAM "+"a12"+","+4+";");
			if (this.RepCount != 1)
			{				
				arr.Add("CBUFFER CircBuff = 2;");
			}
         
			if(this.RepCount != 1)
			{
				arr.Add("CLINKAREA Param_Area, 3*"+this.RepCount+";");
			}

			arr.Add("$ReadOnlyAddress = @CFUNCTION;");
            arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTION_BEGIN);

			if(this.RepCount != 1)
			{
				// Repetition loop for the last channel, ending at the Text+"Rep3" line.
				arr.Add("CNTR = "+this.RepCount+"; DO "+Text+"Rep3 UNTIL CE;");
			}

			arr.Add(Analog.BaseLib.sharccode.Comments.CODEINPUTPOINTER);
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEOUTPUTPOINTER);
			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFASTLOOP);

			if(this.RepCount != 1)
			{
				arr.Add("MYF0 = PM(I8,M13);"); //fetch b01
				arr.Add("MYF0 = PM(I8,M13);"); //fetch b02
			}

			arr.Add(Analog.BaseLib.sharccode.Comments.CODEMAD0_INPUT);

			arr.Add("MS1 = PM(M13,I8);"); //fetch b00
			arr.Add("MX1 = PM(M12,I12);"); //fetch x(n)
			arr.Add("MY1 = PM(I2,M10);"); //fetch x(n-2)
			arr.Add("MYF1 = PM(I12,M14);"); // fetch x(n-1)
			arr.Add("MR0 = MR2;"); //store result
			arr.Add("MR2 = MR2F;");

			// Sample loop of BlockSize-1 iterations for the last channel, ending at the
			// Text+"Last" line.
			arr.Add("CNTR = "+(this.BlockSize-1).ToString()+"; DO "+Text+"Last UNTIL CE;");

			arr.Add("MR4 = MR3;"); //processing
			arr.Add("MR3 = 0;"); 	
			arr.Add("MR = MR + MX1*MS1 (SSFR),MS1 = PM(M13,I8);"); //fetch a11

			if(this.RepCount != 1)
			{
				arr.Add("MR = MR + MY1*MYF1 (SSFR), MYF1 = PM(I12,M14);"); //fetch a12
			}
			else
			{
				arr.Add("MF = -1;"+			  
						"PM(Circbuff,M2) = MR1;");
			}

			arr.Add(Text+"Last: DM(I12,M14) = MR1;"); //write output

			arr.Add("MS1 = PM(M13,I8), MYF1 = PM(I12,M14);");
			arr.Add("MR = MR + MYF0*MS1, PM(I12,M15) = MYF0;");
			arr.Add("MS1 = PM(M13,I8), PM(I8,M8) = MR0;");

			if(this.RepCount != 1)
			{
				arr.Add("MR = MR0 + MR1*MS1, MR1 = PM(I13,M15), MYF0 = PM(I8,M13);");
			}
			else
			{
				arr.Add("MR = MR + MR1*MYF0;");
			}

			arr.Add("MR = MR + MR0*MYF0;");
			arr.Add("MR = MR + MR1*MS1, PM(I13,M11) = MX1;");
			arr.Add("MR0 = 0;");

			arr.Add("MR0 = PM(I8,M13);");
			arr.Add("MY1 = PM(I10,M15);");
			arr.Add("MR = MR + MR0*MX1; MR0 = PM(I8,M13);");
			arr.Add("MR = MR + MR0*MX1; MR0 = PM(I15,M9);");
			arr.Add("MS1 = PM(I8,M13) ;PM(I10,M9) = MX1;");
			arr.Add("MR = MR + MR1*MS1; PM(I15,M9) = MR0;");
			arr.Add("MR0 = PM(I15,M9);");

			if(this.RepCount != 1)
			{
				// blockSize 32 gives M8 = -32 before the next repetition.
				arr.Add("M8 = "+(-1*blockSize).ToString()+";");
				arr.Add("M5 = 1;");
			}

			arr.Add("SAT MR;"); //saturate the outputs			

			arr.Add(Text+"Rep3: MR0 = 0;");

			// M9 = -2*IOCount, so five channels give -10.
			arr.Add("M9 = "+(-1*(IOCount*2))+";");

			arr.Add(Analog.BaseLib.sharccode.Comments.CODEFUNCTION_END);

			return arr;

		}
	}

    #endregion
  }
}
