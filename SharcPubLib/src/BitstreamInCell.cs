/*
 * Manages a bitstream input cell whose per-channel tick boxes decide which pins of the first
 * stacked algorithm are active. A tick change runs t_CheckedChanged, which rejects channels the
 * algorithm reports unavailable, toggles the pin, removes its link when unticked and reports the
 * last active channel. AddAlgorithm and GrowReduceAlgorithm replay that handler for every channel
 * so the pins match the ticks. The ticked indices are carried in selectedin through serialization
 * and copying, and FinishDeserialize or a paste applies them and then clears the list. LayoutPins
 * places input pins on the left edge and lines output pins up with their controls on the right.
 */
using System;
using System.Collections;	
using System.ComponentModel;
using System.Drawing;   
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Xml.Serialization.Advanced;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Cell;
using WeldeLin;

// for common CellDefines 
using Northwoods.Go;
using RALDARENCtrls;
using System.Windows.Forms;

namespace SharcPubLib
{
	[Serializable()]
	[Analog.BaseLib.Cell.CellFriendlyName ("Bitstream")]
	[DisplayName("Bitstream")]
	[ToolboxBitmap(typeof(ICInput), "Icons.inputcell.ico")]
	[Description("Bitstream Input")]
	[ToolboxItem(false)]
	[Analog.BaseLib.Cell.RequiredAlgIntfAttribute(new Type[]{typeof(IBsIn)})]
    [Analog.BaseLib.Cell.Stacking(Analog.BaseLib.Cell.StackingAttribute.StackDir.Horizontal)]
    [Category("IO")]
	public class BitstreamInCell : BaseCell
	{
        // Ticked channel indices saved by serialization or a copy. They are held until
        // FinishDeserialize or a paste applies them, and then set back to null.
        protected ArrayList selectedin;
		/// <summary>
		/// Constructor
		/// </summary>
		public BitstreamInCell() : base()
		{
		}

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        public BitstreamInCell(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // An archive without this entry leaves selectedin null, because the exception is
            // swallowed.
            try
            {
                selectedin = (ArrayList)info.GetValue("selectedin",typeof (ArrayList));
            }
            catch(System.Exception)
            {
            }
            
        }

        // Outside design mode, writes the base data plus the list of ticked channel indices under
        // the key the deserialization constructor reads. Any exception silently drops the rest of
        // the data.
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // only at run time, after the initialization
            if (!DesignMode)
            {
                try
                {
                    base.GetObjectData(info, context);
                    // save the checked channels
                    ArrayList arChecked = new ArrayList();

                    // Once a processor is assigned, the live controls decide the list. The first
                    // RepCount controls are read, so controlarr must hold at least that many.
                    if (AlgStack.Count > 0 && ((BaseAlgorithm)AlgStack[0]).Dsp != null)
                    {
                        for (int i = 0; i < ((BaseAlgorithm)AlgStack[0]).RepCount; i++)
                        {

                            if (((InputCtrl)controlarr[i]).Checked)
                                arChecked.Add(i);
                        }
                    }
                    else
                    {
                        // Without a processor, any pending selection from an earlier load or copy
                        // is passed through unchanged, so saving before the cell is bound keeps
                        // it.
                        if (selectedin != null)
                        {
                            foreach (int i in selectedin)
                            {
                                arChecked.Add(i);
                            }
                        }
                        
                    }
                    info.AddValue("selectedin", arChecked);
                }
                catch (System.Exception)
                {
                }
            }
        }

        // Applies the loaded indices to the first RepCount channels. A listed channel is ticked;
        // any other channel is unticked and its pin made inactive. Exceptions are swallowed.
        public override void FinishDeserialize()
        {
            // only at run time, after the initialization
            if (DesignMode)
                return;

            try
            {
                // checked channels
                for (int i = 0; i < ((BaseAlgorithm)AlgStack[0]).RepCount; i++)
                {
                    if (selectedin.Contains(i))
                    {
                        ((InputCtrl)controlarr[i]).Checked = true;
                    }
                    else
                    {
                        ((InputCtrl)controlarr[i]).Checked = false;
                        ((BasePin)((BaseAlgorithm)AlgStack[0]).Pins[i]).Active = false;
                    }
                }

                // Marks the saved selection as used, so it is not applied again.
                selectedin = null;
            }
            catch(System.Exception)
            {
            }
            

        }


