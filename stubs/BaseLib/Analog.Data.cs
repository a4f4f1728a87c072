// Stand-in for the host's Analog.Data: UI data binding between a cell's controls and its saved state.
using System;

namespace Analog.Data
{
    /// <summary>A named value (the name a cell gave its UI data, and the value it holds).</summary>
    public interface IDataSource
    {
        string Name { get; }
        object Data { get; set; }
    }

    /// <summary>A value bound to a control property.</summary>
    public interface IUIBindable
    {
        EventHandler Bind(object control, string property);
    }

    public interface IUIData : IUIBindable
    {
        object Data { get; set; }
        /// <summary>False for data the cell keeps but does not use now (saved and sent only while active).</summary>
        bool Active { get; set; }
        event EventHandler DataChanged;
    }

    /// <summary>A group of UI data (one repeat of a cell, or all of them).</summary>
    public interface IUIGroup
    {
        IUIData[] Items { get; }

        /// <summary>The UI data of the group, in the order they were defined.</summary>
        IUIData[] GetFlatList();

        /// <summary>The UI data of the group with this name, or null.</summary>
        IUIData this[string name] { get; }
    }

    /// <summary>Marks a member whose value the host shows in the cell's UI.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class UIable : Attribute
    {
    }

    /// <summary>One value of a cell's UI; Bind keeps it in step with a control property.</summary>
    [Serializable]
    public class UIData : IUIData, IUIBindable, IDataSource
    {
        private object data;

        public string Name { get; set; } = "";

        public bool Active { get; set; } = true;

        public object Data
        {
            get => data;
            set { data = value; DataChanged?.Invoke(this, EventArgs.Empty); }
        }

        [field: NonSerialized]
        public event EventHandler DataChanged;

        /// <summary>Returns a handler that copies the control's property into Data when the control raises it.</summary>
        public EventHandler Bind(object control, string property)
        {
            var pi = control.GetType().GetProperty(property);
            return (s, e) => { if (pi != null) Data = pi.GetValue(control, null); };
        }
    }

    /// <summary>UI data in the order a cell defined them (one repeat of a cell).</summary>
    [Serializable]
    public class UIGroup : IUIGroup
    {
        private readonly System.Collections.Generic.List<UIData> items;

        public UIGroup(System.Collections.Generic.IEnumerable<UIData> items)
        {
            this.items = new System.Collections.Generic.List<UIData>(items);
        }

        public IUIData[] Items => items.ToArray();

        public IUIData[] GetFlatList() => items.ToArray();

        public IUIData this[string name] => items.Find(d => d.Name == name);
    }

    /// <summary>Marks a class whose UI data the host saves with the document.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class UISerializable : Attribute
    {
    }
}
