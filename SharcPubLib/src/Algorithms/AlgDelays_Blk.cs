/*
 * Two block-processing delay algorithms that size their DSP memory, push their parameters to the
 * DSP when the model is written to hardware, and generate assembler source for the program. Both
 * derive from the sample-based delay classes and override the memory-size properties, ReceiveData
 * and Code. ReceiveData writes fixed 32-bit integer packages at the parameter addresses that
 * SizeParamMem accounts for, then calls CalculateTF so connected blocks see the current transfer
 * function. Code returns buffer, state and tag lines only when the master-mode check allows it,
 * and an empty list otherwise. MaxDelay and RepCount size both the declared memory and the tags,
 * so they must be set before either member is read.
 */
using System;
using System.Drawing.Drawing2D;
using Northwoods.Go;
using Analog.ComplexN;
using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
	/// <summary>
	/// Summary description for DelayAlg_Blk.
	/// </summary>
	[Serializable()]
    [AlgFriendlyName("Sample Delay (Block)")]
	public class DelayAlgBlk : DelayAlg, IBlockAlg
	{
		public DelayAlgBlk()
		{
		}

		public DelayAlgBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context) 
		{
		}

        /// <summary>
        /// Reports no circular memory; the buffer variable that Code declares is sized from
        /// RepCount and MaxDelay on its own.
        /// </summary>
        public override long SizeCirc32Mem
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// State memory is one block of MaxDelay + 2 words per repetition. For example, RepCount 2
        /// and MaxDelay 100 give 2 * 102 = 204 words, the same count as the _State variable
        /// declared in Code.
        /// </summary>
        public override long SizeState32Mem
        {
            get
            {
                return RepCount * (MaxDelay + 2);
            }
        }
        /// <summary>
        /// Two parameter words: address 0 holds the delay and address 1 holds MaxDelay, as
        /// ReceiveData writes them.
        /// </summary>
        public override long SizeParamMem
        {
            get
            {
                return 2;
            }
        }

		
		#region Lean Algorithm Interface Methods


		//=====
		// This method 	will be called , wheneever the main model would  be writen to hardware.
		// ie when the DSP .Boot() method is called
		//  The Algorithm will be ask to supply the Data
		public override void ReceiveData(System.Collections.ArrayList rarr, int repcount)
		{
            // When the base-class master-mode check returns true, the method returns at once;
            // nothing is written and the transfer function is not recalculated.
            if (BaseBlockMasterMode("ReceiveData(System.Collections.ArrayList rarr, int repcount)"))
                return;

            // Any failure inside, such as an empty rarr or a first element that is not a boxed
            // int, surfaces as an ArgumentOutOfRangeException with the message "Delay Data Error",
            // and the original exception is not kept.
            try
            {
                //Fill Delays value
                delay = (int)rarr[0];
                // The delay is taken from rarr[0] only and stored in the inherited field. It is
                // then packed as a 32-bit integer for parameter address 0.
                pack = new FixInt32Package(this, Dsp, Text + "_Delay", 32, 0, -1, "Delay_all");
                pack.DoubleValue = delay;
                pack.mode = 1;   // set data only as absolute
                pack.address = 0;
                // Only the call with repcount 0 writes to the DSP. For any other repcount the
                // package is built but nothing is sent.
                if (repcount == 0)
                    Dsp.Write(pack);

                //Fill MaxDelay value
                pack = new FixInt32Package(this, Dsp, Text + "_MaxDelay", 32, 0, -1, "MaxDelay");
                // MaxDelay goes to address 1 under the same repcount rule, so the DSP receives
                // both words only from the call with repcount 0.
                pack.DoubleValue = MaxDelay;
                pack.mode = 1;   // set data only as absolute
                pack.address = 1;
                if (repcount == 0)
                    Dsp.Write(pack);

                // The transfer function is recalculated on every call, whatever repcount is, so
                // connected blocks are updated even when nothing was written.
                CalculateTF();
            }
            catch
            {
                throw new ArgumentOutOfRangeException("", "Delay Data Error");
            }
		}

		public override System.Collections.ArrayList Code
		{
			get
			{
                // When the master-mode check fails, the getter returns an empty list and the block
                // contributes no assembler source.
                if (BaseCodeBlockMasterMode("Code-Get"))
                {
                    System.Collections.ArrayList myCodeArr = new System.Collections.ArrayList();

                    myCodeArr.Add(".SECTION/PM seg_pmco;");
                    myCodeArr.Add("/****************************************************************/");
                    myCodeArr.Add("/*   ADSP-21161 External Memory Interface Definitions            */");
                    myCodeArr.Add("/*   Last Modified	 : 04/18/98                                 */");
                    myCodeArr.Add("/****************************************************************/");
                    // The buffer length is emitted as an expression for the assembler to evaluate.
                    // RepCount 2 and MaxDelay 100 give the text "2*2*(100+2)", which is 408 words,
                    // twice the state size.
                    myCodeArr.Add(".VAR/CIRC/DM/RAM " + Text + "_Buffer[" + "2*" + RepCount + "*(" + MaxDelay + "+2)];");

                    myCodeArr.Add(".SECTION/CIRC seg_pmda;");
                    myCodeArr.Add("/****************************************************************************/");
                    myCodeArr.Add("/* This buffer must start on a page boundary of the external memory!        */");
                    myCodeArr.Add("/* Thus a l2align is required                                              */");
                    myCodeArr.Add("/* The header of the buffer contains the buffer data                        */");
                    myCodeArr.Add("/* MaxaDelay/*Ind.0*/ Delay/*Ind.1*/ CurrDelay/*Ind.2*/ Count/*Ind.3*/ curbuff/*Ind.6*/ */");
                    myCodeArr.Add("/********************8*******************************************************/");
                    // The state array has RepCount * (MaxDelay + 2) elements, matching
                    // SizeState32Mem, and is placed at a fixed absolute address.
                    myCodeArr.Add(".VAR/ABS=0x" + "080" + "800/DM/RAM " + Text + "_State[" + RepCount + "*(" + MaxDelay + "+2)];");

                    myCodeArr.Add(".TAG SHARC 1;  ");
                    myCodeArr.Add(".TAG AlgoName '1xN Mono DeMux Switch'; ");
                    myCodeArr.Add(".TAG REPEATS " + RepCount + ";");
					
                    // Every parameter name is prefixed with the block's Text, so two blocks with
                    // the same Text would emit the same parameter names.
                    myCodeArr.Add(".TAG PARA unsigned32 '" +Text+"_Delay';");
                    myCodeArr.Add(".TAG PARA unsigned32 '"+Text+"_MaxDelay';");
                    myCodeArr.Add(".TAG PARA unsigned32 '" +Text+"_RepCount';");
                    myCodeArr.Add(".TAG PARA unsigned32 '" + Text + "_State' *" + (RepCount * (MaxDelay + 2)) + ";");
                    // Here the buffer size is computed in C# rather than by the assembler. For
                    // RepCount 2 and MaxDelay 100 the tag reads "* 408", the same count as the
                    // buffer declaration.
                    myCodeArr.Add(".TAG PARA unsigned32 '" + Text + "_Buffer' * " + (2 * RepCount * (MaxDelay + 2)) + ";");
				
                    myCodeArr.Add("% .SECTION/DATA seg_pmco;");
                    myCodeArr.Add("% .SECTION/DATA seg_pmda;");
                    return myCodeArr;
                }

                return new System.Collections.ArrayList();
			}
		}


		#endregion
	}

    /// <summary>
    /// Summary description for VoltCtrlDelayAlg_Blk.
    /// </summary>
    [Serializable()]
    [AlgFriendlyName("voltage Controlled Delay (Block)")]
    public class VoltCtrlDelayAlgBlk : VoltCtrlDelayAlg, IBlockAlg
    {

        /// <summary>
        /// Package that ReceiveData uses for the MaxDelay write; each call replaces it with a new
        /// instance.
        /// </summary>
        protected FixInt32Package pack;

        public VoltCtrlDelayAlgBlk()
        {
        }

        public VoltCtrlDelayAlgBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public override long SizeCirc32Mem
        {
            get
            {
                return 0;
            }
        }
        public override long SizeState32Mem
        {
            get
            {
                // State memory is a single block of MaxDelay + 2 words, whatever RepCount is. For
                // example, MaxDelay 100 gives 102 words, matching the _State declaration in Code.
                return MaxDelay + 2;
            }
        }
        public override long SizeParamMem
        {
            get
            {
                // One parameter word: MaxDelay at address 0.
                return 1;
            }
        }



        #region Lean Algorithm Interface Methods


        //=====
        // This method 	will be called , wheneever the main model would  be writen to hardware.
        // ie when the DSP .Boot() method is called
        //  The Algorithm will be ask to supply the Data
        public override void ReceiveData(System.Collections.ArrayList rarr, int repcount)
        {
            // The rarr argument is not read; MaxDelay is the only value sent. A failure while
            // building or writing the package, or in CalculateTF, is rethrown as
            // ArgumentOutOfRangeException with "Delay Data Error".
            try
            {
                //Fill MaxDelay value
                pack = new FixInt32Package(this, Dsp, Text + "_MaxDelay", 32, 0, -1, "MaxDelay");
                pack.DoubleValue = MaxDelay;
                pack.mode = 1;   // set data only as absolute
                pack.address = 0;
                // As in the sample delay, only the call with repcount 0 writes to the DSP,
                // although the package is built for every repetition.
                if (repcount == 0)
                    Dsp.Write(pack);

                CalculateTF();
            }
            catch
            {
                throw new ArgumentOutOfRangeException("", "Delay Data Error");
            }
        }

        public override System.Collections.ArrayList Code
        {
            get
            {
                // When the master-mode check fails, the getter yields an empty list.
                if (BaseCodeBlockMasterMode("Code-Get"))
                {
                    System.Collections.ArrayList myCodeArr = new System.Collections.ArrayList();

                    myCodeArr.Add(".SECTION/PM seg_pmco;");
                    myCodeArr.Add("/****************************************************************/");
                    myCodeArr.Add("/*   ADSP-21161 External Memory Interface Definitions            */");
                    myCodeArr.Add("/*   Last Modified	 : 04/18/98                                 */");
                    myCodeArr.Add("/****************************************************************/");
                    myCodeArr.Add(".VAR/CIRC/DM/RAM " + Text + "_Buffer[" + "2*" + RepCount + "*(" + MaxDelay + "+2)];");

                    myCodeArr.Add(".SECTION/CIRC seg_pmda;");
                    myCodeArr.Add("/****************************************************************************/");
                    myCodeArr.Add("/* This buffer must start on a page boundary of the external memory!        */");
                    myCodeArr.Add("/* Thus a l2align is required                                              */");
                    myCodeArr.Add("/* The header of the buffer contains the buffer data                        */");
                    myCodeArr.Add("/* MaxaDelay/*Ind.0*/ Delay/*Ind.1*/ CurrDelay/*Ind.2*/ Count/*Ind.3*/ curbuff/*Ind.6*/ */");
                    myCodeArr.Add("/********************8*******************************************************/");
                    // State is declared with MaxDelay + 2 elements and no RepCount factor,
                    // matching SizeState32Mem, while the buffer above still scales with RepCount.
                    myCodeArr.Add(".VAR/ABS=0x" + "080" + "800/DM/RAM " + Text + "_State[" + (MaxDelay + 2) + "];");

                    myCodeArr.Add(".TAG SHARC 1;  ");
                    myCodeArr.Add(".TAG AlgoName 'voltCtrlDelay';");
                    // A fixed REPEATS 0 is emitted here, whereas the sample delay emits its
                    // RepCount.
                    myCodeArr.Add(".TAG REPEATS 0;");
                    myCodeArr.Add(".TAG PARA unsigned32 '" + Text + "_MaxDelay';");
                    myCodeArr.Add(".TAG PARA unsigned32 '" + Text + "_State' * " + (MaxDelay + 2) + ";");
                    myCodeArr.Add(".TAG PARA unsigned32 '" + Text + "_Buffer' * " + (2 * RepCount * (MaxDelay + 2)) + ";");

                    myCodeArr.Add("% .SECTION/DATA seg_pmco;");
                    myCodeArr.Add("% .SECTION/DATA seg_pmda;");
                    return myCodeArr;
                }
                else
                    return new System.Collections.ArrayList();
            }
        }

        #endregion
    }
}
