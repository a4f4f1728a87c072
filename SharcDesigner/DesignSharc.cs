/*
 * Gives a block a designer window that opens from its right-click menu, plus algorithm classes
 * that report zero memory sizes and no code. The cell keeps one SharcDesignerMain in designwin.
 * ShowWindow creates it on first use, the Closing handler copies its size into windowsize, and the
 * Closed handler sets the field back to null so the next request builds a new form at the saved
 * size. DesignSharcAlg.ReturnResources casts its Cell to DesignSharc and closes the form through
 * DesignWin, which triggers the same handlers. DesignSharcAlgBlk inherits this behaviour
 * unchanged.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Algorithm;
using Northwoods.Go;
using Analog.BaseLib.IC;
using SharcPubLib;

namespace SharcDesigner
{
    /// <summary>
    /// This is the base class for Designer Control.
    /// </summary>
    [CellFriendlyName("SharcDesign")]
    [StackingAttribute(StackingAttribute.StackDir.RightLeft)]
    [ToolboxItemAttribute(false)]
    [Description("SHARC Designer Control")]
    [Serializable]
    [ToolboxBitmap(typeof(RALDARENCtrls.Surround), "Icons.Design.ico")]
    [RequiredAlgIntf(typeof(ISharcDesigner))]
    [Category("Designer Controls")]
    public class DesignSharc : BaseCell
    {
        /// <summary>
        /// This is null until ShowWindow first runs and null again after the form closes.
        /// IsDesignWindowCreated, CloseChildForms and ReturnResources all test for null.
        /// </summary>
        private SharcDesignerMain designwin;
        //the size in which the form opens
        private Size windowsize;
        //The designer form
        public SharcDesignerMain DesignWin
        {
            get { return designwin; }
        }

        //Constructor
        public DesignSharc()
        {
            // The default size is used only until the form first closes; after that
            // designwin_Closing replaces it with the last size. Both constructors set the same
            // value after the base constructor, so a deserialized block opens at 1100 by 750.
            windowsize = new Size(1100, 750);
        }

        //Serializable constructor
        public DesignSharc(System.Runtime.Serialization.SerializationInfo info,
           System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            windowsize = new Size(1100, 750);
        }

        //called at the end of deserialization
        public override void FinishDeserialize()
        {
        }

        //Initialize the designer form
        public void InitializeDesignWindow()
        {
            // The wait cursor is set back to default before returning. The form is built and sized
            // here but not shown; ShowWindow calls Show afterwards.
            Cursor.Current = Cursors.WaitCursor;
            designwin = new SharcDesignerMain();
            // The block's Text is added to the form's title, so a block named Design1 gives the
            // form's own title followed by "  :  Design1".
            designwin.Text += "  :  " + this.Text;
            // Closing runs before Closed. The Closing handler reads designwin.Size while the field
            // is still set, and the Closed handler then clears it.
            designwin.Closing += new System.ComponentModel.CancelEventHandler(designwin_Closing);
            designwin.Closed += new System.EventHandler(designwin_Closed);
            designwin.Size = windowsize;
            designwin.BringToFront();
            Cursor.Current = Cursors.Default;
        }

        //Create the window that is shown when the Designer goes round the chasis
        public override Control CreateAlgCtrl(int a)
        {
            // This returns a fixed 35 by 17 empty panel and ignores the argument.
            Panel win = new Panel();
            win.Size = new Size(35, 17);
            return win;
        }

        //Provide the right click menu options
        public override bool OnContextClick(GoInputEventArgs evt, GoView view)
        {
            // The menu is stored in the inherited cm field. It has Show Window first, followed by
            // whatever AddSwitchingAlgorithmICMenuItems adds, and the method returns true once the
            // menu is shown.
            cm = new GoContextMenu(view);
            MenuItem mi = new MenuItem("Show Window", new System.EventHandler(this.ShowWindow));
            ((Menu)cm).MenuItems.Add(mi);
            AddSwitchingAlgorithmICMenuItems();
            ((ContextMenu)cm).Show(view, evt.ViewPoint);
            return true;
        }

        //Return true if the form is created
        public bool IsDesignWindowCreated()
        {
            // This is the same as designwin != null. It returns false again after the form has
            // been closed.
            bool ret = true;
            if (designwin == null)
                ret = false;
            return ret;
        }

        //Right click menu item event handler to ShowWindow
        private void ShowWindow(object sender, System.EventArgs evt)
        {
            //Check if the designer form is opened
            if (designwin == null)
            {
                // When the form was closed earlier, the Closed handler has nulled the field, so
                // this builds a fresh form at the saved windowsize.
                InitializeDesignWindow();
            }

            //Show the designer form
            designwin.Show();

            //Normalise the window
            if (designwin.WindowState == FormWindowState.Minimized)
                designwin.WindowState = FormWindowState.Normal;

            //Bring the form to front
            designwin.BringToFront();

            //Make the designer form the child of the main container form
            //so that when we close the main form then the designer child form will close.
            //And this designer child form will be in the top of its parent form always.
            FormCollection ApplicationForms = Application.OpenForms;
            // The owner is matched by the form's Name, and the first match wins. If no open form
            // is named ContainerForm, Owner stays as it was. This runs on every call, after Show.
            foreach (Form f in ApplicationForms)
            {
                if (f.Name == "ContainerForm")
                {
                    designwin.Owner = f;
                    break;
                }
            }
        }

        //Packdata
        public override void PackData(object sender, System.EventArgs evt)
        {
        }

        //Paramlist to be replaced from the saved algorithm.
        public string GetParamList()
        {
            // This always returns null.
            return null;
        }

        //The designer form is closed.
        private void designwin_Closed(object sender, EventArgs e)
        {
            // Clearing the field makes the next ShowWindow create a new form instead of calling
            // Show on a closed one.
            designwin = null;
        }

        //The designer form is closing.
        private void designwin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Save the form size to be used when designwindow opens next time.
            windowsize = designwin.Size;
        }

        //Close the designer form if it is open
        public override void CloseChildForms()
        {
            if (designwin != null)
            {
                // Close runs both handlers, so the size is saved and designwin becomes null.
                designwin.Close();
            }
        }
    }

    /// <summary>
    /// This is the base class for Designer Algorithms.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("SHARC Algorithm Designer")]
    [TreeToolBoxAtt("Algorithm Design")]
    [PinsAttribute(0, 0)]
    [DebugAttr(true)]
    [Obsolete]
    public class DesignSharcAlg : BaseSharcAlgorithm, ISharcDesigner, ISharcDSP, ISharc46xDSP
    {
        //Overridables

        //Size of the state that this algorithm takes.
        public override long SizeState32Mem
        {
            // This property and the four size properties below all return 0.
            get
            {
                return 0;
            }
        }
        public override long SizeState48Mem
        {
            get
            {
                return 0;
            }
        }

        //Size of the param Memory.
        public override long SizeParamMem
        {
            get
            {
                return 0;
            }
        }

        //Size of the circular buffer 32 bit memory.
        public override long SizeCirc32Mem
        {
            get
            {
                return 0;
            }
        }

        //Size of the circular buffer 48 bit memory.
        public override long SizeCirc48Mem
        {
            get
            {
                return 0;
            }
        }

        //Constructor
        public DesignSharcAlg()
        {
        }

        //Serialization constructor
        public DesignSharcAlg(System.Runtime.Serialization.SerializationInfo info,
           System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        //Receive Data wont be used in this algorithm
        public override void ReceiveData(ArrayList arr, int repcount)
        {
        }

        //Reserves Resources
        public override bool ReserveResources(int a)
        {
            // This always reports success and reserves nothing.
            return true;
        }
        //Returns Resources
        public override void ReturnResources()
        {
            //Close the designer form if it is open
            if (((DesignSharc)(Cell)).DesignWin != null)
                ((DesignSharc)(Cell)).DesignWin.Close();
        }

        //Code which is going to get executed by using this algorithm.
        public override ArrayList Code
        {
            get
            {
                // Each get returns a new empty list, so the algorithm contributes no instructions.
                return new ArrayList();
            }
        }
    }

    /// <summary>
    /// Adds IBlockAlg to DesignSharcAlg and changes no behaviour.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("SHARC Algorithm Designer (Block)")]
    [Obsolete]
    public class DesignSharcAlgBlk : DesignSharcAlg, IBlockAlg
    {
        public DesignSharcAlgBlk()
        {
        }

        //Serialization constructor
        public DesignSharcAlgBlk(System.Runtime.Serialization.SerializationInfo info,
           System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
