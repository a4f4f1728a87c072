/*
 * Mixes N inputs into M outputs through a gain matrix for a SHARC DSP block. Gains arrive either
 * as a whole matrix through ReceiveData or one at a time through ReceiveSingleChannel. Each path
 * writes the gains to the DSP and records them in the multipliers dictionary. The recorded gains
 * then feed CalculateTF, which sums the inputs' transfer functions with each output's gains and
 * pushes each result to its output pin. NCount and MCount come from the two repeaters and size both
 * the memory figures and the assembler declarations returned by Code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using RALDARENCtrls;
using Analog.ComplexN;

namespace SharcPubLib
{
	/// <summary>
	/// General algorithm to operate a N in M out Matrix
	/// </summary>
	[PinsAttribute(1,1)]
	[AlgFriendlyName("N Channel Cross Mixer Standard (Block)")]
	[TreeToolBoxAtt("Mixers.Cross Mixer.N Ch.No Slew (Standard)")]
	[Serializable, Obsolete]
	public class MxNAlgoMxr : MultiBaseSharcAlgorithm, RALDARENCtrls.INxMMixerAlg, ISharcDSP, ISharc46xDSP, IBlockAlg
	{
		#region Fields
		/// <summary>
		/// Multplier dictionary
		/// </summary>
		private Dictionary<int, Dictionary<int, double>> multipliers;

		/// <summary>
		/// Transfer function of the mixed inputs
		/// </summary>
		private ComplexArr data;
		#endregion

		#region Methodes
		/// <summary>
		/// Standard constructor. Creates the pins, which can't be created by Microsoft.NET
		/// since it's constructor wont get called automatically!
		/// </summary>
		public MxNAlgoMxr() : base()
		{
			InitializeComponent();
			// initialize multiplier dictionary 
			multipliers = new Dictionary<int, Dictionary<int,double>>();
		}

		/// <summary>
		/// Required for reassamblieng from serialized output file.
		/// </summary>
		public MxNAlgoMxr(SerializationInfo info, StreamingContext context) : base(info,context)
		{
			InitializeComponent();
			// initialize multiplier dictionary 
			multipliers = new Dictionary<int, Dictionary<int,double>>();
		}
		#endregion

		#region SizeofSomeMemory
		/// <summary>
		/// Usage of State32Mem
		/// </summary>
		public override long SizeState32Mem
		{
			get{return 0;}
		}

		/// <summary>
		/// Usage of State48Mem
		/// </summary>
		public override long SizeState48Mem
		{
			get{return 0;}
		}

		/// <summary>
		/// Usage of Circ48Mem
		/// </summary>
		public override long SizeCirc48Mem
		{
			get{return 0;}
		}

		/// <summary>
		/// Usage of Circ32Mem
		/// </summary>
		public override long SizeCirc32Mem
		{
			get{return 0;}
		}

		/// <summary>
		/// Usage of ParamMem
		/// </summary>
		public override long SizeParamMem
		{
			// One parameter word per matrix entry, e.g. N=2 inputs and M=3 outputs reserve 6.
			get{return NCount*MCount;}
		}

		/// <summary>
		/// Usage of ScratchMem
		/// </summary>
		public override long SizeScratchMem
		{
			get{return NCount;}
		}
		public override long SizeScratchMemPM
		{
			get{return MCount;}
		}
		#endregion

		#region ExternalMultiplierInteraction

		/// <summary>
		/// Receives the whole gain matrix and writes it to the DSP as one block.
		/// </summary>
		/// <param name="arra"></param>
		/// <param name="repcount"></param>
		public override void ReceiveData(ArrayList arra, int repcount)
		{
			try
			{
				int N = (int)RepeaterN.RepeatCount;
				int M = (int)RepeaterM.RepeatCount + 1;
				// arra is read with n varying fastest (j = m*N + n) but stored with m varying
				// fastest (i = m + n*M). For N=2, M=3, arra[1] (m=0, n=1) lands in d[3].
				double[] d = new double[M*N];
				FloatArrayPackage fap = new FloatArrayPackage(this, Dsp, Text+"_mxmatrix", N*M);
				int j = 0;
				for(int m = 0; m < M; m++)
					for(int n = 0; n < N; n++)
					{
						int i = m + n*M;
						d[i] = (double)arra[j];
						updateGain(m,n,(float)d[i]);
						j++;
					}
				fap.DoubleValues = d;
				fap.FriendlyName = "_mxmatrix";
				fap.mode = 0;
                fap.address = 0;
			
				// Only repcount 0 sends the block to the DSP, yet every call still updates the
				// local gains.
				if (repcount == 0) Dsp.Write(fap);
			}
			catch
			{
				// Reached on any failure, such as arra holding too few entries or a non-double
				// element. Row repcount is zeroed before rethrowing, and CalculateTF is skipped.
				updateGain(repcount,0,0.0d);
				throw new ArgumentOutOfRangeException("","The number of values provided does not equal the number of necessary multipliers!");
			}
			CalculateTF();
		}

		public void ReceiveSingleChannel(double gain, int n, int m)
		{
			try
			{
				int M = MCount;
				FloatPackage fp = new FloatPackage(
					this,                       // Sender
					Dsp,                        // Target DSP-Control
					"",                         // Friendlyname. If none or null, parametername is used
					0,                       // Mode
					"_lf_gain_");       // Parametername
				fp.DoubleValue = gain;
				// The per-gain parameter name is Text, n and m joined by underscores; it replaces
				// the "_lf_gain_" name given to the constructor.
				fp.parameterName = Text + "_" + n + "_" + m;
				fp.mode = 1;    // PM or DM-Memory etc... mode does not have to be
				// set explicitly since the mode is determined by the keyword parameterName automatically.
				
				fp.address = (UInt32)(m+n*M);   // Startadress in DM Memory

				Dsp.Write(fp);
				updateGain(m,n,gain);
			}
			catch
			{}
			// Runs even when the write failed, because the empty catch swallows every exception.
			CalculateTF();
		}

		private void updateGain(int m, int n,double gain)
		{
			if (multipliers.ContainsKey(m)) multipliers[m][n] = gain;
			else
			{
				// The first gain for output m creates its row; later gains for m only overwrite
				// entry n.
				multipliers[m] = new Dictionary<int, double>();
				multipliers[m][n] = gain;
			}
		}
		#endregion

		#region ImplementedMethods

		/// <summary>
		/// Reassamles the transfer function depending on the state of the algorithm
		/// </summary>
		public override void CalculateTF()
		{
			// One pass per output m, weighting the inputs with row m of the gains.
			for (int m = 0; m < MCount; m++)
			{
			int s = 0; // Output-Pin index
			int o = 0; // Output-Pin counter
			int q = 0; // Pin-Counter
			data = null;
			// Input pins without a transfer function are skipped and do not advance q, so q counts
			// only contributing inputs. A q without an entry in row m adds nothing.
			for (int i = 0; i < PinCount; i++)
			{
				if (Pins[i].Direction == BasePin.PinDirection.Input)
				{
                    if (Pins[i].TFarr != null)
                    {
                        if (data == null)
                        {
                            // Seeds the sum from the first contributing input's frequency grid,
                            // WArr. Each input is then added scaled by its row-m gain.
                            data = new ComplexArr(Pins[i].TFarr.WArr);
                        }
                        if (Pins[i].TFarr != null && multipliers != null)
                        {
                            double gain;
                            if (multipliers.ContainsKey(m) && multipliers[m].TryGetValue(q, out gain))
                                data = data + (gain * Pins[i].TFarr);
                            q++;
                        }
                    }
				}
				else if (o++ == m)
				{
					// The m-th non-input pin in pin order receives the result.
					s = i;
				}
			}
			// If no input carried a transfer function, the output pin keeps its previous data and
			// nothing is sent.
			if (data != null)
			{
				Pins[s].TFarr = data;
				Pins[s].SendToOpposedPin();
			}
			}
		}

		public int NCount
		{
			get{return (int)RepeaterN.RepeatCount;}
		}
		public int MCount
		{
			// The repeater count plus one, matching the M used in ReceiveData.
			get{return (int)RepeaterM.RepeatCount+1;}
		}
		#endregion

		#region Code
		/// <summary>
		/// Code for main algorithm peramaters
		/// </summary>
		public override ArrayList Code
		{
			get
			{
				ArrayList alist;
				alist = new ArrayList();
				int i, j;
				i=0;j=0;
				alist.Add(".SECTION/DM seg_dmda;"); // Variables
				// i and j number the per-input and per-output declarations separately. For two
				// inputs and one output this emits _IBuf0 to _RegisterINF0, _IBuf1 to
				// _RegisterINF1 and _REGISTEROUTF0.
				alist.Add(".VAR/DM/NW/CIRC _MX[" + PinCount + "];");
				for (int q = 0; q < PinCount; q++)
				{
					if ((Pins[q] as BasePin).Direction == BasePin.PinDirection.Input)
					{
						alist.Add(".VAR/CIRC/DM/NW _IBuf" + i + "[M];");
						alist.Add(".VAR pReg_" + q + ";");
						alist.Add(".VAR/CIRC/DM/NW _IBPos" + i + "[M];");
						alist.Add(".VAR/CIRC/DM mxr_Reg_IN" + i + "[BLKSIZE];");
						alist.Add(".VAR/CIRC/DM _RegisterINF" + i++ + "[NN];");
					}
				}
				for (int q = 0; q < PinCount; q++)
				{
					if ((Pins[q] as BasePin).Direction == BasePin.PinDirection.Output)
					{
						alist.Add(".VAR pReg_" + q + ";");
						alist.Add(".VAR/CIRC/DM/NW _REGISTEROUTF" + j++ + "[NN];");
					}
				}
				alist.Add(".ENDSEG;");
				alist.Add(".VAR/DM/NW [" + MCount + "] " + this.Text + "_mx_OF_Start;");
				alist.Add(".SECTION/DM seg_dmda_nw;");
				alist.Add(".VAR/DM/NW _mx_OF_Mid;");
				alist.Add(".SECTION/DM seg_dmda_mxd;"); // Matrix without slewing
				alist.Add(".VAR/DM/NW _mx_OB_Mid;");
				alist.Add(".VAR/DM/NW _mx_OF_End;");
				alist.Add(".VAR/DM/NW _mx_OB_End;");
				alist.Add(".SECTION/PM seg_pmda_nw;");
				alist.Add(".VAR/DM/PM/NW arrMixer_Reg[" + MCount + "];");
				alist.Add(".VAR/DM/NW [" + this.BlockSize/2 + "] " + this.Text + "_mx_OB_Start;");
				alist.Add(".VAR/DM _MXmatrix;");
				alist.Add(".VAR " + this.Text + "_IBuf;");
				alist.Add(".VAR/DM/CIRC _OBufF[M*2];"); // Buffer System
				alist.Add(".VAR/DM/NW [" + (NCount - 1) + "] " + this.Text + "_RegisterINF;");
				alist.Add(".VAR/DM/NW _mx_OF_End_2;");
				alist.Add(".VAR/DM/NW _mx_OB_End_2;");
				alist.Add(".SECTION/PM seg_pmda_nw;");
				alist.Add(".VAR/DM/PM/NW arrMixer_Reg_2[" + MCount + "];");
				alist.Add(".VAR/DM/NW [" + this.BlockSize/2 + "] " + this.Text + "_mx_OB;");
				alist.Add(".VAR/DM/CIRC _OBufB[M*2];"); // Buffer System
				alist.Add(".VAR/DM/CIRC _IBuf[M];"); // Buffer System
				alist.Add(".VAR " + this.Text + "_IBPos0;");
				alist.Add(".VAR " + this.Text + "_REGISTEROUTF;");
				alist.Add(".VAR/DM/NW/CIRC _IBPos[" + (NCount*MCount) + "];");
				alist.Add(".VAR/DM/NW/CIRC _RegisterINF[NN];");
				alist.Add(".VAR " + this.Text + "_RegisterINF_2[" + NCount.ToString() + "];");
				alist.Add(".VAR/DM/NW/CIRC _IBPos_2[" + MCount + "];");
				alist.Add(".VAR/DM/NW/CIRC _IBPos_3[" + (NCount*MCount) + "];");
				alist.Add(".VAR/DM/NW _mx_End;");
				alist.Add(".ENDSEG;");
				// 46x-family DSPs get one more .ENDSEG line appended.
				if (Dsp is ISharc46xDSP)
				{
					alist.Add(".ENDSEG;");
				}
				return alist;
			}
		}

		#endregion
	}
}
