// Stand-in for Infragistics.Win.UltraWinToolbars (not served by any registry): the designers'
// menus and toolbars on plain Windows Forms strips. Tools are kept by key: the manager's root
// tools carry caption and shortcut, and the tool instances placed in menus and toolbars refer to
// them by key. At EndInit the manager builds a MenuStrip for the main menu bar and a ToolStrip for
// every other toolbar in its top dock area. A click, or a tool's shortcut pressed in the form,
// raises ToolClick with the root tool; BeforeShortcutKeyProcessed may cancel a shortcut first.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>Holds the appearance of a tool's small image.</summary>
    public class AppearanceHolder
    {
        public Appearance Appearance { get; set; }
    }

    public class BeforeShortcutKeyProcessedEventArgs : CancelEventArgs
    {
        public BeforeShortcutKeyProcessedEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        public ToolBase Tool { get; }
    }

    public delegate void BeforeShortcutKeyProcessedEventHandler(object sender, BeforeShortcutKeyProcessedEventArgs e);

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key) { }
    }

    public enum DockedPosition
    {
        Top,
        Bottom,
        Left,
        Right,
        Floating,
    }

    /// <summary>Settings of one placement of a tool.</summary>
    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
    }

    public class PopupMenuTool : ToolBase
    {
        public PopupMenuTool(string key) : base(key) { }

        /// <summary>The tool instances shown in this menu.</summary>
        public ToolsCollection Tools { get; } = new ToolsCollection();
    }

    /// <summary>Settings shared by every instance of a tool key.</summary>
    public class SharedProps
    {
        public AppearanceHolder AppearancesSmall { get; } = new AppearanceHolder();
        public string Caption { get; set; }
        public string CustomizerCaption { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public Shortcut Shortcut { get; set; }
    }

    public abstract class ToolBase
    {
        protected ToolBase(string key)
        {
            Key = key;
        }

        public InstanceProps InstanceProps { get; } = new InstanceProps();
        public string Key { get; }
        public SharedProps SharedPropsInternal { get; } = new SharedProps();
    }

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        public ToolBase Tool { get; }
    }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    public enum ToolDisplayStyle
    {
        Default,
        ImageAndText,
        ImageOnlyOnToolbars,
        TextOnlyAlways,
        TextOnlyInMenus,
    }

    public enum ToolbarStyle
    {
        Default,
        Office2000,
        OfficeXP,
        Office2003,
        VisualStudio2005,
    }

    public class ToolsCollection : List<ToolBase>
    {
        /// <summary>The first tool with the key, or null.</summary>
        public ToolBase this[string key] => Find(t => t.Key == key);
    }

    public class UltraToolbar
    {
        public UltraToolbar(string key)
        {
            Key = key;
        }

        public int DockedColumn { get; set; }
        public int DockedRow { get; set; }
        public Size FloatingSize { get; set; }
        public bool IsMainMenuBar { get; set; }
        public string Key { get; }
        public ToolsCollection NonInheritedTools { get; } = new ToolsCollection();
        public string Text { get; set; }
    }

    /// <summary>The area of the form where toolbars of one side are docked.</summary>
    public class UltraToolbarsDockArea : Control
    {
        private DockedPosition position;
        private UltraToolbarsManager manager;

        public DockedPosition DockedPosition
        {
            get { return position; }
            set
            {
                position = value;
                Dock = value == DockedPosition.Top ? DockStyle.Top : value == DockedPosition.Bottom ? DockStyle.Bottom
                    : value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right : DockStyle.None;
            }
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get { return manager; }
            set { manager = value; manager?.DockAreas.Add(this); }
        }
    }

    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        internal readonly List<UltraToolbarsDockArea> DockAreas = new List<UltraToolbarsDockArea>();
        private Control container;

        public UltraToolbarsManager(IContainer container)
        {
            container?.Add(this);
        }

        public event BeforeShortcutKeyProcessedEventHandler BeforeShortcutKeyProcessed;
        public event ToolClickEventHandler ToolClick;

        public int DesignerFlags { get; set; }

        public Control DockWithinContainer
        {
            get { return container; }
            set
            {
                container = value;
                if (container is Form form)
                {
                    form.KeyPreview = true;
                    form.KeyDown += Container_KeyDown;
                }
            }
        }

        public Type DockWithinContainerBaseType { get; set; }
        public int ShowFullMenusDelay { get; set; }
        public ToolbarStyle Style { get; set; }
        public List<UltraToolbar> Toolbars { get; } = new List<UltraToolbar>();

        /// <summary>The root tools: every key used in a menu or toolbar, with its caption and shortcut.</summary>
        public ToolsCollection Tools { get; } = new ToolsCollection();

        public void BeginInit() { }

        /// <summary>Builds the menu bar and toolbars into the top dock area (or the container).</summary>
        public void EndInit()
        {
            Control host = DockAreas.Find(a => a.DockedPosition == DockedPosition.Top) ?? container;
            if (host == null)
                return;
            var strips = new List<ToolStrip>();
            foreach (UltraToolbar toolbar in Toolbars)
            {
                ToolStrip strip = toolbar.IsMainMenuBar ? new MenuStrip() : new ToolStrip();
                strip.Text = toolbar.Text;
                AddItems(strip.Items, toolbar.NonInheritedTools, !toolbar.IsMainMenuBar);
                strips.Add(strip);
            }
            int height = 0;
            for (int i = strips.Count - 1; i >= 0; i--)
            {
                strips[i].Dock = DockStyle.Top;
                host.Controls.Add(strips[i]);
                height += strips[i].Height;
            }
            if (host != container)
                host.Height = height;
        }

        /// <summary>The root tool of a key, or the instance itself when no root carries the key.</summary>
        private ToolBase Root(ToolBase instance)
        {
            return Tools[instance.Key] ?? instance;
        }

        private void AddItems(ToolStripItemCollection items, ToolsCollection tools, bool onToolbar)
        {
            foreach (ToolBase instance in tools)
            {
                ToolBase tool = Root(instance);
                if (instance.InstanceProps.IsFirstInGroup && items.Count > 0)
                    items.Add(new ToolStripSeparator());
                string caption = tool.SharedPropsInternal.Caption ?? instance.SharedPropsInternal.Caption ?? tool.Key;
                if (tool is PopupMenuTool popup)
                {
                    var menu = new ToolStripMenuItem(caption);
                    AddItems(menu.DropDownItems, popup.Tools, false);
                    if (onToolbar)
                        items.Add(new ToolStripDropDownButton(caption, null, menu.DropDownItems.Count > 0 ? ToArray(menu.DropDownItems) : new ToolStripItem[0]));
                    else
                        items.Add(menu);
                    continue;
                }
                ToolStripItem item = onToolbar ? (ToolStripItem)new ToolStripButton(caption) : new ToolStripMenuItem(caption);
                if (tool.SharedPropsInternal.AppearancesSmall.Appearance?.Image is Image image)
                    item.Image = image;
                if (item is ToolStripMenuItem menuItem && tool.SharedPropsInternal.Shortcut != Shortcut.None)
                    menuItem.ShortcutKeyDisplayString = TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString((Keys)tool.SharedPropsInternal.Shortcut);
                item.Click += (s, e) => ToolClick?.Invoke(this, new ToolClickEventArgs(tool));
                items.Add(item);
            }
        }

        private static ToolStripItem[] ToArray(ToolStripItemCollection items)
        {
            var array = new ToolStripItem[items.Count];
            items.CopyTo(array, 0);
            return array;
        }

        /// <summary>A key pressed in the form that is a tool's shortcut runs that tool.</summary>
        private void Container_KeyDown(object sender, KeyEventArgs e)
        {
            ToolBase tool = Tools.Find(t => t.SharedPropsInternal.Shortcut != Shortcut.None && (Keys)t.SharedPropsInternal.Shortcut == e.KeyData);
            if (tool == null)
                return;
            var before = new BeforeShortcutKeyProcessedEventArgs(tool);
            BeforeShortcutKeyProcessed?.Invoke(this, before);
            if (before.Cancel)
                return;
            e.Handled = true;
            e.SuppressKeyPress = true;
            ToolClick?.Invoke(this, new ToolClickEventArgs(tool));
        }
    }
}
