/*
 * Builds a fixed parameter block and writes it to DSP memory, reads seven values back for display,
 * and emits code text for each input pin. SetParamFlags arms SendInitData. SendInitData places the
 * 35 filter coefficients at addresses 0–34, then the hold fill amount, the threshold table, the
 * hold timer and its length. ReceiveData requests seven words from just past that block, and
 * ReadCallBack rescales them before the cell renders them. The memory-size properties, the
 * parameter layout and the Code text all share the same constants, so they must be changed
 * together.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Analog;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using System.Media;
using RALDARENCtrls;
namespace SharcPubLib
{
    /// <summary>
    /// Single-input, single-output block; its sizes, parameter layout and emitted code all assume
    /// seven bands of five coefficients each.
    /// </summary>
    [Serializable()]
    [AlgFriendlyName("Seven Band Level Detector")]
    [PinNameAtt(new String[] { "Input Signal" }, new String[] { "Output Signal" })]
    [Pins(1, 1)]
    [TreeToolBoxAtt("Level Detectors.Multiple Bands")]
    public class SevenBandLvlDetect : BaseSharcAlgorithm, ISevenBandDetector, ISharcDSP, ISharc46xDSP
    {
        #region internal members

        // Set by SetParamFlags and cleared only at the end of a successful SendInitData. While it
        // is false, SendInitData writes nothing, and an exception leaves it true so the next call
        // rebuilds everything.
        protected bool PackAllParams;
        // Seven bands times five biquad coefficients (b0, b1, b2, a1, a2) = 35; this count also
        // fixes where the readback block starts.
        protected uint nFilCoefLength
        {
            get
            {
                return 7 * 5;
            }
        }
        // Evaluates to -(5 + 3) = -8 with the five-entry threshold table; it is used only as a
        // number in the Code text.
        int nRemCoefLength
        {
            get
            {
                return -(logcoeffs.Length + 3);
            }
        }

        // Threshold table written to DSP memory right after the hold fill amount. Its length
        // shifts every later address, so SizeParamMem, SendInitData, ReceiveData and Code all read
        // it.
        protected double[] logcoeffs;
        // Slot 0 holds the hold fill amount, slot 1 the hold timer, and slots 2 to 36 the 35
        // filter coefficients in band order.
        protected FloatPackage[]   packarr;
        protected FixInt32Package  pack;

        #endregion

        #region public members
        // Three 32-bit state words for each of the seven bands.
        public override long SizeState32Mem
        {
            get
            {
                return 3 * 7;
            }
        }

        public override long SizeState48Mem
        {
            get
            {
                return 0;
            }
        }
        // 5 + 44 + 1 = 50 words, covering addresses 0 to 49; the last block SendInitData writes is
        // comp.coefs at 43 with seven entries, ending at 49.
        public override long SizeParamMem
        {
            get
            {
                return logcoeffs.Length + 44 + 1;
            }
        }

        // Same count as the filter coefficients, 7 × 5 = 35 words.
        public override long SizeCirc32Mem
        {
            get
            {
                return 7 * 5;
            }
        }

        public override long SizeCirc48Mem
        {
            get
            {
                return 0;
            }
        }
        #endregion

        // Meter floor in dB; ReadCallBack clamps read values to no lower than this before scaling.
        float nMinDb
        {
            get
            {
                return -45.0f;
            }
        }

        // Meter ceiling in dB, the upper clamp and the reference point of the scaling in
        // ReadCallBack.
        float nMaxDb
        {
            get
            {
                return 3.0f;
            }
        }

        #region AlgorithmBaseClass Members

        // Both constructors must build logcoeffs, because the size properties, SendInitData and
        // Code dereference it.
        public SevenBandLvlDetect()
        {
            logcoeffs = new double[]{0.86858896, 1.0857362,1.4476482666666666,2.1714724,4.3429448};
        }

        // Deserialization path; it rebuilds the same table so a loaded block has the same memory
        // layout as a new one.
        public SevenBandLvlDetect(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            logcoeffs = new double[] { 0.86858896, 1.0857362,1.4476482666666666,2.1714724,4.3429448 };
        }

        // Always reports success and claims nothing, and ReturnResources correspondingly releases
        // nothing.
        public override bool ReserveResources(int a)
        {
            return true;
        }

        public override void ReturnResources()
        {
        }

        // Turns each read value into a meter position. It clamps the value to [-45, 3] dB, then
        // maps it linearly so that 3 dB gives 31.65 and -45 dB gives 31.65 - 16 = 15.65. For
        // example, -21 dB gives 31.65 - (-24)(16)/(-48) = 23.65.
        public override void ReadCallBack(PackageReturn packs)
        {
            if (packs.ReturnData != null)
            {
                double[] temp = packs.ReturnData as double[];

                for (int i = 0; i < temp.Length; i++)
                {
                    if (temp[i] > nMaxDb) temp[i] = nMaxDb;
                    else if (temp[i] < nMinDb) temp[i] = nMinDb;
                    temp[i] = 31.65 - (temp[i] - nMaxDb) * 16 / (nMinDb - nMaxDb);
                    // Values are rewritten in place, so ReturnData ends up as the same array
                    // holding the scaled values.
                    packs.ReturnData = temp;
                }
            }

            // Prevent GO from blowing up with array to matrix error every time it runs (reads the hold coefs)
            if (packs.Name == "Hold Timer") packs.ReturnData = null;
            // Hands the scaled values, or null when the package is named Hold Timer, to the cell
            // for display.
            _cell.RenderData(this, packs);
        }

        // Arms the next SendInitData call to rebuild and write every parameter.
        public override void SetParamFlags()
        {
            PackAllParams = true;
        }

        // Write order: the threshold table first, then the hold timer length, then all of packarr
        // in one write, and last the seven comp.coefs words.
        public virtual void SendInitData()
        {
            try
            {
                if (PackAllParams == true)
                {
                    // 37 slots: two scalars ahead of the 35 coefficients, so coefficient k lands
                    // in slot k + 2.
                    packarr = new FloatPackage[(7 * 5) + 2];

                    int n = 0;
                    int r = 0;
                    uint nFirst = 2;
                    uint a;

                    a = 0;
                    // Assigns DSP addresses 0 to 34 in slot order and names them band by band. n
                    // counts 0 to 4 within a band and r advances after each a2, so slot 2 is
                    // Filters.0.b0 and slot 36 is Filters.6.a2.
                    for (uint i = nFirst; i < (7 * 5) + nFirst; i++)
                    {
                        packarr[i] = new FloatPackage(this, Dsp, Text);
                        packarr[i].mode = 1;
                        packarr[i].DoubleValue = 0.0;
                        packarr[i].address = a++;

                        switch(n++)
                        {
                            case 0: packarr[i].parameterName = Text + ".Filters." + r + ".b0"; break;
                            case 1: packarr[i].parameterName = Text + ".Filters." + r + ".b1"; break;
                            case 2: packarr[i].parameterName = Text + ".Filters." + r + ".b2"; break;
                            case 3: packarr[i].parameterName = Text + ".Filters." + r + ".a1"; break;
                            case 4: packarr[i].parameterName = Text + ".Filters." + r + ".a2"; r++; n = 0; break;
                        }
                    }

                    // Band layout: a low-pass at 150 Hz (Q 0.6); peaking filters at 250, 500,
                    // 1000, 2500 and 5000 Hz, all at Q 10 because Q is set only once; and a
                    // high-pass at 9500 Hz (Q 0.7). Every band uses 0 dB gain and the current
                    // sample rate FS.
                    double Q, Fc, Db;
                    WeldeLin.FilterCoefficients filt;

                    Fc = 150;
                    Q = 0.6;
                    Db = 0;
                    filt = WeldeLin.FilterMath.GeneralLowPass(Fc, Q, Db, FS);
                    packarr[2].DoubleValue = filt.B0;
                    packarr[3].DoubleValue = filt.B1;
                    packarr[4].DoubleValue = filt.B2;
                    // The feedback coefficients are stored with their signs flipped, and every
                    // band below does the same.
                    packarr[5].DoubleValue = -filt.A1;
                    packarr[6].DoubleValue = -filt.A2;

                    Fc = 250;
                    Q = 10;
                    filt = WeldeLin.FilterMath.PeakingFilter(Fc, Q, Db, FS);
                    packarr[7].DoubleValue = filt.B0;
                    packarr[8].DoubleValue = filt.B1;
                    packarr[9].DoubleValue = filt.B2;
                    packarr[10].DoubleValue = -filt.A1;
                    packarr[11].DoubleValue = -filt.A2;

                    Fc = 500;
                    filt = WeldeLin.FilterMath.PeakingFilter(Fc, Q, Db, FS);
                    packarr[12].DoubleValue = filt.B0;
                    packarr[13].DoubleValue = filt.B1;
                    packarr[14].DoubleValue = filt.B2;
                    packarr[15].DoubleValue = -filt.A1;
                    packarr[16].DoubleValue = -filt.A2;

                    Fc = 1000;
                    filt = WeldeLin.FilterMath.PeakingFilter(Fc, Q, Db, FS);
                    packarr[17].DoubleValue = filt.B0;
                    packarr[18].DoubleValue = filt.B1;
                    packarr[19].DoubleValue = filt.B2;
                    packarr[20].DoubleValue = -filt.A1;
                    packarr[21].DoubleValue = -filt.A2;

                    Fc = 2500;
                    filt = WeldeLin.FilterMath.PeakingFilter(Fc, Q, Db, FS);
                    packarr[22].DoubleValue = filt.B0;
                    packarr[23].DoubleValue = filt.B1;
                    packarr[24].DoubleValue = filt.B2;
                    packarr[25].DoubleValue = -filt.A1;
                    packarr[26].DoubleValue = -filt.A2;

                    Fc = 5000;
                    filt = WeldeLin.FilterMath.PeakingFilter(Fc, Q, Db, FS);
                    packarr[27].DoubleValue = filt.B0;
                    packarr[28].DoubleValue = filt.B1;
                    packarr[29].DoubleValue = filt.B2;
                    packarr[30].DoubleValue = -filt.A1;
                    packarr[31].DoubleValue = -filt.A2;

                    Q = 0.7;
                    Fc = 9500;
                    filt = WeldeLin.FilterMath.GeneralHighPass(Fc, Q, Db, FS);
                    packarr[32].DoubleValue = filt.B0;
                    packarr[33].DoubleValue = filt.B1;
                    packarr[34].DoubleValue = filt.B2;
                    packarr[35].DoubleValue = -filt.A1;
                    packarr[36].DoubleValue = -filt.A2;

                    double thold = 1 - Math.Pow(10, 500/(10 * FS));
                    // Math.Abs keeps the stored fill amount non-negative.
                    thold = Math.Abs(thold);

                    // The hold fill amount takes address 35, directly after the coefficients, and
                    // a then moves on to 36.
                    packarr[0] = new FloatPackage(this, Dsp, Text + "HoldFillAmt", -1, "HoldFillAmt");
                    packarr[0].mode = 1;
                    packarr[0].DoubleValue = thold;
                    packarr[0].address = a++;

                    // The threshold table occupies addresses 36 to 40 and is written immediately,
                    // ahead of packarr.
                    FloatArrayPackage apak = new FloatArrayPackage(this, Dsp, Text + "ThreshCoefsDB", logcoeffs.Length);
                    apak.FriendlyName = "TC";
                    apak.mode = 1;
                    apak.address = a;
                    apak.DoubleValues = logcoeffs;
                    Dsp.Write(apak);

                    double HoldFilter = 96 / FS;

                    packarr[1] = new FloatPackage(this, Dsp, Text + "LFO.HoldTimer", -1, "LFO.HoldTimer");
                    packarr[1].mode = 1;
                    // The hold timer sits just past the table, at 5 + 36 = 41.
                    packarr[1].address = (uint)logcoeffs.Length + a;
                    packarr[1].DoubleValue = HoldFilter;

                    // Timer length in samples for 10 ms, about 480 at FS = 48000; it is stored as
                    // a 32-bit fixed integer at address 42.
                    int Length = (int)(FS * 0.01);

                    pack = new FixInt32Package(this, Dsp, Text + "LFO.holdtimer", 32, 0, -1, "length.of.hold.timer");
                    pack.mode = 1;
                    pack.DoubleValue = Length;
                    pack.address = (uint)logcoeffs.Length + a + 1;
                    Dsp.Write(pack);

                    // All 37 scalars go out in one write, after the table and the timer length.
                    Dsp.Write(packarr);

                    FloatArrayPackage bpack = new FloatArrayPackage(this, Dsp, Text + "comp.coefs", 7);
                    bpack.FriendlyName = "comp.coefs";
                    bpack.mode = 1;
                    // Seven-word block at (5 + 3) + 35 = 43; ReceiveData reads back from this same
                    // address.
                    bpack.address = (uint)(logcoeffs.Length + 3) + nFilCoefLength;
                    Dsp.Write(bpack);
                    PackAllParams = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the block surfaces as this exception with a generic message,
                // and PackAllParams stays true.
                throw new ArgumentOutOfRangeException("Parameter value out of range", ex);
            }
        }

        // Requests seven words at address 43, but only when the DSP allows communication; the
        // scaling and rendering happen in ReadCallBack.
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                if (Dsp.AllowCommunication)
                {
                    Package pak = new Package(this, null, "hold.timer.count");
                    pak.FriendlyName = "Hold Timer";
                    pak.mode = 1;
                    pak.values = new byte[4];
                    pak.data = 7;
                    // ReadBackAddress is 5 + 2 + 35 = 42, one below the read address of 43.
                    pak.ReadBackAddress = logcoeffs.Length + 2 + (int)nFilCoefLength;
                    pak.parameterName = Text + "Hold Filter Coefs";
                    pak.address = (uint)(logcoeffs.Length + 3) + (uint)nFilCoefLength;
                    pak.capture = false;
                    Dsp.Read(pak);
                }
            }
            catch (Exception ex)
            {
                // Any failure building or sending the read surfaces as this generic exception.
                throw new ArgumentOutOfRangeException("Parameter value out of range", ex);
            }
        }

        // Builds one fixed block of text lines for each input pin; output pins are skipped, so a
        // block with one input yields one block.
        public override ArrayList Code
        {
            get
            {
                ArrayList arr = new ArrayList();
                for (int i = 0; i < PinCount; i++)
                {
                    if ((Pins[i] as BasePin).Direction != BasePin.PinDirection.Input)
                        continue;

                    arr.Add("");
                    // Inserts the coefficient count, 35.
                    arr.Add("" + nFilCoefLength.ToString() + "");
                    arr.Add("");
                    arr.Add("" + (Pins[i] as BasePin).Name + "");
                    arr.Add("" + Text + "");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    // Joins the table length, 5, with the block's Text.
                    arr.Add("" + logcoeffs.Length.ToString() + "" + Text + "");
                    arr.Add("");
                    arr.Add(Text + "");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    // Inserts -8 from nRemCoefLength.
                    arr.Add("" + nRemCoefLength.ToString() + "");
                    arr.Add(Text + "");
                    // Emits the constant 15 as text.
                    arr.Add("" + 15.ToString() + "");
                    arr.Add("");
                }
                return arr;
            }
        }

        #endregion
    }
}
