// Stand-in for the host's Analog.BaseLib.Cell: BaseCell, the schematic block that holds a stack of
// algorithms, their pins and their control panel, and hands control changes to the algorithms
// (DefineUI binds a control event to PackData; SendData hands the values to ReceiveData).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib;
using Analog.Data;
using Northwoods.Go;

namespace Analog.BaseLib.Cell
{
    /// <summary>The algorithms of a cell, in stack order.</summary>
    [Serializable]
    public class AlgorithmList : ArrayList
    {
        public new BaseAlgorithm this[int index]
        {
            get => (BaseAlgorithm)base[index];
            set => base[index] = value;
        }
    }

    /// <summary>A block on the schematic: algorithms (AlgStack), their pins and the control panel.</summary>
    [Serializable]
    public abstract class BaseCell : GoNode, ISerializable
    {
        public enum LayoutPinEnumType { Standard, Compact, StackPins, LayoutPinEnumEquallySpaced }

        protected AlgorithmList _arAlgStack = new AlgorithmList();
        public ArrayList controlarr = new ArrayList();
        /// <summary>The algorithms' control panel as a diagram object (its Control is the Panel).</summary>
        [NonSerialized]
        protected GoControl _pnlAlg = new GoControl();
        /// <summary>The cell's body rectangle.</summary>
        protected GoRectangle rect = new GoRectangle { Bounds = new RectangleF(0, 0, 120, 60) };
        /// <summary>Gap between the control panel and the pins.</summary>
        protected float ctrlsToPinsGap = 6;
        [NonSerialized]
        protected GoContextMenu cm;
        public bool Initializing;
        public bool SuspendsUpdates;
        public bool IsClipboardCopy;
        public bool IsClipboardPaste;
        /// <summary>True while the cell is shown in a designer rather than on a schematic.</summary>
        public bool DesignMode;
        public bool ControlEnable = true;
        public bool EnableTF = true;
        public double FS = 48000;
        public int PartID;
        public SizeF MinimumIconSize = new SizeF(40, 40);
        private readonly List<GoObject> children = new List<GoObject>();
        private readonly Dictionary<object, int> controlRep = new Dictionary<object, int>();
        private GoText label;
        [NonSerialized]
        private CellUIs uis;

        protected BaseCell()
        {
        }

        protected BaseCell(SerializationInfo info, StreamingContext context)
        {
            Text = info.GetString("Text");
            _arAlgStack = (AlgorithmList)info.GetValue("AlgStack", typeof(AlgorithmList));
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Text", Text);
            info.AddValue("AlgStack", _arAlgStack);
        }

        public AlgorithmList AlgStack => _arAlgStack;

        public GoControl AlgorithmPanel => _pnlAlg;

        /// <summary>The control panel itself, made when first needed.</summary>
        public Panel AlgorithmPanelControl => (Panel)(_pnlAlg.Control ?? (_pnlAlg.Control = new Panel()));

        /// <summary>The cell's name label, made from its Text when first needed.</summary>
        public GoText Label
        {
            get => label ?? CreateLabel(Text);
            set => label = value;
        }

        /// <summary>The first algorithm of the stack.</summary>
        public BaseAlgorithm Algorithm => _arAlgStack.Count > 0 ? (BaseAlgorithm)_arAlgStack[0] : null;

        public virtual int DspAlgCount => _arAlgStack.Count;

        public void Add(GoObject child)
        {
            if (!children.Contains(child)) children.Add(child);
            child.Parent = this;
        }

        public void Remove(GoObject child)
        {
            children.Remove(child);
            child.Parent = null;
        }

        public virtual GoText CreateLabel(string text)
        {
            label = new BaseCellText { Text = text };
            return label;
        }

        /// <summary>Gives a copied cell a name unique in the destination document.</summary>
        protected void CopyObjectName(GoDocument doc, BaseCell copy, bool bGenerateUniqueName)
        {
            copy.Text = bGenerateUniqueName && doc is IDesignDoc d ? d.NextItemName(copy.GetType()) : Text;
        }

