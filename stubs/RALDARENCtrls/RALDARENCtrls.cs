// Stand-in for the host's RALDARENCtrls: host cells, cell/algorithm interfaces and EQAlg.
using System;
using System.Collections;
using WeldeLin;
using Analog.BaseLib.Cell;

namespace RALDARENCtrls
{
    /// <summary>The host's compressor cell without hold, decay or post gain (its toolbox icon is shared by the RMS cells).</summary>
    [Serializable]
    public class CompNoHoldNoDecayNoPost : BaseCell
    {
    }

    /// <summary>The names the host's cells give the time values of their packages.</summary>
    public static class Definitions
    {
        public const string TAU = "Tau";
        public const string TIME = "Time";
        public const string TimeConstant = "Time Constant";
    }

    /// <summary>
    /// The host's EQ cell maths: turns one filter record of the EQ cell into a second-order
    /// section. A record is the filter type, for types 1 to 5 a low (0) or high (1) choice, then
    /// the design values in FilterMath's order:
    /// 0 peaking (boost dB, frequency, Q, gain dB); 1 shelf (boost, frequency, slope, gain);
    /// 2 general pass (frequency, Q, gain); 3 Butterworth and 4 Bessel (frequency, gain);
    /// 5 Chebyshev (frequency, gain, ripple dB); 6 first order (frequency, high, frequency, high,
    /// gain, gain, enable, enable); 7 coefficients as given (A1, A2, B0, B1, B2); 8 all pass
    /// (frequency, Q, gain). Numbers may come boxed as any numeric type.
    /// </summary>
    public static class EQAlg
    {
        /// <summary>The names the EQ cell gives the five words of a section.</summary>
        public const string BackPlaneSlot_B0 = "B0", BackPlaneSlot_B1 = "B1", BackPlaneSlot_B2 = "B2",
            BackPlaneSlot_A1 = "A1", BackPlaneSlot_A2 = "A2";

        public static FilterCoefficients GetCoef(ArrayList arr, double FS)
        {
            int type = Convert.ToInt32(arr[0]);
            bool high = type >= 1 && type <= 5 && Convert.ToInt32(arr[1]) == 1;
            int p = type >= 1 && type <= 5 ? 2 : 1;
            Func<int, double> v = i => Convert.ToDouble(arr[p + i]);
            Func<int, bool> b = i => Convert.ToBoolean(arr[p + i]);
            switch (type)
            {
                case 0: return FilterMath.Peaking(v(0), v(1), v(2), v(3), FS);
                case 1: return high ? FilterMath.HighShelf(v(0), v(1), v(2), v(3), FS) : FilterMath.LowShelf(v(0), v(1), v(2), v(3), FS);
                case 2: return high ? FilterMath.GeneralHighPass(v(0), v(1), v(2), FS) : FilterMath.GeneralLowPass(v(0), v(1), v(2), FS);
                case 3: return high ? FilterMath.ButterWorthHighPass(v(0), v(1), FS) : FilterMath.ButterWorthLowPass(v(0), v(1), FS);
                case 4: return high ? FilterMath.BesselHighPass(v(0), v(1), FS) : FilterMath.BesselLowPass(v(0), v(1), FS);
                case 5: return high ? FilterMath.ChebyshevHighPass(v(0), v(1), v(2), FS) : FilterMath.ChebyshevLowPass(v(0), v(1), v(2), FS);
                case 6:
                    return FilterMath.FirstOrderFilters(v(0), b(1) ? FirstOrderType.HighPass : FirstOrderType.LowPass,
                        v(2), b(3) ? FirstOrderType.HighPass : FirstOrderType.LowPass, v(4), v(5), b(6), b(7), FS);
                case 7: return new FilterCoefficients { A1 = v(0), A2 = v(1), B0 = v(2), B1 = v(3), B2 = v(4) };
                case 8: return FilterMath.AllPass(v(0), v(1), v(2), FS);
                default: throw new ArgumentOutOfRangeException("arr", "filter type " + type);
            }
        }
    }

    /// <summary>The host's filter cell (its toolbox icon is shared by filter cells).</summary>
    [Serializable]
    public class Filter : BaseCell
    {
    }

    /// <summary>Marks two-dimensional lookup-table algorithms.</summary>
    public interface I2DLookupTable
    {
    }

