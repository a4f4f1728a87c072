/*
 * Sizes the memory for a one-channel chain of second-order sections and, each time one
 * repetition's settings change, turns those settings into coefficients and writes them to
 * parameter memory. The Invert and "+ve Gain" options can negate the numerator, and the resulting
 * b0 is saved per repetition. The gain word is the product of all saved b0 values, so one
 * repetition's call rewrites that shared word and only its own four coefficients. CalculateTF runs
 * only after a successful write.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using RALDARENCtrls;
using WeldeLin;
using Analog.Data;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
    /// <summary>
    /// This is the algorithm for the generalized second order IIR filter.
    /// The user can enter the coefficients for the filter.
    /// </summary>
    [Serializable()]
    [AlgFriendlyName("1 Channel Single Precision Floating Point Type 2(Block)")]
    [TreeToolBoxAtt("Second Order.Single Precision.1 Ch.Type 2")]
    public class GenSecOrderFiltT2Blk:GenSecOrderFilt, IBlockAlg
    {
        private double gain;
        /// <summary>
        /// One b0 per repetition, indexed by repcount; entries start at zero and the array has room
        /// for 17 repetitions.
        /// </summary>
        private double[] gainsfilt;

        public GenSecOrderFiltT2Blk()
            : base()

        {
            gainsfilt = new double[17];
            gendataarr = new ArrayList();
        }

        public GenSecOrderFiltT2Blk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            gainsfilt = new double[17];
            gendataarr = new ArrayList();
        }

        public override long SizeState32Mem
        {
            // Two state words per repetition, so RepCount 3 needs 6.
            get { return 2 * RepCount; }
        }

        public override long SizeCirc32Mem
        {
            get { return 0; }
        }

        public override long SizeParamMem
        {
            // Four coefficients per repetition plus one shared gain word, so RepCount 2 needs 9.
            get { return (RepCount * 4 + 1); }
        }

        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            GenSecOrderFilt.AlgDataStructure tmpgendata = (GenSecOrderFilt.AlgDataStructure)gendataarr[repcount];
            FilterCoefficients tempfilt = EQAlg.GetCoef(rarr, FS);

            bool boost = false;
            bool sign = true;
            int tempcellidx = _algCellIdx;
            int length = 0;
            try
            {
                InitializePack(repcount);
                // All cells' UI repetitions share one list, so this cell's entries start after the
                // summed lengths of earlier cells; with earlier lengths 2 and 3, repcount 1 reads
                // index 6.
                if (tempcellidx > 0)
                {

                    for (int i = 0; i < tempcellidx; i++)
                    {
                        length += _cell.UIs.RepeatLength(i);
                    }
                }
                // When an entry is not UIData, the defaults of no Invert and positive sign stay.
                if ((_cell.UIs.GetUIRep(length + repcount)["Invert"]) is UIData)
                {
                    boost = (bool)(_cell.UIs.GetUIRep(length + repcount)["Invert"] as UIData).Data;
                }
                if ((_cell.UIs.GetUIRep(length + repcount)["+ve Gain"]) is UIData)
                {
                    sign = (bool)(_cell.UIs.GetUIRep(length + repcount)["+ve Gain"] as UIData).Data;
                }
                gain = 1;
                // The numerator is negated only when Invert and "+ve Gain" are both true.
                if (boost)
                    if (sign)
                    {
                        tempfilt.B0 = -tempfilt.B0;
                        tempfilt.B1 = -tempfilt.B1;
                        tempfilt.B2 = -tempfilt.B2;
                    }
                gainsfilt[repcount] = tempfilt.B0;




                // Repetitions not yet received still hold 0, so the gain stays 0 until every
                // repetition has run; b0 values of 2 and 0.5 give a gain of 1.
                for (int i = 0; i < RepCount; i++)
                {
                    gain *= gainsfilt[i];
                }

                packarr[0].DoubleValue = gain;
                packarr[0].mode = 1;
                packarr[0].parameterName = Text + @".Gain." + (repcount + 1).ToString();
                // The gain sits after all coefficient blocks, at RepCount*4.
                packarr[0].address = (uint)(RepCount * 4);

                tmpgendata.b0 = tempfilt.B0;
                // b1 and b2 are divided by b0 because b0's scale is carried by the gain word; B1 4
                // over B0 2 is written as 2.
                packarr[1].DoubleValue = (tempfilt.B1 / (tempfilt.B0));
                packarr[1].mode = 1;
                packarr[1].parameterName = Text + @".b1." + (repcount + 1).ToString();
                packarr[1].address = (uint)(4 * repcount + 3);

                tmpgendata.b1 = tempfilt.B1;
                packarr[2].DoubleValue = (tempfilt.B2 / (tempfilt.B0));
                packarr[2].mode = 1;
                packarr[2].parameterName = Text + @".b2." + (repcount + 1).ToString();
                packarr[2].address = (uint)(4 * repcount + 2);

                tmpgendata.b2 = tempfilt.B2;
                // The denominator terms are written with their signs flipped.
                packarr[3].DoubleValue = (-tempfilt.A1);
                packarr[3].mode = 1;
                packarr[3].parameterName = Text + @".a1." + (repcount + 1).ToString();
                packarr[3].address = (uint)(4 * repcount + 1);

                tmpgendata.a1 = tempfilt.A1;
                packarr[4].DoubleValue = (-tempfilt.A2);
                packarr[4].mode = 1;
                packarr[4].parameterName = Text + @".a2." + (repcount + 1).ToString();
                // Each repetition owns four words in descending order, a2, a1, b2, b1, so repcount
                // 1 uses addresses 4 to 7.
                packarr[4].address = (uint)(4 * repcount);

                tmpgendata.a2 = tempfilt.A2;

                Dsp.Write(packarr);
            }
            catch 
            {
                // A failure anywhere in packing or writing clears the cached coefficients and
                // throws a range error.
                tmpgendata.a1 = 0;
                tmpgendata.a2 = 0;
                tmpgendata.b0 = 0;
                tmpgendata.b1 = 0;
                tmpgendata.b2 = 0;
                throw (new ArgumentOutOfRangeException("", @"Cannot assign values to the DSP.  Could be a memory range of a variable is invalid.  Please check the range again"));
            }
            CalculateTF();
        }
    }
}
