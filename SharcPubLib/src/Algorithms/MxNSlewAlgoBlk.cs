/*
 * Mixes several input channels into MCount outputs using a gain matrix of NCount rows by MCount
 * columns. Gains arrive either as a whole matrix through ReceiveData or one at a time through
 * ReceiveSingleChannel. Each path writes a package through Dsp, records the gain in the
 * multipliers map and then calls CalculateTF. CalculateTF reads that map to weight each input
 * pin's response by each output's gains and pushes each sum to its output pin. The remaining
 * members return fixed memory sizes, an assembly code template and constant tables.
 */
using System;
using System.Collections;

using Analog.ComplexN;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;


namespace SharcPubLib
{
	[Serializable()]
	[AlgFriendlyName("N Channel Cross Mixer with Slew (Block)")]
	[PinsAttribute(1,1)]
	[TreeToolBoxAtt("Mixers.Cross Mixer.N Ch.Clickless SW Slew")]

	[Obsolete()]

	public class MxNSlewAlgoBlk : MultiBaseSharcAlgorithm,ISharcExt,RALDARENCtrls.INxMMixerAlg,ISharcDSP,ISharc46xDSP,IBlockAlg
	{
		/// <summary>
		/// Gains keyed first by the first argument passed to updateGain, then by the second;
		/// CalculateTF reads the inner map under each output's key.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, double>> multipliers;
		private ComplexArr data;
		// Name of the gain table's package and, with the two indices, of each gain.
		const string Gain = "_Gain";

		// Constructors
		public MxNSlewAlgoBlk() :
			base()
		{
			multipliers = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, double>>();
		}
		
		/// <summary>
		/// The gain map starts empty here as well, so after deserialization it holds only gains
		/// received after construction.
		/// </summary>
		public MxNSlewAlgoBlk(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) :
			base(info,context)
		{
			multipliers = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, double>>();
		}
		
		
		// Eeprom Space Information
		public override long SizeState32Mem
		{
			// With NCount=2 and MCount=3 this reserves 6 words, one per matrix gain; SizeParamMem
			// below matches it.
			get{return NCount*MCount;}
		}
		
		public override long SizeState48Mem
		{
			get{return 0;}
		}
		
		public override long SizeCirc48Mem
		{
			get{return 0;}
		}
		
		public override long SizeCirc32Mem
		{
			get{return 0;}
		}
		
		public override long SizeParamMem
		{
			get{ return NCount*MCount;}
		}
		
		public override long SizeTableMem
		{
			get{return 13;}
		}
		
		
		public override void ReceiveData(ArrayList arra,int repcount)
		{
			try
			{
				int rowCount = (int)RepeaterN.RepeatCount;
				int colCount = (int)RepeaterM.RepeatCount + 1;
				// Input arrives column by column, and result is laid out row by row: with
				// rowCount=2 and colCount=3, element i=1, j=0 is read from index 2 and stored at
				// index 1.
				double[] result = new double[colCount * rowCount];
                FloatArrayPackage package = new FloatArrayPackage(this, Dsp, Text + Gain, rowCount * colCount);

				for (int i = 0; i < colCount; i++)
				{
					for (int j = 0; j < rowCount; j++)
					{
						int index = (i * rowCount + j);
						int newMatrixIndex = j*colCount + i;
						result[newMatrixIndex] = (double)arra[index];
						updateGain(i, j, (float)result[newMatrixIndex]);
					}
				}
				package.DoubleValues = result;
				package.FriendlyName = Gain;
				package.mode = 1;
				package.address = 0;
				// Gains are recorded for every repcount, but the package is written only on the
				// first repetition.
				if (repcount == 0)
					Dsp.Write(package);
			}
			catch
			{
				// On failure a zero gain is recorded at (repcount, 0) and the exception is
				// rethrown, so CalculateTF is skipped.
				updateGain(repcount, 0, 0);
				throw new System.ArgumentOutOfRangeException("","Receive Gain Matrix Exception");
			}

			CalculateTF();
		}
		
