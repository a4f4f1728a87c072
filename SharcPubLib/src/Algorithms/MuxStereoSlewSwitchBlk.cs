/*
 * Builds the DSP assembly text for a two-input switch that processes a block of samples at a time
 * and fades between its inputs at an adjustable rate. The fade rate comes from the integer
 * stepsize. The object keeps it, saves it with the design and turns it into deltagainfactor each
 * time Code is read. A context-menu item opens one DBVol window, tracked in f, that edits
 * stepsize. The menu handler, the value-change handler and the close handler share f, so only one
 * such window exists at a time.
 */
using System;

using System.Collections;

using System.Windows.Forms;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

using RALDARENCtrls.Volume_Controls;

namespace SharcPubLib
{

    [Serializable()]

    [AlgFriendlyName("Nx2 Mux Slew Switch (Block)")]

    public class MuxStereoSlewSwitchBlk : MuxStereoSlewSwitch, IBlockAlg
    {

        /// <summary>
        /// Exponent of the fade step, which Code turns into 2^-(stepsize+1). It defaults to 10 and
        /// is saved and restored under the key "stepsize".
        /// </summary>
        int stepsize;

        /// <summary>
        /// The open step window, or null when none is open. CreateStepWnd sets it and f_FormClosed
        /// clears it.
        /// </summary>
        RALDARENCtrls.Volume_Controls.DBVol f;

        /// <summary>
        /// A fixed count for every instance, unaffected by stepsize or BlockSize.
        /// </summary>
        public override long SizeState32Mem
        {

            get
            {

                return (6);

            }

        }

        public override long SizeScratchMem
        {

            get
            {

                return (0);

            }

        }

        public MuxStereoSlewSwitchBlk()

        {

            stepsize = 10;

        }



        /// <summary>
        /// stepsize is first set to 10, and the catch sets 10 again if reading "stepsize" throws. A
        /// stream saved without that key therefore still loads, with the default step.
        /// </summary>
        public MuxStereoSlewSwitchBlk(System.Runtime.Serialization.SerializationInfo info,

            System.Runtime.Serialization.StreamingContext context)

            : base(info, context)

        {

            stepsize = 10;

            try
            {

                stepsize = info.GetInt32(@"stepsize");

            }

            catch
            {

                stepsize = 10;

            }

        }



        /// <summary>
        /// The key written here must match the one read in the deserialization constructor, or the
        /// saved step falls back to 10 on load.
        /// </summary>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,

            System.Runtime.Serialization.StreamingContext context)

        {

            base.GetObjectData(info, context);

            info.AddValue(@"stepsize", stepsize);

        }

        /// <summary>
        /// Returns stepsize as it is, with no range check, so any integer the window accepted
        /// reaches the exponent in Code.
        /// </summary>
        private int SlewStepFactor
        {

            get
            {

                return stepsize;

            }

        }



        /// <summary>
        /// Adds a separator and then an item labelled with this block's Text, so several instances
        /// in one menu stay apart. Clicking the item runs CreateStepWnd.
        /// </summary>
        public override void AddAlgorithmMenuItemContextMenu(ContextMenu cm)
        {

            MenuItem miSub = new MenuItem(Text + @" Input 2 Step Size...", new

            EventHandler(CreateStepWnd));

            cm.MenuItems.Add(@"-");

            cm.MenuItems.Add(miSub);

        }

        /// <summary>
        /// The window opens with the current stepsize, is shown and then moved 20 pixels right of
        /// and 50 pixels above the cursor. Its close and value-change events are hooked only on
        /// creation, so repeated clicks just raise the existing window instead of stacking
        /// handlers.
        /// </summary>
        protected virtual void CreateStepWnd(object sender, EventArgs e)
        {

            if (this.f == null)
            {

                f = new DBVol((double)this.stepsize);

                f.Show();

                f.SetDesktopLocation(Cursor.Position.X + 20, Cursor.Position.Y - 50);

                f.FormClosed += new FormClosedEventHandler(f_FormClosed);

                f.exponentNumTxtBx.ValueChanged += new EventHandler(stepsizenumerictextbox_ValueChanged);

            }

            else
            {

                f.BringToFront();

            }

        }



        /// <summary>
        /// The cast truncates the window's value to an int. The new step takes effect the next time
        /// Code is read, not in code generated earlier.
        /// </summary>
        private void stepsizenumerictextbox_ValueChanged(object sender, EventArgs e)
        {

            if (f != null)

            {

                this.stepsize = (int)f.exponentNumTxtBx.SetInitialValue;

            }

        }



        /// <summary>
        /// Clearing f is what lets the next menu click create a fresh window instead of calling
        /// BringToFront on a closed one.
        /// </summary>
        private void f_FormClosed(object sender, FormClosedEventArgs e)
        {

            f = null;

        }



