/*
 * Holds the editable definition of a processing cell in six text boxes and two radio groups, and
 * converts it to and from strings. The typed properties read and write the controls directly, so
 * the controls are the only state. Initialize and ClearAll reset them, GetAssemblyInfo and Save
 * copy them out, and LoadData fills them back in Save's element order. Leave handlers clean up
 * typed names and descriptions, every edit raises ChangesMade, and PerformAction sends clipboard
 * commands to whichever text box has focus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace SharcDesignerVDSP
{
    public class CellBuilderDlg : UserControl
    {
        #region Designer

        private IContainer components = null;
        private TextBox textBox1;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private TextBox textBox2;
        private TextBox textBox3;
        private TextBox textBox4;
        private TextBox textBox5;
        private Label label7;
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label11;
        private GroupBox groupBox2;
        private RadioButton addAlgMult;
        private RadioButton addAlgSingle;
        private RadioButton addAlgNone;
        private TextBox textBox6;
        private Label label6;
        private Label label12;
        private GroupBox groupBox1;
        private RadioButton extPre;
        private RadioButton singlePre;
        private RadioButton addAlgHor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            textBox1 = new TextBox();
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            textBox2 = new TextBox();
            textBox3 = new TextBox();
            textBox4 = new TextBox();
            textBox5 = new TextBox();
            label7 = new Label();
            label8 = new Label();
            label9 = new Label();
            label10 = new Label();
            label11 = new Label();
            groupBox2 = new GroupBox();
            addAlgHor = new RadioButton();
            addAlgMult = new RadioButton();
            addAlgSingle = new RadioButton();
            addAlgNone = new RadioButton();
            textBox6 = new TextBox();
            label6 = new Label();
            label12 = new Label();
            groupBox1 = new GroupBox();
            extPre = new RadioButton();
            singlePre = new RadioButton();
            groupBox2.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();

            textBox1.ImeMode = ImeMode.NoControl;
            textBox1.Location = new Point(15, 33);
            textBox1.MaxLength = 256;
            textBox1.Size = new Size(290, 20);
            textBox1.TabIndex = 1;
            textBox1.TextChanged += new EventHandler(DataModified);
            textBox1.Leave += new EventHandler(nameTextBoxLeave);
            textBox1.LostFocus += new EventHandler(nameTextBoxLeave);

            label1.AutoSize = true;
            label1.Location = new Point(12, 16);
            label1.Size = new Size(38, 13);
            label1.TabIndex = 0;

            label2.AutoSize = true;
            label2.Location = new Point(12, 65);
            label2.Size = new Size(111, 13);
            label2.TabIndex = 6;

            label3.AutoSize = true;
            label3.Location = new Point(12, 117);
            label3.Size = new Size(104, 13);
            label3.TabIndex = 9;

            label4.AutoSize = true;
            label4.Location = new Point(12, 169);
            label4.Size = new Size(83, 13);
            label4.TabIndex = 12;

            label5.AutoSize = true;
            label5.Location = new Point(12, 221);
            label5.Size = new Size(93, 13);
            label5.TabIndex = 15;

            textBox2.Location = new Point(15, 82);
            textBox2.MaxLength = 100;
            textBox2.Size = new Size(290, 20);
            textBox2.TabIndex = 2;
            textBox2.TextChanged += new EventHandler(DataModified);
            textBox2.Leave += new EventHandler(nameTextBoxLeave);
            textBox2.LostFocus += new EventHandler(nameTextBoxLeave);

            textBox3.Location = new Point(15, 134);
            textBox3.MaxLength = 100;
            textBox3.Size = new Size(290, 20);
            textBox3.TabIndex = 3;
            textBox3.TextChanged += new EventHandler(DataModified);
            textBox3.Leave += new EventHandler(descTextBoxtLeave);
            textBox3.LostFocus += new EventHandler(descTextBoxtLeave);

            textBox4.Location = new Point(15, 186);
            textBox4.Size = new Size(290, 20);
            textBox4.TabIndex = 4;
            textBox4.TextChanged += new EventHandler(DataModified);
            textBox4.Leave += new EventHandler(descTextBoxtLeave);
            textBox4.LostFocus += new EventHandler(descTextBoxtLeave);

            textBox5.Location = new Point(15, 238);
            textBox5.Size = new Size(290, 20);
            textBox5.TabIndex = 5;
            textBox5.TextChanged += new EventHandler(DataModified);
            textBox5.Leave += new EventHandler(descTextBoxtLeave);
            textBox5.LostFocus += new EventHandler(descTextBoxtLeave);

            label7.AutoSize = true;
            label7.ForeColor = Color.Blue;
            label7.Location = new Point(152, 16);
            label7.Size = new Size(101, 13);
            label7.TabIndex = 1;

            label8.AutoSize = true;
            label8.ForeColor = Color.Blue;
            label8.Location = new Point(152, 65);
            label8.Size = new Size(82, 13);
            label8.TabIndex = 7;

            label9.AutoSize = true;
            label9.ForeColor = Color.Blue;
            label9.Location = new Point(152, 117);
            label9.Size = new Size(91, 13);
            label9.TabIndex = 10;

            label10.AutoSize = true;
            label10.ForeColor = Color.Blue;
            label10.Location = new Point(152, 169);
            label10.Size = new Size(126, 13);
            label10.TabIndex = 13;

            label11.AutoSize = true;
            label11.ForeColor = Color.Blue;
            label11.Location = new Point(152, 221);
            label11.Size = new Size(149, 13);
            label11.TabIndex = 16;

            groupBox2.Controls.Add(addAlgHor);
            groupBox2.Controls.Add(addAlgMult);
            groupBox2.Controls.Add(addAlgSingle);
            groupBox2.Controls.Add(addAlgNone);
            groupBox2.Location = new Point(326, 16);
            groupBox2.Size = new Size(160, 124);
            groupBox2.TabIndex = 19;
            groupBox2.TabStop = false;

            addAlgHor.AutoSize = true;
            addAlgHor.Location = new Point(7, 87);
            addAlgHor.Size = new Size(139, 17);
            addAlgHor.TabIndex = 10;
            addAlgHor.TabStop = true;
            addAlgHor.UseVisualStyleBackColor = true;

            addAlgMult.AutoSize = true;
            addAlgMult.Location = new Point(7, 64);
            addAlgMult.Size = new Size(127, 17);
            addAlgMult.TabIndex = 9;
            addAlgMult.TabStop = true;
            addAlgMult.UseVisualStyleBackColor = true;
            addAlgMult.CheckedChanged += new EventHandler(DataModified);

            addAlgSingle.AutoSize = true;
            addAlgSingle.Location = new Point(7, 42);
            addAlgSingle.Size = new Size(90, 17);
            addAlgSingle.TabIndex = 8;
            addAlgSingle.TabStop = true;
            addAlgSingle.UseVisualStyleBackColor = true;
            addAlgSingle.CheckedChanged += new EventHandler(DataModified);

            addAlgNone.AutoSize = true;
            addAlgNone.Checked = true;
            addAlgNone.Location = new Point(7, 19);
            addAlgNone.Size = new Size(51, 17);
            addAlgNone.TabIndex = 7;
            addAlgNone.TabStop = true;
            addAlgNone.Text = "NONE";
            addAlgNone.UseVisualStyleBackColor = true;
            addAlgNone.CheckedChanged += new EventHandler(DataModified);

            textBox6.Location = new Point(15, 290);
            textBox6.Size = new Size(290, 20);
            textBox6.TabIndex = 6;
            textBox6.TextChanged += new EventHandler(DataModified);
            textBox6.Leave += new EventHandler(descTextBoxtLeave);
            textBox6.LostFocus += new EventHandler(descTextBoxtLeave);

            label6.AutoSize = true;
            label6.ForeColor = Color.Blue;
            label6.Location = new Point(152, 273);
            label6.Size = new Size(125, 13);
            label6.TabIndex = 21;

            label12.AutoSize = true;
            label12.Location = new Point(12, 273);
            label12.Size = new Size(140, 13);
            label12.TabIndex = 20;

            groupBox1.Controls.Add(extPre);
            groupBox1.Controls.Add(singlePre);
            groupBox1.Location = new Point(326, 169);
            groupBox1.Size = new Size(160, 79);
            groupBox1.TabIndex = 22;
            groupBox1.TabStop = false;

            extPre.AutoSize = true;
            extPre.BackColor = Color.Transparent;
            extPre.Location = new Point(7, 42);
            extPre.Size = new Size(142, 17);
            extPre.TabIndex = 12;
            extPre.TabStop = true;
            extPre.UseVisualStyleBackColor = false;
            extPre.CheckedChanged += new EventHandler(DataModified);

            singlePre.AutoSize = true;
            singlePre.Checked = true;
            singlePre.Location = new Point(7, 19);
            singlePre.Size = new Size(126, 17);
            singlePre.TabIndex = 11;
            singlePre.TabStop = true;
            singlePre.UseVisualStyleBackColor = true;
            singlePre.CheckedChanged += new EventHandler(DataModified);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Controls.Add(textBox6);
            Controls.Add(label6);
            Controls.Add(label12);
            Controls.Add(groupBox2);
            Controls.Add(textBox5);
            Controls.Add(textBox4);
            Controls.Add(textBox3);
            Controls.Add(textBox2);
            Controls.Add(textBox1);
            Controls.Add(label11);
            Controls.Add(label10);
            Controls.Add(label9);
            Controls.Add(label8);
            Controls.Add(label7);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Size = new Size(508, 325);
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent must run first, because Initialize assigns through properties that
        /// touch the controls it creates.
        /// </summary>
        public CellBuilderDlg()
        {
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// Sets the same defaults as ClearAll; no handler can be attached to ChangesMade yet, so
        /// the change events these assignments fire reach no one.
        /// </summary>
        private void Initialize()
        {
            CellName = string.Empty;    
            CellFriendlyName = string.Empty;
            Description = string.Empty;
            Tooltip = string.Empty;
            Category = string.Empty;
            SubCategory = string.Empty;
            StackType = "NONE";
            Precision = "SINGLE";
        }

        #endregion

        #region Properties

        string CellName
        {
            get { return textBox1.Text; }
            set { textBox1.Text = value; }
        }
        string CellFriendlyName
        {
            get { return textBox2.Text; }
            set { textBox2.Text = value; }
        }
        string Description
        {
            get { return textBox3.Text; }
            set { textBox3.Text = value; }
        }
        string Tooltip
        {
            get { return textBox4.Text; }
            set { textBox4.Text = value; }
        }
        string Category
        {
            get { return textBox5.Text; }
            set { textBox5.Text = value; }
        }
        string SubCategory
        {
            get { return textBox6.Text; }
            set { textBox6.Text = value; }
        }
        /// <summary>
        /// Derived from CellName with a fixed suffix, so gain becomes gain(VDSP); the setter
        /// discards its value, so LoadData's read of algfriendlyName only advances the reader.
        /// </summary>
        string AlgFriendlyName  //Not exposed to user
        {
            get { return CellName + "(VDSP)"; }
            set { }
        }
        string Precision
        {
            get
            {
                // Any state other than extPre checked, including neither button checked, reads as
                // SINGLE.
                string ret = "SINGLE";
                if (singlePre.Checked)
                    ret = "SINGLE";
                else if (extPre.Checked)
                    ret = "EXTENDED";
                else
                    ret = "SINGLE";
                return ret;
            }
            set
            {
                // Both buttons are cleared first so that exactly one ends up checked; an unknown
                // string such as DOUBLE falls to SINGLE.
                singlePre.Checked = false;
                extPre.Checked = false;
                switch (value)
                {
                    case "SINGLE": singlePre.Checked = true; break;
                    case "EXTENDED": extPre.Checked = true; break;
                    default: singlePre.Checked = true; break;
                }
            }
        }
        /// <summary>
        /// The setters go through the controls, so this raises ChangesMade for each text box,
        /// precision button and stack button whose value actually changes.
        /// </summary>
        public void ClearAll()
        {
            CellName = string.Empty;
            CellFriendlyName = string.Empty;
            Description = string.Empty;
            Tooltip = string.Empty;
            Category = string.Empty;
            SubCategory = string.Empty;
            Precision = "SINGLE";
            StackType = "NONE";
        }
        string StackType
        {
            get
            {
                // Buttons are tested in the order NONE, MULT, HORIZ, SINGLE; with none checked the
                // result is NONE.
                string ret = "NONE";
                if (addAlgNone.Checked)
                    ret = "NONE";
                else if (addAlgMult.Checked)
                    ret = "MULT";
                else if (addAlgHor.Checked)
                    ret = "HORIZ";
                else if (addAlgSingle.Checked)
                    ret = "SINGLE"; 
                return ret;
            }
            set
            {
                // All four are cleared before one is set, so an unknown value like VERT leaves
                // only NONE checked.
                addAlgNone.Checked = false;
                addAlgMult.Checked = false;
                addAlgHor.Checked = false;
                addAlgSingle.Checked = false;
                switch (value)
                {
                    case "NONE": addAlgNone.Checked = true; break;
                    case "SINGLE": addAlgSingle.Checked = true; break;
                    case "MULT": addAlgMult.Checked = true; break;
                    case "HORIZ": addAlgHor.Checked = true; break;
                    default: addAlgNone.Checked = true; break;
                }
            }
        }

        public bool IsDataDefined
        {
            get
            {
                // Tooltip and SubCategory may be empty; the AlgFriendlyName test never fails,
                // because the suffix alone gives six characters.
                if (CellName.Length <= 0)
                    return false;
                if (CellFriendlyName.Length <= 0)
                    return false;
                if (Category.Length <= 0)
                    return false;
                //OK that the Sub category is blank

                if (AlgFriendlyName.Length <= 0)
                    return false;
                if (Description.Length <= 0)
                    return false;
                return true;
            }
        }
        #endregion

        public void GetAssemblyInfo(ref DLLBuilderInfo info)
        {
            // Copies the current control contents into the builder's fields; algfriendlyName is
            // always recomputed from CellName rather than stored.
            info.cellName = CellName;
            info.cellfriendlyName = CellFriendlyName;
            info.toolboxCategory = Category;
            info.treetoolboxCategory = SubCategory;
            info.tooltip = Tooltip;
            info.algfriendlyName = AlgFriendlyName;
            info.description = Description;
            info.stackType = StackType;
            info.precision = Precision;
        }
        public void Save(XmlTextWriter f)
        {
            // Writes one CellInfo element whose children must stay in this order, because LoadData
            // reads them by position.
            f.WriteStartElement("CellInfo");
            f.WriteElementString("name", CellName);
            f.WriteElementString("userFriendlyName", CellFriendlyName);
            f.WriteElementString("description", Description);
            f.WriteElementString("tooltip", Tooltip);
            f.WriteElementString("toolboxCategory", Category);
            f.WriteElementString("treetoolboxCategory", SubCategory);
            f.WriteElementString("algfriendlyName", AlgFriendlyName);
            f.WriteElementString("stackType", StackType);
            f.WriteElementString("precision", Precision);
            f.WriteEndElement();
        }
        public void LoadData(XmlTextReader reader)
        {
            try
            {
                // One Read moves the reader on by a node before the children are read in Save's
                // order; ReadElementString throws when the next element's name differs, and the
                // empty catch then keeps whatever fields were already assigned.
                reader.Read();
                CellName = reader.ReadElementString("name");
                CellFriendlyName = reader.ReadElementString("userFriendlyName");
                Description = reader.ReadElementString("description");
                Tooltip = reader.ReadElementString("tooltip");
                Category = reader.ReadElementString("toolboxCategory");
                SubCategory = reader.ReadElementString("treetoolboxCategory");
                AlgFriendlyName = reader.ReadElementString("algfriendlyName");
                StackType = reader.ReadElementString("stackType");
                Precision = reader.ReadElementString("precision");              
            }
            catch
            {
                
            }
        }
        public void PerformAction(string action)
        {
            // Only direct children are searched, which covers every text box here because none
            // sits inside a group box; an unlisted action string, or no focused text box, does
            // nothing.
            foreach (Control b in this.Controls)
            {
                if (b as TextBox != null && (b as TextBox).Focused)
                {
                    switch (action)
                    {
                        case "Cut":
                            (b as TextBox).Cut();
                            break;
                        case "Copy":
                            (b as TextBox).Copy();
                            break;
                        case "Paste":
                            (b as TextBox).Paste();
                            break;
                        case "SelectAll":
                            (b as TextBox).SelectAll();
                            break;
                        // With nothing selected and text present, the one character after the
                        // caret is selected, so the delete behaves like the Delete key.
                        case "Delete":
                            if ((b as TextBox).SelectedText == string.Empty && (b as TextBox).Text != string.Empty)
                                (b as TextBox).SelectionLength = 1;
                            (b as TextBox).SelectedText = string.Empty;
                            break;
                    }
                }
            }
        }

        public event EventHandler ChangesMade;
        private void DataModified(object sender, EventArgs e)
        {
            // The sender is this control rather than the text box or button that changed, so
            // subscribers cannot tell which field was edited.
            if (ChangesMade != null)
                ChangesMade(this, e);
        }

        /// <summary>
        /// Spaces become underscores and other non-alphanumeric characters are dropped: my gain-2!
        /// becomes my_gain-2!, then my_gain 2 , then my_gain2. Hooked to both Leave and LostFocus,
        /// so it runs twice, and the second pass leaves already cleaned text unchanged.
        /// </summary>
        private void nameTextBoxLeave(object sender, EventArgs e)
        {
            (sender as TextBox).Text = (sender as TextBox).Text.Replace(" ", "_");
            string sTest = (sender as TextBox).Text;
            // sTest is a snapshot, and each hit replaces every occurrence of that character at
            // once, so repeated characters are handled correctly.
            for (int n = 0; n < sTest.Length; n++)
            {
                char car = sTest[n];
                if (!Char.IsLetterOrDigit(car) && car != '_')
                {
                    (sender as TextBox).Text = (sender as TextBox).Text.Replace(car.ToString(), " ");
                }
            }
            (sender as TextBox).Text = (sender as TextBox).Text.Replace(" ", "");
            
        }
        /// <summary>
        /// The path-reserved characters \ / : ? " &lt; &gt; | are turned into apostrophes and then
        /// all apostrophes are removed, so typed ones vanish too: a/b's becomes abs.
        /// </summary>
        private void descTextBoxtLeave(object sender, EventArgs e)
        {
            string sTest = (sender as TextBox).Text;
            for (int n = 0; n < sTest.Length; n++)
            {
                char car = sTest[n];
                if (car == '\\' || car == '/' || car == ':' || car == '?'|| car == '"' || car == '<' || car == '>' || car == '|')
                {
                    (sender as TextBox).Text = (sender as TextBox).Text.Replace(car.ToString(), "'");
                }
            }
            (sender as TextBox).Text = (sender as TextBox).Text.Replace("'", "");
        }
    }
}
