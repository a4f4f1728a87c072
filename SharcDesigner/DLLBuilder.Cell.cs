/*
 * Builds, as a CodeDOM type declaration, a public class deriving from FPGACELLLib.FPGASubCell and
 * named from m_cellName, then stores it in the ctdCell field for later source generation. The one
 * method adds designer and serialization attributes, two constructors and an empty onSetupForm
 * override. It also adds a MakeControl override that creates the control and attaches its events,
 * and an RTCPostCreate override whose body is raw C# text. While walking
 * m_dllInfo.algControlEvents it fills the shared rtControlAssignments list. That list then drives
 * the binding lines in RTCPostCreate and produces one "On" plus _rtControlName handler method per
 * entry.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using Microsoft.CSharp;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace SharcDesigner
{
    public partial class DLLBuilder
    {
        /// <summary>
        /// The finished declaration is assigned to this.ctdCell only as the last step, and the try
        /// has an empty finally. Any exception thrown while building therefore propagates to the
        /// caller and leaves this.ctdCell as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FormatTheCell()
        {
            try
            {
                // This local has the same name as the field, so the final assignment has to go
                // through this.
                CodeTypeDeclaration ctdCell = new CodeTypeDeclaration();
                ctdCell.IsClass = true;
                // The base type and every other type here are given as strings, so they are only
                // resolved when the generated source is compiled, not while it is being built.
                ctdCell.BaseTypes.Add("FPGACELLLib.FPGASubCell");
                ctdCell.Name = m_cellName;
                ctdCell.TypeAttributes = TypeAttributes.Public;

                // CodePrimitiveExpression emits each m_dllInfo string as a quoted, escaped
                // literal. CimCell takes toolboxCategory, Category takes description, Description
                // takes tooltip, and DisplayName takes cellfriendlyName.
                ctdCell.CustomAttributes.Add(new CodeAttributeDeclaration("FPGACELLLib.CimCell", new CodeAttributeArgument(new CodePrimitiveExpression(m_dllInfo.toolboxCategory))));
                ctdCell.CustomAttributes.Add(new CodeAttributeDeclaration("System.ComponentModel.Category", new CodeAttributeArgument(new CodePrimitiveExpression(m_dllInfo.description))));
                ctdCell.CustomAttributes.Add(new CodeAttributeDeclaration("System.ComponentModel.Description", new CodeAttributeArgument(new CodePrimitiveExpression(m_dllInfo.tooltip))));
                // A snippet is used because this attribute needs two typeof arguments, and snippet
                // text is written out verbatim.
                ctdCell.CustomAttributes.Add(new CodeAttributeDeclaration("System.ComponentModel.Designer", new CodeAttributeArgument(new CodeSnippetExpression("typeof(FPGACELLLib.CimCellDesigner), typeof(System.ComponentModel.Design.IDesigner)"))));
                ctdCell.CustomAttributes.Add(new CodeAttributeDeclaration("System.ComponentModel.DisplayName", new CodeAttributeArgument(new CodePrimitiveExpression(m_dllInfo.cellfriendlyName))));
                ctdCell.CustomAttributes.Add(new CodeAttributeDeclaration("System.Diagnostics.DebuggerNonUserCode"));
                ctdCell.CustomAttributes.Add(new CodeAttributeDeclaration("System.Diagnostics.DebuggerStepThrough"));
                ctdCell.CustomAttributes.Add(new CodeAttributeDeclaration("System.Serializable"));
                ctdCell.CustomAttributes.Add(new CodeAttributeDeclaration("System.ComponentModel.DesignerCategory"));
                ctdCell.CustomAttributes.Add(new CodeAttributeDeclaration("System.Xml.Serialization.XmlInclude", new CodeAttributeArgument(new CodeSnippetExpression("typeof(" + m_dllInfo.stackType + ")"))));
                // The typeof text is built by concatenation, so m_cellTypeName is inserted
                // unescaped and must be a valid C# type name.
                ctdCell.CustomAttributes.Add(new CodeAttributeDeclaration("System.Xml.Serialization.XmlInclude", new CodeAttributeArgument(new CodeSnippetExpression("typeof(" + m_cellTypeName + ")"))));
                // Public parameterless constructor whose only content is its chained base
                // constructor call.
                CodeConstructor cdcConstructor = new CodeConstructor();
                cdcConstructor.Attributes = MemberAttributes.Public;
                cdcConstructor.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression());
                ctdCell.Members.Add(cdcConstructor);
                // Second public constructor taking an Image and a CreateParams. Only cps is
                // forwarded to the base constructor.
                CodeConstructor cdcControlConstructor = new CodeConstructor();
                cdcControlConstructor.Attributes = MemberAttributes.Public;
                cdcControlConstructor.Parameters.Add(new CodeParameterDeclarationExpression("System.Drawing.Image", "theImage"));
                cdcControlConstructor.Parameters.Add(new CodeParameterDeclarationExpression("System.Windows.Forms.CreateParams", "cps"));
                cdcControlConstructor.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression("cps"));
                ctdCell.Members.Add(cdcControlConstructor);
                // The onSetupForm override is emitted with an empty body.
                CodeMemberMethod memSetup = new CodeMemberMethod();
                memSetup.Name = "onSetupForm";
                memSetup.Attributes = MemberAttributes.Public | MemberAttributes.Override;
                ctdCell.Members.Add(memSetup);
                // MakeControl(CreateParams cps) returns a Control. Its body declares a local
                // rtControl, adds one attach statement per qualifying event, and returns
                // rtControl.
                CodeMemberMethod memMethod = new CodeMemberMethod();
                memMethod.Name = "MakeControl";
                memMethod.Attributes = MemberAttributes.Public | MemberAttributes.Override;
                memMethod.ReturnType = new CodeTypeReference("System.Windows.Forms.Control");
                CodeTypeReference myType = new CodeTypeReference("System.Windows.Forms.CreateParams");
                CodeParameterDeclarationExpression parameter = new CodeParameterDeclarationExpression(myType, "cps");
                parameter.Direction = FieldDirection.In;
                parameter.Name = "cps";
                parameter.Type = myType;
                memMethod.Parameters.Add(parameter);
                CodeTypeReference ctrCtrlType = new CodeTypeReference(m_dllInfo.ctrlName);
                CodeObjectCreateExpression objectCreateExp = new CodeObjectCreateExpression(ctrCtrlType);
                CodeTypeReference varCtrlDec = new CodeTypeReference(m_dllInfo.ctrlName);
                // Emits "ctrlName rtControl = new ctrlName();". Every attach statement built below
                // targets the local by this exact name, so it must not change on one side only.
                CodeVariableDeclarationStatement variableDCLStatement = new CodeVariableDeclarationStatement(varCtrlDec, "rtControl", objectCreateExp);
                memMethod.Statements.Add(variableDCLStatement);

                // Recreated on each call, so it holds only entries from the current m_dllInfo. It
                // is read later in this method, both for RTCPostCreate and for the On handler
                // methods.
                rtControlAssignments = new List<AlgControlEventData>();

                // With a null collection no events are attached and rtControlAssignments stays
                // empty. RTCPostCreate then gets no binding lines, and no On handlers are
                // generated.
                if (m_dllInfo.algControlEvents != null)
                {
                    for (int i = 0; i < m_dllInfo.algControlEvents.Count; i++)
                    {
                        AlgControlEventData algEventData = m_dllInfo.algControlEvents[i];

                        // Pure runtime-control event, taken only when both _propertyName and
                        // _uiDataName are null. For example, controlName "num1", eventName
                        // "ValueChanged", eventType "System.EventHandler" and rtControlName "Gain"
                        // yield "rtControl.num1.ValueChanged += new System.EventHandler(OnGain);".
                        if (algEventData._propertyName == null && algEventData._uiDataName == null && algEventData._rtControlName != null)
                        {
                            CodeAttachEventStatement catsTextChanged = new CodeAttachEventStatement();
                            CodeEventReferenceExpression cerTextChangedEvent = new CodeEventReferenceExpression();
                            cerTextChangedEvent.EventName = algEventData._eventName;
                            CodePropertyReferenceExpression cppTextCtl = new CodePropertyReferenceExpression();
                            cppTextCtl.PropertyName = algEventData._controlName;
                            CodeVariableReferenceExpression cvrTmpTextBox = new CodeVariableReferenceExpression();
                            cvrTmpTextBox.VariableName = "rtControl";
                            cppTextCtl.TargetObject = cvrTmpTextBox;
                            cerTextChangedEvent.TargetObject = cppTextCtl;

                            catsTextChanged.Event = cerTextChangedEvent;
                            CodeObjectCreateExpression coeTextBox_TextChanged = new CodeObjectCreateExpression();
                            CodeTypeReference ctrTextChanged = new CodeTypeReference(algEventData._eventType);
                            coeTextBox_TextChanged.CreateType = ctrTextChanged;

                            CodeVariableReferenceExpression cmieListener = new CodeVariableReferenceExpression();
                            // The listener is a bare name, "On" plus _rtControlName, so a method
                            // of that name must exist in the generated class for the source to
                            // compile.
                            cmieListener.VariableName = "On" + algEventData._rtControlName;
                            coeTextBox_TextChanged.Parameters.Add(cmieListener);

                            catsTextChanged.Listener = coeTextBox_TextChanged;

                            memMethod.Statements.Add(catsTextChanged);
                        }
                        // This branch and the one above are mutually exclusive, because they test
                        // _uiDataName for null in opposite ways. This one does not check
                        // _propertyName.
                        if (algEventData._uiDataName != null)
                        {
                            CodeAttachEventStatement catsTextBox1 = new CodeAttachEventStatement();
                            CodeEventReferenceExpression cerTextBox1TextChanged = new CodeEventReferenceExpression();
                            cerTextBox1TextChanged.EventName = algEventData._eventName;
                            CodePropertyReferenceExpression cppTextBox1 = new CodePropertyReferenceExpression();
                            cppTextBox1.PropertyName = algEventData._controlName;
                            CodeVariableReferenceExpression cvrRTControl = new CodeVariableReferenceExpression();
                            cvrRTControl.VariableName = "rtControl";
                            cppTextBox1.TargetObject = cvrRTControl;
                            cerTextBox1TextChanged.TargetObject = cppTextBox1;

                            catsTextBox1.Event = cerTextBox1TextChanged;
                            CodeObjectCreateExpression coeTextBox1_TextChanged = new CodeObjectCreateExpression();
                            // The delegate type is fixed to System.EventHandler here, whatever
                            // _eventType says.
                            CodeTypeReference ctrEventHandler = new CodeTypeReference("System.EventHandler");
                            coeTextBox1_TextChanged.CreateType = ctrEventHandler;

                            // Builds the call this.WireControlChange(cps, uiDataName,
                            // rtControl.controlName, propertyName,
                            // rtControl.controlName.propertyName). A null _propertyName becomes a
                            // literal null argument.
                            CodeMethodInvokeExpression cmieSetProperty = new CodeMethodInvokeExpression();
                            CodeVariableReferenceExpression cvrSetPropertyCell = new CodeVariableReferenceExpression();
                            cvrSetPropertyCell.VariableName = "cps";
                            cmieSetProperty.Parameters.Add(cvrSetPropertyCell);
                            CodePrimitiveExpression cpeSetProperty = new CodePrimitiveExpression();
                            cpeSetProperty.Value = algEventData._uiDataName;
                            cmieSetProperty.Parameters.Add(cpeSetProperty);
                            CodeMethodReferenceExpression cmreMethod = new CodeMethodReferenceExpression();
                            cmreMethod.MethodName = algEventData._controlName;
                            CodeVariableReferenceExpression cvrSetPropertyCtrl = new CodeVariableReferenceExpression();
                            cvrSetPropertyCtrl.VariableName = "rtControl";
                            cmreMethod.TargetObject = cvrSetPropertyCtrl;
                            // A CodeMethodReferenceExpression used as an argument is emitted as
                            // the member reference "rtControl.controlName", which is the same text
                            // the property reference produces.
                            cmieSetProperty.Parameters.Add(cmreMethod);
                            CodePrimitiveExpression cpeSetProperty2 = new CodePrimitiveExpression();
                            cpeSetProperty2.Value = algEventData._propertyName;
                            cmieSetProperty.Parameters.Add(cpeSetProperty2);
                            CodePropertyReferenceExpression cmrePropertyMReferenceExpression = new CodePropertyReferenceExpression();
                            cmrePropertyMReferenceExpression.PropertyName = algEventData._propertyName;
                            CodePropertyReferenceExpression cmreProperty = new CodePropertyReferenceExpression();
                            cmreProperty.PropertyName = algEventData._controlName;
                            CodeVariableReferenceExpression cvrPropertyRef = new CodeVariableReferenceExpression();
                            cvrPropertyRef.VariableName = "rtControl";
                            cmreProperty.TargetObject = cvrPropertyRef;
                            cmrePropertyMReferenceExpression.TargetObject = cmreProperty;

                            cmieSetProperty.Parameters.Add(cmrePropertyMReferenceExpression);

                            CodeMethodReferenceExpression cmietmecExpression = new CodeMethodReferenceExpression();
                            cmietmecExpression.MethodName = "WireControlChange";
                            CodeThisReferenceExpression ctrethisReferenceExpression = new CodeThisReferenceExpression();
                            cmietmecExpression.TargetObject = ctrethisReferenceExpression;
                            cmieSetProperty.Method = cmietmecExpression;

                            // The call is passed as the argument of "new
                            // System.EventHandler(...)". By the language rules, WireControlChange
                            // therefore runs once, while MakeControl executes. Its return value,
                            // which must be convertible to EventHandler, becomes the attached
                            // handler.
                            coeTextBox1_TextChanged.Parameters.Add(cmieSetProperty);

                            catsTextBox1.Listener = coeTextBox1_TextChanged;

                            memMethod.Statements.Add(catsTextBox1);
                        }
                        // Recorded only when _rtControlName is non-empty and _propertyName is set.
                        // An entry can both have an event attached by the branch above and be
                        // recorded here.
                        if (algEventData._rtControlName != null && algEventData._rtControlName != "" && algEventData._propertyName != null)
                        {
                            rtControlAssignments.Add(algEventData);
                        }
                    }
                }

                // The return is added after the loop so that it follows every attach statement.
                CodeVariableReferenceExpression cvrReturn = new CodeVariableReferenceExpression("rtControl");
                CodeMethodReturnStatement cmrsReturn = new CodeMethodReturnStatement(cvrReturn);
                memMethod.Statements.Add(cmrsReturn);
                ctdCell.Members.Add(memMethod);

                // RTCPostCreate(FPPlus.ali.RTControl rtc) override. Its whole body is a single
                // CodeSnippetStatement, so the text is emitted verbatim and only checked when the
                // generated source compiles.
                CodeMemberMethod memControlMethod = new CodeMemberMethod();
                memControlMethod.Name = "RTCPostCreate";
                CodeParameterDeclarationExpression RTCProcessParameter = new CodeParameterDeclarationExpression("FPPlus.ali.RTControl", "rtc");
                memControlMethod.Attributes = MemberAttributes.Public | MemberAttributes.Override;
                StringBuilder strMethodData = new StringBuilder();

                // The body runs only when rtc.Table is rtControl. Here rtControl must resolve to a
                // member reachable from the generated class, since MakeControl's local of that
                // name is out of scope.
                strMethodData.AppendLine("if(rtc.Table == rtControl){");
                // This opening brace and SuspendLayout are closed by the ResumeLayout and brace
                // appended at the end of the body, so the two must stay paired.
                strMethodData.AppendLine("   System.Windows.Forms.TableLayoutPanel tlpLayout = (System.Windows.Forms.TableLayoutPanel)rtControl.Control;");
                strMethodData.AppendLine("   var theControl = (" + m_dllInfo.ctrlName + ")rtControl;");
                strMethodData.AppendLine("   tlpLayout.SuspendLayout();");
                // Declares one local per runtime parameter. Key "Gain" gives "RTCParameter
                // parmGain = rtControl.Parameters["Gain"];". Keys go unescaped into identifiers
                // and literals, so they must be valid identifier suffixes.
                foreach (KeyValuePair<string, double> pair in m_dllInfo.rtParameters)
                {
                    string strParamString = string.Format("RTCParameter parm{0} = rtControl.Parameters[\"{0}\"];", pair.Key, pair.Value);
                    strMethodData.AppendLine(strParamString);
                }
                // Same pattern for buffers. Key "Out" gives "RTCell cellOut =
                // (RTCell)rtControl.Buffers["Out"];".
                foreach (KeyValuePair<string, double> pair in m_dllInfo.rtBuffers)
                {
                    string strParamString = string.Format("RTCell cell{0} = (RTCell)rtControl.Buffers[\"{0}\"];", pair.Key);
                    strMethodData.AppendLine(strParamString);
                }
                strMethodData.AppendLine("");
                // Emits one binding line per recorded assignment, in list order.
                for (int i = 0; i < rtControlAssignments.Count; i++)
                {
                    string strDisplayString = string.Empty;
                    if (rtControlAssignments[i]._controlTypeName != "SplitContainer" && rtControlAssignments[i]._controlTypeName != "TableLayoutPanel")
                    {
                        // Traced example: rtControlName "Gain", controlTypeName "NumericInput",
                        // controlName "GetInput", propertyName "Target" and ctrlName "GainCtrl"
                        // give "GetInput(NumericInput)["Gain"].Target = (GainCtrl)rtControl;".
                        strDisplayString = string.Format("       {2}({1})[\"{0}\"].{3} = ({4})rtControl;", rtControlAssignments[i]._rtControlName, rtControlAssignments[i]._controlTypeName, rtControlAssignments[i]._controlName, rtControlAssignments[i]._propertyName, m_dllInfo.ctrlName);

                        // For the two input types, this appends to the same output line a check
                        // that the item's ValUpdateEvent is not null. That check is followed by an
                        // RTEventHandler-cast call with rtControl and null.
                        if (rtControlAssignments[i]._controlTypeName == "NumericInput"
                            || rtControlAssignments[i]._controlTypeName == "TextInput")
                        {
                            string str = string.Format("       if({1}({2})[\"{0}\"].{3} != null)((RTEventHandler){2})(rtControl, null);", rtControlAssignments[i]._rtControlName, rtControlAssignments[i]._controlTypeName, rtControlAssignments[i]._controlName, "ValUpdateEvent", m_dllInfo.ctrlName);
                            strDisplayString += str;
                        }
                    }
                    else
                    {
                        // Container entries are re-parented instead of assigned. The looked-up
                        // property is cast to SplitContainer, and its Parent is set to rtControl.
                        strDisplayString = string.Format("((System.Windows.Forms.SplitContainer){2}({1})[\"{0}\"].{3}).Parent = ({4})rtControl;", rtControlAssignments[i]._rtControlName, rtControlAssignments[i]._controlTypeName, rtControlAssignments[i]._controlName, rtControlAssignments[i]._propertyName, m_dllInfo.ctrlName);
                    }
                    strMethodData.AppendLine(strDisplayString);
                }

                strMethodData.AppendLine("");
                // After binding, the parameter locals are set back to null.
                foreach (KeyValuePair<string, double> pair in m_dllInfo.rtParameters)
                {
                    string strParamString = string.Format("parm{0} = null;", pair.Key);
                    strMethodData.AppendLine(strParamString);
                }
                // Each buffer has Detach emitted before its null assignment. Reversing the two
                // lines would call Detach on null.
                foreach (KeyValuePair<string, double> pair in m_dllInfo.rtBuffers)
                {
                    string strBuf = string.Format("cell{0}.Detach();", pair.Key);
                    string strSubBuf = string.Format("cell{0} = null;", pair.Key);
                    strMethodData.AppendLine(strBuf);
                    strMethodData.AppendLine(strSubBuf);
                }
                strMethodData.AppendLine("");
                // The embedded line break puts the closing brace on its own line. That brace ends
                // the if-block opened at the top of the body.
                strMethodData.AppendLine("    tlpLayout.ResumeLayout();\r\n}");

                // The body snippet is added before the parameter. CodeDOM writes parameters and
                // statements in their own places, so this order does not affect the output.
                memControlMethod.Statements.Add(new CodeSnippetStatement(strMethodData.ToString()));
                memControlMethod.Parameters.Add(RTCProcessParameter);
                ctdCell.Members.Add(memControlMethod);

                // Generates one public handler per recorded assignment, named "On" plus
                // _rtControlName. Two entries with the same _rtControlName would give the
                // generated class two methods with the same name and signature.
                for (int i1 = 0; i1 < rtControlAssignments.Count; i1++)
                {
                    memControlMethod = new CodeMemberMethod();
                    memControlMethod.Name = "On" + rtControlAssignments[i1]._rtControlName;
                    RTCProcessParameter = new CodeParameterDeclarationExpression("FPPlus.ali.RTControl", "rtc");
                    memControlMethod.Attributes = MemberAttributes.Public;
                    strMethodData = new StringBuilder();

                    // Each handler repeats the RTCPostCreate preamble and every binding line. A
                    // handler therefore rebinds all recorded controls, not only its own.
                    strMethodData.AppendLine("if(rtc.Table == rtControl){");
                    strMethodData.AppendLine("   System.Windows.Forms.TableLayoutPanel tlpLayout = (System.Windows.Forms.TableLayoutPanel)rtControl.Control;");
                    strMethodData.AppendLine("   var theControl = (" + m_dllInfo.ctrlName + ")rtControl;");
                    strMethodData.AppendLine("   tlpLayout.SuspendLayout();");
                    foreach (KeyValuePair<string, double> pair in m_dllInfo.rtParameters)
                    {
                        string strParamString = string.Format("RTCParameter parm{0} = rtControl.Parameters[\"{0}\"];", pair.Key, pair.Value);
                        strMethodData.AppendLine(strParamString);
                    }
                    foreach (KeyValuePair<string, double> pair in m_dllInfo.rtBuffers)
                    {
                        string strParamString = string.Format("RTCell cell{0} = (RTCell)rtControl.Buffers[\"{0}\"];", pair.Key, Math.Max(pair.Value, 1));
                        strMethodData.AppendLine(strParamString);
                    }
                    strMethodData.AppendLine("");
                    for (int i = 0; i < rtControlAssignments.Count; i++)
                    {
                        string strDisplayString = string.Empty;
                        if (rtControlAssignments[i]._controlTypeName != "SplitContainer" && rtControlAssignments[i]._controlTypeName != "TableLayoutPanel")
                        {
                            strDisplayString = string.Format("       {2}({1})[\"{0}\"].{3} = ({4})rtControl;", rtControlAssignments[i]._rtControlName, rtControlAssignments[i]._controlTypeName, rtControlAssignments[i]._controlName, rtControlAssignments[i]._propertyName, m_dllInfo.ctrlName);

                            if (rtControlAssignments[i]._controlTypeName == "NumericInput"
                                || rtControlAssignments[i]._controlTypeName == "TextInput")
                            {
                                string str = string.Format("       if({1}({2})[\"{0}\"].{3} != null)((RTEventHandler){2})(rtControl, null);", rtControlAssignments[i]._rtControlName, rtControlAssignments[i]._controlTypeName, rtControlAssignments[i]._controlName, "ValUpdateEvent", m_dllInfo.ctrlName);
                                strDisplayString += str;
                            }
                        }
                        else
                        {
                            strDisplayString = string.Format("((System.Windows.Forms.SplitContainer){2}({1})[\"{0}\"].{3}).Parent = ({4})rtControl;", rtControlAssignments[i]._rtControlName, rtControlAssignments[i]._controlTypeName, rtControlAssignments[i]._controlName, rtControlAssignments[i]._propertyName, m_dllInfo.ctrlName);
                        }
                        strMethodData.AppendLine(strDisplayString);
                    }

                    // Parameter and buffer cleanup matches RTCPostCreate: parameters are nulled,
                    // and each buffer is detached and then nulled.
                    strMethodData.AppendLine("");
                    foreach (KeyValuePair<string, double> pair in m_dllInfo.rtParameters)
                    {
                        string strParamString = string.Format("parm{0} = null;", pair.Key);
                        strMethodData.AppendLine(strParamString);
                    }
                    foreach (KeyValuePair<string, double> pair in m_dllInfo.rtBuffers)
                    {
                        string strBuf = string.Format("cell{0}.Detach();", pair.Key);
                        string strSubBuf = string.Format("cell{0} = null;", pair.Key);
                        strMethodData.AppendLine(strBuf);
                        strMethodData.AppendLine(strSubBuf);
                    }

                    // For stackType "table", emits a call on rtc.Cell cast to m_cellTypeName. For
                    // rtControlName "Gain" that is "((CellType)rtc.Cell).UpdateGraphGain();", so
                    // the cell type must supply one UpdateGraph method per name.
                    if (m_dllInfo.stackType == "table")
                    {
                        strMethodData.AppendLine("       ((" + m_cellTypeName + ")rtc.Cell)");
                        // ResumeLayout and the closing brace follow the UpdateGraph call through
                        // embedded line breaks, which closes the if-block opened at the top.
                        strMethodData.AppendLine("           .UpdateGraph" + rtControlAssignments[i1]._rtControlName + "();\r\n            tlpLayout.ResumeLayout();\r\n}");
                    }
                    else
                    {
                        // Any other stackType gets only commented-out guidance. The generated
                        // handler then does nothing after rebinding and cleanup, apart from
                        // resuming layout.
                        strMethodData.AppendLine("        ////  If you recreate your graph visual inside the update graph method (COMMONLY), you will need to REBIND your visible cell to the Cell that your plot is bound to");
                        strMethodData.AppendLine("        ////  You should put it in this method (which is requested by the code builder and provided by you)   ");
                        strMethodData.AppendLine("        //");
                        strMethodData.AppendLine("        //    DisposeChildren(plotPanel);");
                        strMethodData.AppendLine("        //    plotPanel.Controls.Clear();");
                        strMethodData.AppendLine("        //    plotControl = new RTConPlotFast(cellBuffer, new string[] { neuronLogic.ID });");
                        strMethodData.AppendLine("        //    plotPanel.Controls.Add(plotControl);");
                        strMethodData.AppendLine("        //    plotControl.Dock = DockStyle.Fill;");
                        strMethodData.AppendLine("        //    plotControl.MakeBinding(ref m_theMainControl as RTConPlot);");
                        strMethodData.AppendLine("        ////   Uncomment this line if you are not recreating your graph: ");
                        // The suggested buffer variable is formed from m_cellTypeName, for example
                        // "cellMyCell" when that name is "MyCell".
                        strMethodData.AppendLine("        ////   cellBuffer = cell" + m_cellTypeName + "; plotControl.Buffer = cell" + m_cellTypeName + ";");
                        // The "\r\n" ends the comment line. The ResumeLayout call and the closing
                        // brace that follow are therefore real code and still match the brace
                        // opened at the top.
                        strMethodData.AppendLine("        //" + "// UpdateGraph" + rtControlAssignments[i1]._rtControlName + "();\r\n            tlpLayout.ResumeLayout();\r\n}");
                    }
                    memControlMethod.Statements.Add(new CodeSnippetStatement(strMethodData.ToString()));
                    memControlMethod.Parameters.Add(RTCProcessParameter);
                    ctdCell.Members.Add(memControlMethod);
                }

                // Publishes the finished declaration. This is reached only when every earlier step
                // succeeded.
                this.ctdCell = ctdCell;
            }
            finally { }
        }
    }
}