		/// <summary>
		/// Any exception from building or writing the package is caught and ignored, and the
		/// transfer function is still recalculated; the stored gain changes only after the write.
		/// </summary>
		public void ReceiveSingleChannel(double gain,int n ,int m)
		{
			try
			{
				int rowCount = (int)RepeaterN.RepeatCount;
				int colCount = (int)RepeaterM.RepeatCount + 1;
                FloatPackage package = new FloatPackage(this, Dsp, "", 0, Gain) { DoubleValue = (double)gain };
				package.parameterName = Text + Gain + n + Gain + m;
				package.mode = 1;
				package.address =  (uint)(n * colCount + m);
				Dsp.Write(package);
				updateGain(m, n, gain);
			}				
			catch{}

			CalculateTF();
		}

		/// <summary>
		/// Creates the inner map on first use for a key, and a repeated key pair overwrites the
		/// earlier gain.
		/// </summary>
		void updateGain(int m, int n, double gain)
		{
			if (multipliers.ContainsKey(m))
			{
				multipliers[m][n] = gain;
			}
			else
			{
				multipliers[m] = new System.Collections.Generic.Dictionary<int, double>();
				multipliers[m][n] = gain;
			}
		}
		/// <summary>
		/// Expects multipliers[m] to hold, for each output m, a gain for each contributing input
		/// index k, counted from 0 in pin order.
		/// </summary>
		public override void CalculateTF()
		{
			// The driving pin
			BasePin outPin;
			BasePin inPin;
			// One pass per output m, weighting the inputs with row m of the gains
			for(int m=0;m<MCount;m++)
			{
			int j=0,k=0,o=0;

			// Set the default values
			data = null;

			for(int i=0;i<PinCount;i++)
			{
				// Get the pins
				inPin  = Pins[i] as BasePin;
				if(inPin.Direction == BasePin.PinDirection.Input)
				{
					// Get the complex data
					if(inPin.TFarr!=null)
					{
						// The first input with a response sets the frequency grid (WArr) that the
						// weighted inputs are summed onto.
						if (data == null)
							data = new ComplexArr(inPin.TFarr.WArr);
						if ((inPin.TFarr != null) && (multipliers != null))
						{
							// Now fill in the TF array
							double gain;
							if (multipliers.ContainsKey(m) && multipliers[m].TryGetValue(k, out gain))
								data += gain * inPin.TFarr;
							k++;
						}
					}
				}
				else if(o++ == m)
					j=i; // To hold the m-th out pin index
			}
			// When no input carries a response, the output pin keeps its previous response and
			// nothing is sent on.
			if(data != null)
			{
				outPin = Pins[j] as BasePin;
				outPin.TFarr = data;
				outPin.SendToOpposedPin();
			}
			}
		}

		public int NCount
		{
			get{return (int)RepeaterN.RepeatCount;}
		}
		public int MCount
		{
			get{return (int)RepeaterM.RepeatCount + 1;}
		}

