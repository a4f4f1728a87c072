// Stand-in for the host's Analog.Data: UI data binding between a cell's controls and its saved state.
using System;

namespace Analog.Data
{
    /// <summary>A value bound to a control property.</summary>
    public interface IUIBindable
    {
        void Bind(object control, string property);
    }

    public interface IUIData
    {
        object Data { get; set; }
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
        public object Data { get; set; }

        [NonSerialized]
        private object control;
        private string property;

        public void Bind(object control, string property)
        {
            this.control = control;
            this.property = property;
            var pi = control.GetType().GetProperty(property);
            if (pi != null && pi.CanWrite && Data != null && pi.PropertyType.IsInstanceOfType(Data))
                pi.SetValue(control, Data, null);
        }
    }

    /// <summary>Marks a class whose UI data the host saves with the document.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class UISerializable : Attribute
    {
    }
}
