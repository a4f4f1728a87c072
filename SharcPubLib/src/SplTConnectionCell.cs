/*
 * Defines a T-connector diagram cell that holds one algorithm with one input pin and one output
 * pin, and the output pin can carry several links. The cell draws a small CadetBlue rectangle with
 * a label under it. It builds a context menu from the algorithm's pin-type list, and a menu choice
 * records a ChangePinTypeUndoAction in the document's undo history. The algorithm keeps the chosen
 * type as a string, maps it to pin data and signal kinds, and serializes it under "SplTType".
 * Sample rate is pushed through output links by recursive SetFS calls. The input's transfer
 * function is copied onto each output link, and each receiving algorithm then runs its own
 * CalculateTF.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Serialization;
using Northwoods.Go;
using RALDARENCtrls;
using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Undo;
using Analog.BaseLib.Cell;
using Analog.ComplexN;
using FixIntLib;

namespace SharcPubLib
{
	#region "SplTConnection cell"
	/// <summary>
	/// The menu, copy and layout code all cast AlgStack[0] to ISplTConnection, so the cell depends
	/// on its first algorithm implementing that interface, as the RequiredAlgIntfAttribute lists.
	/// </summary>
	[Serializable()]
	[RequiredAlgIntfAttribute(new Type[] { typeof(ISplTConnection) })]
	[ToolboxBitmap(typeof(SplTConnectionCell), "Icons.TEE.ico")]
	[CellFriendlyName("T")]
	[Description("Special T Connection")]
	[Category("System")]
	[Stacking(StackingAttribute.StackDir.Vertical)]
	public class SplTConnectionCell : BaseCell
	{
		// constructor 
		public SplTConnectionCell()
		{
			// LayoutRectangle adds this gap on both sides of the algorithm panel; with zero the
			// rectangle starts 9 units left of the panel and is the panel width plus 17 wide.
			ctrlsToPinsGap = 0;
		}
		// Required constructor for deserialization
		public SplTConnectionCell(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{ 
            // A deserialization constructor doesn't run the default one, so the gap has to be set
            // here as well.
            ctrlsToPinsGap = 0;
        }
		// finish de-serializing: make sure the cell has a label
		public override void FinishDeserialize( )
		{
			// set the label if for some reason the label was not set in the XML file (e.g. manual XML editing)
			if(this.Label.Text == "")
			{
				// create unique label name
				String s = ((IDesignDoc)this.Document).NextItemName(this.GetType());
				GoText gt = new BaseCellText();
				gt = this.CreateLabel(s);
				// The empty label is replaced by one that CreateLabel builds from a name the
				// document generates for this cell type.
				this.Label = gt;
			}
		}
		// layout the label
		public override void LayoutLabel( )
		{
			if(this.Label != null) 
			{
				// With ControlEnable false the label is hidden and cannot be edited, but it is
				// still positioned below.
				this.Label.Visible = this.ControlEnable;
				this.Label.Editable = this.ControlEnable;
				GoObject label = this.Label as GoObject;
				GoObject ctrlfirst = this.AlgorithmPanel;
				if(ctrlfirst != null) 
				{
					// first control placed below control (hard coded to one control)
					double x = Math.Round(ctrlfirst.Position.X + 0.5f*ctrlfirst.Width,0);
			        // x is the panel's centre rounded to a whole unit. For example, X=100 and
			        // Width=9 give 104.5, which Math.Round turns into 104 by rounding to even, so
			        // the label goes at 105. ComputeBounds adds 12 to the rectangle height, so
			        // subtracting 12 leaves the panel top plus the rectangle's own height.
			        RectangleF cellbounds = ComputeBounds();
			        PointF pt = new PointF((int)(x+1),ctrlfirst.Position.Y+cellbounds.Height-12);
				    label.SetSpotLocation(32,pt);
				}
			}
		}
       // determine if algorithm is supported for a chip
        public override bool IsChipSupported(Type tDsp, Type tAlg)
        {
            // Every chip type is accepted for every algorithm.
            return true;
        }
        // create a context menu for this cell
        protected override bool CreateContextMenu(GoInputEventArgs evt, GoView view)
        {
            // cm is assigned even when the method later returns false.
            this.cm = new GoContextMenu(view);
            // An empty AlgStack, or a first algorithm that is not an ISplTConnection (the as cast
            // then gives null), throws here; the exception is caught below and reported as no
            // menu.
            try
            {
                // create constraint context menu items
                int nSplTypes = (this.AlgStack[0] as ISplTConnection).PinTypeList.Count;
                if (nSplTypes > 0)
                {
                    MenuItem[] aSplTypes = new MenuItem[nSplTypes];
                    for (int i = 0; i < nSplTypes; i++)
                    {
                        // Each item's text is the type name itself, and ChangePinType reads that
                        // text back as the value to apply.
                        aSplTypes[i] = new MenuItem((this.AlgStack[0] as ISplTConnection).PinTypeList[i].ToString(), new EventHandler(ChangePinType));
                        // The current type is checked and disabled. With the list {Complex, Real}
                        // and Real selected, only Complex can be clicked.
                        if ((this.AlgStack[0] as ISplTConnection).PinTypeList[i].ToString() == (this.AlgStack[0] as ISplTConnection).CurrentSelection)
                        {
                            aSplTypes[i].Checked = true;
                            aSplTypes[i].Enabled = false;
                        }
                    }
                    cm.MenuItems.Add(new MenuItem("Change this T to", aSplTypes));
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        // change the data or signal type of a port (assumes there is more than one type to chose from)
        protected void ChangePinType(object sender, EventArgs e)
        {
            // add undo history item for the change
            UndoHistory uh = ((IDesignDoc)this.Document).UndoHistory;
            // This handler changes nothing itself. It hands the chosen menu text to
            // ChangePinTypeUndoAction, and it does nothing when there is no history or the history
            // is busy.
            if (uh != null && !uh.IsBusy)
            {
                ChangePinTypeUndoAction ctUndo = new ChangePinTypeUndoAction(this, (sender as System.Windows.Forms.MenuItem).Text);
                uh.Add(ctUndo);
            }
        }
        // layout the rectangle
        protected override void LayoutRectangle(int inputpins, int ouputpins, int pinheight)
        {
        	if(this.AlgorithmPanel != null && this.Label != null)
            {
	            PointF loc = new PointF(0, 0); 
	            Size s = new Size(10, 10);
	            int nPins = System.Math.Max(inputpins,ouputpins);
		        // The height covers both the panel and its label, or the pins, whichever is
		        // taller. For example, a panel of 8, a label of 12 and one pin of height 10 give
		        // max(22, 14) = 22.
		        int h = (int)Math.Max((float)this.AlgorithmPanel.Height + this.Label.Height + 2, nPins*pinheight+4);
		        PointF botTopEl = this.AlgorithmPanel.Location;
		        // The rectangle starts 9 units left of the panel and 2 above it, so the panel sits
		        // inside with a margin.
		        loc = new PointF((int)(botTopEl.X - ctrlsToPinsGap - 9) , (float)this.AlgorithmPanel.Location.Y - 2);
		        s = new Size((int)(this.AlgorithmPanel.Width + 2*ctrlsToPinsGap + 17), h);
		        this.rect.Size = s;
	            this.rect.SetSpotLocation(44, loc);
            }
        }
        // compute the bounds from the rectangle
        protected override RectangleF ComputeBounds()
        {
        	// The 12 extra units hold the label that LayoutLabel places under the rectangle.
        	RectangleF r = this.rect.Bounds;
	        r.Height += 12; // extra for name
		    return r;
        }
        // change the fill style of the rectagle
        public override void LayoutChildren(GoObject childchanged)
        {
        	base.LayoutChildren(childchanged);
	        // The brush is set after base layout on every pass, so the fill stays CadetBlue
	        // whatever the base layout sets.
	        this.rect.Brush = Brushes.CadetBlue;
        }
		// create alg controls
		public override System.Windows.Forms.Control CreateAlgCtrl(int a)
		{
			// The control is a 1 by 8 label in the same CadetBlue as the rectangle.
			Label lbl = new Label();
			lbl.BackColor = Color.CadetBlue;
			lbl.Size = new Size(1,8);
			lbl.ForeColor = Color.Green;
			return lbl;
		}
   		// Store the custom algorithm as the first algorithm
		public override int DspAlgCount { get { return 1;} }
		// add default algorithms
		public override void AddAlgorithmDefault(  )
		{
			SplTConnectionAlg alg;
			// "TConnection" is the same string that IsValidLink and OnLinkChanged compare DspName
			// against.
			alg =  (SplTConnectionAlg)this.AddAlgorithm(typeof(SplTConnectionAlg), "TConnection");
			{ // no routing functions 
				// Default pins are COMPLEX and ANALOG, which is what PinData and PinSignal return
				// for the constructor's "Complex" selection.
				SplTCellP p0 = new SplTCellP(BasePin.PinDirection.Input, BasePin.PinSignal.ANALOG, BasePin.PinData.COMPLEX, 0);
				((SplTConnectionAlg)this.AlgStack[0]).AddPin(p0);
			}
			{ // no routing functions 
				SplTP p0 = new SplTP(BasePin.PinDirection.Output, BasePin.PinSignal.ANALOG, BasePin.PinData.COMPLEX, 0);
				((SplTConnectionAlg)this.AlgStack[0]).AddPin(p0);
			}

		}
		// copy the object
		public override GoObject CopyObject(GoCopyDictionary env, bool bReserveResources, bool bGenerateUniqueName)
		{
			// The copy is built from scratch instead of cloned: it is added to the destination
			// document, its algorithm stack and control array are emptied, and then a single
			// algorithm is added so that it sits at index 0.
			SplTConnectionCell newobj = new SplTConnectionCell();
			env.DestinationDocument.Add(newobj);
      		env.Add(newobj, newobj);
      		newobj.AlgStack.Clear();
      		newobj.controlarr = new ArrayList();
			newobj.InitializeCellView(env.DestinationDocument.UserObject as GoView);
			// now assign a unique name to the algorithm
			CopyObjectName(env.DestinationDocument, newobj, bGenerateUniqueName);
			
			// check if the copy/paste is still trying to reserve resources
			if (!bReserveResources)
				newobj.IsClipboardCopy = true;
			else
				newobj.IsClipboardPaste = true;
			
			SplTConnectionAlg alg = null;
			// The selection is copied first. The pins below take their signal and data kinds from
			// the source algorithm, so a source set to Real gives REAL, DIGITAL pins.
			alg = (SplTConnectionAlg)newobj.AddAlgorithm(typeof(SplTConnectionAlg), "TConnection");
			(newobj.AlgStack[0] as ISplTConnection).ChangeSelection((this.AlgStack[0] as ISplTConnection).CurrentSelection);
			{ // no routing functions 
				SplTCellP p0 = new SplTCellP(BasePin.PinDirection.Input, (this.AlgStack[0] as ISplTConnection).PinSignal, (this.AlgStack[0] as ISplTConnection).PinData, 0);
				((SplTConnectionAlg)newobj.AlgStack[0]).AddPin(p0);
			}
			{ // no routing functions 
				SplTP p0 = new SplTP(BasePin.PinDirection.Output, (this.AlgStack[0] as ISplTConnection).PinSignal, (this.AlgStack[0] as ISplTConnection).PinData, 0);
				((SplTConnectionAlg)newobj.AlgStack[0]).AddPin(p0);
			}

			// Set the position
			newobj.Position = this.Position;

            // The clipboard flags stay set only while the algorithm and pins are added above.
            newobj.IsClipboardCopy = false;
            newobj.IsClipboardPaste = false;
			return newobj as GoObject;
		}
		public override void PackData(System.Object sender, System.EventArgs evt)
		{
 		}
	}
	#endregion

	
	#region "SpecSys algorithm"
	/// <summary>
	/// All menu, copy, link and serialization behaviour for the pin type goes through the one
	/// string _selectedpintype.
	/// </summary>
	[Serializable()]
	[AlgFriendlyName("Special T Connection")]
	[PinsAttribute(0, 0)]
	public class SplTConnectionAlg : BaseAlgorithm, ISystemAllAlg, ISplTConnection, IBlockAlg, IDspFloatingPoint
	{
		// constructor 
		public SplTConnectionAlg()
        {
			_selectedpintype = "Complex";
        }
		// Required constructor for deserialization
		public SplTConnectionAlg(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			_selectedpintype = "Complex";
			// The value stored by GetObjectData under the same key replaces the default.
			_selectedpintype = (string) info.GetValue("SplTType",typeof(string));
		}
        private string _selectedpintype;
        #region ISplTConnection Members
        public string CurrentSelection
        {
            get
            {
                return this._selectedpintype;
            }
        }

        #endregion

        #region ISplTConnection Members


        /// <summary>
        /// A new list is built on each read; its order, Complex then Real, is the menu order.
        /// </summary>
        public System.Collections.ArrayList PinTypeList
        {
            get 
            {
                // add type names to list 
                ArrayList aList = new ArrayList();
                aList.Add("Complex");
                aList.Add("Real"); 

                return aList;
            }
        }

        public BasePin.PinData PinData
        {
            get 
            {
                // Any string other than "Complex" or "Real" maps to COMPLEX.
                switch(_selectedpintype)
                {
                    // for complex
                    case "Complex" :
                        return BasePin.PinData.COMPLEX;

                    // for real
                    case "Real" :
                        return BasePin.PinData.REAL;

                    default:
                        return BasePin.PinData.COMPLEX;
                }

            }
        }
        /// <summary>
        /// IsValidLink requires the same signal kind on both ends, so a T set to Real links only to
        /// DIGITAL pins.
        /// </summary>
        public BasePin.PinSignal PinSignal
        {
            get 
            {
                switch (_selectedpintype)
                {
                    // for "complex" selection, return analog
                    case "Complex":
                        return BasePin.PinSignal.ANALOG;

                    // for "real" selection, return digital
                    case "Real":
                        return BasePin.PinSignal.DIGITAL;
                }
                return BasePin.PinSignal.ANALOG;
            }
        }
        /// <summary>
        /// ArrayList.Contains uses string equality, so a name not in the list, or one with
        /// different case, leaves the selection unchanged. The method always returns true.
        /// </summary>
        public bool ChangeSelection(string type)
        {
            if (PinTypeList.Contains(type))
                _selectedpintype = type;
            return true;
        }
        #endregion

		// serialize the class
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info,context);
			// The key must match the one read in the deserialization constructor.
			info.AddValue("SplTType", _selectedpintype);
		}

		// propogate the FS
        public override bool SetFS()
        {
            // For each output pin, a linked algorithm that already has a different FS makes the
            // result false and gets nothing. Otherwise every link's far algorithm takes this FS
            // and is resolved recursively, and all the results are ANDed. For example, this FS is
            // 48 and a neighbour already has 96 gives false.
            bool bHasAllLinks = true;
            foreach (BasePin pin in this.Pins)
            {
                if (pin.LinkedAlg != null)
                    if (pin.Direction == BasePin.PinDirection.Output)
                    {
                        // check if this algorithm is already set
                        // if already set to different vals, leave everything unresolved
                        // (will inform the user with an error)
                        if (pin.LinkedAlg.FS != this.FS && pin.LinkedAlg.HasFSBeenSet == true)
                            bHasAllLinks = false;
                        else
                        {
                            // otherwise, check if the adjacent algorithm
                            // has all of its inputs resolved.
                            // must check all links for possiblity of multiple links
                            // (i.e. all links must also have their FS propogate)
                            GoPortLinkEnumerator glks = pin.Links;
                            foreach (IBaseLink currlnk in glks)
                            {
                                // get the 'other' port or this link
                                // don't have enough info to call SetFS yet
                                BasePin pinTemp = (BasePin)currlnk.GetOtherPort(pin);
                                if (pinTemp.Algorithm.FS != this.FS && pinTemp.Algorithm.HasFSBeenSet == true)
                                {
                                    bHasAllLinks = false;
                                    continue;
                                }
                                // set "other" algorithm's FS
                                pinTemp.Algorithm.HasFSBeenSet = true;
                                // The neighbour is marked as set before the recursive call, so the
                                // same check on any later path sees it as set.
                                pinTemp.Algorithm.FS = this.FS;

                                // call recursively on that adjacent algorithm's input pins.
                                bHasAllLinks &= pinTemp.Algorithm.SetFS();

                            }
                        }
                    }
            }
            return bHasAllLinks;
        }

		// propogate the TF
        public override void CalculateTF()
        {
			// calculate TF
			if (!this.EnableTF)   // if TF not enabled
				return;


			// first create array for all linkst
			ComplexArr[] arrin = new ComplexArr[((BasePin)this.Pins[1]).LinksCount];
			// Pins[0] is the input and Pins[1] the output, in the order AddAlgorithmDefault and
			// CopyObject add them. Each output link gets its own array: with three links, link i
			// gets arrin[i], and SendToOpposedPin(i) passes it on.
			for (int i = 0; i < ((BasePin)this.Pins[1]).LinksCount; i++)
			{
				arrin[i] = 1.0 * ((BasePin)this.Pins[0]).TFarr;	// copy of the first pin's transfer function
			}
			for (int i = 0; i < ((BasePin)this.Pins[1]).LinksCount; i++)
			{
				if (this.Pins[1] is SplTCellP)
				{
					((SplTCellP)this.Pins[1]).TFarr = arrin[i];
	               	((SplTCellP)this.Pins[1]).SendToOpposedPin(i);
				}
				else if (this.Pins[1] is SplTP)
				{
					((SplTP)this.Pins[1]).TFarr = arrin[i];
					((SplTP)this.Pins[1]).SendToOpposedPin(i);
				}
			}
		}
 
        public override void ReceiveData(System.Collections.ArrayList arr, int repcount)
        {
        }

        public override void ReturnResources()
        {
 
        }

        public override bool ReserveResources(int a)
        {
			Version cur_ver = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
            if (cur_ver >= new Version("2.1.0.7"))
                return true;
            else
                return false;
        }
        // code for the algorithm, one function call
        public override System.Collections.ArrayList Code
        {
            get
            {
                ArrayList arr = new ArrayList();
                // The generated code is one line holding just a space.
                arr.Add(" ");
                return arr;
            }
        }
	}
	#endregion

	#region "SpecSys algorithms"
	/// <summary>
	/// The pin sends a transfer function along one chosen link, decides which ports may link, and
	/// lets a "TConnection" algorithm take its neighbour's DspName.
	/// </summary>
	[Serializable()]
	public class SplTCellP: BasePin
	{
		// constructor 
		public SplTCellP(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data, int pinAlgIdx) : base(dir, signal, data, pinAlgIdx)
		{        
		}
		// Required constructor for deserialization
		public SplTCellP(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		// send the transfer function to the opposed pin
		public void SendToOpposedPin(int a)  
		{
			// set transfer function on the pin attached to this one; ah part of the chain
			GoPortLinkEnumerator lkTemp = this.Links; 
			int i=0;
			foreach(IBaseLink lk in lkTemp)
			{
	             
				// i counts links in enumeration order, so only the link at position a is served;
				// an a past the last link sends nothing.
				if (i++ == a)
				{
					BasePin bpother = (BasePin)lk.GetOtherPort(this);
					// send TF down the line
					bpother.TFarr = this.TFarr;
					// send signal to calculate TF
					bpother.Algorithm.CalculateTF();
				}
			}
		}
		// checks if a given port is valid for linking
		public override bool IsValidLink(IGoPort to)  
		{
			// must be different port from same alg
			if (to == this)  return false;
			
			// an output port only links to one input
			if (to.LinksCount > 0)
				return false;

			if (!(to is BasePin)) return false;  // link to a non-pin

			BasePin pt = (BasePin)to;
			if(!pt.Active)
				return false;
			
			// Input cannot be multiply linked.  Output pins are only linked once
			if (this.LinksCount != 0  && this.Direction == PinDirection.Input) 
				return false; 
			
			// do not link pins of the same algorithm
			if (this.Algorithm == pt.Algorithm) 
				return false;
			
			// do not link pins of the same direction
			if (this.Direction == pt.Direction) 
				return false;
			
			// pins must be of same signal type
			if (this.Signal != pt.Signal) 
				return false;  
			
			// pins must both be complex or both be not complex
			if ((this._data == PinData.COMPLEX && pt.Data != PinData.COMPLEX) 
				||	(this._data != PinData.COMPLEX && pt.Data == PinData.COMPLEX)) 
				return false;  
						
			if(this.Algorithm == null || pt.Algorithm == null) return false;

			// Different DspNames are allowed only when one side is "TConnection". For example, X
			// to X passes, X to TConnection passes, and X to Y fails.
			if(this.Algorithm.DspName != pt.Algorithm.DspName && this.Algorithm.DspName != "TConnection" && pt.Algorithm.DspName != "TConnection") 
				return false;

			return true;
		}

		// take over the DSP name of the algorithm at the other end of the link
		public override void OnLinkChanged(IGoLink l, int subhint, int oldInt, object oldVal, RectangleF oldRect, int newInt, object newVal, RectangleF newRect)
		{
            // A change to a link on this pin renames a "TConnection" algorithm to the DspName at
            // the other end, unless subhint is 1710. Once renamed, the name no longer matches, so
            // later link changes don't rename it again, and IsValidLink then requires matching
            // names.
            if (l != null && this.Algorithm != null && this.Algorithm.DspName == "TConnection" && subhint != 1710)
            {
                // As the link's target, this pin takes the source's algorithm name; as the source,
                // it takes the target's name.
                if ((object)this == (object)l.ToPort && l.FromPort is BasePin && ((BasePin)l.FromPort).Algorithm != null)
                    this.Algorithm.DspName = ((BasePin)l.FromPort).Algorithm.DspName;
                if ((object)this == (object)l.FromPort && l.ToPort is BasePin && ((BasePin)l.ToPort).Algorithm != null)
                    this.Algorithm.DspName = ((BasePin)l.ToPort).Algorithm.DspName;
            }
		}

	}
	#endregion
}
