// Stand-in for the host's RALDARENCtrls: host cells, cell/algorithm interfaces and EQAlg.
using System;
using System.Collections;
using WeldeLin;
using Analog.BaseLib.Cell;

namespace RALDARENCtrls
{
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

    /// <summary>Marks dynamic bass boost algorithms (the host's bass boost cell).</summary>
    public interface IBassB
    {
    }

    /// <summary>The host's audio input cell (its toolbox icon is shared by the input cells).</summary>
    [Serializable]
    public class ICInput : BaseCell
    {
    }

    /// <summary>A hardware controller block (feedback controllers in memory).</summary>
    public interface IController
    {
    }

    /// <summary>Marks DC blocking filter algorithms.</summary>
    public interface IDCBlock
    {
    }

    /// <summary>Marks algorithms that compute in floating point.</summary>
    public interface IDspFloatingPoint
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

    /// <summary>Marks second-order filter algorithms driven by the host's EQ cell (its values go to EQAlg.GetCoef).</summary>
    public interface IEQ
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

    /// <summary>Marks feedback algorithms of any IC family.</summary>
    public interface IGeneralFeedback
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

    /// <summary>Marks loudness algorithms (low and high bands).</summary>
    public interface ILoudLowHigh
    {
    }

    /// <summary>Marks extended-precision loudness algorithms.</summary>
    public interface ILoudLowHighExt
    {
    }

    /// <summary>Marks multi-channel second-order filter algorithms.</summary>
    public interface IMultiEQ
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

    /// <summary>Marks stereo spatialiser algorithms.</summary>
    public interface IPhatStereoAlg
    {
    }

    /// <summary>Marks pink noise filter algorithms.</summary>
    public interface IPinkF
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

    /// <summary>Marks algorithms allowed on every IC family.</summary>
    public interface ISystemAllAlg
    {
    }

    /// <summary>The host's crossover lookup cell with slew as its algorithms see it.</summary>
    public interface IXOverLkUpSlwCell
    {
        /// <summary>How many steps (table rows) the cell's index runs over.</summary>
        int GetNumberOfSteps { get; }
    }

    /// <summary>The host's audio output cell (its toolbox icon is shared by the output cells).</summary>
    [Serializable]
    public class OutputCell : BaseCell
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
}
