/*
 * Adds a user-adjustable slew step to the block version of the N-to-1 mono slew switch and builds
 * its assembly from that step. The step starts at 10, is saved and restored through serialization,
 * and is changed from a settings window opened from the context menu. Only one settings window
 * exists at a time: the field holding it is cleared when the window closes, and every value change
 * in the window overwrites the step at once. The Code property turns the step into a slew limit of
 * two to the minus step and embeds it in the emitted text, along with loop counts taken from
 * BlockSize.
 */
using System;
using System.Data;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Diagnostics;
using RALDARENCtrls;
using RALDARENCtrls.Volume_Controls;

using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{  
  /// <summary>
  /// Nx1 mono mux slew switch, block version.
  /// </summary>
  [Serializable]
  [AlgFriendlyName("Nx1 Mono Mux Slew Switch (Block)")]

  public class MuxMonoSlewSwitchBlk : MuxMonoSlewSwitch, IBlockAlg
  {
    /// <summary>
    /// Slew step exponent; it defaults to 10, is saved under the key "stepsize" and is replaced by
    /// the settings window.
    /// </summary>
    private int stepsize;
    /// <summary>
    /// The open settings window, or null when none is shown; it is what limits the block to one
    /// window at a time.
    /// </summary>
    private DBVol f;
    #region Memory sizes
    /// <summary>
    /// State 32 memory
    /// </summary>
    public override long SizeState32Mem
    {
      get
      {
        // Fixed at 4 words whatever the block size or number of inputs.
        return 4;
      }
    }
    /// <summary>
    /// Scratch memory
    /// </summary>
    public override long SizeScratchMem
    {
      get
      {
        return 0;
      }
    }
    #endregion

    #region Constructor and serialization
    /// <summary>
    /// Default constructor.
    /// </summary>
    public MuxMonoSlewSwitchBlk()
    {
      stepsize = 10;
    }
		
    /// <summary>
    /// Serialization constructor.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public MuxMonoSlewSwitchBlk(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      stepsize = 10;
      // If the stream has no stepsize entry, GetInt32 throws and the default of 10 is kept, so
      // data saved without this field still loads.
      try
      {
        stepsize = info.GetInt32("stepsize");
      }
      catch
      {
        stepsize = 10;
      }
    }

    /// <summary>
    /// Serialization.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info,context);
      // The key must match the one read in the serialization constructor; only the step is added
      // here, not the window.
      info.AddValue("stepsize",stepsize);
    }
    #endregion

    #region Custom methods
    private int SlewStepFactor { get { return stepsize; } }
    #endregion

    #region Overriden methods
    /// <summary>
    /// Construct context menu
    /// </summary>
    /// <param name="cm"></param>
    public override void AddAlgorithmMenuItemContextMenu(ContextMenu cm)
    {
      // Appends a separator and then a "<Text> Settings" item that opens the step window.
      MenuItem mi1 = new MenuItem(Text+" Settings", new EventHandler(CreateStepWnd));
      cm.MenuItems.Add("-");
      cm.MenuItems.Add(mi1);
    }
    #endregion

    #region Event handlers

    /// <summary>
    /// Event handler for create step size wnd
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected virtual void CreateStepWnd(System.Object sender, System.EventArgs e)
    {
      // A second menu click does not create another window; it only brings the existing one to the
      // front.
      if ( f == null)
      {
        // The window starts from the current step and, once shown, is placed 20 pixels right of
        // and 50 pixels above the cursor.
        f = new DBVol((double)stepsize);
        f.Show();
        f.SetDesktopLocation(Cursor.Position.X + 20, Cursor.Position.Y - 50);
        // This FormClosed subscription is what clears f, so the next click can open a new window.
        f.FormClosed += new FormClosedEventHandler(f_FormClosed);
        f.exponentNumTxtBx.ValueChanged += new EventHandler(stepsizenumerictextbox_ValueChanged);
        return;
      }
      f.BringToFront();
    }

    /// <summary>
    /// Event handler for step size wnd
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void stepsizenumerictextbox_ValueChanged(object sender, System.EventArgs e)
    {
      // Reads SetInitialValue rather than the sender and truncates it to an int, so 12.7 becomes
      // 12; the new step takes effect the next time Code is read.
      if (f != null)
        stepsize = (int)f.exponentNumTxtBx.SetInitialValue;
    }
    /// <summary>
    /// Event handler for step size wnd
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void f_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Clearing the reference lets CreateStepWnd build a fresh window next time.
      f = null;
    }

    #endregion

    #region Disassembly methods
    /// <summary>
    /// Code generation of the algorithm.
    /// This code is assembled and off-loaded to the target.
    /// </summary>
    public override ArrayList Code
    {
      get
      {
        // The slew limit is two to the minus step: the default of 10 gives 0.0009765625, and each
        // added step halves it.
        double flimit = Math.Pow(2.0,-SlewStepFactor);
        ArrayList assarr=new ArrayList();
        assarr.Add(".section/pm seg_pmco;\n");
        assarr.Add("i0=pear;\n");
        assarr.Add("m7=1;\n");
        assarr.Add("r2=dm(i0,m7);\n");
        // The limit is inserted into the instruction as text, so its decimal form appears directly
        // in the listing.
        assarr.Add("r0=r0-"+flimit.ToString(System.Globalization.CultureInfo.InvariantCulture)+";\n");
        assarr.Add("r2=setbit 0 of r2;\n");
        assarr.Add("r0=setbit 1 of r2;\n");
        assarr.Add("r3=dm(mixer_selected);\n");
        assarr.Add("comp(r3,r2);\n");
        assarr.Add("if lt jump SelBit1;\n");
        assarr.Add("r6=dm(mixer_selected); r1=pass r6;\n");
        assarr.Add("r2=extract r2 by 2.0l;\n");
        assarr.Add("r3=1;\n");
        assarr.Add("r15=fext r1 by r2;\n");
        assarr.Add("r3=lshift r3 by r15;\n");
        assarr.Add("r15=r3+1;\n");
        assarr.Add("f4=float r3 by r15;\n");
        assarr.Add("r6=rtrn f4 by r15 with f15=sclip f4 by r15;\n");
        assarr.Add("jump SelBitEnd;\n");
        assarr.Add("SelBit1: r4=setbit 0 of r3;\n");
        assarr.Add("r3=r3 OR r4;\n");
        assarr.Add("r5=dm(mixer_selected);\n");
        assarr.Add("SelBitEnd: r4=lshift r1 by 17;\n");
        assarr.Add("r4=r4 OR r3;\n");

        assarr.Add("call getDataPointersBlock(db);\n");
        assarr.Add("r2=dm(mixer_selected);\n");
        assarr.Add("i4=r2;\n");
        assarr.Add(".external \tgetDataPointersBlock;\n");
        assarr.Add(".external \tin_type;\n");
        assarr.Add(".external \tin_circ_length;\n");
        assarr.Add("r2=pass r2;\n");
        assarr.Add("r1=dm(i0,m7);\n");
        assarr.Add("l4=r2;\n");
        assarr.Add("r1=r1 * r2;\n");
        assarr.Add("f1=dm(i0,m7);\n");
        assarr.Add("f1=f1*f2;\n");
        assarr.Add("r2=rtrn r2 by r15 with r15=sclip f15 by r15;\n");
        assarr.Add("dm(mixer_selected)=r1;\n");
        // Runs one iteration fewer than the block, e.g. 63 for a BlockSize of 64, with one
        // more store emitted after the loop.
        assarr.Add("lcntr="+(BlockSize-1)+", do "+Text+"_slewLoop until lce;\n");
        assarr.Add("f1=dm(i0,m7);\n");
        assarr.Add("f1=f1*f2;\n");
        assarr.Add("f2=f2+f0;\n");
        assarr.Add(Text+"_slewLoop: dm(i4,m7)=f1;\n");
        assarr.Add("dm(mixer_selected)=r2;\n");
        assarr.Add("modify(i0,m7);\n");
        assarr.Add("dm(i4,m7)=f1;\n");
        // The nop is added only for targets that implement ISharc46xDSP.
        if(Dsp is ISharc46xDSP)
          assarr.Add("nop;\n");
        assarr.Add(".extern \tgetDataPointersBlock;\n");
        return assarr;
      }
    }
    #endregion
  }
}
