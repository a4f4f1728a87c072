/*
 * Resolves type names for a form designer and stores each type it finds in a table keyed by the
 * exact name asked for. A name containing one of three markers is matched, ignoring case, against
 * the full names of the types in one control assembly. Any other name, or one not found that way,
 * goes to Type.GetType and then to a case-sensitive scan of every assembly the running assembly
 * references. Assembly requests always return the assembly of RALDARENDesignerDock, no assembly path is
 * ever given, and referenced assemblies are not recorded.
 */
using System;
using System.ComponentModel.Design;
using System.Reflection;
using System.Collections;
using WeldeLin;

namespace SharcDesignerVDSP
{
    public class TypeResolutionService : ITypeResolutionService
    {
        /// <summary>
        /// Cache from requested name to Type; only types found by the scans are stored, so a name
        /// resolved by Type.GetType is looked up again on every call.
        /// </summary>
        private Hashtable ht = new Hashtable();

        public Assembly GetAssembly(AssemblyName name)
        {
            return GetAssembly(name, true);
        }

        /// <summary>
        /// The requested name is not consulted; every request gets the assembly that holds
        /// RALDARENDesignerDock.
        /// </summary>
        public Assembly GetAssembly(AssemblyName name,
                                                     Boolean throwOnErrors)
        {
            return Assembly.GetAssembly(typeof(RALDARENDesignerControls.RALDARENDesignerDock));
        }

        public String GetPathOfAssembly(AssemblyName name)
        {
            // We don't support this
            return null;
        }

        public Type GetType(String name)
        {
            // A name not found gives null, which the designer's serialization manager and host
            // answer by trying Type.GetType themselves.
            return GetType(name, false);
        }

        public Type GetType(String name, Boolean throwOnError)
        {
            return GetType(name, throwOnError, false/*ignoreCase*/);
        }

        public Type GetType(String name,
             Boolean throwOnError, Boolean ignoreCase)
        {
            // BitMapBox                RALDARENCtrls.dll                                            WeldeLin.BitmapBox
            // RALDARENDesignerDock          CustomControls.dll                                      RALDARENDesignerControls.RALDARENDesignerDock
            // SaveFileDialog                                                                   System.Windows.Forms.SaveFileDialog


            if (ht.ContainsKey(name))
            {
                return (Type)ht[name];
            }
            else
            {
                #region New Code Added - Using assembly instead of fixed location for Types

                // For example, RALDARENDesignerControls.RALDARENDesignerDock contains the lower-cased
                // marker, so only the assembly holding RALDARENDesignerDock is scanned; a miss here
                // falls through to Type.GetType below.
                if (name.ToLower().Contains("adidesignercontrols"))
                {
                    Assembly asmblycon = Assembly.GetAssembly(typeof(RALDARENDesignerControls.RALDARENDesignerDock));
                    Type[] correctassemblyfull = asmblycon.GetTypes();
                    string n = String.Empty;
                    foreach (Type tem in correctassemblyfull)
                    {
                        n = tem.FullName.ToLower();
                        if (n == name.ToLower())
                        {
                            ht[name] = tem;
                            return tem;
                        }
                    }
                }
                else if (name.ToLower().Contains("weldelin"))
                {
                    Assembly asmblyadicon = Assembly.GetAssembly(typeof(WeldeLin.BitmapBox));
                    Type[] correctassemblyadi = asmblyadicon.GetTypes();
                    string p = String.Empty;
                    foreach (Type tem in correctassemblyadi)
                    {
                        p = tem.FullName.ToLower();
                        if (p == name.ToLower())
                        {
                            ht[name] = tem;
                            return tem;
                        }
                    }
                }
                else if (name.ToLower().Contains("savefiledialog"))
                {
                    // A SaveFileDialog name is looked for in the assembly of BitmapBox, which is
                    // found by building a BitmapBox instance.
                    Assembly tempasmbly = Assembly.GetAssembly(new WeldeLin.BitmapBox().GetType());

                    if (tempasmbly != null)
                    {
                        Type[] tempasmblytype = tempasmbly.GetTypes();
                        string temp = String.Empty;
                        foreach (Type tem in tempasmblytype)
                        {
                            temp = tem.FullName.ToLower();
                            if (temp == name.ToLower())
                            {
                                ht[name] = tem;
                                return tem;
                            }
                        }
                    }
                }
                #endregion
            }

            // A name without assembly qualification is resolved here only against the calling
            // assembly and mscorlib, so System.Windows.Forms types need the scan that follows.
            Type prevtype= Type.GetType(name);

            if (prevtype == null)
            {
                #region Trial
                // Try loading referenced assemblies
                foreach (AssemblyName asmname in
                   Assembly.GetExecutingAssembly().GetReferencedAssemblies())
                {
                    // Assembly is already loaded at this point so we just grab it
                    Assembly a = Assembly.Load(asmname);
                    Type[] tem = a.GetTypes();

                    string temp = String.Empty;

                    foreach (Type t in tem)
                    {
                        // Unlike the three marker branches, this match is exact and
                        // case-sensitive.
                        if (t.FullName == name)
                        {
                            ht[name] = t;
                            return t;
                        }
                    }
                }
                #endregion
                // prevtype is still null here, so a name found in no referenced assembly yields
                // null, or a TypeLoadException when throwOnError is set.
                if (throwOnError)
                    throw new TypeLoadException("Could not load type '" + name + "'.");
                return prevtype;
            }
            else
                return prevtype;
        }

       
        public void ReferenceAssembly(AssemblyName name)
        {
            // We don't support this
        }
    }
}
