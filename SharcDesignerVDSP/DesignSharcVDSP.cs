/*
 * A cell in the host diagram that shows only an empty panel and opens a designer window from its
 * context menu. The window is created on first request and remembered in a field. The Closing
 * handler saves its size, and the Closed handler clears the field so that the next request builds
 * a new window at the saved size. Packing and finishing deserialization are overridden to do
 * nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Northwoods.Go;
using Analog.BaseLib.Cell;

namespace SharcDesignerVDSP
{
    [Serializable]
    [Description("SHARC Designer Control")]
    [CellFriendlyName("SharcDesign")]
    [ToolboxBitmap(typeof(RALDARENCtrls.Surround), "Icons.Design.ico")]
    [Category("Designer Controls")]
    // declare as stackable so this cell will not be the level 1 cell
    [Stacking(StackingAttribute.StackDir.LEVEL2TO1)]
    // declare interface requirements
    [RequiredAlgIntf(new Type[] { typeof(ISharcDesignerVDSP) })]

    // don't show it in the drag n drop
    [ToolboxItem(false)]
    public class DesignSharcVDSP : BaseCell    
    {
        // Null until the window is first shown and again after it closes; ShowWindow,
        // IsDesignWindowCreated and CloseChildForms all rely on this.
        private SharcDesignerMain designwin;
        // Lives in the cell rather than the window, so a reopened window keeps the size the user
        // last left it at.
        private Size windowsize;

        public SharcDesignerMain DesignWin
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return designwin;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DesignSharcVDSP()
        {
            windowsize = new Size(1100, 750);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DesignSharcVDSP(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The size is not restored from the serialization info, so deserialized cells also
            // start at the default size.
            windowsize = new Size(1100, 750);
        }

        // Leaves out the base class's finishing step.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void FinishDeserialize()
        {
            //Empty function overriding base behavior.
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitializeDesignWindow()
        {
            Cursor.Current = Cursors.WaitCursor;
            designwin = new SharcDesignerVDSP.SharcDesignerMain();
            // Adds the cell's text to the window title so the window can be told apart from
            // others.
            designwin.Text += " of " + base.Text;
            // Closing fires before Closed, so the size is saved while the window still exists and
            // before the reference is dropped.
            designwin.Closing += new CancelEventHandler(designwin_Closing);
            designwin.Closed += new EventHandler(designwin_Closed);
            designwin.Size = windowsize;
            // The window is not shown here; ShowWindow calls Show after this.
            designwin.BringToFront();
            Cursor.Current = Cursors.Default;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override System.Windows.Forms.Control CreateAlgCtrl(int a)
        {
            //Give an empty panel.
            Panel pan = new Panel();
            // A small placeholder panel, because the cell has no controls of its own.
            pan.Size = new System.Drawing.Size(35, 17);
            return pan;
        }

         
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            // A new menu is built on each click, with Show Designer followed by the
            // switching-algorithm items; returning true marks the click as handled.
            cm = new GoContextMenu(view);
            MenuItem mi = new MenuItem("Show Designer", new EventHandler(ShowWindow));
            cm.MenuItems.Add(mi);

            AddSwitchingAlgorithmICMenuItems();
            cm.Show(view, evt.ViewPoint);
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsDesignWindowCreated()
        {
            bool str = true;
            if (designwin == null)
            {
                str = false;
            }
            return str;

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void ShowWindow(Object sender, EventArgs evt)
        {
            if (designwin == null)
            {
                this.InitializeDesignWindow();
            }
            designwin.Show();
            // Show alone does not restore a minimized window, so the state is reset to Normal.
            if (designwin.WindowState == FormWindowState.Minimized)
            {
                designwin.WindowState = FormWindowState.Normal;
            }
            designwin.BringToFront();

            FormCollection HostEnvForms = Application.OpenForms;
            // The host's algorithm editor form is found by its name and becomes the owner; if no
            // such form is open, no owner is set.
            foreach (Form form in HostEnvForms)
            {
                if (form.Name == "frmAlgorithmEditor_new")
                {
                    designwin.Owner = form;
                    break;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void PackData(object sender, EventArgs evt)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetParamList() 
        { 
            // Always returns null.
            return null;
        }


        // handle closing and closed events of the design window
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void designwin_Closed(Object sender, System.EventArgs e)
        {
            // Dropping the reference makes the next ShowWindow create a new window.
            designwin = null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void designwin_Closing(Object sender, CancelEventArgs e)
        {
            windowsize = designwin.Size;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CloseChildForms()
        {
            // The window may never have been opened or may already be closed.
            if (designwin != null)
            {
                designwin.Close();
            }

        }

    }
}
