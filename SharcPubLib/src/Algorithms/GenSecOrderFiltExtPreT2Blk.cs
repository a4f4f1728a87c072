/*
 * Turns the user's settings for each stage of a cascade of second-order filters into coefficients,
 * writes them to the processor, and emits the assembler text that runs the stages once per block.
 * ReceiveData is called once per stage. It finds that stage's UI settings, stores its B0 in a
 * shared table, rebuilds the product of all stored B0 values as one overall gain, and writes that
 * gain plus four normalized words for the stage to parameter memory. The memory-size properties
 * describe the layout those addresses assume: four parameter words per stage followed by one gain
 * word, two 48-bit state words per stage, and a block-sized scratch area. The Code property builds
 * the assembler listing, with separate paths for one stage and for several.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Collections;
using SharcPubLib;
using Northwoods.Go;
using Microsoft.Win32;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib;
using Analog.Data;
using Analog.BaseLib.IC;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using WeldeLin;

namespace SharcPubLib
{
    /// <summary>
    /// GenSecOrderFiltExtPreT2Blk implements a biquad that is updated once per block.
    ///
    /// This element uses Extended Precision 48-bit arithmetic resulting in more accurate calculations.
    ///
    /// The second order infinite impulse response (IIR) filter is one of the most common form of a filter.
    /// </summary>
    /// <product>SigmaStudio</product>
    /// <group>2 Order Extended Precision</group>
    [Serializable]
    [AlgFriendlyName("1 Channel Extended Precision Floating Point Type 2(Block)")]
    [TreeToolBoxAtt("Second Order.Extended Precision.1 Ch.Type 2")]
    public class GenSecOrderFiltExtPreT2Blk : GenSecOrderFiltExtPrec, IBlockAlg
    {
        /// <summary>
        /// Recomputed from 1 on every ReceiveData call as the product of all stages' B0 values, so
        /// it never depends on earlier calls except through gainsfilt.
        /// </summary>
        // Parameter name parts of the gain and stage words, as the single-precision form names them.
        const string _ParameterName = ".Gain.", _ParameterNameb1 = ".b1.", _ParameterNameb2 = ".b2.", _ParameterNamea1 = ".a1.", _ParameterNamea2 = ".a2.";
        double gain;                    // actual gain due to feedforward term is maintained separately        
        /// <summary>
        /// Holds each stage's B0, indexed by repcount. Entries start at zero, so the product in
        /// ReceiveData stays zero until every stage has been received. With 17 entries, a stage
        /// index above 16 throws inside the try and surfaces as the generic filter error.
        /// </summary>
        double[] gainsfilt = new double[17];

        /// <summary>
        /// Default constructor to create a new instance
        /// </summary>
        public GenSecOrderFiltExtPreT2Blk() : base()
        {
            // Starts empty; ReceiveData reads its entries by stage index.
            gendataarr = new ArrayList();
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public GenSecOrderFiltExtPreT2Blk(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // A deserialized instance also gets a new empty list rather than a restored one.
            gendataarr = new ArrayList();
        }

        /// <summary>
        /// Size of state memory counted in 48-bit parts
        /// </summary>
        public override long SizeState48Mem
        {
            get
            {
                // Two 48-bit state words per stage, e.g. 3 stages need 6.
                return (2 * (long)RepCount);
            }
        }

        /// <summary>
        /// Size of circular memory counted in 48-bit parts
        /// </summary>
        public override long SizeCirc48Mem
        {
            get
            {
                // No circular delay buffer is used.
                return 0;
            }
        }

        /// <summary>
        /// Size of parameter memory counted in normal 32-bit parts
        /// </summary>
        public override long SizeParamMem
        {
            get
            {
                // Four coefficient words per stage plus one shared gain word after them. For
                // example, RepCount 3 gives 13 words, with the gain at address 12.
                return (4 * (long)RepCount + 1);
            }

        }

        /// <summary>
        /// Scratch Memory specific to Extended Precision for processing IIR filters
        /// </summary>
        public override long SizeScratchExtPreMem
        {
            get
            {
                // One 48-bit scratch word per sample of the block.
                return BlockSize;
            }
        }


        /// <summary>
        /// This method is called when the Block files are exported.
        /// You will receive an ArrayList containing all user data necessary
        /// to compute the filter coefficients which need to be written to the DSP.
        /// </summary>
        /// <param name="rarr"></param>
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // Fetched outside the try, so a missing stage entry throws directly, without the
            // generic filter error.
            GenSecOrderFiltExtPrec.AlgDataStructure data = (GenSecOrderFiltExtPrec.AlgDataStructure)gendataarr[repcount];

            WeldeLin.FilterCoefficients Coef = RALDARENCtrls.EQAlg.GetCoef(rarr, this.FS);
            bool filtbypass = false;
            bool filtinv = true;

            // sum adds up the UI repeats of the cells before this one, so sum + repcount picks
            // this stage's UI settings. For example, earlier cells with 2 and 3 repeats and
            // repcount 1 select rep 6.
            int idx = _algCellIdx;
            int sum = 0;

            try
            {
                InitializePack(repcount);

                if (idx > 0)
                {
                    for (int i = 0; i < idx; i++)
                        sum += _cell.UIs.RepeatLength(i);
                }

                // If an entry is not UIData, the defaults hold: bypass off and inversion on.
                if (_cell.UIs.GetUIRep(sum + repcount)["Invert"] is UIData)
                {
                    filtbypass = (bool)((_cell.UIs.GetUIRep(sum + repcount)["Invert"]) as UIData).Data;
                }

                if (_cell.UIs.GetUIRep(sum + repcount)["Inv. Filt. Gain"] is UIData)
                {
                    filtinv = (bool)((_cell.UIs.GetUIRep(sum + repcount)["Inv. Filt. Gain"]) as UIData).Data;
                }

                gain =  1;

                // The B coefficients are negated only when both flags are set; A1 and A2 are never
                // changed here.
                if (filtbypass)
                {
                    if (filtinv)
                    {
                        Coef.B0 = -Coef.B0;
                        Coef.B1 = -Coef.B1;
                        Coef.B2 = -Coef.B2;
                    }
                }

                // For example, with RepCount 2 and stored B0 values 0.5 and 2, the loop gives a
                // gain of 1.0.
                gainsfilt[repcount] = Coef.B0;
                for(int i = 0; i < RepCount; i++)
                {
                    this.gain *= gainsfilt[i];
                }
                // The gain word sits after all the stage words, at 4 * RepCount, so every stage
                // call rewrites the same address.
                packarr[0].DoubleValue = gain;
                packarr[0].mode = 1;
                packarr[0].parameterName = Text + _ParameterName + (repcount + 1).ToString ();
                packarr[0].address = (uint)(4 * RepCount);
                // data keeps the coefficients as computed, after any negation, without
                // normalization or the sign change applied to the written A values.
                data.b0 = Coef.B0;
                // B1 and B2 are divided by B0 because B0 is applied once through the shared gain.
                // For example, B0 = 2 and B1 = 1 store 0.5. A zero B0 gives infinity or NaN in
                // double arithmetic rather than an exception.
                packarr[1].DoubleValue = Coef.B1 / Coef.B0;
                packarr[1].mode = 1;
                packarr[1].parameterName = Text + _ParameterNameb1 + (repcount + 1).ToString();
                // Each stage's words run in reverse order: 4r holds -A2, 4r+1 holds -A1, 4r+2
                // holds B2/B0 and 4r+3 holds B1/B0. For example, stage 1 uses addresses 4 to 7.
                packarr[1].address = (uint)(4 * repcount + 3);
                data.b1 = Coef.B1;
                packarr[2].DoubleValue = Coef.B2 / Coef.B0;
                packarr[2].mode = 1;
                packarr[2].parameterName = Text + _ParameterNameb2 + (repcount + 1).ToString();
                packarr[2].address = (uint)(4 * repcount + 2);
                data.b2 = Coef.B2;
                // The feedback coefficients are written negated, while data stores A1 and A2 as
                // returned by GetCoef.
                packarr[3].DoubleValue = -Coef.A1;
                packarr[3].mode = 1;
                packarr[3].parameterName = Text + _ParameterNamea1 + (repcount + 1).ToString();
                packarr[3].address = (uint)(4 * repcount + 1);
                data.a1 = Coef.A1;
                packarr[4].DoubleValue = -Coef.A2;
                packarr[4].mode = 1;
                packarr[4].parameterName = Text + _ParameterNamea2 + (repcount + 1).ToString();
                packarr[4].address = (uint)(4 * repcount);
                data.a2 = Coef.A2;
                // All five words go to the processor in one call, after every entry is filled.
                Dsp.Write(packarr);
            }
            catch
            {
                // Any failure above zeroes this stage's record and rethrows as one generic error,
                // so CalculateTF is skipped.
                data.a1 = 0;
                data.a2 = 0;
                data.b0 = 0;
                data.b1 = 0;
                data.b2 = 0;
                throw new ArgumentOutOfRangeException("", "Generic Filter Error");
            }

            // update transfer function
            CalculateTF();
        }

        /// <summary>
        /// SigmaStudio uses this method to generate assembler code.
        /// </summary>
        public override ArrayList Code
        {

            get
            {

                // The list mixes directive tokens with literal assembler lines, and the order of
                // Add calls is the order of the emitted listing.
                ArrayList ret = new ArrayList();
                ret.Add("M3State");
                ret.Add("ZMBSP");

                // The two offset lines after these tokens wrap a negated block size. For example,
                // BlockSize 64 yields "-(-63)," and "-(-64),".
                ret.Add("const");                
                ret.Add("SpaceAssign");
                ret.Add("const");
                ret.Add("M2State");
                // Coefficient for it pointer 
                ret.Add("-(" + (-(BlockSize - 1)).ToString() + "),");
                // Coefficient for jt1 pointer  
                ret.Add("-(" + (-BlockSize).ToString() + "),");
                // With one stage, a single block pass is emitted, ending in RTS, with no value
                // derived from RepCount.
                if (RepCount == 1)
                {
                    ret.Add("SSS");
                    ret.Add("RR");
                    ret.Add("PO");

                    ret.Add("UIREG");
                    ret.Add("UIGENBLOCK");
                    ret.Add("R0 = SR0 * R8,         R6 = M2[j2++m6],		M2[i0++m7] = SR1;");
                    ret.Add("R5 = -R4 * R1,         R4 = M0[i5-- m5];           M0[i0 = i4] = R0; ");
                    ret.Add("R1 = R5 * R10;");
                    ret.Add("R5 = R6 * R2,			SR = ashift R1(LO);			R1 = M0[j0 = i5];");
                    ret.Add("UIWRITTEN");
                    // Emits one less than BlockSize with the _b0 label, e.g. "-63,Name_b0;" for a
                    // block of 64.
                    ret.Add("-" + (BlockSize - 1).ToString() + "," + Text + "_b0;");
                    ret.Add("R3 = R7 * R2,			M2[i0++m7] = SR0,			M0[i0++m7]=R1, M0[i4]=SR1;");
                    ret.Add("LM2D");
                    ret.Add("R1 = R5 * R10,         SR = ashift R1(LO);		    R4 = M2[j4++m7];");
                    ret.Add("R5 = -R4 * R1,         R7 = M2[j1++m7];            M0[i0 = i4] = R0;");
                    ret.Add(Text + "_b1:  R0 = SR0 * R8,         R6 = M2[j2++m6],		M2[i0++m7] = SR1;");
                    ret.Add("R5 = R6 * R2,			SR = ashift R1(LO);							M2[i0++m7] = SR0");
                    ret.Add("R1 = R5 * R10,         SR = ashift R1(LO);							M2[i0++m7]=SR1;");
                    ret.Add("RTS");
                }
                else
                {
                    // With several stages, two registers are loaded first, then a value of one
                    // less than RepCount is emitted with the cell text, e.g. "-2,Name," for 3
                    // stages.
                    ret.Add("R1 = M0[i5-- m5],		R8=M0[i5-- m5];");
                    ret.Add("UIREG");
                    ret.Add("-" + (RepCount - 1).ToString() + "," + Text + ",");
                    ret.Add("UIGENBLOCK");

                    ret.Add("R0 = SR0 * R8,         R6 = M2[j2++m6],		M2[i0++m7] = SR1;");
                    ret.Add("R5 = -R4 * R1,         R4 = M0[i5-- m5];           M0[i0 = i4] = R0; ");
                    ret.Add("R1 = R5 * R10;");
                    ret.Add("R5 = R6 * R2,			SR = ashift R1(LO);			R1 = M0[j0 = i5];");
                    // Same block-size value as the single-stage path, e.g. "-63,Name_b0;" for a
                    // block of 64.
                    ret.Add("-" + (BlockSize - 1).ToString() + "," + Text + "_b0;");
                    ret.Add("R3 = R7 * R2,			M2[i0++m7] = SR0,			M0[i0++m7]=R1, M0[i4]=SR1;");
                    ret.Add("R1 = R5 * R10,         SR = ashift R1(LO);		    R4 = M2[j4++m7];");
                    ret.Add("R5 = -R4 * R1,         R7 = M2[j1++m7];            M0[i0 = i4] = R0;");
                    ret.Add(Text + "_b1:  R0 = SR0 * R8,         R6 = M2[j2++m6],		M2[i0++m7] = SR1;");
                    ret.Add("R5 = R6 * R2,			SR = ashift R1(LO);							M2[i0++m7] = SR0");
                    ret.Add("R1 = R5 * R10,         SR = ashift R1(LO);							M2[i0++m7]=SR1;");
                    ret.Add("R1 = R5 * R10;");
                    ret.Add(Text + "_b0;");
                    ret.Add("SSS");
                    ret.Add("RR");
                    ret.Add("PO");
                    ret.Add("UIGENBLOCK");
                    ret.Add("R0 = SR0 * R8,         R6 = M2[j2++m6],		M2[i0++m7] = SR1;");
                    ret.Add("R5 = -R4 * R1,         R4 = M0[i5-- m5];           M0[i0 = i4] = R0; ");
                    ret.Add("R1 = R5 * R10;");
                    ret.Add("R5 = R6 * R2,			SR = ashift R1(LO);			R1 = M0[j0 = i5];");
                    ret.Add("UIWRITTEN");
                    // Here the block-size value is paired with the _b1 label, unlike the _b0 label
                    // at the start of this path.
                    ret.Add("-" + (BlockSize - 1).ToString() + "," + Text + "_b1:");
                    ret.Add("R3 = R7 * R2,			M2[i0++m7] = SR0,			M0[i0++m7]=R1, M0[i4]=SR1;");
                    ret.Add("LM2D");
                    ret.Add("R1 = R5 * R10,         SR = ashift R1(LO);		    R4 = M2[j4++m7];");
                    ret.Add("R5 = -R4 * R1,         R7 = M2[j1++m7];            M0[i0 = i4] = R0;");
                    ret.Add(Text + "_b1:  R0 = SR0 * R8,         R6 = M2[j2++m6],		M2[i0++m7] = SR1;");
                    ret.Add("R5 = R6 * R2,			SR = ashift R1(LO);							M2[i0++m7] = SR0");
                    ret.Add("R1 = R5 * R10,         SR = ashift R1(LO);							M2[i0++m7]=SR1;");
                    ret.Add("RTS");
                }

                // Both paths end with this token after their RTS.
                ret.Add("SpaceRead");
                return ret;
            }
        }

    }
}
