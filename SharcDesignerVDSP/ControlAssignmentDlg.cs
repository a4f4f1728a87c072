using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SharcDesignerVDSP
{
    /// <summary>
    /// Dialog to assign a runtime parameter to a UI control (slider)
    /// </summary>
    public partial class ControlAssignmentDlg : Form
    {
        /// <summary>
        /// Lists the control's events, the run-time parameters that no other control uses and the
        /// system settings (UI data names) of the other controls. Events the control already has
        /// bindings for show those bindings, so the map given here is what a later OK replaces.
        /// </summary>
        public ControlAssignmentDlg(Control uiControl, string ctrlName, List<string> rtParams,
            Dictionary<string, AlgControlEventData> assignments, List<string> takenControls, List<string> takenUiData)
        {
            InitializeComponent();
            _rtParams = rtParams ?? new List<string>();
            UINames = takenUiData ?? new List<string>();
            AssignmentMap = assignments;
            foreach (string name in UINames)
                settingsList.Items.Add(name);
            foreach (string name in _rtParams)
            {
                if (takenControls == null || !takenControls.Contains(name))
                    rtParamList.Items.Add(name);
            }

            setControlEvents(uiControl, ctrlName);
            if (assignments != null)
            {
                foreach (ComboBox combo in new ComboBox[] { controlComboTemp, controlCombo })
                {
                    for (int i = 0; i < combo.Items.Count; i++)
                    {
                        AlgControlEventData saved;
                        if (assignments.TryGetValue(combo.Items[i].ToString(), out saved))
                            combo.Items[i] = saved;
                    }
                }
            }
            if (controlCombo.Items.Count > 0)
                controlCombo.SelectedIndex = 0;
            else
                controlCombo_SelectedIndexChanged(this, EventArgs.Empty);
        }
    }
}
