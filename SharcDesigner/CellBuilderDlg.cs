/*
 * Implements a tabbed Windows Forms user control that gathers the settings for a new processing
 * cell: toolbox text, a category and subcategory packed into one box, first- and second-dimension
 * growth counts and pins, stack type, parameter arrangement, labelling scheme and assembly version
 * data. Private properties map each setting to its controls in both directions, and all three
 * outward paths go through them. Save writes them as a fixed sequence of XML elements, LoadData
 * reads that same sequence back in the same order, and GetAssemblyInfo copies them into a
 * DLLBuilderInfo for the builder. Event handlers keep the controls consistent as values change:
 * they clamp counts and pins, filter typed text, normalise versions when their boxes lose focus,
 * and enable or disable growth groups. Every edit raises ChangesMade, and pin-affecting edits also
 * raise LabelingSchemeChanged while the Distinct scheme is selected.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;

using Analog.BaseLib;
using Analog.Logging;

namespace SharcDesigner
{
	/// <summary>
	/// Summary description for CellBuilderDlg.
	/// </summary>
	public class CellBuilderDlg : System.Windows.Forms.UserControl
	{
        #region Attributes

        /// <summary>
        /// Holds designer-created components such as the ToolTip, so Dispose can release them
        /// together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// InitializeComponent must run first because SetDefaultSettings and SetToolTip write
        /// straight into the controls it creates; the value changes made here fire the handlers,
        /// but no outside handler can be attached yet.
        /// </summary>
        public CellBuilderDlg()
		{
            //
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            //
            // Initialize the attributes
            //
            SetDefaultSettings();
            SetToolTip();
		}
		#endregion

        #region Events

        /// <summary>
        /// Raised after any user-visible setting changes, including changes made by RestoreDefaults
        /// and LoadData, because those go through the same control handlers.
        /// </summary>
        public event EventHandler ChangesMade;
        /// <summary>
        /// Raised whenever the Repeat/Distinct choice changes, and also after changes to maximum
        /// count, pin counts or 2D enabling, but only while Distinct is selected.
        /// </summary>
        public event EventHandler LabelingSchemeChanged;

        /// <summary>
        /// Copies nothing and raises with empty EventArgs; the null check skips the call when no
        /// handler is attached.
        /// </summary>
        private void ControlModified()
        {
            if (ChangesMade != null)
                ChangesMade(this, new EventArgs());
        }

        private void LabelingSchemeModified()
        {
            if (LabelingSchemeChanged != null)
                LabelingSchemeChanged(this, new EventArgs());
        }

        #endregion

        #region InputPins

        /// <summary>
        /// Upper limit for both input growth pin boxes; it is 0 until the host sets InputPinCount,
        /// so any input pin value entered or loaded before then is clamped to 0.
        /// </summary>
        private int _inputPins;
        /// <summary>
        /// Write-only; storing a new limit does not re-clamp values already in the pin boxes, which
        /// only happens on their next ValueChanged.
        /// </summary>
        public int InputPinCount
        {
            set
            {
                _inputPins = value;
            }
        }
        #endregion

        #region OutputPins

        /// <summary>
        /// Upper limit for both output growth pin boxes, with the same zero start and clamping as
        /// _inputPins.
        /// </summary>
        private int _outputPins;
        public int OutputPinCount
        {
            set
            {
                _outputPins = value;
            }
        }
        #endregion

        #region Verifications

        /// <summary>
        /// Runs every check before reporting, so one warning box appears however many fields are
        /// empty; the tooltip and assembly fields are not checked.
        /// </summary>
        public bool AllPropertiesAssigned()
        {
            bool bPropAssigned = true;

            // CellName reads tbName; an empty box fails here.
            if ( CellName.Length <= 0 )
            {
                bPropAssigned = false;
            }

            if (CellFriendlyName.Length <= 0)
            {
                bPropAssigned = false;
            }

            if (Category.Length <= 0)
            {
                bPropAssigned = false;
            }

            // AlgFriendlyName is CellName plus "Alg", so it is empty only when CellName is.
            if (AlgFriendlyName.Length <= 0)
            {
                bPropAssigned = false;
            }

            if (Description.Length <= 0)
            {
                bPropAssigned = false;
            }

            // The warning is shown here, so callers only need the returned flag.
            if ( ! bPropAssigned )
            {
                SigmaMessageBox.Show("Please enter values into all text boxes.", "Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return bPropAssigned;
        }

        #endregion

        #region ParametersManagement

        /// <summary>
        /// Fills the caller's info in four steps; any exception stops at that step and returns
        /// false, leaving whatever the earlier steps already wrote into info.
        /// </summary>
        public bool GetAssemblyInfo(ref DLLBuilderInfo info)
        {
            try
            {
                GetToolBoxAttributes(ref info);
                GetGrowthInformation(ref info);
                GetMiscInformation(ref info);
                // Reading AIVersion and AICompVersions inside this step can rewrite their text
                // boxes and show warning boxes.
                GetAssemblyInfoDetails(ref info);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resets every control through SetDefaultSettings; the control handlers run, so
        /// ChangesMade fires for each value that actually changes.
        /// </summary>
        public void RestoreDefaults()
        {
            SetDefaultSettings();
        }

        /// <summary>
        /// Takes the tool keys "Cut", "Copy", "Paste", "Select All" or "Delete" in any case; any
        /// other string, or no focused text box, does nothing.
        /// </summary>
        public void PerformAction(string action)
        {
            PerformCutCopyPaste(action);
        }

        #region Name

        /// <summary>
        /// Backed by tbName, the box whose text is filtered to letters, digits and underscores as
        /// it is typed.
        /// </summary>
        private string CellName
        {
            get
            {
                return tbName.Text;
            }
            set
            {
                tbName.Text = value;
            }
        }
        #endregion

        #region FriendlyName

        /// <summary>
        /// Backed by tbCellName, not tbName; its typed text is not filtered.
        /// </summary>
        private string CellFriendlyName
        {
            get
            {
                return tbCellName.Text;
            }
            set
            {
                tbCellName.Text = value;
            }
        }
        #endregion

        #region Description

        private string Description
        {
            get
            {
                return tbDescription.Text;
            }
            set
            {
                tbDescription.Text = value;
            }
        }
        #endregion

        #region ToolTip

        private string Tooltip
        {
            get
            {
                return tbToolTip.Text;
            }
            set
            {
                tbToolTip.Text = value;
            }
        }
        #endregion

        #region AlgorithmFriendlyName

        /// <summary>
        /// Always derived as CellName + "Alg", e.g. "TrapFunc" gives "TrapFuncAlg"; the setter
        /// discards its value, so a loaded AlgorithmFriendlyName element has no effect.
        /// </summary>
        private string AlgFriendlyName
        {
            get
            {
                return CellName + "Alg";
            }
            set
            {
            }
        }
        #endregion

        #region Category

        /// <summary>
        /// Cached top-level part used only when SubCategory is set; the getter ignores it and
        /// parses the text box instead.
        /// </summary>
        private string _toolboxCategory;
        /// <summary>
        /// The text box holds "category.subcategory"; the setter joins the new category with the
        /// cached subcategory, e.g. "Filters" with cached "Audio" gives "Filters.Audio".
        /// </summary>
        private string Category
        {
            get
            {
                return GetCategory(tbCategory.Text, false);
            }
            set
            {
                _toolboxCategory = value;
                // With an empty cached subcategory the box shows only the category, with no
                // trailing dot.
                if (_subcategory != string.Empty)
                    tbCategory.Text = _toolboxCategory + "." + _subcategory;
                else
                    tbCategory.Text = _toolboxCategory;
            }
        }
        #endregion

        #region Subcategory

        /// <summary>
        /// Cached subcategory used only when Category is set, mirroring _toolboxCategory.
        /// </summary>
        private string _subcategory;
        /// <summary>
        /// Parsed from the same text box as Category, so both getters always agree with what the
        /// user typed rather than with the cached fields.
        /// </summary>
        private string SubCategory
        {
            get
            {
                return GetCategory(tbCategory.Text, true);
            }
            // Set after Category during load and reset, so the box ends up holding the joined
            // pair, e.g. "Filters" then "Audio" gives "Filters.Audio".
            set
            {
                _subcategory = value;
                if (_toolboxCategory != string.Empty)
                    tbCategory.Text = _toolboxCategory + "." + _subcategory;
                else
                    tbCategory.Text = _subcategory;
            }
        }
        #endregion

        #region GetCategory

        /// <summary>
        /// Splits the category box at its first dot: "a.b.c" gives category "a" and subcategory
        /// "b.c"; "Filters" gives category "Filters" and subcategory "MyFirstComponent"; an empty
        /// box gives empty strings for both.
        /// </summary>
        private string GetCategory(string tbEntry, bool subCategory)
        {
            int nIndex = tbEntry.IndexOf('.', 0);

            // Returns before the dot logic, so an empty box never yields the "MyFirstComponent"
            // default.
            if (tbEntry == string.Empty)
                return string.Empty;

            if (subCategory)
            {
                if (nIndex < 0)
                {
                    // A one-level entry gets this fixed subcategory; Save writes it out, so
                    // reloading "Filters" shows "Filters.MyFirstComponent".
                    return "MyFirstComponent";
                }
                else
                {
                    // Everything after the first dot, which may itself contain further dots or be
                    // empty for an entry like "Filters.".
                    return tbEntry.Substring(nIndex + 1);
                }
            }
            else
            {
                if (nIndex < 0)
                {
                    return tbEntry;
                }
                else
                {
                    return tbEntry.Substring(0, nIndex);
                }
            }
        }
        #endregion

        #region GrowthMode

        /// <summary>
        /// Encodes the checked Design Mode radio button as one of four strings that Save, LoadData
        /// and GetGrowthInformation all rely on.
        /// </summary>
        private string GrowthMode
        {
            get
            {
                // If no button is checked the result falls back to "None".
                string sGthMode = "None";

                if (growAlgNone.Checked)
                    sGthMode = "None";
                else if (growAlgMulti.Checked)
                    sGthMode = "Multiple";
                else if (growAlgHori.Checked)
                    sGthMode = "Horizontal";
                else if (growAlgSingle.Checked)
                    sGthMode = "Single";

                return sGthMode;
            }
            set
            {
                // All four are cleared first so exactly one ends checked; each change raises its
                // CheckedChanged handler, and growAlgNone's handler re-runs EnableDisableGrowth.
                growAlgNone.Checked = false;
                growAlgMulti.Checked = false;
                growAlgHori.Checked = false;
                growAlgSingle.Checked = false;

                switch (value)
                {
                    case "None":
                        growAlgNone.Checked = true;
                        break;

                    case "Single":
                        growAlgSingle.Checked = true;
                        break;

                    case "Multiple":
                        growAlgMulti.Checked = true;
                        break;

                    case "Horizontal":
                        growAlgHori.Checked = true;
                        break;

                    // Unknown strings from a file select None rather than throwing.
                    default:
                        growAlgNone.Checked = true;
                        break;
                }
            }
        }
        #endregion

        #region Precision

        /// <summary>
        /// Always reports "Single" whatever was loaded; the setter ignores its value.
        /// </summary>
        private string Precision
        {
            get
            {
                return "Single";
            }
            set
            {
                // no need to do anything here...
            }
        }
        #endregion

        #region StackType

        /// <summary>
        /// Same four strings and fallback as GrowthMode, but read from the Stack Type buttons,
        /// which feed only the builder info and the saved file.
        /// </summary>
        private string StackType
        {
            get
            {
                string sStackType = "None";

                if (addAlgNone.Checked)
                    sStackType = "None";
                else if (addAlgMult.Checked)
                    sStackType = "Multiple";
                else if (addAlgHor.Checked)
                    sStackType = "Horizontal";
                else if (addAlgSingle.Checked)
                    sStackType = "Single";

                return sStackType;
            }
            // Clears all four first so exactly one ends checked; unknown strings select None.
            set
            {
                addAlgNone.Checked = false;
                addAlgMult.Checked = false;
                addAlgHor.Checked = false;
                addAlgSingle.Checked = false;

                switch (value)
                {
                    case "None":
                        addAlgNone.Checked = true;
                        break;

                    case "Single":
                        addAlgSingle.Checked = true;
                        break;

                    case "Multiple":
                        addAlgMult.Checked = true;
                        break;

                    case "Horizontal":
                        addAlgHor.Checked = true;
                        break;

                    default:
                        addAlgNone.Checked = true;
                        break;
                }
            }
        }
        #endregion

        #region ParamArrangement

        /// <summary>
        /// Only two values exist; anything unrecognised on load becomes "Interleave", which
        /// GetMiscInformation maps to 0.
        /// </summary>
        private string ParamArrangement
        {
            get
            {
                string sParamArr = "Interleave";

                if (rbParamInter.Checked)
                    sParamArr = "Interleave";
                else if (rbParamBlk.Checked)
                    sParamArr = "Block";

                return sParamArr;
            }
            set
            {
                rbParamInter.Checked = false;
                rbParamBlk.Checked = false;

                switch (value)
                {
                    case "Interleave":
                        rbParamInter.Checked = true;
                        break;

                    case "Block":
                        rbParamBlk.Checked = true;
                        break;

                    default:
                        rbParamInter.Checked = true;
                        break;
                }
            }
        }
        #endregion

        #region LabelScheme

        /// <summary>
        /// Read by several handlers to decide whether LabelingSchemeChanged must be raised.
        /// </summary>
        private string LabelScheme
        {
            get
            {
                string sLblScheme = "Repeat";

                if ( rbLblRepeat.Checked )
                    sLblScheme = "Repeat";
                else if ( rbLblDistinct.Checked )
                    sLblScheme = "Distinct";

                return sLblScheme;
            }
            set
            {
                // Unlike the other setters it does not clear the buttons first; checking one radio
                // button unchecks its sibling in the same group box.
                switch (value)
                {
                    case "Repeat":
                        rbLblRepeat.Checked = true;
                        break;

                    case "Distinct":
                        rbLblDistinct.Checked = true;
                        break;

                    default:
                        rbLblRepeat.Checked = true;
                        break;
                }
            }
        }
        #endregion

        #region AIProdName

        /// <summary>
        /// Plain pass-through to tbProdName; its typed text is filtered by FormatDescriptionField.
        /// </summary>
        private string AIProdName
        {
            get
            {
                return tbProdName.Text;
            }
            set
            {
                tbProdName.Text = value;
            }
        }
        #endregion

        #region AIDescription

        private string AIDescription
        {
            get
            {
                return tbAIDesc.Text;
            }
            set
            {
                tbAIDesc.Text = value;
            }
        }
        #endregion

        #region AIVersion

        private string AIVersion
        {
            get
            {
                // May rewrite tbVersion and show a warning box; Save and GetAssemblyInfo therefore
                // have visible side effects when the box holds an invalid version.
                CheckAndCorrectVersion(true);
                return tbVersion.Text;
            }
            set
            {
                tbVersion.Text = value;
            }
        }
        #endregion

        #region AICopyright

        private string AICopyright
        {
            get
            {
                return tbCopyright.Text;
            }
            set
            {
                tbCopyright.Text = value;
            }
        }
        #endregion

        #region AICompVersions

        /// <summary>
        /// Returns each valid entry as a normalised string, e.g. box "1.0;2.01;" gives ["1.0",
        /// "2.1"].
        /// </summary>
        private ArrayList AICompVersions
        {
            get
            {
                // Cleans the box first, so the loop below normally sees only valid entries plus
                // the empty piece after the trailing semicolon.
                CheckAndCorrectCompatibleVersion(true);

                ArrayList aVersions = new ArrayList();
                string s = tbComVer.Text;
                string[] versions = s.Split(new char[] { ';' });
                if (versions != null)
                {
                    for (int i = 0; i < versions.Length; i++)
                    {
                        // Entries that still fail to parse, such as that trailing empty piece, are
                        // skipped rather than returned.
                        try
                        {
                            Version ver = new Version(versions[i]);
                            aVersions.Add(ver.ToString());
                        }
                        catch
                        {
                        }
                    }
                }

                return aVersions;
            }
            // Accepts a list of version strings, drops the ones Version cannot parse, and writes
            // the rest back as "a;b;", always with a trailing semicolon.
            set
            {
                string s = string.Empty;
                if (value != null)
                {
                    foreach (string ver in value)
                    {
                        try
                        {
                            Version newVer = new Version(ver);
                            // Normalising through Version makes "01.2" come back as "1.2".
                            s += newVer.ToString() + ";";
                        }
                        catch
                        {
                        }
                    }
                }

                tbComVer.Text = s;
            }
        }
        #endregion

        #endregion

        #region SaveDetails

        /// <summary>
        /// Writes one WizardSettings element whose child elements must stay in exactly this order,
        /// because LoadData reads them back by name in the same sequence.
        /// </summary>
        public void Save(System.Xml.XmlTextWriter f)
        {
            //
            //  save the source code details to a sgui file...
            //
            f.WriteStartElement("WizardSettings");

            //
            // toolbox
            //
            f.WriteElementString("CellName", CellName);
            f.WriteElementString("CellFriendlyName", CellFriendlyName);
            f.WriteElementString("Description", Description);
            f.WriteElementString("Tooltip", Tooltip);
            f.WriteElementString("Category", Category);
            f.WriteElementString("SubCategory", SubCategory);

            //
            // algorithm
            //
            f.WriteElementString("AlgorithmFriendlyName", AlgFriendlyName);
            f.WriteElementString("StackType", StackType);
            f.WriteElementString("Precision", Precision);
            f.WriteElementString("ParamArrangement", ParamArrangement);
            f.WriteElementString("LabelingScheme", LabelScheme);

            // growth
            //
            f.WriteElementString("Growth_Mode", GrowthMode);
            // Counts are written as the decimal Value text, e.g. "4", which LoadData converts back
            // with Convert.ToInt32.
            f.WriteElementString("Growth_Max_Growth_Count", nudMaxGthCnt.Value.ToString());
            f.WriteElementString("Growth_Min_Growth_Count", nudMinGthCnt.Value.ToString());
            f.WriteElementString("Growth_Num_Input_Pins", nudIPGwtPins.Value.ToString());
            f.WriteElementString("Growth_Num_Output_Pins", nudOPGwtPins.Value.ToString());

            //
            // 2d growth
            //
            f.WriteElementString("GrowthEnable_2DGrowth", (cbEnable2DGth.Checked).ToString());
            f.WriteElementString("Growth_2DGrowth_Max_Growth_Count", nudMax2DGthCnt.Value.ToString());
            f.WriteElementString("Growth_2DGrowth_Min_Growth_Count", nudMin2DGthCnt.Value.ToString());
            f.WriteElementString("Growth_2DGrowth_Num_Input_Pins", nudIP2DGwtPins.Value.ToString());
            f.WriteElementString("Growth_2DGrowth_Num_Output_Pins", nudOP2DGwtPins.Value.ToString());

            //
            // Assembly Information
            //
            f.WriteElementString("AssemblyInfo_ProductName", AIProdName);
            f.WriteElementString("AssemblyInfo_ProductDescription", AIDescription);
            // Reading AIVersion here may correct the box and show a warning while saving.
            f.WriteElementString("AssemblyInfo_ProductVersion", AIVersion);
            f.WriteElementString("AssemblyInfo_ProductCopyright", AICopyright);
            // The count is written before the entries so LoadData knows how many
            // AssemblyInfo_AICompVersion elements follow; the property is read twice, but the
            // second read finds the box already cleaned and shows no message.
            f.WriteElementString("AssemblyInfo_AICompVersionsCount", AICompVersions.Count.ToString());
            foreach (string sVer in AICompVersions)
                f.WriteElementString("AssemblyInfo_AICompVersion", sVer);

            f.WriteEndElement ();
        }
        #endregion

        #region LoadDetails

        #region LoadDetails

        /// <summary>
        /// Reads the elements Save wrote, in the same order; each group sits in its own try so a
        /// failure stops that group only, and the next group resumes from wherever the reader
        /// stopped.
        /// </summary>
        public void LoadData(XmlTextReader reader)
        {
            //
            //  load the cell details from the sgui file...
            //
            try
            {
                // Advances one node; the ReadElementString calls below then expect the next
                // content element to be CellName.
                reader.Read(); //Read in WizardSettings element

                //
                // toolbox
                //
                CellName = reader.ReadElementString("CellName");
                CellFriendlyName = reader.ReadElementString("CellFriendlyName");
                Description = reader.ReadElementString("Description");
                Tooltip = reader.ReadElementString("Tooltip");
                Category = reader.ReadElementString("Category");
                SubCategory = reader.ReadElementString("SubCategory");

                //
                // algorithm
                //
                AlgFriendlyName = reader.ReadElementString("AlgorithmFriendlyName");
                // A StackType or Precision mismatch ends this group; Precision is read only to
                // move the reader past it.
                StackType = reader.ReadElementString("StackType");
                Precision = reader.ReadElementString("Precision");
            }
            catch { }

            // Values set here fire the control handlers, so loaded counts and pins are clamped
            // exactly as if typed.
            try
            {
                ParamArrangement = reader.ReadElementString("ParamArrangement");
                LabelScheme = reader.ReadElementString("LabelingScheme");

                // growth
                //
                GrowthMode = reader.ReadElementString("Growth_Mode");
                // Max is set before Min on purpose: with both at 1 and a file holding max 8, min
                // 4, setting min first would be clamped back to 1 by RestrictMinGrowthCount.
                nudMinGthCnt.Value = nudMinGthCnt.Minimum;
                nudMaxGthCnt.Value = Convert.ToInt32(reader.ReadElementString("Growth_Max_Growth_Count"));
                nudMinGthCnt.Value = Convert.ToInt32(reader.ReadElementString("Growth_Min_Growth_Count"));
                // Clamped to _inputPins and _outputPins, so the host must set the pin limits
                // before loading or these values drop to the limits.
                nudIPGwtPins.Value = Convert.ToInt32(reader.ReadElementString("Growth_Num_Input_Pins"));
                nudOPGwtPins.Value = Convert.ToInt32(reader.ReadElementString("Growth_Num_Output_Pins"));

                //
                // 2d growth
                //
                cbEnable2DGth.Checked = Convert.ToBoolean(reader.ReadElementString("GrowthEnable_2DGrowth"));
                // Setting the checkbox just above fires its handler, which forces the growth mode
                // to Single while 2D growth is on; a value outside the box's 1 to 32 range throws
                // and skips the rest of this group.
                nudMin2DGthCnt.Value = nudMin2DGthCnt.Minimum;
                nudMax2DGthCnt.Value = Convert.ToInt32(reader.ReadElementString("Growth_2DGrowth_Max_Growth_Count"));
                nudMin2DGthCnt.Value = Convert.ToInt32(reader.ReadElementString("Growth_2DGrowth_Min_Growth_Count"));
                nudIP2DGwtPins.Value = Convert.ToInt32(reader.ReadElementString("Growth_2DGrowth_Num_Input_Pins"));
                nudOP2DGwtPins.Value = Convert.ToInt32(reader.ReadElementString("Growth_2DGrowth_Num_Output_Pins"));

            }
            catch { }

            // When any of these elements is missing or malformed, the catch below clears every
            // assembly field rather than keeping a partial set.
            try
            {
                //
                // Assembly Information (this is an extra patch applied to the sgui file format after it was released.
                // so there is a good chance that this info would not be there
                //
                AIProdName = reader.ReadElementString("AssemblyInfo_ProductName");
                AIDescription = reader.ReadElementString("AssemblyInfo_ProductDescription");
                AIVersion = reader.ReadElementString("AssemblyInfo_ProductVersion");
                AICopyright = reader.ReadElementString("AssemblyInfo_ProductCopyright");
                // The count written by Save tells how many version elements to read next; a wrong
                // count makes the following read fail into the catch.
                int nCount = Convert.ToInt32(reader.ReadElementString("AssemblyInfo_AICompVersionsCount"));
                ArrayList arr = new ArrayList();
                for (int i = 0; i < nCount; i++)
                {
                    string s = reader.ReadElementString("AssemblyInfo_AICompVersion");
                    arr.Add(s);
                }

                // Passing the list through the setter drops entries that are not valid versions.
                AICompVersions = arr;
            }
            catch
            {
                AIProdName = string.Empty;
                AIDescription = string.Empty;
                AIVersion = string.Empty;
                AICopyright = string.Empty;
                AICompVersions = new ArrayList();
            }
        }
        #endregion

        #endregion

        #region BuilderInfo

        #region GetToolBoxAttributes
        /// <summary>
        /// Copies the toolbox text into info; the subcategory goes to treetoolboxCategory, so a
        /// one-level category sends "MyFirstComponent" there.
        /// </summary>
        private void GetToolBoxAttributes(ref DLLBuilderInfo info)
        {
            info.cellName = CellName;
            info.cellfriendlyName = CellFriendlyName;
            info.toolboxCategory = Category;
            info.treetoolboxCategory = SubCategory;
            info.tooltip = Tooltip;
            info.algfriendlyName = AlgFriendlyName;
            info.description = Description;
        }
        #endregion

        #region GetGrowthInformation
        /// <summary>
        /// Builds the growth description for both dimensions from the first-dimension mode and each
        /// dimension's count and pin boxes.
        /// </summary>
        private void GetGrowthInformation(ref DLLBuilderInfo buildInfo)
        {
            // Mode codes are None=1, Single=0, Horizontal=2, Multiple=3; an unexpected string
            // falls back to 1 like None.
            int nMode = 1;

            switch (GrowthMode)
            {
                case "None":        nMode = 1; break;
                case "Single":      nMode = 0; break;
                case "Horizontal":  nMode = 2; break;
                case "Multiple":    nMode = 3; break;
                default:            nMode = 1; break;
            }

            // Arguments go in the order minimum count, maximum count, mode code, input pins,
            // output pins; the decimal values fit in int because the boxes bound them.
            GrowthInfo growth = new GrowthInfo((int)nudMinGthCnt.Value,
                                                (int)nudMaxGthCnt.Value,
                                                nMode,
                                                (int)nudIPGwtPins.Value,
                                                (int)nudOPGwtPins.Value);


            // Without 2D growth the second dimension is a default-constructed GrowthInfo.
            GrowthInfo growth2D = new GrowthInfo();

            // When 2D growth is on, the mode is forced to Single, so nMode is 0 for both
            // dimensions.
            if (cbEnable2DGth.Checked == true)
            {
                growth2D = new GrowthInfo((int)nudMin2DGthCnt.Value,
                                            (int)nudMax2DGthCnt.Value,
                                            nMode,
                                            (int)nudIP2DGwtPins.Value,
                                            (int)nudOP2DGwtPins.Value);
            }

            buildInfo.aGrowthInfoA = growth;
            buildInfo.aGrowthInfoB = growth2D;
        }
        #endregion

        #region GetMiscalaneousInformation
        /// <summary>
        /// Turns the radio-button strings into the builder's numeric and flag forms.
        /// </summary>
        private void GetMiscInformation(ref DLLBuilderInfo info)
        {
            info.stackType = StackType;
            info.precision = Precision;

            // Interleave becomes 0, any other value (only Block can occur) becomes 1.
            info.paramArrangeType = (ParamArrangement == "Interleave" ? DLLBuilderInfo.ParamArrangeType.PAT_Interleave : DLLBuilderInfo.ParamArrangeType.PAT_Trace);
            // True means Distinct labelling, false means Repeat.
            info.bPinLabelScheme = (LabelScheme == "Repeat" ? false : true);
        }
        #endregion

        #region GetAssemblyInfoDetails

        /// <summary>
        /// Each property read here may normalise its box first, so the builder receives validated
        /// version strings.
        /// </summary>
        private void GetAssemblyInfoDetails(ref DLLBuilderInfo info)
        {
            info.AIProductName = AIProdName;
            info.AIDescription = AIDescription;
            info.AIVersion = AIVersion;
            info.AICopyright = AICopyright;
            info.AICompVersions = AICompVersions;
        }
        #endregion

        #endregion

        #region Private

        #region Functions
        /// <summary>
        /// Checks both dimensions whenever any minimum changes, e.g. min 5 with max 3 becomes min
        /// 3; the assignment raises ValueChanged again, which finds nothing left to clamp and
        /// stops.
        /// </summary>
        private void RestrictMinGrowthCount()
        {
            if (nudMinGthCnt.Value > nudMaxGthCnt.Value)
            {
                nudMinGthCnt.Value = nudMaxGthCnt.Value;
            }

            if (nudMin2DGthCnt.Value > nudMax2DGthCnt.Value)
            {
                nudMin2DGthCnt.Value = nudMax2DGthCnt.Value;
            }
        }

        /// <summary>
        /// Raises the maximum to the minimum instead of lowering the minimum, so the box just
        /// edited yields: max 2 entered with min 4 becomes max 4.
        /// </summary>
        private void RestrictMaxGrowthCount()
        {
            if (nudMaxGthCnt.Value < nudMinGthCnt.Value)
            {
                nudMaxGthCnt.Value = nudMinGthCnt.Value;
            }

            if (nudMax2DGthCnt.Value < nudMin2DGthCnt.Value)
            {
                nudMax2DGthCnt.Value = nudMin2DGthCnt.Value;
            }
        }

        /// <summary>
        /// Clamps both input pin boxes to _inputPins, e.g. limit 4 and entered 6 gives 4.
        /// </summary>
        private void RestrictInputGrowthPins()
        {
            if (nudIPGwtPins.Value > _inputPins)
            {
                nudIPGwtPins.Value = _inputPins;
            }

            if (nudIP2DGwtPins.Value > _inputPins)
            {
                nudIP2DGwtPins.Value = _inputPins;
            }
        }

        /// <summary>
        /// Same clamping for both output pin boxes against _outputPins.
        /// </summary>
        private void RestrictOutputGrowthPins()
        {
            if (nudOPGwtPins.Value > _outputPins)
            {
                nudOPGwtPins.Value = _outputPins;
            }

            if (nudOP2DGwtPins.Value > _outputPins)
            {
                nudOP2DGwtPins.Value = _outputPins;
            }
        }

        /// <summary>
        /// Driven by the None button alone; any other mode enables the growth controls.
        /// </summary>
        private void EnableDisableGrowth()
        {
            if (growAlgNone.Checked == true)
            {
                gpBox_Growth_Growth_Count.Enabled = false;
                gpBox_Growth_Growth_Pins.Enabled = false;

                // Unchecking the 2D box here fires its own handler, which re-enables the growth
                // mode group.
                cbEnable2DGth.Enabled = false;
                cbEnable2DGth.Checked = false;

                // The parameter arrangement and labelling groups are only editable when some
                // growth mode is chosen.
                groupBox4.Enabled = false;
                groupBox5.Enabled = false;
            }
            else
            {
                gpBox_Growth_Growth_Count.Enabled = true;
                gpBox_Growth_Growth_Pins.Enabled = true;

                cbEnable2DGth.Enabled = true;

                groupBox4.Enabled = true;
                groupBox5.Enabled = true;
            }
        }

        /// <summary>
        /// 2D growth needs the Single mode, so enabling it forces Single and locks the mode group
        /// until it is turned off again.
        /// </summary>
        private void EnableDisable2DGrowth()
        {
            if (cbEnable2DGth.Checked == true)
            {
                gpBox_Growth_2DGrowth_Count.Enabled = true;
                gpBox_Growth_2DGrowth_Pins.Enabled = true;

                // Checking Single unchecks None, whose handler enables the first-dimension growth
                // groups.
                GrowthMode = "Single";
                gpBox_Growth_Growth_Mode.Enabled = false;

                nudOPGwtPins.Enabled = false;
                nudIP2DGwtPins.Enabled = false;
            }
            else
            {
                gpBox_Growth_2DGrowth_Count.Enabled = false;
                gpBox_Growth_2DGrowth_Pins.Enabled = false;

                gpBox_Growth_Growth_Mode.Enabled = true;
                nudOPGwtPins.Enabled = true;
                nudIP2DGwtPins.Enabled = true;
            }

        }

        /// <summary>
        /// Attaches the hover help for the five toolbox text boxes; the texts describe the expected
        /// input, while the text-changed handlers do the filtering.
        /// </summary>
        private void SetToolTip()
        {
            toolTipSettings.SetToolTip(tbName,
                                        "\r\nThe Algorithm name is used for any files the designer creates.\r\n" +
                                        "Therefore it is restricted to:\r\n" +
                                        "  Islands Styles and Number [_0 - _9]\r\n" +
                                        "  Underscores [_]\r\n" +
                                        "  Lower and Upper Case Letters [a - z] [A - Z]\r\n" +
                                        "No Spaces or Special symbols are allowed.\r\n");

            toolTipSettings.SetToolTip(tbCellName,
                                        "\r\nThe Cell Friendly name will be added to the ToolBox when the algorithm is installed.\r\n" +
                                        "This name is only used by the library manager and is designed for the end users.\r\n" +
                                        "Therefore this field allows:\r\n" +
                                        "  Islands Style Numbers [_0 - _9]\r\n" +
                                        "  Special Characters:    :  `  \"  (  )  ,  -  .  /  <  >  _\r\n" +
                                        "  White Spaces:                  Space\r\n" +
                                        "  Lower and Upper Case Letters [a - z] [A - Z]\r\n" +
                                        "No Math symbols are allowed (no +, -, *, #, ^ etc).\r\n");

            toolTipSettings.SetToolTip(tbDescription,
                                        "\r\nThe Description will only appear in the Library Manager.\r\n" +
                                        "It is used for development purposes and for end users to decide whether\r\n" +
                                        "they want to implement the Cell or not.\r\n" +
                                        "Therefore this field allows:\r\n" +
                                        "  Islands Style Numbers [_0 - _9]\r\n" +
                                        "  Special Characters:    :  ;  `  ~  !  %  $  #  @  &  *  =  +  ^  |  ?  \"  (  )  '  {  }  [  ]  ,  .  /  <  >  _  \\\r\n" +
                                        "  White Spaces:                  Space\r\n" +
                                        "  Lower and Upper Case Letters [a - z] [A - Z]\r\n");

            toolTipSettings.SetToolTip(tbToolTip,
                                        "\r\nThe Tooltip is what the end users will read when they mouse-over the Cell " +
                                        "in the toolbox.\r\n" +
                                        "It is used by the end users to decide whether they want to implement\r\n" +
                                        "the algorithm or not.\r\n" +
                                        "Therefore this field allows:\r\n" +
                                        "  Islands Style Numbers [_0 - _9]\r\n" +
                                        "  Special Characters:    :  ;  `  ~  !  %  $  #  @  &  *  =  +  ^  |  ?  \"  (  )  '  {  }  [  ]  ,  .  /  <  >  _  \\\r\n" +
                                        "  White Spaces:                  Space\r\n" +
                                        "  Lower and Upper Case Letters [a - z] [A - Z]\r\n");

            // The default named here matches the subcategory GetCategory returns for an entry
            // without a dot.
            toolTipSettings.SetToolTip(tbCategory,
                                        "\r\nThe Category name(s) are used to locate a specific algorithm in the toolbox.\r\n" +
                                        "It can either be:\r\n" +
                                        "  One-Level    : MyFirstComponent\r\n" +
                                        "  Two-Levels   : Leveling_1.Leveling_2 etc.\r\n" +
                                        "If nothing is specified then it defaults to:\r\n" +
                                        "  MyFirstComponent\r\n" +
                                        "This field allows:\r\n" +
                                        "  Islands Style Numbers [_0 - _9]\r\n" +
                                        "  Special Character:    .\r\n" +
                                        "  Underscores [_]\r\n" +
                                        "  Lower and Upper Case Letters [a - z] [A - Z]\r\n" +
                                        "No other characters are allowed.");
        }

        /// <summary>
        /// Order matters: growth mode is set before EnableDisableGrowth so the growth groups are
        /// disabled, and the 2D box is cleared before EnableDisable2DGrowth so the mode group is
        /// unlocked.
        /// </summary>
        private void SetDefaultSettings()
        {
            //
            // toolbox
            //
            CellName = string.Empty;
            CellFriendlyName = string.Empty;
            Description = string.Empty;
            Tooltip = string.Empty;
            Category = string.Empty;
            SubCategory = string.Empty;

            //
            // growth
            //
            GrowthMode = "None";
            // Counts start at 1, their smallest allowed value, and pins at 0.
            nudMinGthCnt.Value = 1;
            nudMaxGthCnt.Value = 1;
            nudIPGwtPins.Value = 0;
            nudOPGwtPins.Value = 0;
            EnableDisableGrowth();

            //
            // 2d growth
            //
            cbEnable2DGth.Checked = false;
            nudMin2DGthCnt.Value = 1;
            nudMax2DGthCnt.Value = 1;
            nudIP2DGwtPins.Value = 0;
            nudOP2DGwtPins.Value = 0;
            // Runs with the box unchecked, so it disables the 2D groups and re-enables the mode
            // group.
            EnableDisable2DGrowth();

            //
            // precision
            //
            Precision = "Single";

            //
            // miscalaneous
            //
            StackType = "None";
            ParamArrangement = "Interleave";
            LabelScheme = "Repeat";

            //
            // assembly properties
            //
            AIProdName = string.Empty;
            AIDescription = string.Empty;
            // The only non-empty assembly default, so a fresh cell always has a valid version.
            AIVersion = "1.0.0.0";
            AICopyright = string.Empty;
            // An empty list leaves the compatible versions box empty.
            AICompVersions = new ArrayList();

        }

        /// <summary>
        /// Depth-first list of every descendant control, parents before children, so nested text
        /// boxes inside tab pages and group boxes are found.
        /// </summary>
        private List<Control> GetRecursiveList(System.Windows.Forms.Control parentControl)
        {
            List<Control> list = new List<Control>();

            foreach (Control control in parentControl.Controls)
            {
                list.Add(control);
                list.AddRange(GetRecursiveList(control));
            }
            return list;
        }

        #endregion

        #region Actions (Cut Copy Paste etc)

        /// <summary>
        /// Scans every control for the focused TextBox and applies the action to it; only one
        /// control can be focused, so at most one box is affected.
        /// </summary>
        private void PerformCutCopyPaste(string action)
        {
            List<Control> cList = new List<Control>();

            cList = GetRecursiveList(this);
            foreach (Control ctrl in cList)
            {
                if (ctrl is TextBox && ctrl.Focused == true)
                {
                    switch (action.ToUpper().Replace(" ", ""))
                    {
                        case "CUT": (ctrl as TextBox).Cut(); break;
                        case "COPY": (ctrl as TextBox).Copy(); break;
                        case "PASTE": (ctrl as TextBox).Paste(); break;
                        case "SELECTALL": (ctrl as TextBox).SelectAll(); break;
                        // Acts as a forward delete: with no selection, one character after the
                        // caret is selected and removed, e.g. "abc" with the caret after "a"
                        // becomes "ac".
                        case "DELETE":
                            // An empty box or an existing selection skips the one-character
                            // selection, so the selection alone is cleared.
                            if ((ctrl as TextBox).SelectedText == string.Empty && (ctrl as TextBox).Text != string.Empty)
                            {
                                (ctrl as TextBox).SelectionLength = 1;
                            }
                            (ctrl as TextBox).SelectedText = string.Empty;
                            break;
                    }
                }
            }
        }

        #endregion

        #region Buffer Methods

        /// <summary>
        /// Spaces become underscores, every other character that is not a letter, digit or
        /// underscore is removed, e.g. "my alg!" becomes "my_alg"; Char.IsLetterOrDigit also keeps
        /// non-ASCII letters and digits.
        /// </summary>
        private void FormatNameField(object sender)
        {
            //
            // name can only have [a - z] [A - Z] 0 - 9] "_"
            //
            (sender as TextBox).Text = (sender as TextBox).Text.Replace(' ', '_');

            // Snapshot taken after the space replacement, so the loop sees underscores where
            // spaces were and never turns them into blanks again.
            string data = (sender as TextBox).Text;
            
            for (int i = 0; i < data.Length; i++ )
            {
                char c = data[i];
                // Replace swaps every occurrence of the character at once, and the final Replace
                // below removes the blanks this produces.
                if (Char.IsLetterOrDigit(c) == false && c != '_')
                {
                    (sender as TextBox).Text = (sender as TextBox).Text.Replace(c.ToString(), " ");
                }
            }

            (sender as TextBox).Text = (sender as TextBox).Text.Replace(" ", "");
        }
        
        /// <summary>
        /// Forbidden characters are swapped for "-" and then all "-" are removed, so "a/b-c"
        /// becomes "abc": a hyphen the user typed is removed as well.
        /// </summary>
        private void FormatDescriptionField(object sender)
        {
            //
            // description can not have \ / : ? " < > |
            //
            string data = (sender as TextBox).Text;

            for (int i = 0; i < data.Length; i++)
            {
                char c = data[i];
                // The set is \ / : ? " < > |; all other characters pass unchanged.
                if (c == '\\' || c == '/' || c == ':' || c == '?' || c == '\"' || c == '<' || c == '>' || c == '|')
                {
                    (sender as TextBox).Text = (sender as TextBox).Text.Replace(c.ToString(), "-");
                }
            }

            (sender as TextBox).Text = (sender as TextBox).Text.Replace("-", "");
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Shared by the minimum boxes of both dimensions, since the clamp checks both pairs.
        /// </summary>
        private void MinGrowthCount_Value_Changed(object sender, System.EventArgs e)
        {
            RestrictMinGrowthCount();
            ControlModified();
        }

        /// <summary>
        /// Shared by both maximum boxes; in the Distinct scheme a new maximum also tells listeners
        /// to rebuild labels.
        /// </summary>
        private void MaxGrowthCount_Value_Changed(object sender, System.EventArgs e)
        {
            RestrictMaxGrowthCount();
            ControlModified();

            // Labels only depend on these counts in the Distinct scheme, so Repeat skips the
            // event.
            if (LabelScheme == "Distinct")
                LabelingSchemeModified();
        }

        /// <summary>
        /// Shared by both input pin boxes; clamping happens before listeners are told of the
        /// change.
        /// </summary>
        private void GrowthInputPin_Value_Changed(object sender, System.EventArgs e)
        {
            RestrictInputGrowthPins();
            ControlModified();

            if (LabelScheme == "Distinct")
                LabelingSchemeModified();
        }

        private void GrowthOutputPin_Value_Changed(object sender, System.EventArgs e)
        {
            RestrictOutputGrowthPins();
            ControlModified();

            if (LabelScheme == "Distinct")
                LabelingSchemeModified();
        }

        /// <summary>
        /// Toggles the 2D groups and growth mode lock, then reports the change.
        /// </summary>
        private void Enable2DGrowth_Checked_Changed(object sender, System.EventArgs e)
        {
            EnableDisable2DGrowth();
            ControlModified();

            if (LabelScheme == "Distinct")
                LabelingSchemeModified();
        }

        /// <summary>
        /// Wired only to the None button, whose checked state alone decides whether growth controls
        /// are enabled.
        /// </summary>
        private void EnableGrowth_Checked_Changed(object sender, System.EventArgs e)
        {
            EnableDisableGrowth();
            ControlModified();
        }

        /// <summary>
        /// Filters tbName on every keystroke; setting Text from inside the handler runs it again on
        /// the filtered text.
        /// </summary>
        private void Name_Text_Changed(object sender, System.EventArgs e)
        {
            FormatNameField(sender);
            ControlModified();
        }

        private void Description_Text_Changed(object sender, System.EventArgs e)
        {
            FormatDescriptionField(sender);
            ControlModified();
        }

        /// <summary>
        /// Catch-all for controls that need no filtering or clamping, only the change notification.
        /// </summary>
        private void Control_Value_Changed(object sender, System.EventArgs e)
        {
            ControlModified();
        }

        /// <summary>
        /// Fires for both radio buttons on each switch, once as one unchecks and once as the other
        /// checks, so listeners see two events per change.
        /// </summary>
        private void LabelScheme_Value_Changed(object sender, System.EventArgs e)
        {
            LabelingSchemeModified();
            ControlModified();
        }

        /// <summary>
        /// Wired to Leave rather than TextChanged, so partly typed versions are not rejected while
        /// the user is still typing.
        /// </summary>
        private void LibVersion_Changed(object sender, System.EventArgs e)
        {
            CheckAndCorrectVersion(true);
        }

        private void CompatibleVersion_Changed(object sender, System.EventArgs e)
        {
            CheckAndCorrectCompatibleVersion(true);
        }

        private void CheckAndCorrectVersion(bool bShowMessage)
        {
            try
            {
                Version ver = new Version( tbVersion.Text );
                tbVersion.Text = ver.ToString( );
            }
            catch
            {
                if (bShowMessage == true && tbVersion.Text != string.Empty)
                {
                    SigmaMessageBox.Show("Version is not a valid!\nDefaulting to 1.0.0.0", "Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                tbVersion.Text = "1.0.0.0";
            }
        }

        /// <summary>
        /// Rewrites tbComVer keeping only parseable versions, each followed by ";", e.g.
        /// "1.0;bad;2.01;" becomes "1.0;2.1;" with one warning for "bad".
        /// </summary>
        private void CheckAndCorrectCompatibleVersion(bool bShowMessage)
        {
            bool bMessageSent = false;

            string finalVersions = string.Empty;

            string s = tbComVer.Text;
            // A trailing semicolon yields an empty last piece, which fails to parse and is dropped
            // without a message.
            string[] versions = s.Split( new char[]{ ';' } );
            
            if (versions != null)
            {
                //
                // check if versions are valid, and remove if not
                //
                for (int i = 0; i < versions.Length; i++)
                {
                    try
                    {
                        Version ver = new Version(versions[i]);
                        versions[i] = ver.ToString();
                    }
                    catch
                    {
                        // bMessageSent limits the warning to one box per call, however many
                        // entries are invalid.
                        if (bShowMessage == true && tbComVer.Text != string.Empty)
                        {
                            if (versions[i] != "" && !bMessageSent)
                            {
                                SigmaMessageBox.Show("There exists a version in the compatibility field which is not valid!\n" +
                                                    "Removing that version from field."
                                                    , "Sharc Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                bMessageSent = true;
                            }
                        }

                        // Failed entries are blanked in place so the joining loop below can skip
                        // them.
                        versions[i] = string.Empty;
                    }
                }

                //
                // create one string from compatible version
                //
                for (int i = 0; i < versions.Length; i++)
                {
                    // Skips blank entries and entries made only of spaces.
                    if (versions[i] != string.Empty && versions[i].Replace ( " ", "" ) != string.Empty )
                    {
                        finalVersions += versions[i] + ";";
                    }
                }
            }

            // An all-invalid or empty field ends up as an empty string.
            tbComVer.Text = finalVersions;
        }
        #endregion
        #endregion

        #region Windows Form Designer generated code

        #region Dispose

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.tabCtlSettings = new System.Windows.Forms.TabControl();
            this.tabPgTBSettings = new System.Windows.Forms.TabPage();
            this.tbCategory = new System.Windows.Forms.TextBox();
            this.tbToolTip = new System.Windows.Forms.TextBox();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.tbCellName = new System.Windows.Forms.TextBox();
            this.tbName = new System.Windows.Forms.TextBox();
            this._lblCategory = new System.Windows.Forms.Label();
            this._lblToolTip = new System.Windows.Forms.Label();
            this._lblDescription = new System.Windows.Forms.Label();
            this._lblCellName = new System.Windows.Forms.Label();
            this._lblName = new System.Windows.Forms.Label();
            this.lblCategory = new System.Windows.Forms.Label();
            this.lblToolTip = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblCellName = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.tabPgGrowth = new System.Windows.Forms.TabPage();
            this.tabCtlGrowth = new System.Windows.Forms.TabControl();
            this.tabPgGrowthA = new System.Windows.Forms.TabPage();
            this.gpBox_Growth_Growth_Pins = new System.Windows.Forms.GroupBox();
            this.lblOutPins = new System.Windows.Forms.Label();
            this.lblInPins = new System.Windows.Forms.Label();
            this.nudOPGwtPins = new System.Windows.Forms.NumericUpDown();
            this.nudIPGwtPins = new System.Windows.Forms.NumericUpDown();
            this.gpBox_Growth_Growth_Count = new System.Windows.Forms.GroupBox();
            this.lblMaxGth = new System.Windows.Forms.Label();
            this.lblMinGth = new System.Windows.Forms.Label();
            this.nudMaxGthCnt = new System.Windows.Forms.NumericUpDown();
            this.nudMinGthCnt = new System.Windows.Forms.NumericUpDown();
            this.gpBox_Growth_Growth_Mode = new System.Windows.Forms.GroupBox();
            this.growAlgHori = new System.Windows.Forms.RadioButton();
            this.growAlgMulti = new System.Windows.Forms.RadioButton();
            this.growAlgSingle = new System.Windows.Forms.RadioButton();
            this.growAlgNone = new System.Windows.Forms.RadioButton();
            this.tabPgGrowthB = new System.Windows.Forms.TabPage();
            this.gpBox_Growth_2DGrowth_Pins = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.nudOP2DGwtPins = new System.Windows.Forms.NumericUpDown();
            this.nudIP2DGwtPins = new System.Windows.Forms.NumericUpDown();
            this.gpBox_Growth_2DGrowth_Count = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.nudMax2DGthCnt = new System.Windows.Forms.NumericUpDown();
            this.nudMin2DGthCnt = new System.Windows.Forms.NumericUpDown();
            this.cbEnable2DGth = new System.Windows.Forms.CheckBox();
            this.tabPgMisc = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.addAlgHor = new System.Windows.Forms.RadioButton();
            this.addAlgMult = new System.Windows.Forms.RadioButton();
            this.addAlgSingle = new System.Windows.Forms.RadioButton();
            this.addAlgNone = new System.Windows.Forms.RadioButton();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.rbLblDistinct = new System.Windows.Forms.RadioButton();
            this.rbLblRepeat = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.rbParamBlk = new System.Windows.Forms.RadioButton();
            this.rbParamInter = new System.Windows.Forms.RadioButton();
            this.tabPgAsmInfo = new System.Windows.Forms.TabPage();
            this.tbComVer = new System.Windows.Forms.TextBox();
            this.tbCopyright = new System.Windows.Forms.TextBox();
            this.tbVersion = new System.Windows.Forms.TextBox();
            this.tbAIDesc = new System.Windows.Forms.TextBox();
            this.tbProdName = new System.Windows.Forms.TextBox();
            this.lblAICompatible = new System.Windows.Forms.Label();
            this.lblAICR = new System.Windows.Forms.Label();
            this.lblAIVer = new System.Windows.Forms.Label();
            this.lblAIDesc = new System.Windows.Forms.Label();
            this.lblAIProd = new System.Windows.Forms.Label();
            this.toolTipSettings = new System.Windows.Forms.ToolTip(this.components);
            this.tabCtlSettings.SuspendLayout();
            this.tabPgTBSettings.SuspendLayout();
            this.tabPgGrowth.SuspendLayout();
            this.tabCtlGrowth.SuspendLayout();
            this.tabPgGrowthA.SuspendLayout();
            this.gpBox_Growth_Growth_Pins.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudOPGwtPins)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudIPGwtPins)).BeginInit();
            this.gpBox_Growth_Growth_Count.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxGthCnt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMinGthCnt)).BeginInit();
            this.gpBox_Growth_Growth_Mode.SuspendLayout();
            this.tabPgGrowthB.SuspendLayout();
            this.gpBox_Growth_2DGrowth_Pins.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudOP2DGwtPins)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudIP2DGwtPins)).BeginInit();
            this.gpBox_Growth_2DGrowth_Count.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMax2DGthCnt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMin2DGthCnt)).BeginInit();
            this.tabPgMisc.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tabPgAsmInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabCtlSettings
            // 
            this.tabCtlSettings.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabCtlSettings.Controls.Add(this.tabPgTBSettings);
            this.tabCtlSettings.Controls.Add(this.tabPgGrowth);
            this.tabCtlSettings.Controls.Add(this.tabPgAsmInfo);
            this.tabCtlSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCtlSettings.Location = new System.Drawing.Point(0, 0);
            this.tabCtlSettings.Name = "tabCtlSettings";
            this.tabCtlSettings.SelectedIndex = 0;
            this.tabCtlSettings.Size = new System.Drawing.Size(508, 325);
            this.tabCtlSettings.TabIndex = 23;
            // 
            // tabPgTBSettings
            // 
            this.tabPgTBSettings.BackColor = System.Drawing.SystemColors.Control;
            this.tabPgTBSettings.Controls.Add(this.tbCategory);
            this.tabPgTBSettings.Controls.Add(this.tbToolTip);
            this.tabPgTBSettings.Controls.Add(this.tbDescription);
            this.tabPgTBSettings.Controls.Add(this.tbCellName);
            this.tabPgTBSettings.Controls.Add(this.tbName);
            this.tabPgTBSettings.Controls.Add(this._lblCategory);
            this.tabPgTBSettings.Controls.Add(this._lblToolTip);
            this.tabPgTBSettings.Controls.Add(this._lblDescription);
            this.tabPgTBSettings.Controls.Add(this._lblCellName);
            this.tabPgTBSettings.Controls.Add(this._lblName);
            this.tabPgTBSettings.Controls.Add(this.lblCategory);
            this.tabPgTBSettings.Controls.Add(this.lblToolTip);
            this.tabPgTBSettings.Controls.Add(this.lblDescription);
            this.tabPgTBSettings.Controls.Add(this.lblCellName);
            this.tabPgTBSettings.Controls.Add(this.lblName);
            this.tabPgTBSettings.Location = new System.Drawing.Point(4, 25);
            this.tabPgTBSettings.Name = "tabPgTBSettings";
            this.tabPgTBSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabPgTBSettings.Size = new System.Drawing.Size(500, 296);
            this.tabPgTBSettings.TabIndex = 0;
            this.tabPgTBSettings.Text = "Tool Box Settings";
            this.tabPgTBSettings.UseVisualStyleBackColor = true;
            // 
            // tbCategory
            // 
            this.tbCategory.Location = new System.Drawing.Point(19, 247);
            this.tbCategory.Name = "tbCategory";
            this.tbCategory.Size = new System.Drawing.Size(460, 20);
            this.tbCategory.TabIndex = 59;
            this.tbCategory.TextChanged += new System.EventHandler(this.Control_Value_Changed);
            // 
            // tbToolTip
            // 
            this.tbToolTip.Location = new System.Drawing.Point(19, 195);
            this.tbToolTip.Name = "tbToolTip";
            this.tbToolTip.Size = new System.Drawing.Size(460, 20);
            this.tbToolTip.TabIndex = 58;
            this.tbToolTip.TextChanged += new System.EventHandler(this.Control_Value_Changed);
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(19, 143);
            this.tbDescription.MaxLength = 100;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size(460, 20);
            this.tbDescription.TabIndex = 57;
            this.tbDescription.TextChanged += new System.EventHandler(this.Description_Text_Changed);
            // 
            // tbCellName
            // 
            this.tbCellName.Location = new System.Drawing.Point(19, 91);
            this.tbCellName.MaxLength = 100;
            this.tbCellName.Name = "tbCellName";
            this.tbCellName.Size = new System.Drawing.Size(460, 20);
            this.tbCellName.TabIndex = 56;
            this.tbCellName.TextChanged += new System.EventHandler(this.Control_Value_Changed);
            // 
            // tbName
            // 
            this.tbName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tbName.Location = new System.Drawing.Point(19, 42);
            this.tbName.MaxLength = 256;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(460, 20);
            this.tbName.TabIndex = 54;
            this.tbName.TextChanged += new System.EventHandler(this.Name_Text_Changed);
            // 
            // _lblCategory
            // 
            this._lblCategory.AutoSize = true;
            this._lblCategory.ForeColor = System.Drawing.Color.Blue;
            this._lblCategory.Location = new System.Drawing.Point(301, 230);
            this._lblCategory.Name = "_lblCategory";
            this._lblCategory.Size = new System.Drawing.Size(180, 13);
            this._lblCategory.TabIndex = 67;
            this._lblCategory.Text = "( i.e.  myfirstcomponent )";
            // 
            // _lblToolTip
            // 
            this._lblToolTip.AutoSize = true;
            this._lblToolTip.ForeColor = System.Drawing.Color.Blue;
            this._lblToolTip.Location = new System.Drawing.Point(301, 178);
            this._lblToolTip.Name = "_lblToolTip";
            this._lblToolTip.Size = new System.Drawing.Size(126, 13);
            this._lblToolTip.TabIndex = 65;
            this._lblToolTip.Text = "( i.e.  Replaces a Trap )";
            // 
            // _lblDescription
            // 
            this._lblDescription.AutoSize = true;
            this._lblDescription.ForeColor = System.Drawing.Color.Blue;
            this._lblDescription.Location = new System.Drawing.Point(301, 126);
            this._lblDescription.Name = "_lblDescription";
            this._lblDescription.Size = new System.Drawing.Size(91, 13);
            this._lblDescription.TabIndex = 63;
            this._lblDescription.Text = "( i.e.  My Algorithm )";
            // 
            // _lblCellName
            // 
            this._lblCellName.AutoSize = true;
            this._lblCellName.ForeColor = System.Drawing.Color.Blue;
            this._lblCellName.Location = new System.Drawing.Point(301, 74);
            this._lblCellName.Name = "_lblCellName";
            this._lblCellName.Size = new System.Drawing.Size(82, 13);
            this._lblCellName.TabIndex = 61;
            this._lblCellName.Text = "( i.e.  MyMath )";
            // 
            // _lblName
            // 
            this._lblName.AutoSize = true;
            this._lblName.ForeColor = System.Drawing.Color.Blue;
            this._lblName.Location = new System.Drawing.Point(301, 25);
            this._lblName.Name = "_lblName";
            this._lblName.Size = new System.Drawing.Size(101, 13);
            this._lblName.TabIndex = 55;
            this._lblName.Text = "( i.e.  TrapFunc )";
            // 
            // lblCategory
            // 
            this.lblCategory.AutoSize = true;
            this.lblCategory.Location = new System.Drawing.Point(16, 230);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(118, 13);
            this.lblCategory.TabIndex = 66;
            this.lblCategory.Text = "Tool Box Category *";
            // 
            // lblToolTip
            // 
            this.lblToolTip.AutoSize = true;
            this.lblToolTip.Location = new System.Drawing.Point(16, 178);
            this.lblToolTip.Name = "lblToolTip";
            this.lblToolTip.Size = new System.Drawing.Size(83, 13);
            this.lblToolTip.TabIndex = 64;
            this.lblToolTip.Text = "Tool Box Tooltip";
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(16, 126);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(104, 13);
            this.lblDescription.TabIndex = 62;
            this.lblDescription.Text = "Tool Box Description";
            // 
            // lblCellName
            // 
            this.lblCellName.AutoSize = true;
            this.lblCellName.Location = new System.Drawing.Point(16, 74);
            this.lblCellName.Name = "lblCellName";
            this.lblCellName.Size = new System.Drawing.Size(111, 13);
            this.lblCellName.TabIndex = 60;
            this.lblCellName.Text = "Tool Box Cell Name *";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(16, 25);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(38, 13);
            this.lblName.TabIndex = 53;
            this.lblName.Text = "Name *";
            // 
            // tabPgGrowth
            // 
            this.tabPgGrowth.BackColor = System.Drawing.SystemColors.Control;
            this.tabPgGrowth.Controls.Add(this.tabCtlGrowth);
            this.tabPgGrowth.Location = new System.Drawing.Point(4, 25);
            this.tabPgGrowth.Name = "tabPgGrowth";
            this.tabPgGrowth.Padding = new System.Windows.Forms.Padding(3);
            this.tabPgGrowth.Size = new System.Drawing.Size(500, 296);
            this.tabPgGrowth.TabIndex = 1;
            this.tabPgGrowth.Text = "Growth Equations";
            this.tabPgGrowth.UseVisualStyleBackColor = true;
            // 
            // tabCtlGrowth
            // 
            this.tabCtlGrowth.Controls.Add(this.tabPgGrowthA);
            this.tabCtlGrowth.Controls.Add(this.tabPgGrowthB);
            this.tabCtlGrowth.Controls.Add(this.tabPgMisc);
            this.tabCtlGrowth.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCtlGrowth.Location = new System.Drawing.Point(3, 3);
            this.tabCtlGrowth.Name = "tabCtlGrowth";
            this.tabCtlGrowth.SelectedIndex = 0;
            this.tabCtlGrowth.Size = new System.Drawing.Size(494, 290);
            this.tabCtlGrowth.TabIndex = 29;
            // 
            // tabPgGrowthA
            // 
            this.tabPgGrowthA.Controls.Add(this.gpBox_Growth_Growth_Pins);
            this.tabPgGrowthA.Controls.Add(this.gpBox_Growth_Growth_Count);
            this.tabPgGrowthA.Controls.Add(this.gpBox_Growth_Growth_Mode);
            this.tabPgGrowthA.Location = new System.Drawing.Point(4, 22);
            this.tabPgGrowthA.Name = "tabPgGrowthA";
            this.tabPgGrowthA.Padding = new System.Windows.Forms.Padding(3);
            this.tabPgGrowthA.Size = new System.Drawing.Size(486, 264);
            this.tabPgGrowthA.TabIndex = 0;
            this.tabPgGrowthA.Text = "1st Dimension";
            this.tabPgGrowthA.UseVisualStyleBackColor = true;
            // 
            // gpBox_Growth_Growth_Pins
            // 
            this.gpBox_Growth_Growth_Pins.Controls.Add(this.lblOutPins);
            this.gpBox_Growth_Growth_Pins.Controls.Add(this.lblInPins);
            this.gpBox_Growth_Growth_Pins.Controls.Add(this.nudOPGwtPins);
            this.gpBox_Growth_Growth_Pins.Controls.Add(this.nudIPGwtPins);
            this.gpBox_Growth_Growth_Pins.Location = new System.Drawing.Point(229, 140);
            this.gpBox_Growth_Growth_Pins.Name = "gpBox_Growth_Growth_Pins";
            this.gpBox_Growth_Growth_Pins.Size = new System.Drawing.Size(235, 105);
            this.gpBox_Growth_Growth_Pins.TabIndex = 34;
            this.gpBox_Growth_Growth_Pins.TabStop = false;
            this.gpBox_Growth_Growth_Pins.Text = "Pins";
            // 
            // lblOutPins
            // 
            this.lblOutPins.AutoSize = true;
            this.lblOutPins.Location = new System.Drawing.Point(105, 69);
            this.lblOutPins.Name = "lblOutPins";
            this.lblOutPins.Size = new System.Drawing.Size(111, 13);
            this.lblOutPins.TabIndex = 3;
            this.lblOutPins.Text = "Number Of Out Pins";
            // 
            // lblInPins
            // 
            this.lblInPins.AutoSize = true;
            this.lblInPins.Location = new System.Drawing.Point(105, 34);
            this.lblInPins.Name = "lblInPins";
            this.lblInPins.Size = new System.Drawing.Size(103, 13);
            this.lblInPins.TabIndex = 2;
            this.lblInPins.Text = "Number Of In Pins";
            // 
            // nudOPGwtPins
            // 
            this.nudOPGwtPins.Location = new System.Drawing.Point(15, 65);
            this.nudOPGwtPins.Name = "nudOPGwtPins";
            this.nudOPGwtPins.Size = new System.Drawing.Size(73, 20);
            this.nudOPGwtPins.TabIndex = 1;
            this.nudOPGwtPins.ValueChanged += new System.EventHandler(this.GrowthOutputPin_Value_Changed);
            // 
            // nudIPGwtPins
            // 
            this.nudIPGwtPins.Location = new System.Drawing.Point(15, 30);
            this.nudIPGwtPins.Name = "nudIPGwtPins";
            this.nudIPGwtPins.Size = new System.Drawing.Size(73, 20);
            this.nudIPGwtPins.TabIndex = 0;
            this.nudIPGwtPins.ValueChanged += new System.EventHandler(this.GrowthInputPin_Value_Changed);
            // 
            // gpBox_Growth_Growth_Count
            // 
            this.gpBox_Growth_Growth_Count.Controls.Add(this.lblMaxGth);
            this.gpBox_Growth_Growth_Count.Controls.Add(this.lblMinGth);
            this.gpBox_Growth_Growth_Count.Controls.Add(this.nudMaxGthCnt);
            this.gpBox_Growth_Growth_Count.Controls.Add(this.nudMinGthCnt);
            this.gpBox_Growth_Growth_Count.Location = new System.Drawing.Point(229, 15);
            this.gpBox_Growth_Growth_Count.Name = "gpBox_Growth_Growth_Count";
            this.gpBox_Growth_Growth_Count.Size = new System.Drawing.Size(235, 105);
            this.gpBox_Growth_Growth_Count.TabIndex = 33;
            this.gpBox_Growth_Growth_Count.TabStop = false;
            this.gpBox_Growth_Growth_Count.Text = "Growth Count";
            // 
            // lblMaxGth
            // 
            this.lblMaxGth.AutoSize = true;
            this.lblMaxGth.Location = new System.Drawing.Point(105, 69);
            this.lblMaxGth.Name = "lblMaxGth";
            this.lblMaxGth.Size = new System.Drawing.Size(88, 13);
            this.lblMaxGth.TabIndex = 3;
            this.lblMaxGth.Text = "Maximum Growth";
            // 
            // lblMinGth
            // 
            this.lblMinGth.AutoSize = true;
            this.lblMinGth.Location = new System.Drawing.Point(105, 34);
            this.lblMinGth.Name = "lblMinGth";
            this.lblMinGth.Size = new System.Drawing.Size(85, 13);
            this.lblMinGth.TabIndex = 2;
            this.lblMinGth.Text = "Minimum Growth";
            // 
            // nudMaxGthCnt
            // 
            this.nudMaxGthCnt.Location = new System.Drawing.Point(15, 65);
            this.nudMaxGthCnt.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.nudMaxGthCnt.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMaxGthCnt.Name = "nudMaxGthCnt";
            this.nudMaxGthCnt.Size = new System.Drawing.Size(73, 20);
            this.nudMaxGthCnt.TabIndex = 1;
            this.nudMaxGthCnt.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMaxGthCnt.ValueChanged += new System.EventHandler(this.MaxGrowthCount_Value_Changed);
            // 
            // nudMinGthCnt
            // 
            this.nudMinGthCnt.Location = new System.Drawing.Point(15, 30);
            this.nudMinGthCnt.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.nudMinGthCnt.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMinGthCnt.Name = "nudMinGthCnt";
            this.nudMinGthCnt.Size = new System.Drawing.Size(73, 20);
            this.nudMinGthCnt.TabIndex = 0;
            this.nudMinGthCnt.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMinGthCnt.ValueChanged += new System.EventHandler(this.MinGrowthCount_Value_Changed);
            // 
            // gpBox_Growth_Growth_Mode
            // 
            this.gpBox_Growth_Growth_Mode.Controls.Add(this.growAlgHori);
            this.gpBox_Growth_Growth_Mode.Controls.Add(this.growAlgMulti);
            this.gpBox_Growth_Growth_Mode.Controls.Add(this.growAlgSingle);
            this.gpBox_Growth_Growth_Mode.Controls.Add(this.growAlgNone);
            this.gpBox_Growth_Growth_Mode.Location = new System.Drawing.Point(15, 15);
            this.gpBox_Growth_Growth_Mode.Name = "gpBox_Growth_Growth_Mode";
            this.gpBox_Growth_Growth_Mode.Size = new System.Drawing.Size(193, 230);
            this.gpBox_Growth_Growth_Mode.TabIndex = 30;
            this.gpBox_Growth_Growth_Mode.TabStop = false;
            this.gpBox_Growth_Growth_Mode.Text = "Design Mode";
            // 
            // growAlgHori
            // 
            this.growAlgHori.AutoSize = true;
            this.growAlgHori.Location = new System.Drawing.Point(15, 125);
            this.growAlgHori.Name = "growAlgHori";
            this.growAlgHori.Size = new System.Drawing.Size(139, 17);
            this.growAlgHori.TabIndex = 10;
            this.growAlgHori.TabStop = true;
            this.growAlgHori.Text = "Has Horizontal Growth";
            this.growAlgHori.UseVisualStyleBackColor = true;
            this.growAlgHori.CheckedChanged += new System.EventHandler(this.Control_Value_Changed);
            // 
            // growAlgMulti
            // 
            this.growAlgMulti.AutoSize = true;
            this.growAlgMulti.Location = new System.Drawing.Point(15, 92);
            this.growAlgMulti.Name = "growAlgMulti";
            this.growAlgMulti.Size = new System.Drawing.Size(127, 17);
            this.growAlgMulti.TabIndex = 9;
            this.growAlgMulti.TabStop = true;
            this.growAlgMulti.Text = "Has Multi Dim Growth";
            this.growAlgMulti.UseVisualStyleBackColor = true;
            this.growAlgMulti.CheckedChanged += new System.EventHandler(this.Control_Value_Changed);
            // 
            // growAlgSingle
            // 
            this.growAlgSingle.AutoSize = true;
            this.growAlgSingle.Location = new System.Drawing.Point(15, 60);
            this.growAlgSingle.Name = "growAlgSingle";
            this.growAlgSingle.Size = new System.Drawing.Size(90, 17);
            this.growAlgSingle.TabIndex = 8;
            this.growAlgSingle.TabStop = true;
            this.growAlgSingle.Text = "Has 1D Growth";
            this.growAlgSingle.UseVisualStyleBackColor = true;
            this.growAlgSingle.CheckedChanged += new System.EventHandler(this.Control_Value_Changed);
            // 
            // growAlgNone
            // 
            this.growAlgNone.AutoSize = true;
            this.growAlgNone.Checked = true;
            this.growAlgNone.Location = new System.Drawing.Point(15, 27);
            this.growAlgNone.Name = "growAlgNone";
            this.growAlgNone.Size = new System.Drawing.Size(51, 17);
            this.growAlgNone.TabIndex = 7;
            this.growAlgNone.TabStop = true;
            this.growAlgNone.Text = "None";
            this.growAlgNone.UseVisualStyleBackColor = true;
            this.growAlgNone.CheckedChanged += new System.EventHandler(this.EnableGrowth_Checked_Changed);
            // 
            // tabPgGrowthB
            // 
            this.tabPgGrowthB.Controls.Add(this.gpBox_Growth_2DGrowth_Pins);
            this.tabPgGrowthB.Controls.Add(this.gpBox_Growth_2DGrowth_Count);
            this.tabPgGrowthB.Controls.Add(this.cbEnable2DGth);
            this.tabPgGrowthB.Location = new System.Drawing.Point(4, 22);
            this.tabPgGrowthB.Name = "tabPgGrowthB";
            this.tabPgGrowthB.Size = new System.Drawing.Size(486, 264);
            this.tabPgGrowthB.TabIndex = 2;
            this.tabPgGrowthB.Text = "2nd Dimension";
            this.tabPgGrowthB.UseVisualStyleBackColor = true;
            // 
            // gpBox_Growth_2DGrowth_Pins
            // 
            this.gpBox_Growth_2DGrowth_Pins.Controls.Add(this.label1);
            this.gpBox_Growth_2DGrowth_Pins.Controls.Add(this.label2);
            this.gpBox_Growth_2DGrowth_Pins.Controls.Add(this.nudOP2DGwtPins);
            this.gpBox_Growth_2DGrowth_Pins.Controls.Add(this.nudIP2DGwtPins);
            this.gpBox_Growth_2DGrowth_Pins.Location = new System.Drawing.Point(231, 140);
            this.gpBox_Growth_2DGrowth_Pins.Name = "gpBox_Growth_2DGrowth_Pins";
            this.gpBox_Growth_2DGrowth_Pins.Size = new System.Drawing.Size(235, 105);
            this.gpBox_Growth_2DGrowth_Pins.TabIndex = 39;
            this.gpBox_Growth_2DGrowth_Pins.TabStop = false;
            this.gpBox_Growth_2DGrowth_Pins.Text = "Pins";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(105, 69);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(111, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Number Of Out Pins";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(105, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(103, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Number Of In Pins";
            // 
            // nudOP2DGwtPins
            // 
            this.nudOP2DGwtPins.Location = new System.Drawing.Point(15, 65);
            this.nudOP2DGwtPins.Name = "nudOP2DGwtPins";
            this.nudOP2DGwtPins.Size = new System.Drawing.Size(73, 20);
            this.nudOP2DGwtPins.TabIndex = 1;
            this.nudOP2DGwtPins.ValueChanged += new System.EventHandler(this.GrowthOutputPin_Value_Changed);
            // 
            // nudIP2DGwtPins
            // 
            this.nudIP2DGwtPins.Location = new System.Drawing.Point(15, 30);
            this.nudIP2DGwtPins.Name = "nudIP2DGwtPins";
            this.nudIP2DGwtPins.Size = new System.Drawing.Size(73, 20);
            this.nudIP2DGwtPins.TabIndex = 0;
            this.nudIP2DGwtPins.ValueChanged += new System.EventHandler(this.GrowthInputPin_Value_Changed);
            // 
            // gpBox_Growth_2DGrowth_Count
            // 
            this.gpBox_Growth_2DGrowth_Count.Controls.Add(this.label3);
            this.gpBox_Growth_2DGrowth_Count.Controls.Add(this.label4);
            this.gpBox_Growth_2DGrowth_Count.Controls.Add(this.nudMax2DGthCnt);
            this.gpBox_Growth_2DGrowth_Count.Controls.Add(this.nudMin2DGthCnt);
            this.gpBox_Growth_2DGrowth_Count.Location = new System.Drawing.Point(231, 15);
            this.gpBox_Growth_2DGrowth_Count.Name = "gpBox_Growth_2DGrowth_Count";
            this.gpBox_Growth_2DGrowth_Count.Size = new System.Drawing.Size(235, 105);
            this.gpBox_Growth_2DGrowth_Count.TabIndex = 38;
            this.gpBox_Growth_2DGrowth_Count.TabStop = false;
            this.gpBox_Growth_2DGrowth_Count.Text = "Growth Count";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(105, 69);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Maximum Growth";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(105, 34);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(85, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Minimum Growth";
            // 
            // nudMax2DGthCnt
            // 
            this.nudMax2DGthCnt.Location = new System.Drawing.Point(15, 65);
            this.nudMax2DGthCnt.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.nudMax2DGthCnt.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMax2DGthCnt.Name = "nudMax2DGthCnt";
            this.nudMax2DGthCnt.Size = new System.Drawing.Size(73, 20);
            this.nudMax2DGthCnt.TabIndex = 1;
            this.nudMax2DGthCnt.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMax2DGthCnt.ValueChanged += new System.EventHandler(this.MaxGrowthCount_Value_Changed);
            // 
            // nudMin2DGthCnt
            // 
            this.nudMin2DGthCnt.Location = new System.Drawing.Point(15, 30);
            this.nudMin2DGthCnt.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.nudMin2DGthCnt.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMin2DGthCnt.Name = "nudMin2DGthCnt";
            this.nudMin2DGthCnt.Size = new System.Drawing.Size(73, 20);
            this.nudMin2DGthCnt.TabIndex = 0;
            this.nudMin2DGthCnt.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudMin2DGthCnt.ValueChanged += new System.EventHandler(this.MinGrowthCount_Value_Changed);
            // 
            // cbEnable2DGth
            // 
            this.cbEnable2DGth.AutoSize = true;
            this.cbEnable2DGth.Location = new System.Drawing.Point(22, 15);
            this.cbEnable2DGth.Name = "cbEnable2DGth";
            this.cbEnable2DGth.Size = new System.Drawing.Size(113, 17);
            this.cbEnable2DGth.TabIndex = 37;
            this.cbEnable2DGth.Text = "Enable 2D Growth";
            this.cbEnable2DGth.UseVisualStyleBackColor = true;
            this.cbEnable2DGth.CheckedChanged += new System.EventHandler(this.Enable2DGrowth_Checked_Changed);
            // 
            // tabPgMisc
            // 
            this.tabPgMisc.Controls.Add(this.groupBox2);
            this.tabPgMisc.Controls.Add(this.groupBox5);
            this.tabPgMisc.Controls.Add(this.groupBox4);
            this.tabPgMisc.Location = new System.Drawing.Point(4, 22);
            this.tabPgMisc.Name = "tabPgMisc";
            this.tabPgMisc.Padding = new System.Windows.Forms.Padding(3);
            this.tabPgMisc.Size = new System.Drawing.Size(486, 264);
            this.tabPgMisc.TabIndex = 1;
            this.tabPgMisc.Text = "Miscellaneous";
            this.tabPgMisc.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.addAlgHor);
            this.groupBox2.Controls.Add(this.addAlgMult);
            this.groupBox2.Controls.Add(this.addAlgSingle);
            this.groupBox2.Controls.Add(this.addAlgNone);
            this.groupBox2.Location = new System.Drawing.Point(271, 16);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(193, 230);
            this.groupBox2.TabIndex = 35;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Stack Type";
            // 
            // addAlgHor
            // 
            this.addAlgHor.AutoSize = true;
            this.addAlgHor.Location = new System.Drawing.Point(15, 126);
            this.addAlgHor.Name = "addAlgHor";
            this.addAlgHor.Size = new System.Drawing.Size(139, 17);
            this.addAlgHor.TabIndex = 10;
            this.addAlgHor.TabStop = true;
            this.addAlgHor.Text = "Has Horizontal Growth";
            this.addAlgHor.UseVisualStyleBackColor = true;
            this.addAlgHor.CheckedChanged += new System.EventHandler(this.Control_Value_Changed);
            // 
            // addAlgMult
            // 
            this.addAlgMult.AutoSize = true;
            this.addAlgMult.Location = new System.Drawing.Point(15, 93);
            this.addAlgMult.Name = "addAlgMult";
            this.addAlgMult.Size = new System.Drawing.Size(127, 17);
            this.addAlgMult.TabIndex = 9;
            this.addAlgMult.TabStop = true;
            this.addAlgMult.Text = "Has Multi Dim Growth";
            this.addAlgMult.UseVisualStyleBackColor = true;
            this.addAlgMult.CheckedChanged += new System.EventHandler(this.Control_Value_Changed);
            // 
            // addAlgSingle
            // 
            this.addAlgSingle.AutoSize = true;
            this.addAlgSingle.Location = new System.Drawing.Point(15, 60);
            this.addAlgSingle.Name = "addAlgSingle";
            this.addAlgSingle.Size = new System.Drawing.Size(90, 17);
            this.addAlgSingle.TabIndex = 8;
            this.addAlgSingle.TabStop = true;
            this.addAlgSingle.Text = "Has 1D Growth";
            this.addAlgSingle.UseVisualStyleBackColor = true;
            this.addAlgSingle.CheckedChanged += new System.EventHandler(this.Control_Value_Changed);
            // 
            // addAlgNone
            // 
            this.addAlgNone.AutoSize = true;
            this.addAlgNone.Checked = true;
            this.addAlgNone.Location = new System.Drawing.Point(15, 27);
            this.addAlgNone.Name = "addAlgNone";
            this.addAlgNone.Size = new System.Drawing.Size(51, 17);
            this.addAlgNone.TabIndex = 7;
            this.addAlgNone.TabStop = true;
            this.addAlgNone.Text = "None";
            this.addAlgNone.UseVisualStyleBackColor = true;
            this.addAlgNone.CheckedChanged += new System.EventHandler(this.Control_Value_Changed);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.rbLblDistinct);
            this.groupBox5.Controls.Add(this.rbLblRepeat);
            this.groupBox5.Location = new System.Drawing.Point(17, 141);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(235, 105);
            this.groupBox5.TabIndex = 33;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Labeling Scheme";
            // 
            // rbLblDistinct
            // 
            this.rbLblDistinct.AutoSize = true;
            this.rbLblDistinct.BackColor = System.Drawing.Color.Transparent;
            this.rbLblDistinct.Location = new System.Drawing.Point(15, 65);
            this.rbLblDistinct.Name = "rbLblDistinct";
            this.rbLblDistinct.Size = new System.Drawing.Size(60, 17);
            this.rbLblDistinct.TabIndex = 12;
            this.rbLblDistinct.TabStop = true;
            this.rbLblDistinct.Text = "Distinct";
            this.rbLblDistinct.UseVisualStyleBackColor = false;
            this.rbLblDistinct.CheckedChanged += new System.EventHandler(this.LabelScheme_Value_Changed);
            // 
            // rbLblRepeat
            // 
            this.rbLblRepeat.AutoSize = true;
            this.rbLblRepeat.Checked = true;
            this.rbLblRepeat.Location = new System.Drawing.Point(15, 30);
            this.rbLblRepeat.Name = "rbLblRepeat";
            this.rbLblRepeat.Size = new System.Drawing.Size(60, 17);
            this.rbLblRepeat.TabIndex = 11;
            this.rbLblRepeat.TabStop = true;
            this.rbLblRepeat.Text = "Repeat";
            this.rbLblRepeat.UseVisualStyleBackColor = true;
            this.rbLblRepeat.CheckedChanged += new System.EventHandler(this.LabelScheme_Value_Changed);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.rbParamBlk);
            this.groupBox4.Controls.Add(this.rbParamInter);
            this.groupBox4.Location = new System.Drawing.Point(17, 16);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(235, 105);
            this.groupBox4.TabIndex = 34;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Parameter Arrangement";
            this.groupBox4.UseWaitCursor = true;
            // 
            // rbParamBlk
            // 
            this.rbParamBlk.AutoSize = true;
            this.rbParamBlk.BackColor = System.Drawing.Color.Transparent;
            this.rbParamBlk.Location = new System.Drawing.Point(15, 65);
            this.rbParamBlk.Name = "rbParamBlk";
            this.rbParamBlk.Size = new System.Drawing.Size(52, 17);
            this.rbParamBlk.TabIndex = 12;
            this.rbParamBlk.TabStop = true;
            this.rbParamBlk.Text = "Block";
            this.rbParamBlk.UseVisualStyleBackColor = false;
            this.rbParamBlk.UseWaitCursor = true;
            this.rbParamBlk.CheckedChanged += new System.EventHandler(this.Control_Value_Changed);
            // 
            // rbParamInter
            // 
            this.rbParamInter.AutoSize = true;
            this.rbParamInter.Checked = true;
            this.rbParamInter.Location = new System.Drawing.Point(15, 30);
            this.rbParamInter.Name = "rbParamInter";
            this.rbParamInter.Size = new System.Drawing.Size(78, 17);
            this.rbParamInter.TabIndex = 11;
            this.rbParamInter.TabStop = true;
            this.rbParamInter.Text = "Interleave";
            this.rbParamInter.UseVisualStyleBackColor = true;
            this.rbParamInter.UseWaitCursor = true;
            this.rbParamInter.CheckedChanged += new System.EventHandler(this.Control_Value_Changed);
            // 
            // tabPgAsmInfo
            // 
            this.tabPgAsmInfo.Controls.Add(this.tbComVer);
            this.tabPgAsmInfo.Controls.Add(this.tbCopyright);
            this.tabPgAsmInfo.Controls.Add(this.tbVersion);
            this.tabPgAsmInfo.Controls.Add(this.tbAIDesc);
            this.tabPgAsmInfo.Controls.Add(this.tbProdName);
            this.tabPgAsmInfo.Controls.Add(this.lblAICompatible);
            this.tabPgAsmInfo.Controls.Add(this.lblAICR);
            this.tabPgAsmInfo.Controls.Add(this.lblAIVer);
            this.tabPgAsmInfo.Controls.Add(this.lblAIDesc);
            this.tabPgAsmInfo.Controls.Add(this.lblAIProd);
            this.tabPgAsmInfo.Location = new System.Drawing.Point(4, 25);
            this.tabPgAsmInfo.Name = "tabPgAsmInfo";
            this.tabPgAsmInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabPgAsmInfo.Size = new System.Drawing.Size(500, 296);
            this.tabPgAsmInfo.TabIndex = 2;
            this.tabPgAsmInfo.Text = "Assembly Properties";
            this.tabPgAsmInfo.UseVisualStyleBackColor = true;
            // 
            // tbComVer
            // 
            this.tbComVer.Location = new System.Drawing.Point(22, 249);
            this.tbComVer.Name = "tbComVer";
            this.tbComVer.Size = new System.Drawing.Size(460, 20);
            this.tbComVer.TabIndex = 72;
            this.tbComVer.Leave += new System.EventHandler(this.CompatibleVersion_Changed);
            // 
            // tbCopyright
            // 
            this.tbCopyright.Location = new System.Drawing.Point(22, 197);
            this.tbCopyright.Name = "tbCopyright";
            this.tbCopyright.Size = new System.Drawing.Size(460, 20);
            this.tbCopyright.TabIndex = 71;
            this.tbCopyright.TextChanged += new System.EventHandler(this.Description_Text_Changed);
            // 
            // tbVersion
            // 
            this.tbVersion.Location = new System.Drawing.Point(22, 145);
            this.tbVersion.MaxLength = 100;
            this.tbVersion.Name = "tbVersion";
            this.tbVersion.Size = new System.Drawing.Size(102, 20);
            this.tbVersion.TabIndex = 70;
            this.tbVersion.Leave += new System.EventHandler(this.LibVersion_Changed);
            // 
            // tbAIDesc
            // 
            this.tbAIDesc.Location = new System.Drawing.Point(22, 93);
            this.tbAIDesc.MaxLength = 100;
            this.tbAIDesc.Name = "tbAIDesc";
            this.tbAIDesc.Size = new System.Drawing.Size(460, 20);
            this.tbAIDesc.TabIndex = 69;
            this.tbAIDesc.TextChanged += new System.EventHandler(this.Description_Text_Changed);
            // 
            // tbProdName
            // 
            this.tbProdName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tbProdName.Location = new System.Drawing.Point(22, 44);
            this.tbProdName.MaxLength = 256;
            this.tbProdName.Name = "tbProdName";
            this.tbProdName.Size = new System.Drawing.Size(460, 20);
            this.tbProdName.TabIndex = 68;
            this.tbProdName.TextChanged += new System.EventHandler(this.Description_Text_Changed);
            // 
            // lblAICompatible
            // 
            this.lblAICompatible.AutoSize = true;
            this.lblAICompatible.Location = new System.Drawing.Point(19, 232);
            this.lblAICompatible.Name = "lblAICompatible";
            this.lblAICompatible.Size = new System.Drawing.Size(105, 13);
            this.lblAICompatible.TabIndex = 76;
            this.lblAICompatible.Text = "Compatible With ( ; )";
            // 
            // lblAICR
            // 
            this.lblAICR.AutoSize = true;
            this.lblAICR.Location = new System.Drawing.Point(19, 180);
            this.lblAICR.Name = "lblAICR";
            this.lblAICR.Size = new System.Drawing.Size(54, 13);
            this.lblAICR.TabIndex = 75;
            this.lblAICR.Text = "Copyright";
            // 
            // lblAIVer
            // 
            this.lblAIVer.AutoSize = true;
            this.lblAIVer.Location = new System.Drawing.Point(19, 128);
            this.lblAIVer.Name = "lblAIVer";
            this.lblAIVer.Size = new System.Drawing.Size(45, 13);
            this.lblAIVer.TabIndex = 74;
            this.lblAIVer.Text = "Version";
            // 
            // lblAIDesc
            // 
            this.lblAIDesc.AutoSize = true;
            this.lblAIDesc.Location = new System.Drawing.Point(19, 76);
            this.lblAIDesc.Name = "lblAIDesc";
            this.lblAIDesc.Size = new System.Drawing.Size(63, 13);
            this.lblAIDesc.TabIndex = 73;
            this.lblAIDesc.Text = "Description";
            // 
            // lblAIProd
            // 
            this.lblAIProd.AutoSize = true;
            this.lblAIProd.Location = new System.Drawing.Point(19, 27);
            this.lblAIProd.Name = "lblAIProd";
            this.lblAIProd.Size = new System.Drawing.Size(78, 13);
            this.lblAIProd.TabIndex = 67;
            this.lblAIProd.Text = "Product (Name)";
            // 
            // CellBuilderDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabCtlSettings);
            this.Name = "CellBuilderDlg";
            this.Size = new System.Drawing.Size(508, 325);
            this.tabCtlSettings.ResumeLayout(false);
            this.tabPgTBSettings.ResumeLayout(false);
            this.tabPgTBSettings.PerformLayout();
            this.tabPgGrowth.ResumeLayout(false);
            this.tabCtlGrowth.ResumeLayout(false);
            this.tabPgGrowthA.ResumeLayout(false);
            this.gpBox_Growth_Growth_Pins.ResumeLayout(false);
            this.gpBox_Growth_Growth_Pins.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudOPGwtPins)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudIPGwtPins)).EndInit();
            this.gpBox_Growth_Growth_Count.ResumeLayout(false);
            this.gpBox_Growth_Growth_Count.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxGthCnt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMinGthCnt)).EndInit();
            this.gpBox_Growth_Growth_Mode.ResumeLayout(false);
            this.gpBox_Growth_Growth_Mode.PerformLayout();
            this.tabPgGrowthB.ResumeLayout(false);
            this.tabPgGrowthB.PerformLayout();
            this.gpBox_Growth_2DGrowth_Pins.ResumeLayout(false);
            this.gpBox_Growth_2DGrowth_Pins.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudOP2DGwtPins)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudIP2DGwtPins)).EndInit();
            this.gpBox_Growth_2DGrowth_Count.ResumeLayout(false);
            this.gpBox_Growth_2DGrowth_Count.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMax2DGthCnt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMin2DGthCnt)).EndInit();
            this.tabPgMisc.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tabPgAsmInfo.ResumeLayout(false);
            this.tabPgAsmInfo.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

        #endregion

        #region Controls
        #region global
        private System.Windows.Forms.TabControl tabCtlSettings;
        private System.Windows.Forms.TabPage tabPgTBSettings;
        private System.Windows.Forms.TabPage tabPgGrowth;
        /// <summary>
        /// Holds both category levels as "category.subcategory", parsed by GetCategory.
        /// </summary>
        private System.Windows.Forms.TextBox tbCategory;
        private System.Windows.Forms.TextBox tbToolTip;
        private System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.TextBox tbCellName;
        /// <summary>
        /// Source of CellName, and from it AlgFriendlyName.
        /// </summary>
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label _lblCategory;
        private System.Windows.Forms.Label _lblToolTip;
        private System.Windows.Forms.Label _lblDescription;
        private System.Windows.Forms.Label _lblCellName;
        private System.Windows.Forms.Label _lblName;
        private System.Windows.Forms.Label lblCategory;
        private System.Windows.Forms.Label lblToolTip;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblCellName;
        private System.Windows.Forms.Label lblName;
        /// <summary>
        /// Owned by components, so it is disposed with the control.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTipSettings;
        #endregion

        #region growth
        private System.Windows.Forms.TabControl tabCtlGrowth;
        private System.Windows.Forms.TabPage tabPgGrowthA;
        private System.Windows.Forms.GroupBox gpBox_Growth_Growth_Pins;
        /// <summary>
        /// Shares its ValueChanged handler with nudOP2DGwtPins, and both are clamped to
        /// _outputPins.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudOPGwtPins;
        /// <summary>
        /// Shares its ValueChanged handler with nudIP2DGwtPins, and both are clamped to _inputPins.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudIPGwtPins;
        private System.Windows.Forms.GroupBox gpBox_Growth_Growth_Count;
        private System.Windows.Forms.NumericUpDown nudMaxGthCnt;
        private System.Windows.Forms.NumericUpDown nudMinGthCnt;
        private System.Windows.Forms.GroupBox gpBox_Growth_Growth_Mode;
        private System.Windows.Forms.RadioButton growAlgHori;
        private System.Windows.Forms.RadioButton growAlgMulti;
        private System.Windows.Forms.RadioButton growAlgSingle;
        private System.Windows.Forms.RadioButton growAlgNone;
        private System.Windows.Forms.TabPage tabPgMisc;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton addAlgHor;
        private System.Windows.Forms.RadioButton addAlgMult;
        private System.Windows.Forms.RadioButton addAlgSingle;
        private System.Windows.Forms.RadioButton addAlgNone;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RadioButton rbLblRepeat;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton rbParamBlk;
        private System.Windows.Forms.RadioButton rbParamInter;
        private System.Windows.Forms.TabPage tabPgGrowthB;
        /// <summary>
        /// Turning this on forces the Single growth mode; it is cleared and disabled whenever the
        /// None growth mode is chosen.
        /// </summary>
        private System.Windows.Forms.CheckBox cbEnable2DGth;
        private System.Windows.Forms.Label lblOutPins;
        private System.Windows.Forms.Label lblInPins;
        private System.Windows.Forms.Label lblMaxGth;
        private System.Windows.Forms.Label lblMinGth;
        private System.Windows.Forms.GroupBox gpBox_Growth_2DGrowth_Pins;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown nudOP2DGwtPins;
        private System.Windows.Forms.NumericUpDown nudIP2DGwtPins;
        private System.Windows.Forms.GroupBox gpBox_Growth_2DGrowth_Count;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown nudMax2DGthCnt;
        private System.Windows.Forms.NumericUpDown nudMin2DGthCnt;
        private System.Windows.Forms.RadioButton rbLblDistinct;
        #endregion

        #region Assembly Information
        private System.Windows.Forms.TabPage tabPgAsmInfo;
        /// <summary>
        /// Semicolon-separated list of compatible versions, cleaned when the box loses focus and
        /// whenever AICompVersions is read.
        /// </summary>
        private System.Windows.Forms.TextBox tbComVer;
        private System.Windows.Forms.TextBox tbCopyright;
        /// <summary>
        /// Single version string, checked when the box loses focus and whenever AIVersion is read.
        /// </summary>
        private System.Windows.Forms.TextBox tbVersion;
        private System.Windows.Forms.TextBox tbAIDesc;
        private System.Windows.Forms.TextBox tbProdName;
        private System.Windows.Forms.Label lblAICompatible;
        private System.Windows.Forms.Label lblAICR;
        private System.Windows.Forms.Label lblAIVer;
        private System.Windows.Forms.Label lblAIDesc;
        private System.Windows.Forms.Label lblAIProd;
        #endregion
        #endregion
    }
}
