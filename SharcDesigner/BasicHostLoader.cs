/*
 * Loads and saves the control panel designed on a design surface. A new panel starts as one root
 * component of the given type; a saved panel is rebuilt from the XML that Save wrote: one Object
 * element per control (its type, its name, its properties as invariant text, its child controls).
 * GetCodeCompileUnit turns the panel into a class named after the root control, deriving from the
 * root's type, with one public field per child control and an InitializeComponent that builds
 * them, so that a built cell can create the panel and reach its controls by name.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace SharcDesigner
{
    public class BasicHostLoader : BasicDesignerLoader
    {
        private readonly Type rootType;
        private readonly string markup;

        /// <summary>A new panel whose root is a component of rootType.</summary>
        public BasicHostLoader(Type rootType)
        {
            this.rootType = rootType;
        }

        /// <summary>A panel rebuilt from markup written by Save.</summary>
        public BasicHostLoader(string markup)
        {
            this.markup = markup;
        }

        /// <summary>True once a control was added, removed, renamed or changed since the load or the last Save.</summary>
        public bool IsModified { get; set; }

        private IDesignerHost Host => (IDesignerHost)LoaderHost;

        protected override void PerformLoad(IDesignerSerializationManager serializationManager)
        {
            if (markup == null)
            {
                Create(rootType, rootType.Name + "1", null);
                return;
            }
            var doc = new XmlDocument();
            doc.LoadXml(markup);
            ReadObject(doc.DocumentElement, null);
        }

        protected override void PerformFlush(IDesignerSerializationManager serializationManager)
        {
        }

        protected override void OnEndLoad(bool successful, ICollection errors)
        {
            base.OnEndLoad(successful, errors);
            var changes = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (changes != null)
            {
                changes.ComponentAdded += (s, e) => IsModified = true;
                changes.ComponentRemoved += (s, e) => IsModified = true;
                changes.ComponentRename += (s, e) => IsModified = true;
                changes.ComponentChanged += (s, e) => IsModified = true;
            }
            IsModified = false;
        }

        /// <summary>The panel as XML markup (one Object element for the root); clears IsModified.</summary>
        public string Save()
        {
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
            {
                writer.Formatting = Formatting.Indented;
                WriteObject(writer, Host.RootComponent);
            }
            IsModified = false;
            return text.ToString();
        }

        public string GetControlName()
        {
            return Host.RootComponent.Site.Name;
        }

        /// <summary>The panel as a class: public fields for the controls and an InitializeComponent that builds them.</summary>
        public CodeCompileUnit GetCodeCompileUnit()
        {
            IComponent root = Host.RootComponent;
            var type = new CodeTypeDeclaration(GetControlName()) { IsClass = true };
            type.BaseTypes.Add(new CodeTypeReference(root.GetType()));
            var ctor = new CodeConstructor { Attributes = MemberAttributes.Public };
            ctor.Statements.Add(new CodeMethodInvokeExpression(new CodeThisReferenceExpression(), "InitializeComponent"));
            type.Members.Add(ctor);
            var init = new CodeMemberMethod { Name = "InitializeComponent", Attributes = MemberAttributes.Private };
            var children = new List<Control>();
            Collect((Control)root, children);
            foreach (Control child in children)
            {
                type.Members.Add(new CodeMemberField(child.GetType(), child.Site.Name) { Attributes = MemberAttributes.Public });
                init.Statements.Add(new CodeAssignStatement(Reference(child, root), new CodeObjectCreateExpression(child.GetType())));
            }
            foreach (Control control in children)
                AddProperties(init, control, root);
            AddProperties(init, root, root);
            foreach (Control child in children)
                init.Statements.Add(new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(Reference(child.Parent, root), "Controls"), "Add", Reference(child, root)));
            type.Members.Add(init);
            var ns = new CodeNamespace();
            ns.Types.Add(type);
            var unit = new CodeCompileUnit();
            unit.Namespaces.Add(ns);
            return unit;
        }

        private void AddProperties(CodeMemberMethod init, IComponent component, IComponent root)
        {
            foreach (KeyValuePair<PropertyDescriptor, string> p in Properties(component))
            {
                object value = p.Key.GetValue(component);
                Type t = p.Key.PropertyType;
                CodeExpression expr;
                if (value is string || (value != null && value.GetType().IsPrimitive))
                    expr = new CodePrimitiveExpression(value);
                else if (value != null && value.GetType().IsEnum)
                    expr = new CodeCastExpression(t, new CodePrimitiveExpression(Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()))));
                else
                    expr = new CodeCastExpression(t, new CodeMethodInvokeExpression(
                        new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(TypeDescriptor)), "GetConverter", new CodeTypeOfExpression(t)),
                        "ConvertFromInvariantString", new CodePrimitiveExpression(p.Value)));
                init.Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(Reference(component, root), p.Key.Name), expr));
            }
        }

        private static CodeExpression Reference(IComponent component, IComponent root)
        {
            if (component == root)
                return new CodeThisReferenceExpression();
            return new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), component.Site.Name);
        }

        /// <summary>The sited child controls of parent, depth first, parents before children.</summary>
        private void Collect(Control parent, List<Control> list)
        {
            foreach (Control child in parent.Controls)
                if (child.Site != null && child.Site.Container == Host.Container)
                {
                    list.Add(child);
                    Collect(child, list);
                }
        }

        /// <summary>The properties that are saved: writable, visible to serialization, changed from their default and convertible to and from text.</summary>
        private static List<KeyValuePair<PropertyDescriptor, string>> Properties(IComponent component)
        {
            var list = new List<KeyValuePair<PropertyDescriptor, string>>();
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(component))
            {
                try
                {
                    if (p.IsReadOnly || p.Name == "Name" || p.DesignTimeOnly || p.SerializationVisibility != DesignerSerializationVisibility.Visible
                        || !p.ShouldSerializeValue(component))
                        continue;
                    TypeConverter converter = p.Converter;
                    if (converter == null || !converter.CanConvertTo(typeof(string)) || !converter.CanConvertFrom(typeof(string)))
                        continue;
                    list.Add(new KeyValuePair<PropertyDescriptor, string>(p, converter.ConvertToInvariantString(p.GetValue(component))));
                }
                catch (Exception)
                {
                    // A property that cannot be read or converted is not saved.
                }
            }
            return list;
        }

        private void WriteObject(XmlWriter writer, IComponent component)
        {
            writer.WriteStartElement("Object");
            writer.WriteAttributeString("type", component.GetType().AssemblyQualifiedName);
            writer.WriteAttributeString("name", component.Site.Name);
            foreach (KeyValuePair<PropertyDescriptor, string> p in Properties(component))
            {
                writer.WriteStartElement("Property");
                writer.WriteAttributeString("name", p.Key.Name);
                writer.WriteString(p.Value);
                writer.WriteEndElement();
            }
            var children = new List<Control>();
            if (component is Control control)
                foreach (Control child in control.Controls)
                    if (child.Site != null && child.Site.Container == Host.Container)
                        children.Add(child);
            foreach (Control child in children)
                WriteObject(writer, child);
            writer.WriteEndElement();
        }

        private void ReadObject(XmlElement element, Control parent)
        {
            Type type = Type.GetType(element.GetAttribute("type"), true);
            IComponent component = Create(type, element.GetAttribute("name"), parent);
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(component);
            foreach (XmlNode node in element.ChildNodes)
            {
                if (!(node is XmlElement child))
                    continue;
                if (child.Name == "Property")
                {
                    PropertyDescriptor p = properties[child.GetAttribute("name")];
                    if (p != null)
                        p.SetValue(component, p.Converter.ConvertFromInvariantString(child.InnerText));
                }
                else if (child.Name == "Object")
                    ReadObject(child, component as Control);
            }
        }

        /// <summary>Creates a named component in the designer host and puts a control under its parent.</summary>
        private IComponent Create(Type type, string name, Control parent)
        {
            IComponent component = Host.CreateComponent(type, name);
            if (component is Control control)
            {
                control.Name = name;
                if (parent != null)
                    parent.Controls.Add(control);
            }
            return component;
        }
    }
}
