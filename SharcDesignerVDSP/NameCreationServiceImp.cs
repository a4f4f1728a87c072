/*
 * Gives default names to components in a designer container, built from the component's type name
 * plus a number, and checks that names are valid. CreateName looks at existing components of
 * exactly the same type and reads the numbers after their type name. It then picks a number just
 * below the smallest one found, or one past the largest when the smallest is already 1.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace SharcDesignerVDSP
{
    class NameCreationServiceImp : INameCreationService
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NameCreationServiceImp()
        {
        }

        #region Helpers
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string CreateName(IContainer container, Type dataType)
        {
            if (container == null)
            {
                return String.Empty;
            }
            ComponentCollection comlist = container.Components;
            // lowestNum tracks the smallest numeric suffix and highestNum tracks the
            // largest.
            int lowestNum = int.MaxValue;
            int highestNum = int.MinValue;
            int nameexcount = 0;
            for (int i = 0; i < comlist.Count; ++i)
            {
                Component com = comlist[i] as Component;
                // Uses exact type equality, so components of derived types are not counted.
                if (com.GetType() == dataType)
                {
                    ++nameexcount;
                    string str = com.Site.Name;
                    if (str.StartsWith(dataType.Name))
                    {
                        try
                        {
                            // A suffix that does not parse throws and is caught below; that name
                            // still counts in nameexcount but does not change either number.
                            int suffix = int.Parse(str.Substring(dataType.Name.Length));
                            if (suffix < lowestNum)
                            {
                                lowestNum = suffix;
                            }
                            if (suffix > highestNum)
                            {
                                highestNum = suffix;
                            }

                        }
                        catch (Exception)
                        {
                        }

                    }
                }
            }
            // No component of this type with a numeric suffix yet, so numbering starts at 1.
            if (nameexcount == 0 || lowestNum == int.MaxValue)
            {
                return dataType.Name + "1";
            }
            // Existing Foo3 and Foo5 give lowestNum = 3, so the result is Foo2; existing Foo1 and
            // Foo2 give lowestNum = 1, so this falls through and returns Foo3.
            if (lowestNum > 1)
            {
                return dataType.Name + (lowestNum - 1).ToString();
            }
            return dataType.Name + (highestNum + 1).ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsValidName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            // The name must start with a letter, and names beginning with "System" are rejected.
            if (!char.IsLetter(name, 0))
            {
                return false;
            }
            if (name.StartsWith("System"))
            {
                return false;
            }
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ValidateName(string name)
        {
            // Turns a false result from IsValidName into an ArgumentException.
            if (!IsValidName(name))
            {
                throw new System.ArgumentException("Invalid Name: " + name);
            }
        }

        #endregion
    }
}