    /// <summary>Marks absolute-value algorithms.</summary>
    public interface IAbs
    {
    }

    /// <summary>Marks absolute-maximum algorithms.</summary>
    public interface IAbsMax
    {
    }

    /// <summary>Marks dynamic bass boost algorithms (the host's bass boost cell).</summary>
    public interface IBassB
    {
    }

    /// <summary>Marks beep generator algorithms.</summary>
    public interface IBeep
    {
    }

    /// <summary>Marks buffer/gate algorithms.</summary>
    public interface IBuff
    {
    }

    /// <summary>A chime cell: the number of points of its envelope.</summary>
    public interface IChimeCell
    {
        int NumberOfPoints { get; }
    }

    /// <summary>A chime cell with a constant gain: the number of points of its envelope.</summary>
    public interface IChimeCellConstGain
    {
        int NumberOfPoints { get; }
    }

    /// <summary>Marks chime algorithms driven by a voltage-controlled oscillator.</summary>
    public interface IChimeVCO
    {
    }

    /// <summary>Marks chime algorithms with a gain table.</summary>
    public interface IChimeWGain
    {
    }

    /// <summary>A chime cell with a gain table: its frequency and gain point counts.</summary>
    public interface IChimeWGainGUI
    {
        int NumberOfFreqPoints { get; }
        int NumberOfGainPoints { get; }
    }

    /// <summary>The host's audio input cell (its toolbox icon is shared by the input cells).</summary>
    [Serializable]
    public class ICInput : BaseCell
    {
    }

    /// <summary>Marks combined peak and RMS detectors without gain.</summary>
    public interface IComboAlgNoGain
    {
    }

    /// <summary>Marks RMS compressors with post gain.</summary>
    public interface ICompressorAlg
    {
    }

    /// <summary>Marks RMS compressors without gain.</summary>
    public interface ICompressorAlgNoGain
    {
    }

    /// <summary>Marks RMS compressors with hold and decay, without post gain.</summary>
    public interface ICompressorNoHoldNoDecayNoPost
    {
    }

    /// <summary>Marks two-input condition (A/B) algorithms.</summary>
    public interface ICond
    {
    }

    /// <summary>Marks four-input condition (A/B/C/D) algorithms.</summary>
    public interface ICond2
    {
    }

    /// <summary>A hardware controller block (feedback controllers in memory).</summary>
    public interface IController
    {
    }

    /// <summary>Marks counter algorithms.</summary>
    public interface ICounter
    {
    }

    /// <summary>Marks cross multiplexer algorithms.</summary>
    public interface ICrossMux
    {
    }

    /// <summary>Marks data-controlled clip algorithms.</summary>
    public interface IDataClip
    {
    }

    /// <summary>Marks DC blocking filter algorithms.</summary>
    public interface IDCBlock
    {
    }

    /// <summary>Marks DC source algorithms.</summary>
    public interface IDCInput
    {
    }

    /// <summary>Marks index-selected demultiplexer algorithms.</summary>
    public interface IDCinputDEmuxAlg
    {
    }

    /// <summary>Marks index-selected multiplexer algorithms.</summary>
    public interface IDCinputmuxAlg
    {
    }

    /// <summary>Marks index-selected multiplexer algorithms with slew.</summary>
    public interface IDCinputmuxAlgSlew
    {
    }

    /// <summary>Marks mono demultiplexer algorithms.</summary>
    public interface IDeMux
    {
    }

    /// <summary>Marks signal divider algorithms.</summary>
    public interface IDiv
    {
    }

    /// <summary>Marks ICs of the third SigmaDSP generation.</summary>
    public interface IDspSigma3IC
    {
    }

    /// <summary>Marks ICs that run second-generation SigmaDSP code on the third generation.</summary>
    public interface IDspSigmaCode2ndto3rd
    {
    }

    /// <summary>Marks eight-channel mixer algorithms.</summary>
    public interface IEightChannelXMixerAlg
    {
    }

    /// <summary>Marks dynamic bass enhancement algorithms.</summary>
    public interface IEnhance
    {
    }

    /// <summary>Marks enhancement algorithms that share the enhancement cell.</summary>
    public interface IEnhanceShared
    {
    }