        /// <summary>Makes an algorithm of the given type, initializes it on this cell and stacks it.</summary>
        /// <summary>
        /// Makes an algorithm of the given type, initializes it on this cell and stacks it; it starts
        /// with the least repeat count its RepAttr allows (pins grow with each repeat), each repeat
        /// gets its controls from CreateAlgCtrl, kept in controlarr and the algorithm's algcontrols
        /// and shown one under the other on the panel, and then it reserves its resources on its IC.
        /// </summary>
        public virtual BaseAlgorithm AddAlgorithm(Type tAlg, string sDspName)
        {
            BaseAlgorithm alg = (BaseAlgorithm)Activator.CreateInstance(tAlg);
            alg.Text = Text + (_arAlgStack.Count > 0 ? "_" + _arAlgStack.Count : "");
            alg.Initialize(this, sDspName, _arAlgStack.Count);
            _arAlgStack.Add(alg);
            alg.GrowRepeats(Math.Max(1, alg.RepAttr.Min));
            for (int r = 0; r < alg.RepCount; r++)
            {
                Control c = CreateAlgCtrl(r);
                if (c == null) continue;
                controlarr.Add(c);
                alg.algcontrols.Add(c);
                Control.ControlCollection shown = AlgorithmPanelControl.Controls;
                c.Top = shown.Count == 0 ? 0 : shown[shown.Count - 1].Bottom + 2;
                shown.Add(c);
            }
            // the controls stand before the algorithm reserves its memory: delays and the flanger
            // size their buffers by the longest delay their control holds
            if (alg.Dsp != null && !alg.ReserveResources(0))
                Analog.Logging.SigmaMessageBox.Show("Not enough resources on " + sDspName + " for " + alg.Text, "Resources");
            return alg;
        }

        public virtual void AddAlgorithmDefault()
        {
        }

        /// <summary>Removes the top algorithm of the stack with its pins and controls; false when the stack is empty.</summary>
        public virtual bool RemoveAlgorithm()
        {
            if (_arAlgStack.Count == 0) return false;
            BaseAlgorithm alg = _arAlgStack[_arAlgStack.Count - 1];
            alg.ReturnResources();
            _arAlgStack.RemoveAt(_arAlgStack.Count - 1);
            foreach (BasePin p in alg.Pins)
                Remove(p);
            if (AlgorithmPanelControl.Controls.Count > _arAlgStack.Count)
                AlgorithmPanelControl.Controls.RemoveAt(AlgorithmPanelControl.Controls.Count - 1);
            return true;
        }

        /// <summary>Makes the controls of one algorithm (repeat) of the stack.</summary>
        public virtual Control CreateAlgCtrl(int a) => null;

        /// <summary>The UI data of the cell's controls, by repeat and name (what DefineUI binds).</summary>
        public CellUIs UIs => uis ?? (uis = new CellUIs(this));

        /// <summary>
        /// Remembers which repeat the control belongs to and keeps the control's property as UI
        /// data under the given name for that repeat; the handler returned copies the property
        /// into it. The cells wire their own packing handler beside it.
        /// </summary>
        public EventHandler DefineUI(int rep, string eventName, object control, string property, object value)
        {
            controlRep[control] = rep;
            UIData ui = new UIData { Data = value };
            UIs.Add(rep, eventName, ui);
            return ui.Bind(control, property);
        }

        /// <summary>Keeps a value as UI data of a repeat, with no control bound to it.</summary>
        public IUIData DefineUInoBinding(int rep, string name, object value)
        {
            UIData ui = new UIData { Data = value };
            UIs.Add(rep, name, ui);
            return ui;
        }

        /// <summary>Keeps a value as UI data of a repeat; index tells apart the values of one repeat.</summary>
        public IUIData DefineUInoBinding(int rep, int index, string name, object value)
        {
            return DefineUInoBinding(rep, name, value);
        }

        /// <summary>Calls the handler now and whenever one of the UI data changes.</summary>
        public void UIsAddDataChanged(EventHandler handler, IUIData[] uis)
        {
            foreach (IUIData ui in uis)
                if (ui != null) ui.DataChanged += handler;
            handler(uis, EventArgs.Empty);
        }

        /// <summary>Calls the handler whenever one of the cell's UI data changes.</summary>
        public void UIsAddDataChanged(EventHandler handler)
        {
            foreach (IUIData ui in UIs.GetFlatList())
                ui.DataChanged += handler;
        }

        /// <summary>The UI data of the repeat a control belongs to.</summary>
        public IUIGroup UIsGetRep(object control)
        {
            return UIs.GroupOf(control != null && controlRep.TryGetValue(control, out int r) ? r : 0);
        }

