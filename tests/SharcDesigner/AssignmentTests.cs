/*
 * Opens the control assignment dialog for a check box with run-time parameters Gain and Mute, Gain
 * being already in use, and checks that the list offers Mute alone. It then selects Mute, applies
 * through reflection and reads back the recorded Click assignment. The extension below yields a
 * ListView's items typed for LINQ and xUnit.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using global::SharcDesigner;
using Xunit;

namespace SharcTests.SharcDesigner
{
    [Collection(DesignerProject.Collection)]
    public class AssignmentTests
    {
        /// <summary>A check box's Click event is tied to a run-time parameter that no other control uses.</summary>
        [Fact]
        public void A_control_event_is_assigned_a_free_run_time_parameter()
        {
            var dlg = new ControlAssignmentDlg(new CheckBox(), "checkBox1", new List<string> { "Gain", "Mute" }, null,
                new List<string> { "Gain" }, new List<string>());
            var parameters = DesignerProject.Field<ListView>(dlg, "rtParamList");
            Assert.Equal(new[] { "Mute" }, new[] { Assert.Single(parameters.Items.Cast()).Text });

            dlg.Show();
            parameters.Items[0].Selected = true;
            DesignerProject.Call(dlg, "applyButton_Click", null, null);

            AlgControlEventData assigned = dlg.AssignmentMap["Click"];
            Assert.Equal("Mute", assigned._rtControlName);
            Assert.Equal("Checked", assigned._propertyName);
            Assert.Equal("checkBox1 - State", assigned._uiDataName);
            dlg.Close();
        }
    }

    static class ListViewItems
    {
        /// <summary>
        /// The collection enumerates as object; each item is yielded as a ListViewItem, and
        /// anything else throws InvalidCastException.
        /// </summary>
        public static IEnumerable<ListViewItem> Cast(this ListView.ListViewItemCollection items)
        {
            foreach (ListViewItem o in items)
                yield return o;
        }
    }
}
