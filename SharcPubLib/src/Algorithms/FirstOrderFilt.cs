/*
 * Sets up a single-channel first-order filter block, keeping its coefficients in step between
 * parameter memory and the response preview. Each ReserveResources call adds one coefficient
 * record, and ReturnResources removes the last one. ReceiveData turns one repetition's editor
 * settings into b0, b1 and a1. It writes them to parameter memory and keeps the truncated values
 * in that repetition's record. CalculateTF multiplies the input pin's response by every stored
 * section and passes the result to the output pin. SetFS clears the cached delay arrays so they
 * are rebuilt, and Code emits assembly that loops when the block repeats.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Windows.Forms;

// Analog Libraries
using RALDARENCtrls;
using WeldeLin;
using Analog.ComplexN;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.Data;

namespace SharcPubLib
{
    /// <summary>
    /// First order filter
    /// </summary>
    [Serializable()]
    [AlgFriendlyName("1 Ch First Order Filter")]
    [Pins(1, 1)]
    [PinNameAtt(new string[] { "Input" }, new string[] { "Filtered Output" })]
    [TreeToolBoxAtt("First Order")]
    public class FirstOrderFilt : BaseSharcAlgorithm, IFirst, ISharcDSP, ISharc46xDSP
	{
        Analog.ComplexN.ComplexArr data;
        // One AlgDataStructure per reserved repetition, read by index in ReceiveData and walked in
        // order by CalculateTF.
        private ArrayList gendataarr;

        // optimization variables
        Analog.ComplexN.ComplexArr zminusone, zminustwo;
        // Built lazily from the input's frequency grid in CalculateTF and reset to null by SetFS.
        Analog.ComplexN.ComplexArr result;

        private Analog.BaseLib.IC.FloatPackage[] packarr;

        // Preview copy of one repetition's coefficients, as truncated to processor precision; a1
        // is kept with the opposite sign to the value written.
        private class AlgDataStructure
        {
            public double a1;
            public double b0;
            public double b1;
        }

		public override long SizeState32Mem
		{
            get { return 0; }
		}
		public override long SizeState48Mem
		{
            get { return 0; }
		}
		public override long SizeParamMem
		{
            // Three parameter words per repetition, b0, b1 and a1 at rep*3, rep*3+1 and rep*3+2;
            // for example RepCount 2 needs 6 words.
            get { return RepCount * 3; }
		}
		public override long SizeCirc32Mem
		{
            // Grows by one word for each repetition on top of a fixed two.
            get { return 2 + RepCount; }
		}
		public override long SizeCirc48Mem
		{
            get { return 0; }
		}

        /// <summary>
		/// Constructor
		/// </summary>
		public FirstOrderFilt()
            : base()
		{
            gendataarr = new ArrayList();
		}

        public FirstOrderFilt(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            gendataarr = new ArrayList();
        }

        public override bool ReserveResources(int b)
        {
            AlgDataStructure alg = new AlgDataStructure();
            gendataarr.Add(alg);
            return true;
        }

        public override void ReturnResources()
        {
            // On an empty list the index is -1 and ArrayList.RemoveAt throws
            // ArgumentOutOfRangeException.
            gendataarr.RemoveAt(gendataarr.Count - 1);
        }


        private void InitializePack(int rep)
        {
            // Package order matches the address offsets assigned in ReceiveData: 0 for b0, 1 for
            // b1 and 2 for a1.
            packarr = new FloatPackage[3];

            packarr[0] = new FloatPackage(this, Dsp, "", rep, "b0");
            packarr[1] = new FloatPackage(this, Dsp, "", rep, "b1");
            packarr[2] = new FloatPackage(this, Dsp, "", rep, "a1");
        }


        /// <summary>
        /// This method updates the sharc to perform the desired effect
        /// </summary>
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // Needs at least repcount+1 earlier ReserveResources calls, or the indexer throws.
            AlgDataStructure alg = (AlgDataStructure)gendataarr[repcount];

            FirstOrderCoefficients fc = new FirstOrderCoefficients();

            // Expected layout: [0] filter type as int, [1] and [2] the two filter values, [3] the
            // manual-mode flag. A boxed value of another type makes the cast throw.
            double fcVal = (double)rarr[1];
            double fqVal = (double)rarr[2];
            bool manualEditorMode = (bool)rarr[3];

            bool gainNegation = false;

            #region Get the right slider value

            // position of the rep
            int engineIdx = _algCellIdx;
            // Sum of the repeat lengths of all earlier cells. For example, if cells 0 and 1 repeat
            // 3 and 1 times, cell 2 starts at 4, and its repetition 1 reads UI entry 5.
            int sliderIdx = 0;

            // algorithm sliders
            if (manualEditorMode)
            {

                int selected = (int)rarr[0];
                // Any value other than 0, 1 or 2 leaves fc as newly constructed.
                switch (selected)
                {
                    case 0:
                        fc = FilterMath.FirstOrderFilter(fcVal, FirstOrderType.LowPass, fqVal, FS);
                        break;
                    case 1:
                        fc = FilterMath.FirstOrderFilter(fcVal, FirstOrderType.HighPass, fqVal, FS);
                        break;
                    case 2:
                        fc = FilterMath.FirstOrderFilter(fcVal, FirstOrderType.Allpass, fqVal, FS);
                        break;
                }

                #region Slider Index

                if (engineIdx > 0)
                {
                    for (int i = 0; i < engineIdx; i++)
                        sliderIdx += _cell.UIs.RepeatLength(i);
                }

                // The sign flag is read only when the entry holds UIData; otherwise gainNegation
                // stays false.
                if (_cell.UIs.GetUIRep(sliderIdx + repcount)["Invert"] is Analog.Data.UIData)
                    gainNegation = (bool)((Analog.Data.UIData)_cell.UIs.GetUIRep(sliderIdx + repcount)["Invert"]).Data;


                #endregion

                // Assign the gain valus the desired sign
                if (gainNegation == true)
                {
                    // Only the numerator is negated, so the output changes sign while the pole set
                    // by A1 stays the same.
                    fc.B0 = -fc.B0;
                    fc.B1 = -fc.B1;
                }
            }
            else
            {
                // Outside manual mode the section is a passthrough, with H(z) = 1.
                fc.A1 = 0;
                fc.B0 = 1;
                fc.B1 = 0;
            }

            #endregion

            try
            {
                InitializePack(repcount);

                packarr[0].DoubleValue = fc.B0;
                packarr[0].mode = 1;
                // For example, Text "F1" at repcount 0 gives "F1b01"; names count repetitions from
                // 1.
                packarr[0].parameterName = Text + "b0" + (repcount + 1).ToString();
                packarr[0].address = (uint)(repcount * 3);
                alg.b0 = packarr[0].TruncatedValue;

                packarr[1].DoubleValue = fc.B1;
                packarr[1].mode = 1;
                packarr[1].parameterName = Text + "b1" + (repcount + 1).ToString();
                packarr[1].address = (uint)(repcount * 3 + 1);
                alg.b1 = packarr[1].TruncatedValue;

                packarr[2].DoubleValue = fc.A1;
                packarr[2].mode = 1;
                packarr[2].parameterName = Text + "a1" + (repcount + 1).ToString();
                packarr[2].address = (uint)(repcount * 3 + 2);
                // For example, a written A1 of 0.5 is stored as -0.5 in the preview record.
                alg.a1 = -packarr[2].TruncatedValue;

                Dsp.Write(packarr);
            }
            catch
            {
                // Any failure, including one from Dsp.Write, zeroes this repetition's preview
                // record and is rethrown as ArgumentOutOfRangeException. In that case the preview
                // is not recalculated.
                alg.a1 = 0;
                alg.b0 = 0;
                alg.b1 = 0;

                throw new ArgumentOutOfRangeException("", "FirstOrderFilter"); ;
            }

            CalculateTF();
        }

        #region BaseAlgorithm Overriden Methods with special traits
        /// <summary>
		/// Transfer function calculation
		/// </summary>
        public override void CalculateTF()
		{
            data = (Pins[0] as BasePin).TFarr;

            if ((Pins[0] as BasePin).TFarr != null)
            {
                // Built once per sample-rate setting; the arrays depend only on the frequency
                // grid, not on the coefficients.
                if (zminusone == null || zminustwo == null || result == null)
                {
                    zminusone = new ComplexArr(data.WArr, -1);
                    zminustwo = new ComplexArr(data.WArr, -2);
                    result = new ComplexArr(data.WArr);
                }

                // Cascades every repetition's section, so the output response is the input times
                // the product of all sections.
                for (int i = 0; i < gendataarr.Count; i++)
                {
                    data *= result.Polinomial(((AlgDataStructure)gendataarr[i]).a1, 0, ((AlgDataStructure)gendataarr[i]).b0, ((AlgDataStructure)gendataarr[i]).b1, 0, zminusone, zminustwo);

                }

                (Pins[1] as BasePin).TFarr = data;
                (Pins[1] as BasePin).SendToOpposedPin();
            }
		}

        /// <summary>
        /// Resets all optimization variables. It needs to be called upon
        /// analysis setting changes.
        /// </summary>
        public override bool SetFS()
        {
            // The base result is returned unchanged once the caches are cleared.
            bool temp = base.SetFS();

            zminusone = null;
            zminustwo = null;
            result = null;

            return temp;
        }

        #endregion

        /// <summary>
		/// This method generates the assembly code for the algorithm
        /// </summary>
        public override ArrayList Code
        {
            get
            {
                ArrayList arr = new ArrayList();

		        // A single instance gets straight-line stores, and more than one gets a hardware
		        // loop over RepCount.
		        if(RepCount == 1)
		        {
			        for(int i = 0; i < PinCount; i++)
			        {
				        if((Pins[i] as BasePin).Direction == BasePin.PinDirection.Output)
				        {
					        arr.Add(".var "+(Pins[i] as BasePin).Name +";");
					        arr.Add("");
					        arr.Add("");
					        arr.Add("");
                            arr.Add("pm(i12,m13) = r4;");
                            arr.Add("pm(i8,m9) = r8;");
                            arr.Add("");
                            arr.Add("");
				        }
			        }
		        }
		        else
		        {
			        for(int i = 0; i < PinCount; i++)
			        {
				        if((Pins[i] as BasePin).Direction == BasePin.PinDirection.Output)
				        {
					        arr.Add(".var "+(Pins[i] as BasePin).Name +";");
                            arr.Add("r4 = pm(__Ncells,m13);");
                            arr.Add("");
                            // For example, RepCount 4 and Text "F1" give "lcntr = 4,do F1 until
                            // lce;".
                            arr.Add("lcntr = "+RepCount.ToString()+",do "+Text+" until lce;");
                            arr.Add("");
                            arr.Add("pm(i8,m9) = r12;");
                            // The label Text marks the last instruction of the loop body, matching
                            // the "until lce" target.
                            arr.Add(Text+":   pm(i12,m13) = r8;");
                            arr.Add("r12 = r4;");
                            arr.Add("");
                            arr.Add("");
				        }
			        }
		        }

		        return arr;
            }
        }
	}
}