        /// <summary>True when the cell may make its controls' windows (it is on a schematic).</summary>
        protected bool IsAlgCtrlCreationOK() => !DesignMode;

        /// <summary>True when control changes may go to the algorithms: not while the cell is being set up or its algorithms' controls are being made.</summary>
        protected bool IsAlgCtrlDataTransferOK() => !Initializing && ControlEnable && controlarr.Count >= AlgStack.Count;

        /// <summary>True when the cell's inputs and outputs may change (the IC's program is not frozen).</summary>
        protected bool IsOKtoChangeIOconfig() => !(Algorithm?.Dsp?._is_frozen ?? false);

        /// <summary>Makes the window the panel's window owns, so it follows the schematic's window.</summary>
        protected void SetChildFormOwner(Form child)
        {
            child.Owner = AlgorithmPanelControl.FindForm();
        }

        /// <summary>A copy of the cell's values kept while it is pasted.</summary>
        public object TempSnapShot;

        /// <summary>Ends a paste or load: FinishDeserialize, then the pins are laid out again.</summary>
        public void FinishDeserializeAndUpdateImage()
        {
            FinishDeserialize();
            LayoutPins(LayoutPinEnumType.Standard, 0, 0);
        }

        /// <summary>The UI data of one repeat that are in use; the others are kept but not saved or sent.</summary>
        protected virtual IUIData[] UIsActive(IUIGroup uisRep) => uisRep.Items;

        /// <summary>Called when a bound control changes: the cell gathers its values and calls SendData.</summary>
        public virtual void PackData(object sender, EventArgs evt)
        {
        }

        /// <summary>Hands the values of a control to every algorithm of the stack (ReceiveData) for the control's repeat.</summary>
        public void SendData(object sender, ArrayList data)
        {
            int rep = sender != null && controlRep.TryGetValue(sender, out int r) ? r : 0;
            foreach (BaseAlgorithm alg in _arAlgStack)
                alg.ReceiveData(data, rep);
        }

        /// <summary>Shows a value an algorithm read back from the IC (the algorithm's ReadCallBack hands it on).</summary>
        public virtual void RenderData(object sender, PackageReturn pack)
        {
        }

        /// <summary>Stops this cell's next writes from reaching the hardware (the host re-enables them).</summary>
        public void DisableCommunication()
        {
        }

        public virtual void FinishDeserialize()
        {
        }

        public virtual void CloseChildForms()
        {
        }

        public virtual bool IsChipSupported(Type tDsp, Type tAlg) => true;

        protected virtual bool changeICTypeCheck(Type icCurrent, Type icTarget) => true;

        protected virtual bool copyCellAttributes(BaseCell cellNew, bool bPasting) => true;

        protected virtual void GrowReduceAlgorithm(object sender, EventArgs e)
        {
        }

        protected virtual void AddGrowReduceMenu()
        {
        }

        /// <summary>
        /// The host adds to cm one item per other IC of the document that the cell's algorithms
        /// could move to; the stand-in host's documents hold no other IC, so none is added.
        /// </summary>
        protected void AddSwitchingAlgorithmICMenuItems()
        {
        }

        protected virtual bool CreateContextMenu(GoInputEventArgs evt, GoView view)
        {
            cm = new GoContextMenu(view);
            AlgorithmSpecificMenuItems();
            return true;
        }

        /// <summary>Adds the cell's own items to the context menu (cm) being built.</summary>
        protected virtual void AlgorithmSpecificMenuItems()
        {
        }

        /// <summary>
        /// Builds the cell's context menu, lets each algorithm add its items, and opens it where
        /// the view was clicked.
        /// </summary>
        public override bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            CreateContextMenu(evt, view);
            if (cm == null) cm = new GoContextMenu(view);
            foreach (BaseAlgorithm alg in _arAlgStack)
                alg.AddAlgorithmMenuItemContextMenu(cm);
            if (cm.MenuItems.Count == 0)
                return false;
            cm.Show(view, evt.ViewPoint);
            return true;
        }

        public virtual GoObject CopyObject(GoCopyDictionary env, bool bReserveResources, bool bGenerateUniqueName)
        {
            return (GoObject)MemberwiseClone();
        }

        public void InitializeCellView(GoView view)
        {
        }