        /// <summary>
        /// Returns a new list on every read, so the result always reflects the current stepsize,
        /// BlockSize, Text and Dsp. The lines are emitted in list order.
        /// </summary>
        public override System.Collections.ArrayList Code

        {

            get
            {
                // For example, stepsize 10 gives 2^-11 = 0.00048828125, and stepsize 0 gives 0.5.
                // A larger stepsize gives a smaller step, so the fade is slower.
                double slewfactor = Math.Pow(2, -(SlewStepFactor + 1));

                ArrayList ret = new ArrayList();
                ret.Add(@".VAR	PrevMuxInput1;");
                ret.Add(@".VAR           input_2;");
                ret.Add(@".VAR           input_2_1reg;");
                ret.Add(@".VAR           currentgainfactor_1;");
                ret.Add(@".VAR           currentgainfactor_2;");
                ret.Add(@".VAR           output_2;");
                ret.Add(@".VAR	PrevMuxInput2;");
                ret.Add(@"");
                ret.Add(@".CONST         deltagainfactor  = " + slewfactor.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";");
                ret.Add(@"									call Raldaren11000MagDebug;");
                ret.Add(@"				i0=	arrayinput_1;");
                ret.Add(@"				i1=	arrayoutput_1;");
                ret.Add(@"				i6= arrayinput_2;");
                ret.Add(@"				i7=	arrayoutput_2;");
                ret.Add(@"				m1=1;");
                ret.Add(@"				l6= l0;");
                ret.Add(@"				l7= l0;");
                ret.Add(@"				f0=0;");
                ret.Add(@"				f1=0;");
                ret.Add(@"				f4=0;");
                ret.Add(@"						f0 = dm(input_1);");
                ret.Add(@"						f8 = dm(PrevMuxInput1);");
                ret.Add(@"						dm(PrevMuxInput1) = f0;");
                ret.Add(@"						f12=dm(PrevMuxInput2);");
                ret.Add(@"						f0 = dm(input_2);");
                ret.Add(@"						dm(PrevMuxInput2) = f0;");
                ret.Add(@"						f1 = dm(input_1_1reg);");
                ret.Add(@"						f4 = dm(input_2_1reg); ");
                ret.Add(@"						f0=f1;");
                ret.Add(@"						f1=f4;");
                ret.Add(@"						f1 = f8-f1;");
                ret.Add(@"						f4= f12-f4;");
                ret.Add(@"");
                ret.Add(@"						dm(input_1_1reg) = f8;");
                // Only when Dsp is an ISharc46xDSP is an extra rts placed here, before the gain
                // section. Other targets go straight on.
                if ((Dsp is ISharc46xDSP))
                {
                    ret.Add(@"							rts;");
                }
                // The symbol name is built from Text, so each instance refers to its own symbol.
                ret.Add(@"						f0 = " + this.Text + "_1_A;");
                ret.Add(@"						dm(input_2_1reg) = f12;");
                ret.Add(@"				l1= l0;");
                ret.Add(@"");
                ret.Add(@"				cntr = l0;");
                ret.Add(@"						comp(f1,f0);");
                ret.Add(@"						f2= dm(currentgainfactor_2);");
                ret.Add(@"						f1= dm(currentgainfactor_1);");
                ret.Add(@"						f0 = ABS f1;");
                ret.Add(@"						f1 = PASS f0;");
                ret.Add(@"						r15= f1;");
                ret.Add(@"						dm(currentgainfactor_1) = r15;");
                ret.Add(@"						r15=r15+r15;");
                ret.Add(@"						dm(currentgainfactor_2) = r15;");
                // The count uses integer division: BlockSize 64 gives 31, and BlockSize 65 gives
                // 31 too. Text prefixes the loop label, so labels stay unique per instance.
                ret.Add(@"				l0= " + (this.BlockSize / 2 - 1).ToString() + @";				do " + Text + @"_mux_even loop (until ce);");
                ret.Add(@"						r15= f1;");
                ret.Add(@"" + Text + @"_mux_even:		dm(currentgainfactor_1) = r15;");
                ret.Add(@"				mr2 = r14;");
                ret.Add(@"" + Text + "_prolog:");
                ret.Add(@"							rts;");
                // The negative block size is emitted, so BlockSize 64 produces m1= -64.
                ret.Add(@"				m1= " + (-this.BlockSize).ToString() + @";");
                ret.Add(@"");
                ret.Add(@"" + Text + "				mr0= threadReg;");
                ret.Add(@"							call (pc,5);");
                ret.Add(@"							jump     (pc, 1)(db);");
                ret.Add(@".LOCALTHREADEPILOG:		call (pc, 1);");
                ret.Add(@"							rts;");

                return (ret);

            }

        }



    }

}