    /// <summary>Marks RMS envelope algorithms.</summary>
    public interface IEnvelopeAlg
    {
    }

    /// <summary>Marks peak envelope algorithms.</summary>
    public interface IEnvelopePeakAlg
    {
    }

    /// <summary>Marks peak envelope algorithms with an external decay input.</summary>
    public interface IEnvelopePeakAlgExtDecay
    {
    }

    /// <summary>Marks second-order filter algorithms driven by the host's EQ cell (its values go to EQAlg.GetCoef).</summary>
    public interface IEQ
    {
    }

    /// <summary>Marks gains controlled from an external input with software slew.</summary>
    public interface IExtSWGain
    {
    }

    /// <summary>Marks feedback algorithms (their output is read back as an input).</summary>
    public interface IFeedback
    {
    }

    /// <summary>The host's FIR cell as its algorithms see it.</summary>
    public interface IFIR
    {
        /// <summary>How many taps the cell's table holds.</summary>
        int NumberOfElementsInTable { get; }
    }

    /// <summary>Marks FIR filter algorithms (the host's FIR cell).</summary>
    public interface IFIRAlg
    {
    }

    /// <summary>Marks first-order filter algorithms.</summary>
    public interface IFirst
    {
    }

    /// <summary>Marks flanger algorithms.</summary>
    public interface IFlange
    {
    }

    /// <summary>Marks single-control gain algorithms.</summary>
    public interface IGain
    {
    }

    /// <summary>Marks feedback algorithms of any IC family.</summary>
    public interface IGeneralFeedback
    {
    }

    /// <summary>Marks gain envelope generators.</summary>
    public interface IGenGainEnvelope
    {
    }

    /// <summary>Marks gain algorithms that grow with the repeat count.</summary>
    public interface IGrowGain
    {
    }

    /// <summary>Marks high-resolution RMS compressors.</summary>
    public interface IHiResCompressorAlg
    {
    }

    /// <summary>Marks index-selected RMS dynamics processors.</summary>
    public interface IIndexSRMSDynamicsP
    {
    }

    /// <summary>Marks chime algorithms with their own envelope.</summary>
    public interface IIndividualChime
    {
        /// <summary>Writes one chime's values; the command says which.</summary>
        void ReceiveSingleChime(ArrayList arr, string command);
    }

    /// <summary>Marks signal inverter algorithms.</summary>
    public interface IInverter
    {
    }

    /// <summary>Marks index-selected multi-biquad algorithms (the host's ISIB cell).</summary>
    public interface IISIB
    {
    }

    /// <summary>Marks index-selected multi-biquad algorithms that take one biquad at a time.</summary>
    public interface IISIB_IBQ
    {
    }

    /// <summary>Marks RMS limiters.</summary>
    public interface IlimiterAlg
    {
    }

    /// <summary>Marks lookup-table algorithms.</summary>
    public interface ILookupTable
    {
    }

    /// <summary>Marks loudness algorithms (low and high bands).</summary>
    public interface ILoudLowHigh
    {
    }

    /// <summary>Marks extended-precision loudness algorithms.</summary>
    public interface ILoudLowHighExt
    {
    }

    /// <summary>Marks maximum algorithms.</summary>
    public interface IMax
    {
    }

    /// <summary>A host cell that limits an algorithm's length (N) to a value it sets.</summary>
    public interface IMaxN
    {
        int GetMaxNValue();
    }

    /// <summary>Marks signal multiplier algorithms.</summary>
    public interface IMult
    {
    }

    /// <summary>Marks multi-channel second-order filter algorithms.</summary>
    public interface IMultiEQ
    {
    }

    /// <summary>Marks delay algorithms with one control per channel.</summary>
    public interface IMultipleCtrlDelayAlg
    {
    }

    /// <summary>Marks mixer algorithms with one gain control per input.</summary>
    public interface IMultipleCtrlMixerAlg
    {
    }

    /// <summary>Marks splitter algorithms with one gain control per output.</summary>
    public interface IMultipleCtrlSplitter
    {
    }

    /// <summary>Marks mute algorithms.</summary>
    public interface IMute
    {
    }

    /// <summary>Marks mono multiplexer (switch) algorithms.</summary>
    public interface IMux
    {
    }

