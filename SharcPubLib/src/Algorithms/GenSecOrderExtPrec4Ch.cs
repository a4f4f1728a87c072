/*
 * Turns equalizer settings into second-order filter coefficients for RepCount cascaded stages,
 * writes them to the processor, models the response on four channels and emits the program text.
 * ReserveResources adds one coefficient record per stage to gendataarr, and ReturnResources
 * removes the last one. ReceiveData fills the record for one stage index, writes five packed words
 * for it and then calls CalculateTF. CalculateTF multiplies each connected input pin's response by
 * every stored stage and passes the product to the matching output pin. SetFS clears the cached
 * delay arrays so that the next CalculateTF rebuilds them, and Code builds one layout for a single
 * stage and another for several.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Analog;
using Analog.ComplexN;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.Data;
using RALDARENCtrls;
using WeldeLin;
using SharcPubLib;

namespace SharcPubLib
{
	[Serializable(), PinNameAtt(new string[] {"Ch1 Input", "Ch2 Input", "Ch3 Input", "Ch4 Input"}, new string[] {"Ch1 Output", "Ch2 Output", "Ch3 Output", "Ch4 Output"})]
	[PinsAttribute(4, 4), AlgFriendlyName("4 Channel Extended Precision Floating Point"), TreeToolBoxAtt("Second Order.Extended Precision.4 Ch")]
	public class GenSecOrderExtPrec4Ch : BaseSharcAlgorithm, RALDARENCtrls.IEQ, ISharcDSP, ISharc46xDSP
	{

		#region ADData Structure
		// One stage's coefficients as the processor holds them after truncation, with a1 and a2 in
		// their normal sign. New records start with every field at 0.0 until ReceiveData fills
		// them.
		private class AlgDataStructure
		{
			public double a1;
			public double a2;
			public double b0;
			public double b1;
			public double b2;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public AlgDataStructure() {
                PublicTrial.Initialize();
            }
		}
		#endregion

		public override long SizeState32Mem {
              [MethodImpl(MethodImplOptions.NoInlining)]
            get {
				return 0;
			}

		}

		public override long SizeState48Mem {
              [MethodImpl(MethodImplOptions.NoInlining)]
            get {
				return 0;
			}
		}

		public override long SizeParamMem {
              [MethodImpl(MethodImplOptions.NoInlining)]
            get {
				// Five words per stage, b0, b1, b2, -a1 and -a2, matching the addresses 5*repcount
				// to 5*repcount+4 in ReceiveData; RepCount 3 gives 15 words.
				return 5 * RepCount;
			} //size in 48 bit words

		}

		public override long SizeCirc32Mem {
              [MethodImpl(MethodImplOptions.NoInlining)]
            get {
				return 0;
			}
		}

		public override long SizeCirc48Mem {
              [MethodImpl(MethodImplOptions.NoInlining)]
            get {
				// Twelve fixed words plus eight per stage; RepCount 2 gives 28.
				return 12+8*RepCount;
			}
		}

		public override long SizeScratchMem {
              [MethodImpl(MethodImplOptions.NoInlining)]
            get {
				return 4;
			}
		}

		#region IEQComponent Members

		// Records are indexed by stage number in the order ReserveResources added them, and
		// ReturnResources removes from the end.
		private ArrayList gendataarr;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public GenSecOrderExtPrec4Ch()  { //Constructor
			PublicTrial.Initialize();
			gendataarr = new ArrayList();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GenSecOrderExtPrec4Ch(SerializationInfo info, StreamingContext context) : base(info, context) { //Serialization Constructor
			PublicTrial.Initialize();
			gendataarr = new ArrayList();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b) {
			AlgDataStructure data = new AlgDataStructure();
			gendataarr.Add(data);
			return true;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
			// On an empty list the index is -1, and ArrayList throws.
			gendataarr.RemoveAt(gendataarr.Count - 1);
        }
        // Five packages for the stage being written, rebuilt on each ReceiveData call.
        private Analog.BaseLib.IC.FloatPackage[] packarr;
        private ComplexArr[] data;
        // Delay and result arrays are built lazily in CalculateTF and reset by SetFS.
        private ComplexArr zminusone;
        private ComplexArr zminustwo;
        private ComplexArr result;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializePack(int rep)
        {
            if (TrialProtection.IsExpired(2028))
            {
                return;
            }

            packarr = new FloatPackage[5];
            packarr[0] = new FloatPackage(this, Dsp, "", rep, TrialProtection.GetString(69220));
            packarr[1] = new FloatPackage(this, Dsp, "", rep, TrialProtection.GetString(69228));
            packarr[2] = new FloatPackage(this, Dsp, "", rep, TrialProtection.GetString(69236));
            packarr[3] = new FloatPackage(this, Dsp, "", rep, TrialProtection.GetString(69244));
            packarr[4] = new FloatPackage(this, Dsp, "", rep, TrialProtection.GetString(69252));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount) {

            if (TrialProtection.IsExpired(2032))
            {
                return;
            }
			// The stage index must be below the number of ReserveResources calls. This lookup is
			// outside the try block, so a bad index is not turned into the exception thrown in the
			// catch.
			AlgDataStructure data = (AlgDataStructure)gendataarr[repcount];

			//First of all, we have to get the correct coefficients
			FilterCoefficients coef = EQAlg.GetCoef(rarr, FS);

			bool invgain = false;
			bool noninv = true;

			//Setup algorithms' parameters
			int uielemnum = _algCellIdx;
			// repnum sums the UI repeat lengths of the cells before _algCellIdx, so repnum +
			// repcount selects this stage's UI entry. With earlier lengths 1 and 3, repnum is 4
			// and stage 2 reads entry 6.
			int repnum = 0;

			try
			{
                InitializePack(repcount);

				//Getting the invert gain boolean
				if(uielemnum > 0)
				{
					for(int i = 0; i < uielemnum; i++)
						repnum += _cell.UIs.RepeatLength(i);
				}

				// Each flag is read only when its entry holds UIData; otherwise the defaults stay,
				// invgain false and noninv true.
				if(_cell.UIs.GetUIRep(repnum + repcount)[TrialProtection.GetString(88310)] is Analog.Data.UIData)
				{
                    invgain = (bool)((_cell.UIs.GetUIRep(repnum + repcount)[TrialProtection.GetString(88310)] as Analog.Data.UIData).Data);
				}

                if (_cell.UIs.GetUIRep(repnum + repcount)[TrialProtection.GetString(137350)] is Analog.Data.UIData)
				{
					noninv = (bool)((_cell.UIs.GetUIRep(repnum + repcount)[TrialProtection.GetString(137350)] as Analog.Data.UIData).Data);
				}

				// The numerator is negated only when both flags are true. This flips the output
				// sign and leaves the poles alone, so b0 = 0.5 becomes -0.5.
				if(invgain)
				{
					if(noninv)
					{
						coef.B0 = -coef.B0;
						coef.B1 = -coef.B1;
						coef.B2 = -coef.B2;
					}
				}

				packarr[0].DoubleValue = coef.B0;
				packarr[0].mode= 1; //UIwidget mode (only calculates truncated value)
				packarr[0].parameterName = Text + TrialProtection.GetString(102330) + (repcount+1).ToString();
				// Each stage takes five consecutive words, so stage 2 uses addresses 10 to 14.
				packarr[0].address = (uint)(5 * repcount);
				// The truncated value is stored rather than coef.B0, so the modeled response
				// matches what the processor runs.
				data.b0 = packarr[0].TruncatedValue;

				packarr[1].DoubleValue = coef.B1;
				packarr[1].mode = 1;
				packarr[1].parameterName = Text + TrialProtection.GetString(102338) + (repcount+1).ToString();
				packarr[1].address = (uint)(5 * repcount + 1);
				data.b1 = packarr[1].TruncatedValue;

				packarr[2].DoubleValue = coef.B2;
				packarr[2].mode = 1;
				packarr[2].parameterName = Text + TrialProtection.GetString(102346) + (repcount+1).ToString();
				packarr[2].address = (uint)(5 * repcount + 2);
				data.b2 = packarr[2].TruncatedValue;

				packarr[3].DoubleValue = -coef.A1;  //On the DSP, the filter sums the -a1*v1 part instead of subtracting it, so you have to give it its negative.
				packarr[3].mode = 1;
				packarr[3].parameterName = Text + TrialProtection.GetString(102354) + (repcount+1).ToString();
				packarr[3].address = (uint)(5 * repcount + 3);
				data.a1 = -packarr[3].TruncatedValue;   //Since we don't care the coefficient is negative, we correct this to the original value with (-)

				packarr[4].DoubleValue = -coef.A2;
				packarr[4].mode = 1;
				packarr[4].parameterName = Text + TrialProtection.GetString(102362) + (repcount+1).ToString();
				packarr[4].address = (uint)(5 * repcount + 4);
				data.a2 = -packarr[4].TruncatedValue;   //Since we don't care the coefficient is negative, we correct this to the original value with (-)

				// All five packages go out in one call, after every value, name and address is
				// set.
				Dsp.Write(packarr);
			}
			catch
			{
				// On any failure in the block, this stage's record is zeroed and the original
				// exception is replaced. CalculateTF is not reached on this path.
				data.a1 = 0;
				data.a2 = 0;
				data.b0 = 0;
				data.b1 = 0;
				data.b2 = 0;
				throw new ArgumentOutOfRangeException("", TrialProtection.GetString(15904));
			}

			// The response is recomputed from every record after each stage update. Stages not yet
			// received still hold zeros.
			CalculateTF();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {

            if (TrialProtection.IsExpired(2036))
            {
                return;
            }
            // Pins 0 to 3 are inputs and 4 to 7 are outputs, so input i's response goes to output
            // i + 4.
            this.data = new ComplexArr[4];

			for(int i = 0; i < 4; i++)
			{
				data[i] = ((BasePin)Pins[i]).TFarr;
				// Inputs with no response are skipped and their outputs are left as they were.
				if(((BasePin)Pins[i]).TFarr != null)
				{
					// The arrays are built once from the first connected pin's WArr and then
					// reused for every pin, until SetFS clears them.
					if(zminusone == null || zminustwo == null || result == null)
					{
						zminusone = new ComplexArr(data[i].WArr, -1);
						zminustwo = new ComplexArr(data[i].WArr, -2);
						result = new ComplexArr(data[i].WArr);
					}

					// The stages are multiplied in cascade, in list order. With no records, the
					// output equals the input.
					for(int j = 0; j < gendataarr.Count; j++)
					{
						data[i] *= result.Polinomial(((AlgDataStructure)gendataarr[j]).a1, ((AlgDataStructure)gendataarr[j]).a2, ((AlgDataStructure)gendataarr[j]).b0, ((AlgDataStructure)gendataarr[j]).b1, ((AlgDataStructure)gendataarr[j]).b2, zminusone, zminustwo);
					}

					((BasePin)Pins[i + 4]).TFarr = data[i];
					((BasePin)Pins[i + 4]).SendToOpposedPin();
				}
			}

		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool SetFS()
        {
            // The base result is returned as is, and the caches are cleared whether or not it
            // succeeded.
            bool set = base.SetFS();
			zminusone = null;
			zminustwo = null;
			result = null;
			return set;
		}

        public override ArrayList Code {
              [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (TrialProtection.IsExpired(2040))
                {
                    return null;
                }
                ArrayList code = new ArrayList();
				// The first input pin gets its own prefix line. Each later input adds two lines,
				// and count numbers those extra inputs from 0.
				int count = 0;
				bool first = true;

				// Single-stage layout, which returns early.
				if(RepCount == 1)
				{
					code.Add(TrialProtection.GetString(60258));
					for(int i = 0; i < PinCount; i++)
					{
						if((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
						{
							if(first == true)
							{
								code.Add( TrialProtection.GetString(340) + (Pins[i] as BasePin).Name + TrialProtection.GetString(30));
								first = false;
							}
							else
							{
								code.Add( TrialProtection.GetString(182) + (Pins[i] as BasePin).Name + TrialProtection.GetString(30) );
								code.Add( TrialProtection.GetString(54324) + count++ + TrialProtection.GetString(216504));
							}
						}
					}
					code.Add(TrialProtection.GetString(212154));
					code.Add(TrialProtection.GetString(18374) + Text + TrialProtection.GetString(8138));
					code.Add(TrialProtection.GetString(214320));
					code.Add(TrialProtection.GetString(214494));
					code.Add(TrialProtection.GetString(214698));
					code.Add(TrialProtection.GetString(214904));
					code.Add(TrialProtection.GetString(215138));
					code.Add(TrialProtection.GetString(216554));
					code.Add(TrialProtection.GetString(208052));
					code.Add(TrialProtection.GetString(215382));
					code.Add( Text + TrialProtection.GetString(212464));
					code.Add(TrialProtection.GetString(60302));
					code.Add(TrialProtection.GetString(217276));
					code.Add(TrialProtection.GetString(212644));
					return code;
				}

                // Multi-stage layout, with the same input handling but a different first-pin
                // prefix.
                int i2 = 0;
                for (; i2 < PinCount; i2++)
                {
					if((Pins[i2] as BasePin).Direction == BasePin.PinDirection.Input)
					{
						if(first == true)
						{
							code.Add( TrialProtection.GetString(89188) + (Pins[i2] as BasePin).Name + TrialProtection.GetString(30));
							first = false;
						}
						else
						{
							code.Add( TrialProtection.GetString(182) + (Pins[i2] as BasePin).Name + TrialProtection.GetString(30) );
							code.Add( TrialProtection.GetString(54324) + count++ + TrialProtection.GetString(216504));
						}
					}
				}

				code.Add(TrialProtection.GetString(60258));
				code.Add(TrialProtection.GetString(154508));
				// Inserts -5*RepCount, the negative of SizeParamMem; RepCount 3 gives -15.
				code.Add(TrialProtection.GetString(102384) + (-5*RepCount) + TrialProtection.GetString(742));
				code.Add(TrialProtection.GetString(18374) + Text + TrialProtection.GetString(18406));
				code.Add(TrialProtection.GetString(215470));
				code.Add(TrialProtection.GetString(215672));
				code.Add(TrialProtection.GetString(215854));
				// RepCount and Text are both inserted into this line.
				code.Add(TrialProtection.GetString(4700)+RepCount+TrialProtection.GetString(2882)+Text+TrialProtection.GetString(212696));
				code.Add(TrialProtection.GetString(208464));
				code.Add(TrialProtection.GetString(215956));
				code.Add(TrialProtection.GetString(214904));
				code.Add(TrialProtection.GetString(216164));
				code.Add( Text + TrialProtection.GetString(216842));
				code.Add(TrialProtection.GetString(217014));
				code.Add(TrialProtection.GetString(216406));
				code.Add( Text + TrialProtection.GetString(213216));
				code.Add(TrialProtection.GetString(60302));
				code.Add(TrialProtection.GetString(217276));
				code.Add(TrialProtection.GetString(35282) + 5*RepCount + TrialProtection.GetString(6224));		//Restores ar after modifications in code

				return code;
			}
		}
		#endregion
	}
}