        /// <summary>Places the pins along the cell's left (inputs) and right (outputs) edges.</summary>
        public virtual void LayoutPins(LayoutPinEnumType LayoutType, int inputp, int outputp)
        {
            float fIn = 0, fOut = 0;
            foreach (BaseAlgorithm alg in _arAlgStack)
            {
                fIn = LayoutAlgPins(alg, BasePin.PinDirection.Input, new PointF(Left, Top), fIn);
                fOut = LayoutAlgPins(alg, BasePin.PinDirection.Output, new PointF(Right, Top), fOut);
            }
        }

        protected virtual float LayoutAlgPins(BaseAlgorithm algCalc, BasePin.PinDirection dirCalc, PointF ptSrc, float fSrc)
        {
            foreach (BasePin p in algCalc.Pins)
            {
                if (p.Direction != dirCalc) continue;
                p.SetSpotLocation(dirCalc == BasePin.PinDirection.Input ? GoObject.TopRight : GoObject.TopLeft, new PointF(ptSrc.X, ptSrc.Y + fSrc));
                fSrc += p.Height;
            }
            return fSrc;
        }

        protected virtual int LayoutAlgPins2(BaseAlgorithm algCalc, BasePin.PinDirection dirCalc, PointF ptSrc, int pinn, int inpinn, int outpinn)
        {
            return pinn;
        }

        public virtual void LayoutLabel()
        {
        }

        protected virtual void LayoutRectangle(int inputpins, int ouputpins, int pinheight)
        {
            rect.Height = Math.Max(inputpins, ouputpins) * pinheight;
        }

        protected virtual RectangleF ComputeBounds() => rect.Bounds;
    }

    /// <summary>The label text object of a cell.</summary>
    [Serializable]
    public class BaseCellText : GoText
    {
    }

    /// <summary>The name the host's toolbox shows for a cell class.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CellFriendlyNameAttribute : Attribute
    {
        public string Name;

        public CellFriendlyNameAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// The UI data of a cell: one group per repeat (name -> UIData), the repeats of the stack's
    /// algorithms one after another. A name nobody set reads as null.
    /// </summary>
    public class CellUIs : IUIGroup
    {
        private readonly BaseCell cell;
        private readonly List<Hashtable> reps = new List<Hashtable>();
        /// <summary>Every UI data in the order the cell defined it, with its repeat.</summary>
        private readonly List<UIData> all = new List<UIData>();
        private readonly List<int> allReps = new List<int>();

        public CellUIs(BaseCell cell)
        {
            this.cell = cell;
        }

        /// <summary>The UI data of one repeat.</summary>
        public Hashtable GetUIRep(int rep)
        {
            while (reps.Count <= rep) reps.Add(new Hashtable());
            return reps[rep];
        }

        /// <summary>How many repeats (UI groups) the stack's algorithm alg has.</summary>
        public int RepeatLength(int alg) => alg < cell.AlgStack.Count ? (int)cell.AlgStack[alg].RepCount : 0;

        /// <summary>Keeps a UI data under a repeat and a name.</summary>
        public void Add(int rep, string name, UIData ui)
        {
            ui.Name = name;
            GetUIRep(rep)[name] = ui;
            all.Add(ui);
            allReps.Add(rep);
        }

        /// <summary>The UI data of one repeat as a group, in the order defined.</summary>
        public IUIGroup GroupOf(int rep) => new UIGroup(all.FindAll(u => allReps[all.IndexOf(u)] == rep));

        public IUIData[] Items => all.ToArray();

        public IUIData[] GetFlatList() => all.ToArray();

        public IUIData this[string name] => all.Find(u => u.Name == name);
    }

    /// <summary>The algorithm interface(s) a cell's algorithms must implement.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequiredAlgIntfAttribute : Attribute
    {
        public Type[] Interfaces;

        public RequiredAlgIntfAttribute(Type intf)
        {
            Interfaces = new[] { intf };
        }

        public RequiredAlgIntfAttribute(Type[] intfs)
        {
            Interfaces = intfs;
        }
    }

    /// <summary>How a cell stacks its algorithms.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class StackingAttribute : Attribute
    {
        public enum StackDir { Vertical, VS, Horizontal, eStackHorizontal, LEVEL2TO1, LEVELNTON, Forward, Down, Horz, Right, TopBttmBidirectional, Vert, VertAndHoriz, StackDev, Both, RightLeft }

        public StackDir Direction;

        public StackingAttribute()
        {
        }

        public StackingAttribute(StackDir dir)
        {
            Direction = dir;
        }
    }
}
