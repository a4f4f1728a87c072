/*
 * Defines a grid row for one table parameter, whose cells are reached by position in ChildFields:
 * name at 0, function at 1, format at 2, safe-load check box at 3 and point count at 4. Most
 * properties read and write those cells directly, while Code, Comment, ParamOffset,
 * IsIndirectAddress and IsFloat live only in this row. CodeMode and Variables are both stored here
 * and passed on to the function cell. Cell events end in OnChangesMade or in VerifyRequested, and
 * Evaluate runs a function that has already been compiled and returns the number it gives.
 */
using System;
using System.Windows.Forms;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp ;
using System.Collections;


using WeldeLin;
using WeldeLin.CustomGrid;



namespace SharcDesigner
{
    #region TableParameterGridItem Class
    public class NewTableParameterGridItem : MyDataGridItem
    {
        private bool isindirectaddress;

        /// <summary>
        /// A row for one table parameter: name (fixed), function, format ("%f" for float),
        /// safe-load box and the number of points.
        /// </summary>
        public NewTableParameterGridItem(Control owner, string name, string function, string format, int points)
            : base(owner, name, 24)
        {
            TextField child1 = new TextField(this, 150, name, true);
            FunctionField child2 = new FunctionField(this, 150, function, false);
            child2.VerifyRequested += new EventHandler(child2_VerifyRequested);
            child2.FunctionChanged += new EventHandler(child2_FunctionChanged);
            child2.MouseDown += new MouseEventHandler(child2_MouseDown);
            child2.RightClick += new EventHandler(child2_RightClick);
            child2.AutoSize = true;
            FormatField child3 = new FormatField(this, 60, format, false);
            child3.ValueChanged += new EventHandler(child3_ValueChanged);
            CheckBoxField child4 = new CheckBoxField(this, 30, false, false);
            child4.CheckedChanged += new EventHandler(child4_CheckedChanged);
            TextField child5 = new TextField(this, 60, "", true);
            ChildFields.Add(child1);
            ChildFields.Add(child2);
            ChildFields.Add(child3);
            ChildFields.Add(child4);
            ChildFields.Add(child5);
            Format = format;
            NumberOfPoints = points;
        }
        public bool IsIndirectAddress
        {
            get { return isindirectaddress; }
            set { isindirectaddress = value; }
        }

        public string ParameterName
        {
            get { return ((TextField)ChildFields[0]).Text; }
            set { ((TextField)ChildFields[0]).Text = value; }
        }

        /// <summary>
        /// Which type child 2 is cast to depends on IsFloat, so the flag has to agree with the kind
        /// of cell at that position.
        /// </summary>
        public string Format
        {
            get 
			{ 
				if(IsFloat)
					return ((TextField)ChildFields[2]).Text;
				else
					return ((FormatField)ChildFields[2]).Format; 
			}
            // "%f" is stored as plain text in a TextField and sets IsFloat. Any other value goes
            // to the FormatField and clears IsFloat. The setter never reads the flag, so setting
            // it before or after the write gives the same result.
            set
            {
                if (value == "%f")
                {
                    IsFloat = true;
                    ((TextField)ChildFields[2]).Text = "%f";
                }
                else
                {
                    ((FormatField)ChildFields[2]).Format = value;
                    IsFloat = false;
                }
            }
        }

        public bool Verified
        {
            get { return ((FunctionField)ChildFields[1]).Verified; }
            set { ((FunctionField)ChildFields[1]).Verified = value; }
        }


        string code = "";
        public string Code
        {
            get { return code; }
            set { code = value; }
        }
        bool codemode = false;
        public bool CodeMode
        {
            get { return codemode; }
            // The value is kept here and also pushed into the function cell, so both stay in step.
            set
            {
                codemode = value;
                ((FunctionField)ChildFields[1]).CodeMode = value;
            }
        }

        public string Function
        {
            get { return ((FunctionField)ChildFields[1]).Function; }
            set { ((FunctionField)ChildFields[1]).Function = value; }
        }