    /// <summary>Marks mixer algorithms with a single gain control.</summary>
    public interface INEWSingleCntrlMixerAlg
    {
    }

    /// <summary>Marks logic gate algorithms.</summary>
    public interface INuLogic
    {
    }

    /// <summary>An N by M cross mixer algorithm (up to 16 channels): its sizes and one gain at a time.</summary>
    public interface INxMMixer16Alg
    {
        int NCount { get; }
        int MCount { get; }

        void ReceiveSingleChannel(double gain, int n, int m);
    }

    /// <summary>Marks N by M cross mixer algorithms.</summary>
    public interface INxMMixerAlg
    {
    }

    /// <summary>Marks one-shot algorithms triggered on a falling edge.</summary>
    public interface IOneShotF
    {
    }

    /// <summary>Marks one-shot algorithms triggered on a falling edge, with reset.</summary>
    public interface IOneShotFR
    {
    }

    /// <summary>Marks one-shot algorithms triggered on a rising edge.</summary>
    public interface IOneShotR
    {
    }

    /// <summary>Marks one-shot algorithms triggered on a rising edge, with reset.</summary>
    public interface IOneShotRR
    {
    }

    /// <summary>Marks algorithms that take a hardware output channel.</summary>
    public interface IOutputResources
    {
    }

    /// <summary>The host's parametric tone cell as its algorithms see it.</summary>
    public interface IParamToneCell
    {
        /// <summary>How many steps (table rows) the cell's index runs over.</summary>
        int GetNumberOfSteps { get; }
    }

    /// <summary>Marks parametric tone algorithms with index lookup tables.</summary>
    public interface IParamToneIndex
    {
    }

    /// <summary>Marks parametric tone algorithms with index lookup tables and slew steps.</summary>
    public interface IParamToneIndexwStep
    {
    }

    /// <summary>Marks peak compressors with post gain.</summary>
    public interface IPeakingComp
    {
    }

    /// <summary>Marks stereo peak compressors without gain.</summary>
    public interface IPeakingCompNG
    {
    }

    /// <summary>Marks mono peak compressors without gain.</summary>
    public interface IPeakingCompNGMono
    {
    }

    /// <summary>Marks stereo spatialiser algorithms.</summary>
    public interface IPhatStereoAlg
    {
    }

    /// <summary>Marks pink noise filter algorithms.</summary>
    public interface IPinkF
    {
    }

    /// <summary>Marks pulse counter algorithms.</summary>
    public interface IPulseCount
    {
    }

    /// <summary>Marks read-back algorithms.</summary>
    public interface IReadBack
    {
    }

    /// <summary>Marks RMS detectors with a lookup table.</summary>
    public interface IRMSTable
    {
    }

    /// <summary>Marks RMS detectors with a time constant.</summary>
    public interface IRMSWithTC
    {
    }

    /// <summary>Marks running-average algorithms.</summary>
    public interface IRunningAvg
    {
    }

    /// <summary>Marks sawtooth generator algorithms.</summary>
    public interface ISawLook
    {
    }

    /// <summary>Marks stereo demultiplexer algorithms.</summary>
    public interface ISDeMux
    {
    }

    /// <summary>Marks seven-band level detectors.</summary>
    public interface ISevenBandDetector
    {
    }

    /// <summary>Marks signal detectors.</summary>
    public interface ISignalDetect
    {
    }

    /// <summary>Marks sine tone generator algorithms.</summary>
    public interface Isin_lookupAlg
    {
    }

    /// <summary>Marks single-band level detectors.</summary>
    public interface ISingleBandDetector
    {
    }

    /// <summary>Marks signal merger algorithms with a single control.</summary>
    public interface ISingleCntrlMixerAlg
    {
    }

    /// <summary>Marks splitter algorithms with a single gain control.</summary>
    public interface ISingleCtrlSplitter
    {
    }

    /// <summary>Marks plain splitter algorithms.</summary>
    public interface ISingleSplitter
    {
    }

    /// <summary>Marks stereo multiplexer (switch) algorithms.</summary>
    public interface ISMux
    {
    }

    /// <summary>Marks six-channel multiplexer algorithms.</summary>
    public interface ISMux6
    {
    }

    /// <summary>Marks eight-channel multiplexer algorithms.</summary>
    public interface ISMux8
    {
    }

