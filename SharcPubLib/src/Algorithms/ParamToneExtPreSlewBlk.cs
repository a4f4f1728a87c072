/*
 * Builds a table of biquad coefficients for a filter that slews across a number of steps, sends it
 * to the DSP, and reports the block's memory sizes. ReceiveData reads a parameter list and writes
 * a five-value header, followed by five coefficients for each step, as one float package. Each
 * step's filter comes from a FilterMath helper, picked by a filter family and a low/high selector.
 * The memory size properties scale with RepCount, BlockSize and the cell's step count.
 * SizeParamMem uses the same 5 + 5·N layout as the array that ReceiveData writes.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using RALDARENCtrls;
using WeldeLin;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
	/// <summary>
	/// Block variant of ParamToneExtPreSlew that adds only memory sizes and the table upload; Cell,
	/// Dsp, FS, BlockSize and RepCount come from the base class.
	/// </summary>
	[Serializable]
	[AlgFriendlyName("Parameter Tone Slew with Index Lookup Tables - Extended Precision (Block)")]
	[TreeToolBoxAtt("Second Order.Look Up.Extended Precision Float")]
	public class ParamToneExtPreSlewBlk:ParamToneExtPreSlew,IBlockAlg
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ParamToneExtPreSlewBlk()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ParamToneExtPreSlewBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		#region Block Overrides
		/// <summary>
		/// Override sizeState32Mem property here.
		/// </summary>
		public override long SizeState32Mem
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Override sizeState48Mem property here.
		/// </summary>
		public override long SizeState48Mem
		{
			get
			{
				// Grows by four words per repetition: RepCount 2 gives 9 + 8 = 17.
				return 9+(4*RepCount);
			}
		}

		/// <summary>
		/// Override sizeParamMem property here.
		/// </summary>
		public override long SizeParamMem
		{
			get
			{
				// One five-value header plus five coefficients per step, so 8 steps need 5 + 5*8 =
				// 45 values; the cast through object lets Cell be read as IXOverLkUpSlwCell.
				return 5+5*((IXOverLkUpSlwCell)(object)Cell).GetNumberOfSteps;
			}
		}

		/// <summary>
		/// Override sizeCirc32Mem property here.
		/// </summary>
		public override long SizeCirc32Mem
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Override sizeCirc48Mem property here.
		/// </summary>
		public override long SizeCirc48Mem
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Override sizeScratchMem property here.
		/// </summary>
		public override long SizeScratchMem
		{
			get
			{
				// Two words for each repetition after the first: RepCount 1 needs none and
				// RepCount 3 needs 4.
				return 2*(RepCount-1);
			}
		}

		/// <summary>
		/// Override sizeScratchMemPM property here.
		/// </summary>
		public override long SizeScratchMemPM
		{
            get
            {
                // Worked example: BlockSize 64 and RepCount 2 give 320 + 4 + 1 = 325.
                return BlockSize * 5 + RepCount * 2 + 1;
            }
		}

		/// <summary>
		/// Override this function if some algorithm data needs to be sent to target before the productive algorithm call.
		/// This is also the place where client data is sent to target in case of FactS1 and FactS2
		/// </summary>
		/// <param name="arra">
		/// In case of SingleChannel and specialized control references -
		///	 ArrayList contains the parameter set
		/// </param>
		/// <param name="repcount">Count of repeitions of block</param>
        public override void ReceiveData(ArrayList arra, int repcount)
        {
            //write raw values ------------------------------------------

            FloatArrayPackage fap = new FloatArrayPackage(this, Dsp, Text + "_Parameters",
                                5 * (int)arra[3] + 5);
            // Length follows the step count in arra[3] with the same 5 + 5·N layout as
            // SizeParamMem; slots 3 and 4 are never assigned and stay zero.
            double[] coef = new double[5 * (int)arra[3] + 5];
            // arra[0] is scaled by BlockSize and 16; a value of 2 with BlockSize 64 gives 2048, so
            // coef[2] holds 1/2048.
            double totalTime = ((double)arra[0]) * BlockSize * 16.0;

            // The header's first slot holds the last step index, taken from the cell rather than
            // from arra[3].
            coef[0] = ((IXOverLkUpSlwCell)(object)Cell).GetNumberOfSteps - 1;
            coef[1] = totalTime;
            coef[2] = (1.0 / (double)totalTime);
            // Linear spacing from arra[5] to arra[6] over arra[3] entries: -12 to 12 over 5 steps
            // gives 6, so the entries are -12, -6, 0, 6, 12.
            double parameterStep = ((double)arra[6] - (double)arra[5]) / Math.Max(1, (int)arra[3] - 1);
            double logCutOffStep, logCutOffStep2;

            // Cutoffs are spaced evenly in log10 between arra[9] and arra[8]; the two step sizes
            // are negatives of each other, so low-pass runs upward from arra[9] and high-pass runs
            // downward from arra[8].
            logCutOffStep = (System.Math.Log10((double)arra[8]) - System.Math.Log10((double)arra[9])) / Math.Max(1, (int)arra[3] - 1);
            logCutOffStep2 = (System.Math.Log10((double)arra[9]) - System.Math.Log10((double)arra[8])) / Math.Max(1, (int)arra[3] - 1);

            // Coefficient entries start right after the five-slot header.
            int c = 5;

            for (int i = 0; i < (int)arra[3]; i++)
            {
                FilterCoefficients fc = null;
                // Only the shelf and peaking cases use the stepped param; the other families step
                // the cutoff instead.
                double param = (double)arra[5] + parameterStep * i;
            // arra[1] picks the filter family, and arra[2] picks the low (0) or high (1) variant.
            switch((int)arra[1])
            {
                case 0:
                        {
                        if ((int)arra[2] == 0)
                            {
                            fc = FilterMath.LowShelf(param, (double)arra[8], (double)arra[4], (double)arra[7], FS);
                            }
                        if ((int)arra[2] == 1)
                            {
                            fc = FilterMath.HighShelf(param, (double)arra[8], (double)arra[4], (double)arra[7], FS);
                            }
                        break;
                        }
                case 1:
                    {
                        fc = FilterMath.Peaking(param, (double)arra[8], (double)arra[4], (double)arra[7], FS);
                        break;
                    }
                case 2:
                        {
                        if ((int)arra[2] == 0)
                            {//if morphing from low, enter it here. stepping to log, 
                            // With arra[9] = 100, arra[8] = 10000 and 3 steps, logCutOffStep = (4
                            // - 2)/2 = 1, so the cutoffs are 100, 1000 and 10000.
                            double newCutOff = Math.Pow(10, Math.Log10((double)arra[9]) + logCutOffStep * i);
                            fc = FilterMath.GeneralLowPass(newCutOff, (double)arra[4], (double)arra[7], FS);
                            }
                        if ((int)arra[2] == 1)
                            {//if morphing from high, enter it here. stepping to log
                            // Mirror of the low-pass case: it starts at arra[8] and, in the same
                            // example, falls one decade per step from 10000 to 100.
                            double newCutOff = Math.Pow(10, Math.Log10((double)arra[8]) + logCutOffStep2 * i);
                            fc = FilterMath.GeneralHighPass(newCutOff, (double)arra[4], (double)arra[7], FS);
                            }
                        break;
                        }
                case 3:
                        {
                        if ((int)arra[2] == 0)
                            {
                            double newCutOff = Math.Pow(10, Math.Log10((double)arra[9]) + logCutOffStep * i);
                            fc = FilterMath.ButterWorthLowPass(newCutOff, (double)arra[7], FS);
                            }
                        if ((int)arra[2] == 1)
                            {
                            double newCutOff = Math.Pow(10, Math.Log10((double)arra[8]) + logCutOffStep2 * i);
                            fc = FilterMath.ButterWorthHighPass(newCutOff, (double)arra[7], FS);
                            }
                        break;
                        }
                case 4:
                        {
                        if ((int)arra[2] == 0)
                            {
                            double newCutOff = Math.Pow(10, Math.Log10((double)arra[9]) + logCutOffStep * i);
                            fc = FilterMath.BesselLowPass(newCutOff, (double)arra[7], FS);
                            }
                        if ((int)arra[2] == 1)
                            {
                            double newCutOff = Math.Pow(10, Math.Log10((double)arra[8]) + logCutOffStep2 * i);
                            fc = FilterMath.BesselHighPass(newCutOff, (double)arra[7], FS);
                            }
                        break;
                        }
                case 5:
                        {
                        if ((int)arra[2] == 0)
                            {
                            double newCutOff = Math.Pow(10, Math.Log10((double)arra[9]) + logCutOffStep * i);
                            fc = FilterMath.ChebyshevLowPass(newCutOff, (double)arra[7], (double)arra[10], FS);
                            }
                        if ((int)arra[2] == 1)
                            {
                            double newCutOff = Math.Pow(10, Math.Log10((double)arra[8]) + logCutOffStep2 * i);
                            fc = FilterMath.ChebyshevHighPass(newCutOff, (double)arra[7], (double)arra[10], FS);
                            }
                        break;
                        }
            }

            // Each step stores five values in the order B2, B1, B0, then A2 and A1 negated.
            coef[c] = fc.B2; c++;
            coef[c] = fc.B1; c++;
            coef[c] = fc.B0; c++;
            coef[c] = -1 * fc.A2; c++;
            coef[c] = -1 * fc.A1; c++;
            }
            // The whole table goes to the DSP in one write at package address 0.
            fap.mode = 1;
            fap.DoubleValues = coef;
            fap.address = (uint)0;
            Dsp.Write(fap);
        }
		#endregion

	}
}