        /// <summary>
        /// These two getters always cast to FormatField, whatever IsFloat says.
        /// </summary>
        public int FormatInt
        {
            get
            {
                return ((FormatField)ChildFields[2]).IntegerWidth;
            }
        }

        public int FormatFractional
        {
            get
            {
                return ((FormatField)ChildFields[2]).FractionalWidth;
            }
        }

        public bool IsSafeLoad
        {
            get { return ((CheckBoxField)ChildFields[3]).Checked; }
            set { ((CheckBoxField)ChildFields[3]).Checked = value;}
        }

        string comment = "";
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        ArrayList variables = null;
        public ArrayList Variables
        {
            get { return variables; }
            // The same list reference is given to the function cell, so both share one list.
            set
            {
                variables = value;
                ((FunctionField)ChildFields[1]).Variables = variables;
            }
        }


        public int Status
        {
            get { return ((FunctionField)ChildFields[1]).Status; }
            set { ((FunctionField)ChildFields[1]).Status = value; }
        }

        bool isfloat = false;
        public bool IsFloat
        {
            get { return isfloat; }
            set
            {
                isfloat = value;
            }
        }

        private int paramoffset = 0;
        public int ParamOffset
        {
            get { return paramoffset; }
            set { paramoffset = value; }
        }

        private int numberofpoints = 0;
        /// <summary>
        /// The cell shows the count as uppercase hex with no padding, so 255 is shown as "0xFF" and
        /// 0 as "0x0".
        /// </summary>
        public int NumberOfPoints
        {
            get { return numberofpoints; }
            set
            {
                numberofpoints = value;
                ((TextField)ChildFields[4]).Text = "0x" + numberofpoints.ToString("X");
            }
        }

        private void child2_MouseDown(object sender, MouseEventArgs e)
        {

        }

        private void MenuItemClicked(object sender, EventArgs e)
        {
            
        }


        /// <summary>
        /// The steps run only when compilation gave no errors and produced an assembly. The code
        /// makes an instance of comp_class by its full name and calls its Evaluate method by
        /// reflection, with the values array as the only argument. The result is cast to double. In
        /// every other case the method returns 0, which looks the same as a real result of zero.
        /// </summary>
        public double Evaluate(double[] values, CompilerResults cr, string comp_class)
        {
            if (cr.Errors.Count == 0)
            {
                if (cr.CompiledAssembly != null)
                {
                    Type type = cr.CompiledAssembly.GetType(comp_class);

                    object ClassInstance = cr.CompiledAssembly.CreateInstance(comp_class);

                    object o = type.InvokeMember("Evaluate", System.Reflection.BindingFlags.InvokeMethod,
                        null, ClassInstance, new object[] { values });
                    return (double)o;
                }
            }

            return 0;
        }

        /// <summary>
        /// The check box, function and format cell handlers each report a change through the base
        /// class's OnChangesMade.
        /// </summary>
        private void child4_CheckedChanged(object sender, EventArgs e)
        {
            OnChangesMade();
        }

        #region VerifyRequested Event
        public event EventHandler VerifyRequested;
        protected virtual void OnVerifyRequested()
        {
            EventArgs e = new EventArgs();
            if (VerifyRequested != null)
                VerifyRequested(this, e);
        }
        #endregion

        private void child2_VerifyRequested(object sender, EventArgs e)
        {
            OnVerifyRequested();
        }

        private void child2_RightClick(object sender, EventArgs e)
        {
        }

        private void child2_FunctionChanged(object sender, EventArgs e)
        {
            OnChangesMade();
        }

        private void child3_ValueChanged(object sender, EventArgs e)
        {
            OnChangesMade();
        }
        #region NameChanged Event
        /// <summary>
        /// The sender is passed through as given, so handlers get the object that raised the
        /// change.
        /// </summary>
        public event NameChangeHandler NameChanged;
        protected virtual void OnNameChanged(object sender, string oldname, string newname)
        {
            if (NameChanged != null)
                NameChanged(sender, oldname, newname);
        }
        #endregion
    }
    #endregion
}