        /// <summary>
        /// Create control with specific input list
        /// </summary>
        /// <returns></returns>
        public override System.Windows.Forms.Control CreateAlgCtrl(int a)
        {
            // create a control
            InputCtrl ctrl = new InputCtrl();
            // The label is the channel index, which t_CheckedChanged parses back to find the pin,
            // so it must remain a plain integer.
            ctrl.Text = a.ToString();
            // Channels 0 and 1 start ticked; every other channel starts unticked.
            if (a == 0 || a == 1)
                ctrl.Checked = true;

            ctrl.CheckedChanged += new EventHandler(t_CheckedChanged);

            return ctrl;
        }

        // Keeps one channel's pin in step with its tick box, then tells the algorithm where the
        // last active channel is. A channel the algorithm reports unavailable is first unticked
        // with the handler detached, so the forced change does not re-enter this method. The
        // method is also called directly for every control to resynchronise.
        public void t_CheckedChanged(object sender, EventArgs evt)
        {

            // only at run time, after the initialization
            if (DesignMode)
                return;

            // reject
            if (!((IBsIn)AlgStack[0]).IsInputAvailable(this.controlarr.IndexOf(sender)))
            {
                ((InputCtrl)sender).CheckedChanged -= new EventHandler(t_CheckedChanged);
                ((InputCtrl)sender).Checked = false;
                ((InputCtrl)sender).CheckedChanged +=new EventHandler(t_CheckedChanged);
            }

            // Availability above is looked up by the control's position in controlarr, but the pin
            // is found by the number in the control's label.
            int i = int.Parse(((InputCtrl)sender).Text);
            // An unticked channel gets an inactive pin and loses its link; a ticked one gets an
            // active pin.
            if (!((InputCtrl)sender).Checked)	// uncheck ( interpreted as always connected )
            {
                ((BasePin)((BaseAlgorithm)AlgStack[0]).Pins[i]).Active = false;
                if (((BasePin)((BaseAlgorithm)AlgStack[0]).Pins[i]).LinksCount > 0)
                {
                    GoPortLinkEnumerator linkenum = ((BasePin)((BaseAlgorithm)AlgStack[0]).Pins[i]).Links;
                    // Only the first link is taken. MoveNext must be called before Current holds a
                    // link.
                    linkenum.MoveNext();
                    IGoLink l = linkenum.Current;

                    // Removing the link object from the document disconnects the pin.
                    this.Document.Remove((GoObject)l);
                }
                
            }
            else			// check ( interpreted as always disconnected )
            {
                ((BasePin)((BaseAlgorithm)AlgStack[0]).Pins[i]).Active = true;
            }
            (AlgStack[0] as IBsIn).UpdateLastActiveChannel(LastActiveChannelIndex());
        }

