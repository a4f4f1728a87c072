/*
 * Lists the external-module plug-ins whose saved version does not match the loaded one (invalid)
 * and those saved by an older schematic format (legacy). Each row is a ListViewItem of module
 * name, plug-in file, saved version and loaded version. GetResultSummary gives the same lists as
 * text for a message box.
 */
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace SharcPubLib
{
    public class CompatibilityDialog : Form
    {
        private readonly ArrayList invalidPlugIns;
        private readonly ArrayList legacyPlugIns;

        public CompatibilityDialog(ArrayList invalidPlugIn, ArrayList legacyPlugIn, bool isFrozen)
        {
            invalidPlugIns = invalidPlugIn;
            legacyPlugIns = legacyPlugIn;
            Text = "Plug-in Compatibility";
            ClientSize = new Size(520, 300);
            StartPosition = FormStartPosition.CenterParent;
            ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            list.Columns.Add("Module", 150);
            list.Columns.Add("Plug-in", 150);
            list.Columns.Add(isFrozen ? "Call-in" : "Saved", 90);
            list.Columns.Add(isFrozen ? "Call-out" : "Loaded", 90);
            ListViewGroup invalid = new ListViewGroup("Version mismatch");
            ListViewGroup legacy = new ListViewGroup("Legacy schematic");
            list.Groups.Add(invalid);
            list.Groups.Add(legacy);
            foreach (ListViewItem li in invalidPlugIn) { li.Group = invalid; list.Items.Add(li); }
            foreach (ListViewItem li in legacyPlugIn) { li.Group = legacy; list.Items.Add(li); }
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(list);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        /// <summary>The rows of both lists as text, one line per row.</summary>
        public string GetResultSummary(bool isFrozen)
        {
            StringBuilder sb = new StringBuilder();
            Append(sb, "Plug-ins whose version does not match:", invalidPlugIns);
            Append(sb, isFrozen ? "Plug-ins not supported by this frozen schematic:" : "Plug-ins saved by an older schematic:", legacyPlugIns);
            return sb.ToString();
        }

        private static void Append(StringBuilder sb, string title, ArrayList rows)
        {
            if (rows.Count == 0) return;
            sb.AppendLine(title);
            foreach (ListViewItem li in rows)
            {
                string[] cells = new string[li.SubItems.Count];
                for (int i = 0; i < cells.Length; i++) cells[i] = li.SubItems[i].Text;
                sb.AppendLine("  " + string.Join("  ", cells));
            }
        }
    }
}
