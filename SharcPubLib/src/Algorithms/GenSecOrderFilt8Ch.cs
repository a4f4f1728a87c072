/*
 * Models a block of cascaded second-order filter stages on eight parallel channels, with one stage
 * per repeat. ReserveResources adds a coefficient record for each stage. ReceiveData later fills
 * the record at the same index from the equalizer settings, writes its five coefficients to
 * parameter memory and recomputes the display response. CalculateTF multiplies each input pin's
 * frequency response by every stored stage and pushes the result to the matching output pin. The
 * z^-1 and z^-2 grids it uses are cached across calls and cleared by SetFS, so the next
 * calculation rebuilds them.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using System.Linq;

using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Analog.BaseLib.IC;
using Analog.Data;
using RALDARENCtrls;
using WeldeLin;

namespace SharcPubLib
{
    [Serializable]
    [TreeToolBoxAtt("Second Order.Single Precision.8 Ch")]
    [PinNameAtt(
        new string[] { "Ch1 Input", "Ch2 Input", "Ch3 Input", "Ch4 Input", "Ch5 Input", "Ch6 Input", "Ch7 Input", "Ch8 Input" },
        new string[] { "Ch1 Output", "Ch2 Output", "Ch3 Output", "Ch4 Output", "Ch5 Output", "Ch6 Output", "Ch7 Output", "Ch8 Output" })]
    [PinsAttribute(8, 8)]
    [AlgFriendlyName("8 Channel Single Precision Floating Point")]
    public class GenSecOrderFilt8Ch : BaseSharcAlgorithm, RALDARENCtrls.IEQ, ISharcDSP, ISharc46xDSP
    {
        // Holds one AlgDataStructure per reserved stage, in reservation order; the list index is
        // the repcount that ReceiveData and CalculateTF use.
        protected ArrayList gendataarr;
        // Holds the five packages of the latest ReceiveData call; InitializePack replaces them on
        // every call.
        protected FloatPackage[] packarr;
        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            get
            {
                return 0;
            }
        }
        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            get
            {
                return 0;
            }
        }
        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            get
            {
                // Each stage takes five parameter words, which ReceiveData places at 5*repcount +
                // 0..4, so two stages take ten words.
                long rep = this.RepCount;
                return rep * 5;
            }
        }
        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            get
            {
                return 0;
            }
        }
        public override long SizeSIMDCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            get
            {
                // Grows by 16 per stage from a base of 24, so two stages need 56.
                return 24 + this.RepCount * 16;
            }
        }
        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            get
            {
                return 0;
            }
        }
        public override long SizeScratchMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            get
            {
                return 8;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public GenSecOrderFilt8Ch() : base()
        {
            gendataarr = new ArrayList();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public GenSecOrderFilt8Ch(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The list is not read from the serialization info, so after loading it stays empty
            // until ReserveResources runs once per stage.
            gendataarr = new ArrayList();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public override bool ReserveResources(int b)
        {
            AlgDataStructure gdata = new AlgDataStructure();
            // Appends instead of indexing by b, so records line up with stages only if
            // reservations are made in stage order.
            gendataarr.Add(gdata);
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public override void ReturnResources()
        {
            // Drops the most recent record, undoing the last reservation; on an empty list
            // RemoveAt(-1) throws ArgumentOutOfRangeException.
            gendataarr.RemoveAt(gendataarr.Count - 1);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        protected void InitializePack(int rep)
        {
            // Creates five packages, one per coefficient slot of the stage; indices 0 to 4 match
            // the address offsets set in ReceiveData.
            packarr = new FloatPackage[5];
            packarr[0] = new FloatPackage(this, Dsp, "", rep, "");
            packarr[1] = new FloatPackage(this, Dsp, "", rep, "");
            packarr[2] = new FloatPackage(this, Dsp, "", rep, "");
            packarr[3] = new FloatPackage(this, Dsp, "", rep, "");
            packarr[4] = new FloatPackage(this, Dsp, "", rep, "");
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // This lookup sits outside the try, so a repcount with no reserved record throws from
            // the list itself and is not turned into the response error below.
            AlgDataStructure data = (AlgDataStructure)gendataarr[repcount];

            // The as cast yields null for any other result type, and the first use of f then fails
            // inside the try and reaches the catch.
            FilterCoefficients f = RALDARENCtrls.EQAlg.GetCoef(rarr, this.FS) as FilterCoefficients;
            bool kill = false;
            // These defaults apply when the UI rep has no such entry: not muted, with sign
            // inversion enabled.
            bool newSign = true;

            int cellIdx = _algCellIdx, uiOffset = 0;
            try
            {
                InitializePack(repcount);
                // Sums the repeat lengths of the cells before this one to find where this cell's
                // reps begin. For example, cellIdx 2 with lengths 3 and 1 gives uiOffset 4, so stage 1
                // reads UI rep 5.
                if (cellIdx > 0)
                {
                    for (int i = 0; i < cellIdx; i++)
                        uiOffset += _cell.UIs.RepeatLength(i);
                }
                if (_cell.UIs.GetUIRep(uiOffset + repcount)["Invert"] is UIData)
                    kill = (bool)((_cell.UIs.GetUIRep(uiOffset + repcount)["Invert"] as UIData).Data);
                if (_cell.UIs.GetUIRep(uiOffset + repcount)["NewSign"] is UIData)
                    newSign = (bool)((_cell.UIs.GetUIRep(uiOffset + repcount)["NewSign"] as UIData).Data);
                // Muting negates only the numerator, which flips the output's sign and leaves the
                // poles unchanged; with newSign false the coefficients pass through untouched.
                if (kill)
                {
                    if (newSign)
                    {
                        f.B0 = -f.B0;
                        f.B1 = -f.B1;
                        f.B2 = -f.B2;
                    }
                }
                packarr[0].DoubleValue = f.B0;
                packarr[0].mode = 1;
                packarr[0].parameterName = this.Text + ".Biquad " + (repcount + 1).ToString();
                // Each stage owns five consecutive words, so stage index 2 writes to addresses 10
                // through 14.
                packarr[0].address = (uint)(5 * repcount);
                // Records the value after truncation to the processor format, so the displayed
                // response matches what was written and not the ideal coefficient.
                data.b0 = packarr[0].TruncatedValue;

                packarr[1].DoubleValue = f.B1;
                packarr[1].mode = 1;
                packarr[1].parameterName = this.Text + ".Biquad " + (repcount + 1).ToString();
                packarr[1].address = (uint)(5 * repcount + 1);
                data.b1 = packarr[1].TruncatedValue;

                packarr[2].DoubleValue = f.B2;
                packarr[2].mode = 1;
                packarr[2].parameterName = this.Text + ".Biquad " + (repcount + 1).ToString();
                packarr[2].address = (uint)(5 * repcount + 2);
                data.b2 = packarr[2].TruncatedValue;

                // The feedback coefficients are written negated; the record takes the truncated
                // value negated back, so a1 and a2 keep the same sign as in f.
                packarr[3].DoubleValue = -f.A1;
                packarr[3].mode = 1;
                packarr[3].parameterName = this.Text + ".Biquad " + (repcount + 1).ToString();
                packarr[3].address = (uint)(5 * repcount + 3);
                data.a1 = -packarr[3].TruncatedValue;

                packarr[4].DoubleValue = -f.A2;
                packarr[4].mode = 1;
                packarr[4].parameterName = this.Text + ".Biquad " + (repcount + 1).ToString();
                packarr[4].address = (uint)(5 * repcount + 4);
                data.a2 = -packarr[4].TruncatedValue;
                // All five coefficients go out in one write, after every package is set.
                Dsp.Write(packarr);
            }
            catch
            {
                // Any failure zeroes this stage's record before reporting, and CalculateTF does
                // not run for this call.
                data.a1 = 0;
                data.a2 = 0;
                data.b0 = 0;
                data.b1 = 0;
                data.b2 = 0;
                throw new ArgumentOutOfRangeException("", "Frequency response cannot be computed from DSP code.");
            }

            // Runs after every successful update and recomputes all eight channels, not only this
            // stage's share.
            CalculateTF();

        }
        // Holds the coefficients of one stage as truncated for the processor, with a1 and a2 in
        // the sign convention of FilterCoefficients.
        protected class AlgDataStructure
        {
            public double a1;
            public double a2;
            public double b0;
            public double b1;
            public double b2;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
            public AlgDataStructure()
            {
            }
        }
        // Holds working copies of the eight input responses.
        ComplexArr[] data;

        // These frequency grids are shared by all channels and stages; null means they must be
        // rebuilt.
        ComplexArr zminusone;
        ComplexArr zminustwo;
        ComplexArr result;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public override void CalculateTF()
        {
            data = new ComplexArr[8];
            for (int c = 0; c < 8; c++)
            {
                data[c] = Pins[c].TFarr;
                // A channel with no input response is skipped, and its output pin keeps its
                // previous value.
                if (Pins[c].TFarr != null)
                {
                    // Built once from the first connected channel's frequency grid and reused for
                    // every later channel until SetFS clears them.
                    if ((zminusone == null) || (zminustwo == null) || (result == null))
                    {
                        zminusone = new ComplexArr(data[c].WArr, -1);
                        zminustwo = new ComplexArr(data[c].WArr, -2);
                        result = new ComplexArr(data[c].WArr);
                    }

                    // Cascades the stages by multiplying the input response by every stored stage
                    // in reservation order; each channel uses the same full list.
                    for (int i = 0; i < gendataarr.Count; i++)
                        data[c] *= result.Polinomial(((AlgDataStructure)gendataarr[i]).a1, ((AlgDataStructure)gendataarr[i]).a2, ((AlgDataStructure)gendataarr[i]).b0, ((AlgDataStructure)gendataarr[i]).b1, ((AlgDataStructure)gendataarr[i]).b2, zminusone, zminustwo);
                    // Outputs are pins 8 to 15, so input pin c feeds output pin c + 8.
                    Pins[c + 8].TFarr = data[c];
                    Pins[c + 8].SendToOpposedPin();
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public override bool SetFS()
        {
            // The base runs first; the cached grids are then dropped so the next CalculateTF
            // rebuilds them from the current frequency grid.
            bool ret = base.SetFS();
            zminusone = null;
            zminustwo = null;
            result = null;
            return ret;
        }
    }
}
