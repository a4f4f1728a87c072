// Stand-in for the host's Analog.Data: UI data binding between a cell's controls and its saved state.
using System;

namespace Analog.Data
{
    /// <summary>A value bound to a control property.</summary>
    public interface IUIBindable
    {
        EventHandler Bind(object control, string property);
    }

    public interface IUIData
    {
        object Data { get; set; }
        event EventHandler DataChanged;
    }

    /// <summary>A group of UI data (one repeat of a cell).</summary>
    public interface IUIGroup
    {
        IUIData[] Items { get; }
    }

    /// <summary>Marks a member whose value the host shows in the cell's UI.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class UIable : Attribute
    {
    }

    /// <summary>One value of a cell's UI; Bind keeps it in step with a control property.</summary>
    [Serializable]
    public class UIData : IUIData, IUIBindable
    {
        private object data;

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

    /// <summary>Marks a class whose UI data the host saves with the document.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class UISerializable : Attribute
    {
    }
}
