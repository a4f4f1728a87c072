/*
 * Measures the level of the single input and keeps its parameters in one block of memory: LvlDetA
 * sits at address 0, the logcoeffs values at 1 to 5, and LvlDetB, LvlDetOffset and LvlDetOutput at
 * 6, 7 and 8. SetParamFlags sets PackAllParams, and SendInitData then writes that whole layout
 * once and clears the flag. Code emits the output expression that names these parameters.
 * ReadCallBack clamps a value read back, rescales it and hands it to the cell for display. When
 * AssemblyRef.StreamingRT is set, the writes and the conversion are skipped, and ReceiveData
 * instead issues a reset read at the output slot.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using RALDARENCtrls;

namespace SharcPubLib
{
	[TreeToolBoxAtt("Level Detectors.Single Band")]
	[AlgFriendlyName("Single Band Level Detector")]
	[PinsAttribute(1, 1)]
	[PinNameAtt( new string[] { "Input Signal" }, new string[] { "Output Signal"})]
	[Serializable]
	public class SingleBandLvlDetect : BaseSharcAlgorithm, ISingleBandDetector, ISharcDSP, ISharc46xDSP
	{
		// Cleared only after every parameter write has finished, so a write that throws leaves it
		// set and the next SendInitData call writes the full set again.
		protected bool PackAllParams;

		// Its Length fixes the layout: SizeParamMem, the addresses of the later parameters and the
		// count in the emitted code all derive from it, so resizing the array shifts every later
		// slot.
		protected double[] logcoeffs;

		FloatPackage[] packarr;
		FixInt32Package pack;

		public override long SizeState32Mem 
		{
			get{ return 4;}
		}
		public override long SizeState48Mem 
		{
			get{ return 0;}
		}
		public override long SizeParamMem 
		{
			// One slot per coefficient plus LvlDetA, LvlDetB, LvlDetOffset and LvlDetOutput: 5 + 3
			// + 1 = 9 slots, addresses 0 to 8.
			get{ return logcoeffs.Length + 3 + 1;}
		}
		public override long SizeCirc32Mem 
		{
			get{ return 0;}
		}
		public override long SizeCirc48Mem 
		{
			get{ return 0;}
		}

		private float nMinDb
		{
			get{ return -45; }
		}
		private float nMaxDb
		{
			get{ return 3; }
		}


		public SingleBandLvlDetect() : base()
		{
			logcoeffs = new double[]{0.86858896,1.0857362,1.4476482666666666,2.1714724,4.3429448};
		}

		public SingleBandLvlDetect(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The deserializing constructor sets the same table as the default one, so a restored
			// block has the same layout.
			logcoeffs = new double[]{0.86858896,1.0857362,1.4476482666666666,2.1714724,4.3429448};
		}

		public override bool ReserveResources(int a)
		{
			return true;
		}

		public override void ReturnResources()
		{
		}

		public override void ReadCallBack(PackageReturn packs)
		{
			if (AssemblyRef.StreamingRT)
			{
				return;
			}		

			if(packs.ReturnData != null)
			{
				double[] tmp = packs.ReturnData as double[];

				if (tmp != null)
				{			
					// Clamping keeps the mapped result inside the display range: anything above 3
					// maps like 3, and anything below -45 maps like -45.
					if (tmp[0] > nMaxDb) 
						tmp[0] = nMaxDb;
					else if (tmp[0] < nMinDb) 
						tmp[0] = nMinDb;
					
					// Linear map from [-45, 3] onto [15.5, 31.5]: 3 gives 31.5, -45 gives 31.5 -
					// (-48)*16/(-48) = 15.5, and -21 gives 31.5 - (-24)*16/(-48) = 23.5.
					tmp[0] = 31.5 - (tmp[0] - nMaxDb) * 16 / (nMinDb - nMaxDb);
					packs.ReturnData = tmp;
				}
			}

			if (packs.Name == "LvlDetOutput")
			{
				// Sometimes we can get a response from 
				// a call from external clock control.
				packs.ReturnData = null;
			}
						
			// Reached even when the data was cleared or was not a double array, so outside
			// streaming mode the cell always gets a render call.
			_cell.RenderData(this, packs);
		}


		public override void SetParamFlags()
		{
			PackAllParams = true;
		}

		public void SendInitData()
		{
			if (AssemblyRef.StreamingRT)
			{
				return;
			}
			try
			{
				if (PackAllParams)
				{
					FloatArrayPackage initCoeffs = new FloatArrayPackage(this, Dsp, Text + ".LvlDetCoeff", logcoeffs.Length);
					initCoeffs.FriendlyName = "Initial Peak Detector Coefficient";
					initCoeffs.mode = 1;
					// The coefficients start at address 1 because address 0 holds LvlDetA.
					initCoeffs.address = 1;				
					initCoeffs.DoubleValues = logcoeffs;
					Dsp.Write(initCoeffs);

					packarr = new FloatPackage[2];
					
					// With FS = 48000, 500/480000 ≈ 0.0010417 and 10 to that power ≈ 1.0024, so
					// the difference is about -0.0024. Math.Abs then yields a positive LvlDetA of
					// about 0.0024.
					double LvlDetA = 1 - Math.Pow(10d, 500d/(10d*FS)) ;
					LvlDetA = Math.Abs(LvlDetA);
					
					packarr[0] = new FloatPackage(this, Dsp, Text + ".LvlDetA", -1, "LvlDetA"); 
					packarr[0].mode = 1;
					packarr[0].DoubleValue = LvlDetA;
					packarr[0].address = 0;
					
					double LvlDetB = 96/FS;
					packarr[1] = new FloatPackage(this, Dsp, Text + ".LvlDetB", -1, ".LvlDetB"); 
					packarr[1].mode = 1;
					packarr[1].address = (uint)logcoeffs.Length + 1;
					packarr[1].DoubleValue = LvlDetB;
					Dsp.Write(packarr);
					
					// Truncated to a whole count before being packed as a 32-bit fixed integer, so
					// FS = 48000 gives 480.
					double LvlDetOffset = (int)(FS*.01);
					pack = new FixInt32Package(this, Dsp, Text + ".LvlDetOffset", 32,0,-1, "LvlDetOffset"); 
					pack.mode = 1;
					pack.DoubleValue = LvlDetOffset;
					pack.address = (uint)logcoeffs.Length + 2;
					Dsp.Write(pack);
					
					FloatPackage LvlDetOutput = new FloatPackage(this, Dsp, Text + ".LvlDetOutput", -1, ".LvlDetOutput"); 
					LvlDetOutput.mode = 1;
					LvlDetOutput.DoubleValue = 0.0;
					// Starts at zero, in the same slot that ReceiveData's reset read targets.
					LvlDetOutput.address = (uint)logcoeffs.Length + 3;
					Dsp.Write(LvlDetOutput);
					
					PackAllParams = false;
				}
			}
			catch
			{
				// Any failure while building or writing the packages surfaces as this one
				// exception type, and the original exception is lost.
				throw new ArgumentOutOfRangeException("","Invalid Input");
			}
		
			
		}
	
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			if (AssemblyRef.StreamingRT)
			{
				try
				{
					// A reset read is sent only in streaming mode and only when the Dsp allows
					// communication.
					if (Dsp.AllowCommunication)
					{
						Package readpack = new Package(this, null, ".SEND_RESET_LD");
						readpack.FriendlyName = "Reset OutPut LD";
						readpack.data = 1;
						readpack.mode = 1;
						readpack.parameterName = Text + ".RESET";
						readpack.address = (uint)(logcoeffs.Length + 3);
						readpack.capture = false;
						Dsp.Read(readpack);
					}
				}
				catch
				{
					throw new ArgumentOutOfRangeException("","Invalid Input");
				}
			}
		}

		public override ArrayList Code
		{
			get
			{
				ArrayList code = new ArrayList();
				// Code is emitted only for output pins, and input pin 0 is the operand of every
				// term.
				for (int k=0; k<PinCount; k++)
				{
					if ((Pins[k] as BasePin).Direction == BasePin.PinDirection.Output)
					{
						// The assignment head and the LvlDetState term with the coefficient
						// reference are emitted only outside streaming mode. The parameter terms
						// that follow are emitted in both modes.
						if (!AssemblyRef.StreamingRT)
						{
							code.Add(Analog.BaseLib.Syntax.BEOL + (Pins[k] as BasePin).Name + " = ");
							code.Add(Analog.BaseLib.Syntax.REG_ASSIGN);
					
							code.Add(Analog.BaseLib.Syntax.MUX_START);
							code.Add("\r\n\tLvlDetState("+ (logcoeffs.Length).ToString() + ")=" + Text + ";\r\n");
							code.Add(Analog.BaseLib.Syntax.MUX_SEP);
					
							code.Add(Analog.BaseLib.Syntax.PARENTH_LEFT);
							code.Add(logcoeffs.Length.ToString());
							code.Add(Analog.BaseLib.Syntax.SEP);
							code.Add(Text + ".LvlDetCoeff");
							code.Add(Analog.BaseLib.Syntax.PARENTH_RIGHT);
							code.Add(Analog.BaseLib.Syntax.MUX_END);
						}

						code.Add(Analog.BaseLib.Syntax.MATH_ADD);				
						code.Add(Analog.BaseLib.Syntax.PARENTH_LEFT);				
						code.Add(Analog.BaseLib.Syntax.MATH_SUB);				   
						code.Add(Text + ".LvlDetA");				
						code.Add(Analog.BaseLib.Syntax.BEOL);
						code.Add(Analog.BaseLib.Syntax.ABS);				
						code.Add(Analog.BaseLib.Syntax.PARENTH_LEFT);				
						code.Add((Pins[0] as BasePin).Name);	
						code.Add(Analog.BaseLib.Syntax.PARENTH_RIGHT);				
						code.Add(Analog.BaseLib.Syntax.PARENTH_RIGHT);
				
						code.Add(Analog.BaseLib.Syntax.MUX_START);		
						code.Add("\r\n\tLvlDetState("+ (logcoeffs.Length).ToString() + ");\r\n");
						code.Add(Analog.BaseLib.Syntax.MUX_SEP);

						code.Add(Analog.BaseLib.Syntax.MATH_ADD);				
						code.Add(Analog.BaseLib.Syntax.PARENTH_LEFT);				
						code.Add(Text + ".LvlDetA");				
						code.Add(Analog.BaseLib.Syntax.MATH_MUL);				
						code.Add((Pins[0] as BasePin).Name);
						code.Add(Analog.BaseLib.Syntax.PARENTH_RIGHT);
			
						code.Add(Analog.BaseLib.Syntax.MUX_SEP);
						code.Add(Analog.BaseLib.Syntax.MATH_ADD);				
						code.Add(Analog.BaseLib.Syntax.PARENTH_LEFT);
						code.Add(Text + ".LvlDetB");
						code.Add(Analog.BaseLib.Syntax.MATH_MUL);			
						code.Add((Pins[0] as BasePin).Name);
						code.Add(Analog.BaseLib.Syntax.PARENTH_RIGHT);
				
						code.Add(Analog.BaseLib.Syntax.MUX_SEP);
						code.Add(Analog.BaseLib.Syntax.MATH_ADD);				
						code.Add(Analog.BaseLib.Syntax.PARENTH_LEFT);
						code.Add(Text + ".LvlDetOffset");
						code.Add(Analog.BaseLib.Syntax.MATH_MUL);			
						code.Add((Pins[0] as BasePin).Name);
						code.Add(Analog.BaseLib.Syntax.PARENTH_RIGHT);
				
						code.Add(Analog.BaseLib.Syntax.MUX_SEP);
						code.Add(Analog.BaseLib.Syntax.MATH_ADD);				
						code.Add(Analog.BaseLib.Syntax.PARENTH_LEFT);
						code.Add(Text + ".LvlDetOutput");
						code.Add(Analog.BaseLib.Syntax.PARENTH_RIGHT);
						code.Add(Analog.BaseLib.Syntax.MUX_END);
					}
				}
				
				return code;
			}
		}
	}
}
