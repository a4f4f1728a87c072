// Stand-in for the host's GenericLib namespace: the cell model of the DLL-defined cells that the
// VDSP designer generates (base class DLL, its cluster, configuration and control types, the
// real-time control types, and the attributes the host's toolbox reads). Plain types
// that let the generated cells compile and load; of the host's run-time behind them only the
// binding of a control to a cell's run-time variable (SetRegulatedElement) is done.
using System;
using System.Windows.Forms;

namespace GenericLib
{
    /// <summary>A picture for the toolbox: the resource named name next to type.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BitmapAttribute : Attribute
    {
        public Type Type;
        public string Name;

        public BitmapAttribute(Type type, string name)
        {
            Type = type;
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BuildCategoryAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CompiledAttribute : Attribute
    {
        public bool Compiled;

        public CompiledAttribute(bool compiled)
        {
            Compiled = compiled;
        }
    }

    /// <summary>What the host hands a cell made in a cluster.</summary>
    public class Configuration
    {
    }

    /// <summary>
    /// The base of a generated cell: the host configures it (iCellConfigure), asks for its fixed
    /// controls (iCellFixedConfigure, kept in FixedControls) and tells it the real-time control
    /// version (iCellGetRequestedCCVersion). Value changes of its controls reach the host through
    /// OnValueChanged.
    /// </summary>
    [Serializable]
    public abstract class DLL
    {
        public ICluster Cluster;

        /// <summary>The controls iCellFixedConfigure returned to the host.</summary>
        public FixedControlsInfo FixedControls;

        public event Action<string> ValueChanged;

        protected DLL()
        {
        }

        protected DLL(ICluster cluster)
        {
            Cluster = cluster;
        }

        public virtual void iCellConfigure()
        {
        }

        public virtual FixedControlsInfo iCellFixedConfigure(FixedArgument FA)
        {
            return null;
        }

        public virtual void iCellGetRequestedCCVersion(RTControlEventObject pControlEventSender)
        {
        }

        public void OnValueChanged(string name)
        {
            ValueChanged?.Invoke(name);
        }

        /// <summary>
        /// The host's binding of a control property to a data name of the cell; returns the
        /// listener the control's event calls. On each change the host hands the property's value
        /// (for "All", the whole control: its Value) to the cell's run-time variable of that name
        /// (its set_&lt;name&gt;) where the cell has one, then reports the change.
        /// </summary>
        public EventHandler SetRegulatedElement(FixedArgument FA, string uiDataName, object control, string propertyName, object value)
        {
            System.Reflection.MethodInfo set = GetType().GetMethod("set_" + uiDataName, new[] { typeof(double) });
            System.Reflection.PropertyInfo property = control.GetType().GetProperty(propertyName == "All" ? "Value" : propertyName);
            return (s, e) =>
            {
                if (set != null && property != null)
                    set.Invoke(this, new object[] { Convert.ToDouble(property.GetValue(control)) });
                OnValueChanged(uiDataName);
            };
        }
    }

    /// <summary>The default cell picture's resource holder.</summary>
    public class dllcellicon
    {
    }

    /// <summary>What the host hands iCellFixedConfigure.</summary>
    public class FixedArgument
    {
    }

    /// <summary>The control panel of a cell; a control converts to it and back.</summary>
    public class FixedControlsInfo
    {
        public Control Control;

        public static implicit operator FixedControlsInfo(Control control) => new FixedControlsInfo { Control = control };

        public static explicit operator Control(FixedControlsInfo info) => info.Control;
    }

    /// <summary>A run-time buffer of a cell: fixed-point words, all zero after Reset.</summary>
    [Serializable]
    public class FixIntBuffer
    {
        public int[] Words;

        public FixIntBuffer(int size)
        {
            Words = new int[size];
        }

        /// <summary>A buffer of one word (the least a cell's buffer holds).</summary>
        public static FixIntBuffer NewFixIntBuffer()
        {
            return new FixIntBuffer(1);
        }

        public void Reset()
        {
            Array.Clear(Words, 0, Words.Length);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class FriendlyNameAttribute : Attribute
    {
        public string Name;

        public FriendlyNameAttribute(string name)
        {
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class HyperLinkHelpAttribute : Attribute
    {
        public string Link, Page;

        public HyperLinkHelpAttribute(string link, string page)
        {
            Link = link;
            Page = page;
        }
    }

    public interface ICell
    {
        /// <summary>How a cell stacks its algorithms (the designer's stack types).</summary>
        public enum FunctionType { NONE, SINGLE, MULT, HORIZ }
    }

    /// <summary>The group of cells a cell is made in.</summary>
    public interface ICluster
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class InfoTextAttribute : Attribute
    {
        public string Text;

        public InfoTextAttribute(string text)
        {
            Text = text;
        }
    }

    /// <summary>The handler a control event of a cell is bound to (see DLL.SetRegulatedElement).</summary>
    public delegate void RegulatorListener(object sender, EventArgs e);

    /// <summary>The event a real-time control of the host raises.</summary>
    public class RTControlEventObject
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class StackTypeAttribute : Attribute
    {
        public ICell.FunctionType Type;

        public StackTypeAttribute(ICell.FunctionType type)
        {
            Type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ToolboxAttribute : Attribute
    {
        public string Category;

        public ToolboxAttribute(string category)
        {
            Category = category;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ToolTipAttribute : Attribute
    {
        public string Text;

        public ToolTipAttribute(string text)
        {
            Text = text;
        }
    }
}
