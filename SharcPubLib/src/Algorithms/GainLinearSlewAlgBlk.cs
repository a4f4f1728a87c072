/*
 * A linear slewed gain block that keeps a step size, persists it, and lets the user edit it in a
 * small window opened from the context menu. When the backplane delivers a gain, ReceiveData
 * writes it to the DSP at parameter address 1 and keeps the truncated value in val. It then
 * resends the step size at address 0 and calls CalculateTF, which scales the input pin's transfer
 * function by val and hands it to the output pin. Edits in the window push the new step size
 * straight to the DSP. The Code getter separately assembles the chip's assembly listing from Text,
 * RepCount and BlockSize.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
	/// <summary>
	/// LinearSlewAlgBlk
	/// </summary>
	[Serializable]
    [AlgFriendlyName("Gain Linear Slew (Block)")]
    [Pins(1,1)]
    [PinNameAtt(new string[] {"Input"},
        new string[] { "Output" })]
    [TreeToolBoxAtt("Adjustable Gain.Shared Slider.Clickless SW Slew (Linear)")]
    public class GainLinearSlewAlgBlk : BaseSharcAlgorithm,RALDARENCtrls.IGrowGain,ISharcDSP, ISharc46xDSP, IBlockAlg
	{
        // Step size, 0.00001 by default, saved under the key "stepsize" and written to the DSP at
        // parameter address 0.
        double stepsize;
		// The open step-size window, or null when none is open; it keeps at most one window per
		// block.
		private RALDARENCtrls.Volume_Controls.Form1 f;
        // The gain last written to the DSP, in its truncated packaged form; CalculateTF multiplies
        // by it, and it is set to 0.0 when a receive fails.
        double val;
		// Working holder for the transfer function that CalculateTF scales and passes to the
		// output pin.
		private Analog.ComplexN.ComplexArr arr;
		
		/// <summary>
		/// SizeState32Mem
		/// </summary>
		public override long SizeState32Mem
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// SizeState48Mem
		/// </summary>
		public override long SizeState48Mem
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// SizeParamMem
		/// </summary>
		public override long SizeParamMem
		{
			get
			{
				// Two parameter words; the writes in this class use address 0 for the step size
				// and address 1 for the gain.
				return 2;
			}
		}

		/// <summary>
		/// SizeCirc32Mem:  number of circ registers required for a given algorithm. Only 46x requires circ registers.
		/// </summary>
		public override long SizeCirc32Mem
		{
			get
			{
				return 0;
			}
		}
		
		/// <summary>
		/// SizeCirc48Mem:  number of circ registers required for a given algorithm.
		/// </summary>
		public override long SizeCirc48Mem
		{
			get
			{
				return 0;
			}
		}

        /// <summary>
        /// Default Constructor
        /// </summary>
        public GainLinearSlewAlgBlk() : base()
        {
            stepsize = 0.00001;
        }

        /// <summary>
        /// Deserialization Constructor, defined explicitly because it inherits from ISerializable.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public GainLinearSlewAlgBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			:base(info, context)
		{
            // The default is replaced on the next line by the stored value, so the "stepsize"
            // entry written by GetObjectData must be present.
            stepsize = 0.00001;
            stepsize = info.GetDouble("stepsize");
		}

		/// <summary>
		/// GetObjectData from ISerialziable implementation
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// Serialize base class values.
			base.GetObjectData(info, context);
            // This key must match the one read back in the deserialization constructor.
            info.AddValue("stepsize", stepsize);
		}

        /// <summary>
        /// Add the Grow options to the context menu.
        /// </summary>
        /// <param name="cm"></param>
        public override void AddAlgorithmMenuItemContextMenu(ContextMenu cm)
		{
            // The item label is the block's Text plus " Step Size", and clicking it runs
            // CreateStepWnd.
            MenuItem stepSizeItem = new MenuItem(Text + " Step Size", new System.EventHandler(CreateStepWnd));
            // In Windows Forms a "-" item is a separator between this block's item and the earlier
            // entries.
            cm.MenuItems.Add("-");
            cm.MenuItems.Add(stepSizeItem);
		}

        protected virtual void CreateStepWnd(object sender, System.EventArgs e)
        {
            // The window is created only when none is open; a second click just brings the
            // existing one to the front.
            if (f == null)
            {
                f = new RALDARENCtrls.Volume_Controls.Form1(this.stepsize);
                f.Show();
                // The window is placed 20 pixels right of and 50 pixels above the cursor after it
                // is shown.
                f.SetDesktopLocation(Cursor.Position.X + 20, Cursor.Position.Y - 50);
                // Closing the window clears f, so the next menu click builds a fresh window.
                f.FormClosed += new System.Windows.Forms.FormClosedEventHandler(f_FormClosed);
                // Every change in the numeric box is sent to the DSP at once, not only when the
                // window closes.
                f.stepsizenumerictextbox.ValueChanged += new System.EventHandler(stepsizenumerictextbox_ValueChanged);
            }
            else
            {
                f.BringToFront();
            }
        }

        private void stepsizenumerictextbox_ValueChanged(object sender, System.EventArgs e)
        {
                if (f != null)
                {
                    stepsize = f.stepsizenumerictextbox.Value;
                    SendStepSize();
                }
        }

        private void f_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            f = null;
        }

        private void SendStepSize()
        {
                    // The step size goes out under the name Text + "_stepsize" at parameter
                    // address 0, with mode 1, the same mode used for the gain.
                    FloatPackage ds = new FloatPackage(this, Dsp, this.Text + "_stepsize", -1, "_stepsize");
                    ds.DoubleValue = stepsize;
                    ds.mode = 1;
                    ds.parameterName = this.Text + "_stepsize";
                    ds.address = 0;
                    Dsp.Write(ds);
        }

        /// <summary>
		/// ReceiveData is supplied from the backplane.  This function sends only the data specified in a filter.
		/// </summary>
		/// <param name="dataarr">An ArrayList of objects supplied by the backplane to this algorithm specific plugin.  This
		/// array list will correspond to data range specified that would be required by UpdateData.</param>
		/// <param name="repcount">(coordinate among multiple instances of this algorithm)</param>
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
            // The whole receive path, including the transfer-function update, is skipped for a STUB
            // instance, as CalculateTF and Code are.
            if (!STUB)
            {
                try
                {
                    FloatPackage ds = new FloatPackage(this, Dsp, this.Text, -1, "");
                    // A non-double or missing first element throws here, and the catch turns any
                    // failure in this block, including a failed write, into
                    // ArgumentOutOfRangeException after zeroing val.
                    ds.DoubleValue = (double)dataarr[0];
                    ds.mode = 1;
                    ds.parameterName = this.Text;
                    ds.address = 1;
                    // val takes the packaged truncated value rather than the raw input, so the
                    // preview uses the same gain as the value sent.
                    val = ds.TruncatedValue;
                    Dsp.Write(ds);
                    // The step size is resent after every gain write.
                    SendStepSize();
                }
                catch
                {
                    val = 0.0;
                    throw new System.ArgumentOutOfRangeException("", "Dataarr passed did not contain a double.");
                }
                
                // This is reached only when the writes succeed, because a failure rethrows above.
                this.CalculateTF();
            }
		}

        public override void CalculateTF()
        {
            if (STUB)
                return;
            if (!EnableTF)
                return;
            // For each input pin, the output is taken to be the pin right after it; with one input
            // and one output that is Pins[1].
            for (int i = 0; i < PinCount; i++)
            {
                if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input)
                {
                    arr = ((BasePin)Pins[i]).TFarr;
                    if (((BasePin)Pins[i]).TFarr != null)
                    {
                        // The input response is multiplied by the current gain; with val 0 after a
                        // failed receive, the preview passes on the response scaled by 0.
                        arr *= val;
                        ((BasePin)Pins[i + 1]).TFarr = arr;
                        ((BasePin)Pins[i + 1]).SendToOpposedPin();
                    }
                }
            }
        }
		
		/// <summary>
		/// Code is the ASM23K code in an ArrayList
		/// </summary>
        public override ArrayList Code
        {
            get
            {
                if (STUB)
                    return null;

                ArrayList arrSigma = new ArrayList();
                arrSigma.Add("");
                arrSigma.Add("#include <def21363.h>");
                arrSigma.Add(_ASM);
                arrSigma.Add("");
                arrSigma.Add(".PM;");
                arrSigma.Add("  I6=%d(M6%%d);");
                arrSigma.Add("  dm(m14,i6) = r4;");
                // The length is RepCount*2-1; RepCount 3 emits "L6=5;".
                arrSigma.Add("  L6=" + (RepCount * 2 - 1) + ";");
                arrSigma.Add("  dm(m15,i6) = r4;");
                arrSigma.Add("  I7=%d(M7%%d);");
                arrSigma.Add("  L7=%d(LM7%%d);");
                arrSigma.Add("  I12=%d(M12%%d);");
                arrSigma.Add("  L12=0;");  // gain is linear
                arrSigma.Add("  I13=%d(M13%%d);");
                arrSigma.Add("  L13=0;");   // gain is linear
                arrSigma.Add("  I15=%d(M15%%d);");
                arrSigma.Add("  L15=0;");   // gain is linear
                arrSigma.Add("  I4=%d(M4%%d);");
                arrSigma.Add("  I7=%d(M7%%d);");
                arrSigma.Add("  I12=%d(M12%%d);");
                arrSigma.Add("  L12=0;");
                arrSigma.Add("  I13=%d(M13%%d);");
                arrSigma.Add("  L13=0;");
                arrSigma.Add("  I15=%d(M15%%d);");
                arrSigma.Add("  L15=0;");
                arrSigma.Add("  L4=0;");
                arrSigma.Add("  I14=%d(M14%%d);");
                arrSigma.Add("  b12=b12|b(BR);");
                // On 46x targets this line is emitted a second time.
                if(Dsp is ISharc46xDSP)
                    arrSigma.Add("  b12=b12|b(BR);");
				
                arrSigma.Add("  L7=%d(LM7%%d);");
                // The offset is BlockSize/2-1 with integer division; BlockSize 64 gives
                // "pm(i3,31)".
                arrSigma.Add("    pm(i3," + (this.BlockSize/2 - 1).ToString() + ") = " + Text + "_Buffer;");
                arrSigma.Add("    r12=DM(m4,i4);	//  Block Exp");
                arrSigma.Add("  I12=%d(M12%%d);");
                arrSigma.Add("  L12=0;");
                arrSigma.Add("    r14=DM(m3,i1);");
                arrSigma.Add("  I13=%d(M13%%d);");
                arrSigma.Add("  L13=0;");
                arrSigma.Add("  I15=%d(M15%%d);");
                arrSigma.Add(Text + "_Init:");
                arrSigma.Add("    f8=r12+r14;");
                // The shift is the negated BlockSize; BlockSize 64 emits "LSHIFT -64 BY 3".
                arrSigma.Add("  r8 = LSHIFT " + (-this.BlockSize).ToString() + " BY 3;");
                arrSigma.Add("    f8=f0-f12;");
                arrSigma.Add("    pm(i3," + RepCount.ToString() + ") = " + Text + ";");
                arrSigma.Add("  dm(m12,i6) = r4;	// target gain");
                arrSigma.Add("");
                arrSigma.Add("  r4=0x39d146b6;");
                arrSigma.Add("  dm(m14,i6) = r4;");
                arrSigma.Add("");
                arrSigma.Add("  dm(m15,i6) = r4;");
                arrSigma.Add("    f4=f12+f8;");
                arrSigma.Add("    f0=pm(i3,0);");
                // Unlike the earlier line, this one uses the full BlockSize/2 (32 for a block of
                // 64) with "_Buffer -1".
                arrSigma.Add("    pm(i3," + (this.BlockSize/2).ToString() + ") = " + Text + "_Buffer -1;");
                arrSigma.Add("    r3=scalb f0 by r2;");
                arrSigma.Add("    r3=abs r3;");
                arrSigma.Add(Text + "_Back_To_1:");
                // The shift is -(BlockSize+2); BlockSize 64 emits "LSHIFT -66 BY 3" on the _Toggle
                // label line.
                arrSigma.Add(Text + "_Toggle: r4 = LSHIFT " + (-(this.BlockSize + 2)).ToString() + " BY 3;");
                arrSigma.Add("    m12=0;");
                // The shift is -2*RepCount; RepCount 3 emits "LSHIFT -6 BY 3".
                arrSigma.Add("  r4 = LSHIFT " + (-2 * RepCount).ToString() + " BY 3;");
                arrSigma.Add(".ENDMOD;");
                return arrSigma;
            }
        }
	}
}