        // Scans pins from the last one down and returns the one-based position of the last active
        // pin, or 0 when none is active. Example: with eight pins and pins 0, 1 and 3 active, the
        // loop reaches i = 4, finds Pins[3] active and returns 4.
        private int LastActiveChannelIndex()
        {
            int index = 0;
            
            for (int i = ((BaseAlgorithm)AlgStack[0]).Pins.Count; i >0 ;i--)
            {
                if (((BasePin)((BaseAlgorithm)AlgStack[0]).Pins[i-1]).Active)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        // Once the new algorithm has a processor, runs the tick handler on every channel so pin
        // states and links follow the ticks. Without a processor it returns null even though the
        // base call added the algorithm.
        public override BaseAlgorithm AddAlgorithm(System.Type tAlg, string sDspName)
        {
            BaseAlgorithm b = base.AddAlgorithm (tAlg, sDspName);
            if (AlgStack.Count > 0 && ((BaseAlgorithm)AlgStack[0]).Dsp!=null)
            {
                for (int i=0;i<((BaseAlgorithm)AlgStack[0]).RepCount ; i++)
                    t_CheckedChanged(controlarr[i], new EventArgs());
                return b;
            }

            return null;
        }

        protected override void GrowReduceAlgorithm (object sender, EventArgs e)
        {
            base.GrowReduceAlgorithm (sender, e);
            // A change in channel count can leave pins whose states do not match their ticks, so
            // every channel is resynchronised.
            if (AlgStack.Count > 0 && ((BaseAlgorithm)AlgStack[0]).Dsp!=null)
                for (int i=0;i<((BaseAlgorithm)AlgStack[0]).RepCount ; i++)
                    t_CheckedChanged(controlarr[i], new EventArgs());
        }

        protected override bool changeICTypeCheck(Type icCurrent, Type icTarget)
        {
            // A type change is allowed only when both types are identical.
            return (icCurrent == icTarget); // strict type only
        }

        /// <summary>
        /// There is no cell-specific interface the cell interface common to all alg needs to be defined
        /// </summary>
        public override void PackData(object sender, EventArgs evt)
        {
            // The cell has no settings of its own, so an empty list is sent to the algorithm.
            ArrayList d = new ArrayList();
            this.SendData(sender,d);

        }


		/// <summary>
		/// copies the cell attributes into the newly created copy
		/// Only call this function after Cloned to be assured the object graph has been created
		/// already
		/// </summary>
		/// <param name_con="cellNew">The cell to copy the attributes into</param>
		/// <param name_con="bPasting">False if the paste involves creating new cells/algs. True when pasteing into exising self (rightclick in one).</param>
		protected override bool copyCellAttributes(BaseCell cellNew, bool bPasting) 
		{
            // only at run time, after the initialization
            if (DesignMode)
                return false;

            // A copy proceeds only when both cells stack the same number of algorithms; otherwise
            // false is returned and nothing changes.
            int icnt = AlgStack.Count;
			if(cellNew.AlgStack.Count != icnt)
				return false;
			// Create Cell-specific ProcessPanel output element(s)
			// Should be in base tho
			// must suspend updates, so we don't trigger spec updates (because pins are copy-over after this)
			if(!bPasting) 
			{
				// Initializing holds back LayoutPins while pins are added, because pins are copied
				// over afterwards.
				cellNew.Initializing = true;
				for (int j=0;j<icnt;j++)
				{
					// get the right output pin count from the source cell
					BaseAlgorithm algsrc = AlgStack[j] as BaseAlgorithm;
					BaseAlgorithm algcur = cellNew.AlgStack[j] as BaseAlgorithm;
					int n = algsrc.GetCurrentOutputPins;
					// Only if we really need more, pins...
					if(algcur.GetCurrentOutputPins != n)
					{
						// When the output pin counts differ, the missing output pins up to n are created.
						// Each is named outpin_ followed by the part ID, the cell index and the
						// pin count after adding. Example: with part 5, cell index 0 and one pin
						// already present, the new pin becomes outpin_5.0.2.
						BasePin.PinDirection d = BasePin.PinDirection.Output;
						BasePin p;
						String s = "outpin_" + cellNew.PartID + "." + algcur.CellIndex.ToString();
						for (int i=algcur.GetCurrentOutputPins;i<n;i++)
						{
							p = algcur.MakePin(d,BasePin.PinSignal.ByRef,BasePin.PinData.Single);
							algcur.AddPin(p);
							p.Name = s + "." + algcur.PinCount.ToString(); ;
						}
					}
				}
				cellNew.Initializing = false;
			}
            // done changing the cell /alg  the rest is just copying the attributes

            if (bPasting)   // restore the checked/selected state
            {
                // A paste without a saved selection fails. Otherwise each channel of the target is
                // ticked or unticked, an unticked channel's pin is deactivated, and the target's
                // pending list is cleared.
                if (selectedin == null)
                    return false;
                for (int i = 0; i < cellNew.controlarr.Count; i++)
                {
                    // check
                    if (selectedin.Contains(i))
                    {
                        (cellNew.controlarr[i] as InputCtrl).Checked = true;
                    }
                    else
                    {
                        (cellNew.controlarr[i] as InputCtrl).Checked = false;
                        ((BasePin)(cellNew.AlgStack[0] as BaseAlgorithm).Pins[i]).Active = false;
                    }
                }
                (cellNew as BitstreamInCell).selectedin = null;
            }
            else  
            {
                // Snapshots this cell's ticked channels into the new cell's selectedin, for a
                // later paste or FinishDeserialize to apply.
                if (AlgStack.Count == 0)
                    return true;
                ArrayList ar = new ArrayList();
                (cellNew as BitstreamInCell).selectedin = ar;
                for (Int32 i = 0; i < ((BaseAlgorithm)AlgStack[0]).RepCount; i++)
                {

                    if ((controlarr[i] as InputCtrl).Checked)
                        ar.Add(i);
                }
            }

            return true;
		}


        /// <summary>
        /// layouts the pins of alg
        /// </summary>
        /// <param name_con="LayoutType">Fill the cell ("Even") or make pins stack (external output)</param>
        public override void LayoutPins(LayoutPinEnumType LayoutType, int inputp, int outputp)
        {
            // Skips layout in design mode or while initialising. Initializing is then set for the
            // whole layout, so nested calls triggered by moving pins return at once.
            if (DesignMode)
                return;
              
            if(Initializing )
                return;	// no updates while initializing

            Initializing =true;

            GoObject gop = null;

            gop = _pnlAlg;
            if(gop != null) 
            {
                // The algorithm panel is reset to the minimum icon size and the border follows it.
                // The panel height is corrected at the end.
                SizeF sz = MinimumIconSize;
                gop.Bounds = new RectangleF(gop.Left,gop.Top,sz.Width,sz.Height);
                rect.Bounds = (gop.Bounds);
            }
            // gop = null means will update only pins, not the border

            if(this.UserObject != null) 
            {
                SizeF sz = new SizeF(0f,0f);
                PointF ptTop = new PointF(0,0);
                if (gop != null) 
                {
                    ptTop.X = gop.Left;
                    ptTop.Y = gop.Top;
                }
                else 
                {
                    // Without a panel, the cell's own left edge is used and Y stays 0.
                    ptTop.X = this.Left;
                }

                float f = 0;
                int inpinnum = 0;
                BaseAlgorithm algCalc = null;

                // lay out input pins first 
                foreach(BaseAlgorithm b in _arAlgStack)
                {
                    algCalc = b;
                    if(LayoutType == LayoutPinEnumType.StackPins)
                    {
                        
                            f = LayoutAlgPins (algCalc,BasePin.PinDirection.Input,ptTop,f);
                    }
                    else
                    {
                        // The even layout numbers pins across all stacked algorithms, so the
                        // returned counter is passed on to the next algorithm.
                        inpinnum = LayoutAlgPins2 (algCalc,BasePin.PinDirection.Input,ptTop,inpinnum,inputp,outputp);
                    }
                }
                
                ptTop = new PointF(0,0);
                // note: because the right side is one pixel outside, we have to adjust it to align with the output pins
                if(gop != null) 
                {
                    ptTop.X = gop.Right-1;
                    ptTop.Y = gop.Top;
                }
                else 
                {
                    ptTop.X = this.Right-1;
                }

                // then the output pins
                f = 0;
                int outpinnum = 0;

                foreach(BaseAlgorithm b in _arAlgStack)
                {
                    algCalc = b;
                    if(LayoutType == LayoutPinEnumType.StackPins)
                    {
                            f = LayoutAlgPins (algCalc,BasePin.PinDirection.Output,ptTop,f);
                    }
                    else
                    {
                        outpinnum = LayoutAlgPins2 (algCalc,BasePin.PinDirection.Output,ptTop,outpinnum,inputp,outputp);
                    }

                }
                // Stretches the panel to end two units below the last control, so every tick box
                // fits inside it.
                if(controlarr.Count >0)
                    _pnlAlg.Height = ((InputCtrl)controlarr[controlarr.Count-1]).Bottom+2;

            } // if usrobj 

            Initializing =false;
        }

        // Stacked layout. Input pins are placed one pin height apart, each anchored by its
        // top-right corner ctrlsToPinsGap left of the origin. Output pins are centred on the
        // control whose index matches the pin's index in Pins. Example: a control at Y 20 with
        // height 17 and a pin of height 8 gives 20 + 8 - 4 = 24.
        protected override float LayoutAlgPins (BaseAlgorithm algCalc,BasePin.PinDirection dirCalc, PointF ptSrc, float fSrc)
        {
            
            for (int i=0;i<algCalc.Pins.Count ;i++) 
            {
                BasePin p = algCalc.Pins[i] as BasePin;
                if (p.Direction != dirCalc)
                    continue;

                if (dirCalc == BasePin.PinDirection.Input)
                {
                    p.SetSpotLocation(GoObject.TopRight,new PointF(ptSrc.X - ctrlsToPinsGap, ptSrc.Y + fSrc));
                    fSrc += p.Height; // double spot
                }
                else
                {
                    // A pin without a matching control continues below the previous offset.
                    if(controlarr.Count > i)
                    {
                        InputCtrl  c = controlarr[i] as InputCtrl ;
                        fSrc = c.Location.Y + c.Height/2 - p.Height/2 ;
                    }
                    p.SetSpotLocation(GoObject.TopLeft,new PointF(ptSrc.X - ctrlsToPinsGap + 4, ptSrc.Y + fSrc));
                    fSrc += p.Height; // double spot
                }
            }

            return fSrc;
        }

        // Even layout. Input pins split the panel height into inpinn + 1 equal gaps: a height of
        // 100 with three inputs gives offsets 25, 50 and 75. Output pins follow their controls as
        // in LayoutAlgPins, otherwise the same split using outpinn, and sit ctrlsToPinsGap right
        // of the origin.
        protected override int LayoutAlgPins2 (BaseAlgorithm algCalc,BasePin.PinDirection dirCalc, PointF ptSrc, int pinn,
            int inpinn,int outpinn) 
        {
            float h = AlgorithmPanel.Height;
            float o;
            
            for (int i=0;i<algCalc.Pins.Count ;i++) 
            {
                BasePin p = algCalc.Pins[i] as BasePin ;
                if (p.Direction != dirCalc)
                    continue;
                
                if (dirCalc == BasePin.PinDirection.Input)
                {
                    o =(h* (1+pinn++) / (inpinn+1));
                    p.SetSpotLocation(GoObject.TopRight,new PointF(ptSrc.X - ctrlsToPinsGap, ptSrc.Y + o));
                }
                else
                {
                    if(controlarr.Count > i)
                    {
                        InputCtrl  c = controlarr[i] as InputCtrl;
                        o = c.Location.Y + c.Height/2 - p.Height/2;
                        // The counter still advances for control-aligned pins, so any later evenly
                        // spaced pins keep their places in the sequence.
                        pinn++;
                    }
                    else
                        o =(h* (1+pinn++) / (outpinn+1));

                    p.SetSpotLocation(GoObject.TopLeft,new PointF(ptSrc.X + ctrlsToPinsGap, ptSrc.Y + o));
                }


            }
            // Returns the advanced counter, which the caller passes to the next algorithm.
            return pinn;
        }

	}

}
