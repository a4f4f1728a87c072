/*
 * Builds, through CodeDOM, an interface declaration named m_cellTypeName holding one public setter
 * per key of m_dllInfo.rtParameters and then per key of m_dllInfo.rtBuffers, each taking a Double
 * named value, and stores it in ctdi.
 */
using System;
using Microsoft.CSharp;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SharcDesignerVDSP
{
    public partial class DLLBuilder
    {
        private void FormatTheInterface()
        {
            //INTERFACE CLASS: ICellType
            //interface of the Cell used by SHARC Processor
            CodeTypeDeclaration e = new CodeTypeDeclaration();
            // As an interface, the generated methods carry signatures only, with no bodies.
            e.IsInterface = true;
            e.Name = m_cellTypeName;
            CodeMemberMethod m = new CodeMemberMethod();
            // Assign parameters
            foreach (KeyValuePair<string, double> KVP in m_dllInfo.rtParameters)
            {
                m = new CodeMemberMethod();
                // A key "gain" yields set_gain(Double value); a key present in both dictionaries
                // would give two identical signatures.
                m.Name = "set_" + KVP.Key;
                m.Attributes = MemberAttributes.Public | MemberAttributes.Final; //interface members
                CodeParameterDeclarationExpression incomingParam = new CodeParameterDeclarationExpression("Double", "value");
                m.Parameters.Add(incomingParam);
                e.Members.Add(m);
            }
            // Port buffers (This should become redundant in IOPort other than IEqualizerXYZ)
            foreach (KeyValuePair<string, double> KVP in m_dllInfo.rtBuffers)
            {
                // A new method object for each key, so no member instance is shared or
                // overwritten.
                m = new CodeMemberMethod();
                m.Name = "set_" + KVP.Key;
                m.Attributes = MemberAttributes.Public | MemberAttributes.Final; //interface members
                CodeParameterDeclarationExpression incomingParam = new CodeParameterDeclarationExpression("Double", "value");
                m.Parameters.Add(incomingParam);
                e.Members.Add(m);
            }
            ctdi = e; //save interface
        }
    }
}
