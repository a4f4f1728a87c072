/*
 * Implements a one-input, one-output gain block. A gain value arrives through ReceiveData and is
 * written to parameter address 1. That gain then scales the input pin's transfer function onto the
 * output pin. A step size is kept in serialized state and can be edited through a dialog opened
 * from the context menu. It is written to parameter address 0 as 2 to the power of minus the step
 * size, both when the dialog value changes and whenever a new gain arrives. Code emits assembly
 * text whose loop counts come from BlockSize and RepCount, with extra NOP lines for 46x-type DSPs.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Northwoods.Go;
using Analog.BaseLib.IC;
using Analog.ComplexN;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using SharcPubLib;
using Analog;
using RALDARENCtrls;
using RALDARENCtrls.Volume_Controls;


namespace SharcPubLib
{
    [Serializable]
    [TreeToolBoxAtt("Adjustable Gain.Shared Slider.Clickless SW Slew (DB)"),
    PinNameAtt(new string[] { "Input" }, new string[] { "Output" }),
    PinsAttribute(1, 1),
    AlgFriendlyName("Gain - DB (Block)")]
    public class GainDBAlgBlk : BaseSharcAlgorithm, IGrowGain, ISharcDSP, ISharc46xDSP, IBlockAlg
    {
        // Used as the exponent in SendStepSize; it is saved and restored under the key stepsize.
        private double stepsize; //in DB
        // The open step-size dialog, or null when none is open; CreateStepWnd and f_FormClosed
        // keep at most one alive.
        private DBVol f;
        // Last gain sent, taken from the package's truncated value so the transfer function
        // matches what was written; zero after a failed parse.
        private double val;
        private ComplexArr arr;

        [obfu(obfuscation.Feature.noInlining)]
        public override long SizeState32Mem { get { return 1; } }
        [obfu(obfuscation.Feature.noInlining)]
        public override long SizeState48Mem { get { return 0; } }

        // Two parameter words: address 0 holds the step-size factor and address 1 holds the gain.
        [obfu(obfuscation.Feature.noInlining)]
        public override long SizeParamMem { get { return 2; } } 

        [obfu(obfuscation.Feature.noInlining)]
        public override long SizeCirc32Mem { get { return 0; } }
        [obfu(obfuscation.Feature.noInlining)]
        public override long SizeCirc48Mem { get { return 0; } }
        #region ISerialized Members

        [obfu(obfuscation.Feature.obfid,
obfuscation.Feature.noInlining)]
        public GainDBAlgBlk()
            : base()
        {
            this.stepsize = 11;//Default setting


        }

        [obfu(obfuscation.Feature.obfid,
obfuscation.Feature.noInlining)]
        public GainDBAlgBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.stepsize = 11;//default


            // The saved value replaces the default; GetDouble throws SerializationException if the
            // stream has no stepsize entry.
            this.stepsize = info.GetDouble("stepsize");

        }
        [obfu(obfuscation.Feature.rename,
obfuscation.Feature.noInlining)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // The key must match the one read in the deserializing constructor.
            info.AddValue("stepsize", this.stepsize);
        }

        #endregion
        [obfu(obfuscation.Feature.rename,
obfuscation.Feature.noInlining)]
        public override void AddAlgorithmMenuItemContextMenu(ContextMenu cm)
        {
            // The label includes the block's Text, and clicking the item calls CreateStepWnd.
            MenuItem mi = new MenuItem(this.Text + " Step Size", new EventHandler(this.CreateStepWnd));
            cm.MenuItems.Add("-");
            cm.MenuItems.Add(mi);

        }
        [obfu(obfuscation.Feature.rename,
obfuscation.Feature.noInlining)]
        protected virtual void CreateStepWnd(System.Object sender, System.EventArgs e)
        {

            // Because f_FormClosed resets f to null, closing the dialog lets the next menu click
            // build a new one.
            if (f == null)//Create only once
            {
                f = new DBVol(stepsize);
                f.Show();
                // Placed relative to the cursor; for example, a cursor at (400, 300) puts the
                // dialog at (420, 250).
                f.SetDesktopLocation(Cursor.Position.X + 20, Cursor.Position.Y - 50);

                f.FormClosed += new FormClosedEventHandler(f_FormClosed);
                // Every change of the dialog's number sends the step size to the chip at once.
                f.exponentNumTxtBx.ValueChanged += new EventHandler(this.stepsizenumerictextbox_ValueChanged);

            }
            else
            {
                f.BringToFront();
            }
        }
        [obfu(obfuscation.Feature.rename,
obfuscation.Feature.noInlining)]
        private void stepsizenumerictextbox_ValueChanged(System.Object sender, System.EventArgs e)
        {

            if (f != null)
            {
                // The new step size is stored before sending, so it is also the value
                // GetObjectData saves.
                stepsize = f.exponentNumTxtBx.SetInitialValue;
                SendStepSize();
            }
        }
        [obfu(obfuscation.Feature.rename,
obfuscation.Feature.noInlining)]
        private void f_FormClosed(object sender, FormClosedEventArgs e)
        {

            // Dropping the reference is what allows CreateStepWnd to create a fresh dialog later.
            f = null;
        }
        [obfu(obfuscation.Feature.rename,
obfuscation.Feature.noInlining)]
        private void SendStepSize() //We send Gain as a floating point number between 0 and 1. The size is fixed 
        {

            // The package is named after the block's Text with a _StepSize suffix and goes to
            // parameter address 0.
            FloatPackage fp = new FloatPackage(this, this.Dsp, this.Text + "_StepSize", -1, "_StepSize");
            // Sends 2 to the power of minus stepsize; the default 11 gives 2^-11, about 0.000488,
            // and a step size of 0 gives 1.
            fp.DoubleValue = Math.Pow(2, -1 * stepsize);
            fp.mode = 0x1;//init state only is -1, set 0 in constructor
            fp.parameterName = this.Text + "";
            fp.address = 0;

            Dsp.Write(fp);



        }
        [obfu(obfuscation.Feature.erdw,obfuscation.Feature.rename,
obfuscation.Feature.noInlining)]
        public override void ReceiveData(System.Collections.ArrayList dataarr, int repcount)//Assumes only one input!!
        {
            try
            {
                // Only dataarr[0] is used; a missing element or a non-double value throws inside
                // the try.
                FloatPackage fp = new FloatPackage(this, this.Dsp, this.Text + "_Val", -1, "_Val");
                fp.DoubleValue = (Double)dataarr[0];
                fp.mode = 0x1;//init state only is -1, set 0 in constructor
                fp.parameterName = this.Text + "_Val";
                fp.address = 1;
                // Stores the truncated value actually written rather than the raw input;
                // CalculateTF uses it.
                val = fp.TruncatedValue;

                Dsp.Write(fp);

                // The step size is sent again with every gain update, so both parameters reach the
                // chip together.
                SendStepSize();
            }
            catch
            {
                // On failure val is zeroed and the exception leaves the method, so CalculateTF
                // below is not reached.
                val = 0;
                throw new ArgumentOutOfRangeException("", "Cannot parse"); //BinSchmgr catches

            }




            // Runs only after a successful write and carries the new gain to the output pin.
            CalculateTF();



        }
        [obfu(obfuscation.Feature.erdw, obfuscation.Feature.rename,
obfuscation.Feature.noInlining)]
        public override void CalculateTF() //Constant within a block
        {
            // With transfer functions disabled, the output pin's array is left as it was.
            if (EnableTF == false) return;

            // The pin directly after each input is treated as its output; with one input and one
            // output that means pins 0 and 1.
            for (int i = 0; i < PinCount; i++)
            {
                if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                {

                    arr = ((BasePin)Pins[i]).TFarr;

                    // An input that has no transfer function yet leaves the output untouched.
                    if (((BasePin)Pins[i]).TFarr != null)
                    {
                        // Scales the array by val (a val of 0.5 halves each value) and passes the
                        // result on through SendToOpposedPin.
                        arr *= val;
                        ((BasePin)Pins[i + 1]).TFarr = arr;
                        ((BasePin)Pins[i + 1]).SendToOpposedPin();
                    }

                }
            }

        }
        [obfu(obfuscation.Feature.erdw, obfuscation.Feature.rename,
obfuscation.Feature.noInlining)]
        public override ArrayList Code
        {

            get
            {
                ArrayList codestrings = new ArrayList();
                codestrings.Add(";");//Should have a string on the first element, otherwise the SUplot label will snap inside the codebox
                codestrings.Add(".section/data data32;");
                codestrings.Add(";.EXTERNAL_MODIFY _Val ;");
                codestrings.Add(";.EXTERNAL_MODIFY _StepSize ;");
                codestrings.Add(".VAR  _Val;");
                codestrings.Add(".VAR/CIRC _invstepsz;");
                codestrings.Add(".VAR _PreAdd;");
                codestrings.Add(".VAR  _LocInBuf;");
                codestrings.Add(".VAR  _Count;");
                codestrings.Add(".section/pm seg_pmda;");
                codestrings.Add("M6=1;");
                // The circular buffer length is 2·RepCount−1; for example, RepCount 3 gives 5.
                codestrings.Add(".VAR/CIRCBUF _ValIncr[" + ((this.RepCount) * 2 - 1) + "]; ");
                codestrings.Add("L5=0;");
                codestrings.Add("F0=DM(I12,M12);");
                codestrings.Add("F1=DM(I14,M14);");
                codestrings.Add("PM(I13,M6)=F0;");
                codestrings.Add("PM(I13,M6)=F1;");
                codestrings.Add("M7=-1;");
                codestrings.Add("F0=F0*F8 (SSFR);");
                codestrings.Add("F12=PM(I13,M5);");
                codestrings.Add("F4=F4+F12;");
                codestrings.Add("DM(I3,M5)=F0;");
                codestrings.Add("PM(I13,M7)=F0;");
                codestrings.Add("F4=F4*F12 (SSFR);");
                codestrings.Add("DM(I3,M5)=F4;");
                codestrings.Add("DM(I1,M6),F0=F4;");
                codestrings.Add("F1=DM(I14,M14);");
                codestrings.Add("F0=DM(I1,M5);");
                codestrings.Add("PM(I13,M6)=F1;");
                codestrings.Add("F4=F4+F12;");
                codestrings.Add("DM(I3,M5)=F0;");
                codestrings.Add("MODIFY(I13,M5);");
                codestrings.Add("F4=F4*F12 (SSFR);");
                codestrings.Add("DM(I3,M5)=F4;");
                codestrings.Add("F8=PM(I13,M6);");
                codestrings.Add("M5=1;");
                codestrings.Add("NOP;");
                // 46x-type DSPs get one extra NOP here, and another one before EXPSTORE.
                if (this.Dsp is ISharc46xDSP)
                {
                    codestrings.Add("NOP;");
                }
                codestrings.Add(";//Reset State part;");
                codestrings.Add("F0=DM(I12,M12);");
                // The count is BlockSize/2−1 with integer division, so BlockSize 64 gives 31; loop
                // labels are built from Text plus a suffix.
                codestrings.Add("CNTR=" + (this.BlockSize / 2 - 1) + "; DO " + this.Text + "_LOOP UNTIL CE;");
                codestrings.Add("F12=DM(I3,M5);");
                codestrings.Add("PM(I13,M6)=F0;");
                codestrings.Add("PM(I13,M6)=F1;");
                codestrings.Add("F4=F4+F12;");
                codestrings.Add("DM(I1,M6)=F4;");
                codestrings.Add("DM(I3,M5)=F0;");
                codestrings.Add("PM(I13,M7)=F0;");
                codestrings.Add("F4=F4*F12 (SSFR);");
                codestrings.Add(this.Text + "_LOOP:");
                codestrings.Add("M14=1;L14=0;M12=1;L12=0;");
                // Steps I13 back by BlockSize, for example MODIFY(I13,-64).
                codestrings.Add("MODIFY(I13," + -this.BlockSize + ");");
                codestrings.Add("M12=1;");
                // The outer loop runs RepCount times around the block loop below.
                codestrings.Add("CNTR=" + this.RepCount + "; DO " + this.Text + "_REPLOOP UNTIL CE;");
                codestrings.Add("I0=I0+M2;");
                codestrings.Add("M14=1;");
                codestrings.Add("L14=0;");
                codestrings.Add("M6=1;");
                codestrings.Add("M14=1;");
                codestrings.Add("L5=0;");
                codestrings.Add("F0=DM(I12,M12), F1=DM(I14,M14);");
                codestrings.Add("F0=F0*F1 (SSFR);");
                // The inner loop runs BlockSize/2 times, for example 32 for a block of 64.
                codestrings.Add("CNTR=" + this.BlockSize / 2 + "; DO " + this.Text + "_BLKLOOP UNTIL CE;");
                codestrings.Add("DM(I3,M6)=F0;");
                codestrings.Add("F1=F1*F0 (SSFR);");
                codestrings.Add(this.Text + "_BLKLOOP:");
                // Each repetition rewinds I13 by BlockSize+2, which is 66 for a block of 64.
                codestrings.Add(this.Text + "_REPLOOP: MODIFY(I13," + -(this.BlockSize + 2) + ");");
                codestrings.Add("MODIFY(I12,M12);");
                // After the loops, I14 moves back by 2·RepCount; RepCount 3 gives MODIFY(I14,-6).
                codestrings.Add("MODIFY(I14," + (-2 * this.RepCount) + ");");
                if (this.Dsp is ISharc46xDSP)
                {
                    codestrings.Add("NOP;");
                }
                codestrings.Add("EXPSTORE:NOP;");
                return codestrings;
            }
        }



    }
}