    /// <summary>Marks soft clip algorithms.</summary>
    public interface ISoftClip
    {
    }

    /// <summary>Marks square wave generator algorithms.</summary>
    public interface ISquarelook
    {
    }

    /// <summary>Marks square root algorithms.</summary>
    public interface ISquareRoot
    {
    }

    /// <summary>Marks state machine algorithms.</summary>
    public interface IStateM
    {
    }

    /// <summary>Marks state variable filter algorithms.</summary>
    public interface IStateVar
    {
    }

    /// <summary>Marks state variable filter algorithms with a Q input.</summary>
    public interface IStateVarQ
    {
    }

    /// <summary>Marks stereo mixer algorithms.</summary>
    public interface IStereoMixerAlg
    {
    }

    /// <summary>Marks stop watch algorithms.</summary>
    public interface IStopWatch
    {
    }

    /// <summary>Marks stop watch algorithms with an internal reset.</summary>
    public interface IStopWatchReset
    {
    }

    /// <summary>Marks gains with software slew.</summary>
    public interface ISWGain
    {
    }

    /// <summary>Marks on/off switch algorithms.</summary>
    public interface ISwitch
    {
    }

    /// <summary>Marks algorithms allowed on every IC family.</summary>
    public interface ISystemAllAlg
    {
    }

    /// <summary>Marks three-channel mixer algorithms.</summary>
    public interface IThreeChannelXMixerAlg
    {
    }

    /// <summary>Marks timer algorithms.</summary>
    public interface ITimeExt
    {
    }

    /// <summary>Marks triangle wave generator algorithms.</summary>
    public interface ITriLook
    {
    }

    /// <summary>Marks value-hold algorithms.</summary>
    public interface IValueHold
    {
    }

    /// <summary>Marks voltage-controlled oscillator algorithms.</summary>
    public interface IVCO
    {
    }

    /// <summary>Marks delay algorithms whose delay follows a control signal.</summary>
    public interface IVoltageControlledDelayAlg
    {
    }

    /// <summary>Marks white noise generator algorithms.</summary>
    public interface IWhiteNNew
    {
    }

    /// <summary>The host's crossover lookup cell with slew as its algorithms see it.</summary>
    public interface IXOverLkUpSlwCell
    {
        /// <summary>How many steps (table rows) the cell's index runs over.</summary>
        int GetNumberOfSteps { get; }
    }

    /// <summary>Marks zero comparator algorithms.</summary>
    public interface IZeroComparator
    {
    }

    /// <summary>The host's mixer cell with one gain control per input (its toolbox icon is shared).</summary>
    [Serializable]
    public class MultipleCtrlMixer : BaseCell
    {
    }

    /// <summary>The host's audio output cell (its toolbox icon is shared by the output cells).</summary>
    [Serializable]
    public class OutputCell : BaseCell
    {
    }

    /// <summary>The host's polynomial cell: a table of coefficients.</summary>
    [Serializable]
    public class Polynomial : BaseCell
    {
        public int NumberOfElementsInTable { get; set; }
    }

    /// <summary>The host's single slider gain cell (its toolbox icon is shared by the volume cells).</summary>
    [Serializable]
    public class SingleSWSlider : BaseCell
    {
    }

    /// <summary>One hardware channel of an IC: its 1-based number and whether a block holds it.</summary>
    [Serializable]
    public struct SpecificHardware
    {
        public int number;
        public bool used;
    }

    /// <summary>Messages of the host's cells.</summary>
    public static class Strings
    {
        public const string EqDataOut = "EQ data out of range";
    }

    /// <summary>The host's surround cell (its toolbox icon is shared).</summary>
    [Serializable]
    public class Surround : BaseCell
    {
    }

    /// <summary>The host's lookup-table cell: the table the user edits, its length.</summary>
    [Serializable]
    public class TableLookupElements : BaseCell
    {
        public int NumberOfElementsInTable { get; set; }
    }

    /// <summary>The host's two-dimensional lookup-table cell: its X by Y table.</summary>
    [Serializable]
    public class TableLookupElements2D : BaseCell
    {
        public int NumberOfElementsInTableX { get; set; }
        public int NumberOfElementsInTableY { get; set; }
    }
}
