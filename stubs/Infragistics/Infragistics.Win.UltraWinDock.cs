// Stand-in for Infragistics.Win.UltraWinDock (not served by any registry): the designers' docked
// panes as plain Windows Forms panels. The form's own layout code places the docking areas and
// windows; at EndInit the manager fills each dockable window with its pane's control and lays
// the windows of one docking area side by side. Panes neither float, unpin nor auto-hide.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinDock
{
    /// <summary>Holds the panel of an auto-hidden pane (none here).</summary>
    public class AutoHideControl : Panel
    {
        public UltraDockManager Owner { get; set; }
    }

    public enum ChildPaneStyle
    {
        HorizontalSplit,
        VerticalSplit,
        TabGroup,
        SlidingGroup,
    }

    /// <summary>A group of panes docked at one side of the host, or floating.</summary>
    public class DockAreaPane : DockablePaneBase
    {
        public DockAreaPane(DockedLocation location, Guid key) : base(key)
        {
            DockedLocation = location;
        }

        public ChildPaneStyle ChildPaneStyle { get; set; }
        public Guid DockedBefore { get; set; }
        public DockedLocation DockedLocation { get; }
        public Point FloatingLocation { get; set; }
        public List<DockablePaneBase> Panes { get; } = new List<DockablePaneBase>();
    }

    /// <summary>A pane that shows one control.</summary>
    public class DockableControlPane : DockablePaneBase
    {
        public DockableControlPane(Guid key, Guid floatingParent, int floatingIndex, Guid dockedParent, int dockedIndex) : base(key) { }

        public Control Control { get; set; }
        public Rectangle OriginalControlBounds { get; set; }
    }

    public abstract class DockablePaneBase
    {
        protected DockablePaneBase(Guid key)
        {
            Key = key;
        }

        public Guid Key { get; }
        public Size Size { get; set; }
        public string Text { get; set; }
    }

    /// <summary>The window of one docked pane.</summary>
    public class DockableWindow : Panel
    {
        private UltraDockManager owner;

        public UltraDockManager Owner
        {
            get { return owner; }
            set { owner = value; owner?.Windows.Add(this); }
        }
    }

    public enum DockedLocation
    {
        Floating,
        DockedLeft,
        DockedRight,
        DockedTop,
        DockedBottom,
    }

    public class UltraDockManager : Component, ISupportInitialize
    {
        internal readonly List<DockableWindow> Windows = new List<DockableWindow>();

        public UltraDockManager(IContainer container)
        {
            container?.Add(this);
        }

        public int AutoHideDelay { get; set; }
        public bool CompressUnpinnedTabs { get; set; }
        public List<DockAreaPane> DockAreas { get; } = new List<DockAreaPane>();
        public Control HostControl { get; set; }
        public bool ShowCloseButton { get; set; }
        public WindowStyle WindowStyle { get; set; }

        public void BeginInit() { }

        /// <summary>Each pane's control fills its window; windows sharing a docking area sit side by side, the last filling the rest.</summary>
        public void EndInit()
        {
            foreach (DockAreaPane area in DockAreas)
                foreach (DockablePaneBase pane in area.Panes)
                    if (pane is DockableControlPane cp && cp.Control != null)
                        cp.Control.Dock = DockStyle.Fill;
            foreach (DockableWindow window in Windows)
            {
                Control parent = window.Parent;
                if (parent == null)
                    continue;
                window.Dock = parent.Controls.IndexOf(window) == 0 ? DockStyle.Fill : DockStyle.Left;
            }
        }
    }

    /// <summary>The tab strip of unpinned panes at one side (empty here).</summary>
    public class UnpinnedTabArea : Panel
    {
        public UltraDockManager Owner { get; set; }
    }

    /// <summary>The area at one side of the host that holds dockable windows.</summary>
    public class WindowDockingArea : Panel
    {
        public UltraDockManager Owner { get; set; }
    }

    public enum WindowStyle
    {
        Default,
        Office2003,
        VisualStudio2005,
    }
}
