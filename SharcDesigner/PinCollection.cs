/*
 * The pin labels of a cell as the property grid shows them: PinCollection holds one InOutPin per
 * input and output pin, and PinCollectionConverter expands it into one editable text row per pin
 * ("Input 0", "Output 1", ...) whose value is the pin's label.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace SharcDesigner
{
    /// <summary>
    /// One pin of a cell: its index among the pins of its direction and its label, which starts
    /// as "Input" or "Output" followed by the index.
    /// </summary>
    public class InOutPin
    {
        public InOutPin(int index, bool input)
        {
            Index = index;
            IsInput = input;
            Label = (input ? "Input" : "Output") + index.ToString(CultureInfo.InvariantCulture);
        }

        public int Index { get; }

        public bool IsInput { get; }

        public string Label { get; set; }
    }

    /// <summary>The pins of a cell, inputs first.</summary>
    public class PinCollection : CollectionBase
    {
        public InOutPin this[int index] => (InOutPin)List[index];

        public int Add(InOutPin pin)
        {
            return List.Add(pin);
        }
    }

    /// <summary>Shows a PinCollection as "n pins" with one label row per pin.</summary>
    public class PinCollectionConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is PinCollection pins)
                return pins.Count.ToString(CultureInfo.InvariantCulture) + " pins";
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var rows = new PropertyDescriptorCollection(null);
            if (value is PinCollection pins)
                for (int i = 0; i < pins.Count; i++)
                    rows.Add(new PinLabelDescriptor(pins[i]));
            return rows;
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>The label of one pin as a text row named after the pin.</summary>
        private class PinLabelDescriptor : PropertyDescriptor
        {
            private readonly InOutPin pin;

            public PinLabelDescriptor(InOutPin pin)
                : base((pin.IsInput ? "Input " : "Output ") + pin.Index.ToString(CultureInfo.InvariantCulture), null)
            {
                this.pin = pin;
            }

            public override Type ComponentType => typeof(PinCollection);

            public override bool IsReadOnly => false;

            public override Type PropertyType => typeof(string);

            public override bool CanResetValue(object component) => false;

            public override object GetValue(object component) => pin.Label;

            public override void ResetValue(object component) { }

            public override void SetValue(object component, object value)
            {
                pin.Label = (string)value;
                OnValueChanged(component, EventArgs.Empty);
            }

            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
