/*
 * Wraps a caption label, a drop-down list and a small checkbox into one control and passes their
 * changes on to the host as events. The list may start empty: the first click on it raises
 * PopulateList, and the host answers by calling FillModuleList or setting Items. Selection changes
 * come out as SelectionChanged and checkbox toggles as CheckedChanged, each with this control as
 * sender. Text and ForeColor go to the caption label rather than to the control itself.
 */
using System; 
using System.Drawing;
using System.Windows.Forms; 

namespace SharcPubLib.Control
{
    public partial class BSIPCtrl : UserControl
    {
        /// <summary>
        /// Raised on every SelectedIndexChanged of the list, including changes made from code.
        /// </summary>
        public event EventHandler SelectionChanged; 
        /// <summary>
        /// Only raised while the list is still empty; see dd_list_Click.
        /// </summary>
        public event EventHandler PopulateList; 
        public BSIPCtrl()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Return the combobox so that various properties can be accessed if 
        /// </summary>
        public System.Windows.Forms.ComboBox ComboB
        {
            get
            {
                return dd_list;
            }
        }

        /// <summary>
        /// The ITEMS in the combo b
        /// </summary>
        public System.Windows.Forms.ComboBox.ObjectCollection Items
        {
            get
            {
                return dd_list.Items;
            }
            set
            {
                // Replaces the whole list by adding each element of the given collection in order,
                // so later changes to that collection don't reach the drop-down.
                dd_list.Items.Clear();
                for (int i = 0; i < value.Count; i++)
                {
                    dd_list.Items.Add(value[i]);
                }
            }
        }

        /// <summary>
        /// The text in the combo box
        /// </summary>
        public string SelectedItem
        {
            get
            {
                // Returns null when nothing is selected; a selected item that is not a string
                // makes this cast throw.
                return (string) dd_list.SelectedItem;
            }
            set
            {
                dd_list.SelectedItem = value;
            }
        }

        /// <summary>
        /// Redirects Text to the caption label, so setting the control's Text changes the words
        /// shown above the list.
        /// </summary>
        public override string  Text
        {
	        get { return label1.Text;}
	        set { label1.Text = value;}
        }

        public bool Checked
        {
            get { return checkBox1.Checked; }
            set { checkBox1.Checked = value; }
        }

        public override Color ForeColor
        {
            get
            {
                return label1.ForeColor; 
            }
            set
            {
                label1.ForeColor = value; 
            }
        }

        private void OnSelectedModuleChanged(object sender, EventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e); 
            }
        }

        /// <summary>
        /// Add to the items in the list of modules.  
        /// </summary>
        public void FillModuleList(System.Collections.ArrayList aModuleList)
        {
            // Any current selection is lost when the items are cleared, which raises
            // SelectionChanged.
            dd_list.Items.Clear();
            for (int i = 0; i < aModuleList.Count; i++)
            {
                dd_list.Items.Add(aModuleList[i]); 
            }
        }

        private void dd_list_Click(object sender, EventArgs e)
        {
            // Once any item exists, later clicks raise nothing, so the host fills the list once
            // unless it is emptied again.
            if (PopulateList != null && (dd_list.Items.Count == 0))
            {
                PopulateList(this, e); 
            }
        }

        public event EventHandler CheckedChanged; 
        protected virtual void OnCheckedChanged()
        {
            EventArgs e = new EventArgs(); 
            if (CheckedChanged != null)
            {
                CheckedChanged(this, e); 
            }
        }
 
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            OnCheckedChanged();
        }

        private void BSIPCtrl_Load(object sender, EventArgs e)
        {

        }
    }
}