		/// <summary>
		/// Builds a line template in which {0} to {3} are left as format placeholders. If the
		/// switch counter compare matches, the generated code stores the previous state minus the
		/// current gain, divided by the step count {1}, as the per-step gain; otherwise it stores
		/// zero.
		/// </summary>
		public override ArrayList ExtModuleCode
		{
			get{
				ArrayList al = new ArrayList();
 
				al.Add("\t//Overriding Function for writing code");
				al.Add("\tfor(j=0;j<pin_count;j++){");
				al.Add("\t\tif(*(p_pin_type + j) == 0){");

				al.Add("			ym{0} = *p_p_States;");
				al.Add("			*p_p_States = *p_w_States;");
				al.Add("			r4 = *p_cSwitch;");
				al.Add("			r5 = {1}; //load the Switch counter such that it can be compared");
				al.Add("			comp(r4,r5);");
				al.Add("			if eq jump mcs{0}_1_Slew_{2};");
				al.Add("			if ne jump mcs{0}_1_NoSlew_{2};");
				al.Add("		mcs{0}_1_Slew_{2}:");
				al.Add("			ym{0} = ym{0} - *p_w_States; // Load the last gain value onto ym0 and subtract the CurrentGain");
				al.Add("			f9 = ym{0}; // Store the result load the counter value onto f9");
				al.Add("			f5 = {1}; // Store the number of switching steps");
				al.Add("			f8 = f9/f5; // Divide the result by Number of switch counts");
				al.Add("			*p_gain = f8; //Store it");
				al.Add("			jump mcs{0}_1_Exit_{2};");
				al.Add("		mcs{0}_1_NoSlew_{2}:");
				al.Add("			f8 = 0; // if slew store 0 ie. nothing is added");
				al.Add("			*p_gain = f8; //Store it");
				al.Add("			jump mcs{0}_1_Exit_{2};");
				al.Add("		mcs{0}_1_Exit_{2}:");
				al.Add("			nop;");
				al.Add("// Filling array");
				al.Add("			r8 = *p_p_complex_d,f{3} = *p_gain;");
				al.Add("			r12 = *p_p_complex_d; ");
				al.Add("			f12 = *p_p_complex_d;");
				al.Add("			f12 = r8 + r12 , f8 =  *p_p_complex_d;;");
				al.Add("			f12 = abs f12, f8 = abs f8;");
				al.Add("			f0 = f8 + f12;;");
				al.Add("			f4 = f0;");
				al.Add("			f0 = 0.000000005;");
				al.Add("			comp(f4,f0);");
				// Values whose summed magnitude falls at or below the small threshold skip the
				// conversion block entirely.
				al.Add("			if le jump mcs{0}_1_Hit_{2};");
				al.Add("			f10 = 0.5;");
				al.Add("			r11 = 0xc0;");
				al.Add("			set(mode1, r11);");
				al.Add("			r11 = clrfrac(f8), f0 = 0xC34FFFFF;");
				al.Add("			r11 = r11 or ashift r0 by -23 (lo);");
				al.Add("			setf = r11;");
				al.Add("			r11 = fcomp(f8 , f12);");
				al.Add("			f3 = f10 * f2;");
				al.Add("			f7 = fconvert(f3);");
				al.Add("			f7 = rnd f7, f3 = pass f0;");
				al.Add("			f7 = fconvert f7;");
				al.Add("			f5 = f8;");
				al.Add("			f6 = f5-f7;");
				al.Add("			f6 = f6 or copysign f8 by f12;");
				al.Add("			clrf(setf);");
				al.Add("			r4 = r8 or r12, f9 = pass f4;");
				al.Add("			r4 = r4 and r10, f1 = f6;");
				al.Add("			r4 = r4 + r3;");
				al.Add("			f0 = f9,  dm(i2,m3) = r4;");
				al.Add("			r8 = f6;");
				al.Add("			comp(f0,f1) (aeq);");
				al.Add("			r12 = clip r8 to f0;");
				al.Add("		mcs{0}_1_Hit_{2}:");
				al.Add("			nop;");
				al.Add("			}");
				// Pins whose type is not 0 copy their complex data straight through.
				al.Add("			else{");
				al.Add("			*(p_data+j) = *p_complex_d;");
				al.Add("			}");
				al.Add("			}");
				return al;
			}

		}

		/// <summary>
		/// Each call builds a new list with the same fixed entries; two of them are boxed as char
		/// rather than int, so readers see mixed element types.
		/// </summary>
		public override System.Collections.ArrayList GlobalRelInfo
		{
			get{
				ArrayList al = new ArrayList();
				al.Add(4);  // 3
				al.Add(6);  // 4  
				al.Add(13);  // 5
				al.Add(38);  // 6
				al.Add(39);  // 7
				al.Add(1);  // 8
				al.Add(53);  // 9
				al.Add(0);  // 10
				al.Add(2);  // 11
				al.Add(39);  // 12
				al.Add(5); //13
				al.Add((char)226); //14
				al.Add(53); //15
				al.Add(1);  //16
				al.Add((char)227); //17
				return al;
			}
		}

		/// <summary>
		/// Each call returns a new two-element list of zeros.
		/// </summary>
		public override System.Collections.ArrayList GlobalStateBuff
		{
			get{
				ArrayList al = new ArrayList();
				al.Add(0);
				al.Add(0);
				return al;
			}
		}
	}
}
