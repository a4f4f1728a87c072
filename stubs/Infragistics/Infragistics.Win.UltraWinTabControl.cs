// Stand-in for Infragistics.Win.UltraWinTabControl (not served by any registry): the designers'
// tabbed design area as a plain Windows Forms TabControl. Tab pages are UltraTabPageControls; the
// shared-controls page is kept aside and never shown as a tab.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    /// <summary>One tab of an UltraTabControl, with the page it shows.</summary>
    public class UltraTab
    {
        public UltraTab(UltraTabPageControl page)
        {
            TabPage = page;
        }

        public UltraTabPageControl TabPage { get; }

        public string Text
        {
            get { return TabPage.Text; }
            set { TabPage.Text = value; }
        }
    }

    public class UltraTabControl : TabControl, ISupportInitialize
    {
        public UltraTabSharedControlsPage SharedControlsPage { get; set; }

        public ViewStyle ViewStyle { get; set; }

        /// <summary>The tabs in the order they are shown.</summary>
        public List<UltraTab> VisibleTabs
        {
            get
            {
                var tabs = new List<UltraTab>();
                foreach (TabPage page in TabPages)
                    if (page is UltraTabPageControl p)
                        tabs.Add(p.Tab);
                return tabs;
            }
        }

        public void BeginInit() { }

        public void EndInit() { }

        protected override Control.ControlCollection CreateControlsInstance()
        {
            return new TabControls(this);
        }

        /// <summary>Takes tab pages only; the shared-controls page is not a tab.</summary>
        private class TabControls : TabControl.ControlCollection
        {
            public TabControls(TabControl owner) : base(owner) { }

            public override void Add(Control value)
            {
                if (value is TabPage)
                    base.Add(value);
            }

            /// <summary>Removing the shown tab shows the tab that takes its place.</summary>
            public override void Remove(Control value)
            {
                var owner = (TabControl)Owner;
                int index = owner.SelectedIndex;
                base.Remove(value);
                if (owner.TabCount > 0)
                {
                    owner.SelectedIndex = -1;
                    owner.SelectedIndex = Math.Max(0, Math.Min(index, owner.TabCount - 1));
                    owner.SelectedTab.Show();
                }
            }
        }
    }

    /// <summary>A page of an UltraTabControl; Tab is its tab.</summary>
    public class UltraTabPageControl : TabPage
    {
        public UltraTabPageControl()
        {
            Tab = new UltraTab(this);
        }

        public UltraTab Tab { get; }
    }

    /// <summary>Holds controls shared by every tab (none in the designers).</summary>
    public class UltraTabSharedControlsPage : Panel
    {
    }

    public enum ViewStyle
    {
        Standard,
        Office2003,
        VisualStudio2005,
    }
}
