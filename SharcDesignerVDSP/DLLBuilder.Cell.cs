/*
 * Builds, in memory, a CodeDOM class declaration for a new toolbox cell derived from DLL, and
 * stores it in ctdCell for a later step to turn into source. The input is the block description in
 * m_dllInfo, plus m_cellName and m_cellTypeName. The class gets display attributes, two
 * constructors, an empty iCellConfigure override, an iCellFixedConfigure override that creates the
 * control object and attaches its events, an iCellGetRequestedCCVersion override, and one
 * ControlValueChanged_ handler per real-time control binding. The list rtControlAssignments is
 * filled while iCellFixedConfigure's events are processed and then drives both the control
 * declarations and the handlers, so that loop must run before the later method bodies are built.
 * Most method bodies are raw text snippets, so nothing in them is checked until the generated
 * source is compiled.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Drawing;
using System.Diagnostics;
using System.Text;
using System.Globalization;

using Infragistics.Win.UltraWinTabControl;

namespace SharcDesignerVDSP
{
	public partial class DLLBuilder
	{
		/// <summary>
		/// Reads m_dllInfo, m_cellName and m_cellTypeName. m_dllInfo.rtParameters and rtBuffers
		/// must be non-null, since both are enumerated without a check and a null dictionary throws
		/// NullReferenceException. Each call rebuilds rtControlAssignments and replaces ctdCell, so
		/// repeated calls do not accumulate.
		/// </summary>
		private void FormatTheCell()
		{
			CodeTypeDeclaration c = new CodeTypeDeclaration();
			c.IsClass = true;
			c.BaseTypes.Add("DLL");
			c.Name = m_cellName;
			c.TypeAttributes = TypeAttributes.Public;
			// CodePrimitiveExpression emits its string as an escaped C# literal, so text
			// containing quotes or backslashes stays valid inside the generated attribute.
			c.CustomAttributes.Add(new CodeAttributeDeclaration("Toolbox", new CodeAttributeArgument(new CodePrimitiveExpression(m_dllInfo.toolboxCategory))));
			c.CustomAttributes.Add(new CodeAttributeDeclaration("InfoText", new CodeAttributeArgument(new CodePrimitiveExpression(m_dllInfo.description))));
			c.CustomAttributes.Add(new CodeAttributeDeclaration("ToolTip", new CodeAttributeArgument(new CodePrimitiveExpression(m_dllInfo.tooltip))));
			// A CodeSnippetExpression is copied verbatim into the output, so this argument is
			// emitted as code, not as a quoted string; an attribute argument must be constant, so
			// it names the picture (type and resource) rather than loading it.
			c.CustomAttributes.Add(new CodeAttributeDeclaration("Bitmap", new CodeAttributeArgument(new CodeSnippetExpression("typeof(dllcellicon),\"CA\""))));
			c.CustomAttributes.Add(new CodeAttributeDeclaration("FriendlyName", new CodeAttributeArgument(new CodePrimitiveExpression(m_dllInfo.cellfriendlyName))));
			c.CustomAttributes.Add(new CodeAttributeDeclaration("CompiledAttribute", new CodeAttributeArgument(new CodePrimitiveExpression(false))));
			c.CustomAttributes.Add(new CodeAttributeDeclaration("Serialization.DataContract"));
			c.CustomAttributes.Add(new CodeAttributeDeclaration("BuildCategory"));
			c.CustomAttributes.Add(new CodeAttributeDeclaration("Serializable"));
			// The stack type is spliced in as a member name; a stackType of "Fixed" emits
			// ICell.FunctionType.Fixed, so the value has to name a member of that type for the
			// generated code to compile.
			c.CustomAttributes.Add(new CodeAttributeDeclaration("StackType", new CodeAttributeArgument(new CodeSnippetExpression("ICell.FunctionType."+m_dllInfo.stackType))));
			// One snippet carries both attribute arguments; with a cell type name of "Gain" it
			// emits @"NotUsed",@"Gain.html".
			c.CustomAttributes.Add(new CodeAttributeDeclaration("HyperLinkHelpAttribute", new CodeAttributeArgument(new CodeSnippetExpression("@\"NotUsed\",@\""+m_cellTypeName+".html\""))));

			//Add a default base constructor
			CodeConstructor ctrB = new CodeConstructor();
			ctrB.Attributes = MemberAttributes.Public;
			ctrB.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression());
			c.Members.Add(ctrB);

			//Add an extra constructor with cluster and configuration arguments 
			CodeConstructor ctr = new CodeConstructor();
			ctr.Attributes = MemberAttributes.Public;
			ctr.Parameters.Add(new CodeParameterDeclarationExpression("ICluster", "theCluster"));
			ctr.Parameters.Add(new CodeParameterDeclarationExpression("Configuration", "A"));
			// Only the cluster is forwarded to the base constructor.
			ctr.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression("theCluster"));
			c.Members.Add(ctr);

			//Add the iCellConfigure method
			CodeMemberMethod Configure = new CodeMemberMethod();
			// No statements are added, so the emitted override has an empty body.
			Configure.Name = "iCellConfigure";
			Configure.Attributes = MemberAttributes.Public | MemberAttributes.Override;

			c.Members.Add(Configure);
			
			//Add the iCellFixedConfigure method
			CodeMemberMethod FixedConfigure = new CodeMemberMethod();
			// The method is declared to return FixedControlsInfo but returns ControlObj, so the
			// control type named in m_dllInfo.ctrlName has to convert to FixedControlsInfo for the
			// generated class to compile.
			FixedConfigure.Name = "iCellFixedConfigure";
			FixedConfigure.Attributes = MemberAttributes.Public | MemberAttributes.Override;
			FixedConfigure.ReturnType = new CodeTypeReference("FixedControlsInfo");

			CodeTypeReference refFA = new CodeTypeReference("FixedArgument");
			CodeParameterDeclarationExpression FA = new CodeParameterDeclarationExpression(refFA, "FA");
			// In is the CodeDOM default direction, so the C# generator emits FA as an ordinary
			// by-value parameter.
			FA.Direction = FieldDirection.In;
			FA.Name = "FA";
			FA.Type = refFA;
			FixedConfigure.Parameters.Add(FA);

			// The generated body begins by creating ControlObj of the type named in
			// m_dllInfo.ctrlName; every attached event below targets a member of this object, and
			// it is also what the method returns.
			CodeTypeReference createType = new CodeTypeReference(m_dllInfo.ctrlName);
			CodeObjectCreateExpression createObject = new CodeObjectCreateExpression(createType);
			CodeTypeReference varType = new CodeTypeReference(m_dllInfo.ctrlName);
			CodeVariableDeclarationStatement variableDeclaration = new CodeVariableDeclarationStatement(varType, "ControlObj", createObject);
			FixedConfigure.Statements.Add(variableDeclaration);


			// Rebuilt on every call. It holds only the events that name a non-empty real-time
			// control and a property.
			rtControlAssignments = new List<AlgControlEventData>();

			// With no events the method still creates and returns ControlObj, and
			// rtControlAssignments stays empty, so no ControlValueChanged_ handlers are generated.
			if (m_dllInfo.algControlEvents != null)
			{
				for (int ii = 0; ii < m_dllInfo.algControlEvents.Count; ii++)
				{
					AlgControlEventData ced = m_dllInfo.algControlEvents[ii];

					// An event that names a real-time control but neither a property nor UI data
					// is attached directly by name. For control "slider1", event "ValueChanged",
					// type "EventHandler" and real-time control "gain", it emits
					// ControlObj.slider1.ValueChanged += new
					// EventHandler(ControlValueChanged_gain).
					if (ced._propertyName == null && ced._uiDataName == null && ced._rtControlName != null)
					{
						CodeAttachEventStatement attachEvent = new CodeAttachEventStatement();
						CodeEventReferenceExpression eventExpression = new CodeEventReferenceExpression();
						eventExpression.EventName = ced._eventName;
						CodePropertyReferenceExpression targetExpression = new CodePropertyReferenceExpression();
						targetExpression.PropertyName = ced._controlName;
						CodeVariableReferenceExpression varExp = new CodeVariableReferenceExpression();
						varExp.VariableName = "ControlObj";
						targetExpression.TargetObject = varExp;
						eventExpression.TargetObject = targetExpression;
						attachEvent.Event = eventExpression;
						CodeObjectCreateExpression delegateExpression = new CodeObjectCreateExpression();
						CodeTypeReference delegateType = new CodeTypeReference(ced._eventType);
						delegateExpression.CreateType = delegateType;
						CodeVariableReferenceExpression handlerExpression = new CodeVariableReferenceExpression();
						// The listener is only a name in the emitted text; it uses the same
						// ControlValueChanged_ prefix as the handler methods built at the end.
						handlerExpression.VariableName = "ControlValueChanged_" + ced._rtControlName;
						delegateExpression.Parameters.Add(handlerExpression);
						attachEvent.Listener = delegateExpression;

						FixedConfigure.Statements.Add(attachEvent);
					}

					// This test is independent of the one above. An event with UI data is wired
					// through a RegulatorListener, and the same event can still be added to
					// rtControlAssignments below if it also names a real-time control and a
					// property.
					if (ced._uiDataName != null)
					{
						CodeAttachEventStatement attachEvent = new CodeAttachEventStatement();
						CodeEventReferenceExpression eventExpression = new CodeEventReferenceExpression();
						eventExpression.EventName = ced._eventName;
						CodePropertyReferenceExpression targetExpression = new CodePropertyReferenceExpression();
						targetExpression.PropertyName = ced._controlName;
						CodeVariableReferenceExpression varExp = new CodeVariableReferenceExpression();
						varExp.VariableName = "ControlObj";
						targetExpression.TargetObject = varExp;
						eventExpression.TargetObject = targetExpression;
						attachEvent.Event = eventExpression;
						CodeObjectCreateExpression delegateExpression = new CodeObjectCreateExpression();
						CodeTypeReference delegateType = new CodeTypeReference("RegulatorListener");
						delegateExpression.CreateType = delegateType;
						// Builds the call this.SetRegulatedElement(FA, "<uiDataName>",
						// ControlObj.<controlName>, "<propertyName>",
						// ControlObj.<controlName>.<propertyName>); the arguments are added in
						// exactly this order below.
						CodeMethodInvokeExpression method = new CodeMethodInvokeExpression();

						CodeVariableReferenceExpression mVarRef = new CodeVariableReferenceExpression();
						mVarRef.VariableName = "FA";
						method.Parameters.Add(mVarRef);

						// The data name and the property name go in as quoted literals. The
						// control goes in twice: once bare, and once with the property read from
						// it.
						CodePrimitiveExpression mDataNameRef = new CodePrimitiveExpression();
						mDataNameRef.Value = ced._uiDataName;
						method.Parameters.Add(mDataNameRef);

						CodeMethodReferenceExpression changeValueRef = new CodeMethodReferenceExpression();
						changeValueRef.MethodName = ced._controlName;
						CodeVariableReferenceExpression controlVarRef = new CodeVariableReferenceExpression();
						controlVarRef.VariableName = "ControlObj";
						changeValueRef.TargetObject = controlVarRef;
						method.Parameters.Add(changeValueRef);

						CodePrimitiveExpression mPropNameRef = new CodePrimitiveExpression();
						mPropNameRef.Value = ced._propertyName;
						method.Parameters.Add(mPropNameRef);

						CodePropertyReferenceExpression mGetRef = new CodePropertyReferenceExpression();
						mGetRef.PropertyName = ced._propertyName;

						CodePropertyReferenceExpression mCtrlRef = new CodePropertyReferenceExpression();
						mCtrlRef.PropertyName = ced._controlName;
						CodeVariableReferenceExpression mCtrlVarRef = new CodeVariableReferenceExpression();
						mCtrlVarRef.VariableName = "ControlObj";
						mCtrlRef.TargetObject = mCtrlVarRef;
						mGetRef.TargetObject = mCtrlRef;
						method.Parameters.Add(mGetRef);

						CodeMethodReferenceExpression mregElmt = new CodeMethodReferenceExpression();
						mregElmt.MethodName = "SetRegulatedElement";
						CodeThisReferenceExpression mThisRef = new CodeThisReferenceExpression();
						mregElmt.TargetObject = mThisRef;
						method.Method = mregElmt;


						// The call result, not a method group, is the constructor argument. In the
						// generated code SetRegulatedElement therefore runs while
						// iCellFixedConfigure executes, and its return value is what the listener
						// receives.
						delegateExpression.Parameters.Add(method);

						attachEvent.Listener = delegateExpression;

						FixedConfigure.Statements.Add(attachEvent);
					}
					
					// The empty-string check keeps a blank control name from producing a handler
					// named only ControlValueChanged_.
					if (ced._rtControlName != null && ced._rtControlName != "" && ced._propertyName != null)
					{
						rtControlAssignments.Add(ced);
						// The control also regulates its run-time variable by that name, so the
						// host hands it the control's value on each change.
						FixedConfigure.Statements.Add(new CodeSnippetStatement(string.Format("\t\t\tControlObj.{0}.{1} += new RegulatorListener(this.SetRegulatedElement(FA, \"{2}\", ControlObj.{0}, \"{3}\", ControlObj.{0}.{3}));",
							ced._controlName, ced._eventName, ced._rtControlName, ced._propertyName)));
					}
				}
			}
			
			//Create variable for return object of fixed controls
			CodeVariableReferenceExpression variableReference = new CodeVariableReferenceExpression("ControlObj");
			// The return is added after every attach statement, so all events are wired before the
			// control object leaves the method.
			CodeMethodReturnStatement returnMethod = new CodeMethodReturnStatement(variableReference);
			FixedConfigure.Statements.Add(returnMethod);

			c.Members.Add(FixedConfigure);

			//Add the iCellGetRequestedCCVersion method
			CodeMemberMethod GetCCVersion = new CodeMemberMethod();
			GetCCVersion.Name = "iCellGetRequestedCCVersion";
			// The parameter is attached only after the body; the order of Parameters and
			// Statements does not change the emitted signature.
			CodeParameterDeclarationExpression VersionP = new CodeParameterDeclarationExpression("RTControlEventObject", "pControlEventSender");
			GetCCVersion.Attributes = MemberAttributes.Public | MemberAttributes.Override;

			// The body is one text snippet. It first sets every real-time parameter to its
			// configured value and creates each buffer. It then declares the real-time controls,
			// and finally sets every parameter to 0 and recreates and resets each buffer.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendLine(@"			//get the control object of the cell");
			sb.AppendLine();
			// Binds a local named value to the cell's control object (of the type named in
			// m_dllInfo.ctrlName); the RTRadioButton and RTCheckBox lines emitted below read their
			// controls through this local.
			sb.AppendLine(@"			var value = (" + m_dllInfo.ctrlName + @")FixedControls;");
			sb.AppendLine();
				
			// Each entry becomes one assignment to a like-named m_proxy member. A parameter "gain"
			// with value 0.5 emits m_proxy.gain = 0.5; with the double printed by its default
			// string formatting.
			Dictionary<string, double>.Enumerator rParm = m_dllInfo.rtParameters.GetEnumerator();
			while (rParm.MoveNext())
			{
				string strParams = string.Format(CultureInfo.InvariantCulture, "\t\t\t\t\tm_proxy.{0} = {1};",
						 						rParm.Current.Key,
						 						rParm.Current.Value);
				sb.AppendLine(strParams);
			}
			
			// Here the configured buffer sizes are not used; every buffer is created with
			// FixIntBuffer.NewFixIntBuffer(), unlike the sized buffers in the handlers.
			Dictionary<string, double>.Enumerator rBuffers = m_dllInfo.rtBuffers.GetEnumerator();
			while (rBuffers.MoveNext())
			{
				string strBuffers = string.Format("\t\t\t\t\tm_proxy.{0} = FixIntBuffer.NewFixIntBuffer();",
						 							rBuffers.Current.Key);
				sb.AppendLine(strBuffers);
			}

			sb.AppendLine(@"");

			//declare all rtControls that are used;
			for (int rtc = 0; rtc < rtControlAssignments.Count; rtc++)
			{
				// A declaration is emitted for every binding, in list order.
				string rtTypeDef = String.Empty;
				
				// For rtControlName "mode", type "RTRadioGroup" and controlName "grp", this emits
				// RTRadioGroup rtControl_mode = new RTRadioGroup(); followed by mode_rtControl.grp
				// = rtControl_mode; and mode.RTControl = rtControl_mode;. Types other than the two
				// group types get only the first line, and string.Format ignores the arguments
				// that no placeholder uses.
				if (rtControlAssignments[rtc]._controlTypeName != "RTRadioButton" &&
					rtControlAssignments[rtc]._controlTypeName != "RTCheckBox")
				{
					//declare the rt reference type
					rtTypeDef = string.Format(@"			{1} rtControl_{0} = new {1}();",
					rtControlAssignments[rtc]._rtControlName,
					rtControlAssignments[rtc]._controlTypeName, 
					rtControlAssignments[rtc]._controlName,
					rtControlAssignments[rtc]._propertyName,
					m_dllInfo.ctrlName);
					
					//complete the rtControl property binding
					if (rtControlAssignments[rtc]._controlTypeName == "RTRadioGroup" ||
						rtControlAssignments[rtc]._controlTypeName == "RTCheckBoxGroup")
					{
						string strRtTypeDef2 = string.Format(@"
{0}_rtControl.{2} = rtControl_{0};
{0}.{3} = rtControl_{0};",
						rtControlAssignments[rtc]._rtControlName,
						rtControlAssignments[rtc]._controlTypeName,
						rtControlAssignments[rtc]._controlName,
						"RTControl",
						m_dllInfo.ctrlName);
						 
						rtTypeDef += strRtTypeDef2;
					}
					
				}
				else
				{
					// RTRadioButton and RTCheckBox controls are fetched, not created. For
					// rtControlName "on", type "RTCheckBox", controlName "chk" and propertyName
					// "State", it emits rtControl_on = value.RTCheckBox.chk as State;, then sets
					// DisplayName to "on_value_changed" and subscribes this.ControlValueChanged_on to
					// OnStatusChanged. The // lines and indentation inside the verbatim string are
					// copied into the output.
					rtTypeDef = string.Format(@"			rtControl_{0} = value.{1}.{2} as {3};
						//set the displayname of the rtControl to notify a statusChance
					rtControl_{0}.DisplayName = ""{0}_value_changed"";

					//subscribe to the rtControls' statuschanged event with the ControlValueChanged_cellpropname() method
					rtControl_{0}.OnStatusChanged += new EventHandler(this.ControlValueChanged_{0});",
						rtControlAssignments[rtc]._rtControlName,
						rtControlAssignments[rtc]._controlTypeName,
						rtControlAssignments[rtc]._controlName,
						rtControlAssignments[rtc]._propertyName,
						m_dllInfo.ctrlName);
				}

				sb.AppendLine(rtTypeDef);
			}

			sb.AppendLine(@"");

			// This final pass means the emitted method returns with every parameter at 0 and every
			// buffer freshly recreated and reset.
			foreach (KeyValuePair<string,double> rPar in m_dllInfo.rtParameters)
			{
				string strParams = string.Format("\t\t\t\t\tm_proxy.{0} = 0;",
						 rPar.Key);
				sb.AppendLine(strParams);
			}

			foreach (KeyValuePair<string, double> rBuf in m_dllInfo.rtBuffers)
			{
				string strBuffers = string.Format("\t\t\t\t\tm_proxy.{0} = FixIntBuffer.NewFixIntBuffer();",
							rBuf.Key);
				string strBufferReset = string.Format("\t\t\t\t\tm_proxy.{0}.Reset();",
							rBuf.Key);
				sb.AppendLine(strBuffers);
				sb.AppendLine(strBufferReset);
			}

			sb.AppendLine(@"");
			sb.AppendLine(@"			return;");

			// The snippet is emitted verbatim, so the tabs and blank lines built above shape the
			// generated method body.
			GetCCVersion.Statements.Add(new CodeSnippetStatement(sb.ToString()));
			GetCCVersion.Parameters.Add(VersionP);
			c.Members.Add(GetCCVersion);

            // One public handler is built per binding, named ControlValueChanged_ plus the
            // real-time control name. Two bindings with the same name would emit two methods with
            // the same name and signature, which the C# compiler rejects.
            for (int ii = 0; ii < rtControlAssignments.Count; ii++)
			{

				//Add control value changed method for the rt-controls
			CodeMemberMethod newmethod = new CodeMemberMethod();
			newmethod.Name = "ControlValueChanged_" + rtControlAssignments[ii]._rtControlName;

			CodeParameterDeclarationExpression ceo = new CodeParameterDeclarationExpression("RTControlEventObject", "pControlEventSender");
			newmethod.Attributes = MemberAttributes.Public;

			System.Text.StringBuilder sb2 = new System.Text.StringBuilder();
			sb2.AppendLine(@"			//get the control object of the cell");
			sb2.AppendLine();
			sb2.AppendLine(@"			var value = (" + m_dllInfo.ctrlName + @")FixedControls;");
			sb2.AppendLine();

			Dictionary<string, double>.Enumerator rParmm = m_dllInfo.rtParameters.GetEnumerator();
			while (rParmm.MoveNext())
			{
				string strParams = string.Format(CultureInfo.InvariantCulture, "\t\t\t\t\tm_proxy.{0} = {1};",
												rParmm.Current.Key,
												rParmm.Current.Value);
				sb2.AppendLine(strParams);
			}

			Dictionary<string, double>.Enumerator rBufferr = m_dllInfo.rtBuffers.GetEnumerator();
			while (rBufferr.MoveNext())
			{
				// Handlers size each buffer from its configured value, with a floor of 1. A value
				// of 0 emits new FixIntBuffer(1) and 256 emits new FixIntBuffer(256); because
				// Math.Max works on doubles, a fractional value such as 2.5 is kept as written.
				string strBuffers = string.Format("\t\t\t\t\tm_proxy.{0} = new FixIntBuffer({1});",
							rBufferr.Current.Key,
							Math.Max(rBufferr.Current.Value,1));
				sb2.AppendLine(strBuffers);
			}

			sb2.AppendLine(@"");

			// Every handler re-emits the declarations for all bindings, not only the one it is
			// named for, matching the body of iCellGetRequestedCCVersion.
			for (int rtcc = 0; rtcc < rtControlAssignments.Count; rtcc++)
			{

				string rtTypeDef = String.Empty;

				if (rtControlAssignments[rtcc]._controlTypeName != "RTRadioButton" &&
					rtControlAssignments[rtcc]._controlTypeName != "RTCheckBox")
				{
					//declare the rt reference type
					rtTypeDef = string.Format(@"			{1} rtControl_{0} = new {1}();",
					rtControlAssignments[rtcc]._rtControlName,
					rtControlAssignments[rtcc]._controlTypeName,
					rtControlAssignments[rtcc]._controlName,
					rtControlAssignments[rtcc]._propertyName,
					m_dllInfo.ctrlName);

					//complete the rtControl property binding
					if (rtControlAssignments[rtcc]._controlTypeName == "RTRadioGroup" ||
						rtControlAssignments[rtcc]._controlTypeName == "RTCheckBoxGroup")
					{
						string strRtTypeDef2 = string.Format(@"
{0}_rtControl.{2} = rtControl_{0};
{0}.{3} = rtControl_{0};",
						rtControlAssignments[rtcc]._rtControlName,
						rtControlAssignments[rtcc]._controlTypeName,
						rtControlAssignments[rtcc]._controlName,
						"RTControl",
						m_dllInfo.ctrlName);

						rtTypeDef += strRtTypeDef2;
					}

				}
				else
				{
					rtTypeDef = string.Format(@"			rtControl_{0} = value.{1}.{2} as {3};
						//set the displayname of the rtControl to notify a statusChance
					rtControl_{0}.DisplayName = ""{0}_value_changed"";

					//subscribe to the rtControls' statuschanged event with the ControlValueChanged_cellpropname() method
					rtControl_{0}.OnStatusChanged += new EventHandler(this.ControlValueChanged_{0});",
						rtControlAssignments[rtcc]._rtControlName,
						rtControlAssignments[rtcc]._controlTypeName,
						rtControlAssignments[rtcc]._controlName,
						rtControlAssignments[rtcc]._propertyName,
						m_dllInfo.ctrlName);
				}

				sb2.AppendLine(rtTypeDef);
			}

			sb2.AppendLine(@"");

			foreach (KeyValuePair<string, double> rPar in m_dllInfo.rtParameters)
			{
				string strParams = string.Format("\t\t\t\t\tm_proxy.{0} = 0;",
						 rPar.Key);
				sb2.AppendLine(strParams);
			}

			foreach (KeyValuePair<string, double> rBuf in m_dllInfo.rtBuffers)
			{
				string strBuffers = string.Format("\t\t\t\t\tm_proxy.{0} = FixIntBuffer.NewFixIntBuffer();",
							rBuf.Key);
				string strBufferReset = string.Format("\t\t\t\t\tm_proxy.{0}.Reset();",
							rBuf.Key);
				sb2.AppendLine(strBuffers);
				sb2.AppendLine(strBufferReset);
			}

			// Only the exact string "Fixed" selects the first tail: it passes the proxy to
			// UpdateProxy through a cast to the cell type. Any other stack type makes the proxy
			// update itself. Both tails then raise OnValueChanged with the real-time control name.
			if (m_dllInfo.stackType == "Fixed")
			{
				// This is a direct cast, so at run time the generated object must be of type
				// m_cellTypeName or derive from it; otherwise the cast throws
				// InvalidCastException.
				sb2.AppendLine(@"			((" + m_cellTypeName + @")this).UpdateProxy(m_proxy);");
				sb2.AppendLine(@"			OnValueChanged(""" + rtControlAssignments[ii]._rtControlName + @""");");
			}
			else
			{
				// The emitted code returns early when m_proxy is null, and catches any exception
				// from Update, writing only its message to debug output. OnValueChanged therefore
				// still runs after a failed update.
				sb2.AppendLine(@"			if (m_proxy == null)");
				sb2.AppendLine(@"			{");
				sb2.AppendLine(@"				return;");
				sb2.AppendLine(@"			}");
				sb2.AppendLine(@"			try");
				sb2.AppendLine(@"			{");
				sb2.AppendLine(@"				m_proxy.Update();");
				sb2.AppendLine(@"			}");
				sb2.AppendLine(@"			catch (Exception ex)");
				sb2.AppendLine(@"			{ System.Diagnostics.Debug.WriteLine(ex.Message); }");
				// The as cast yields null when this is not of the cell type, and the next emitted
				// line would then throw NullReferenceException.
				sb2.AppendLine(@"			" + m_cellTypeName + @" cell = this as " + m_cellTypeName + @";");
				sb2.AppendLine(@"			cell.OnValueChanged(""" + rtControlAssignments[ii]._rtControlName + @""");");
			}

			newmethod.Statements.Add(new CodeSnippetStatement(sb2.ToString()));
			newmethod.Parameters.Add(ceo);
			c.Members.Add(newmethod);

			}

			// ctdCell receives the finished declaration; no source text is written here.
			ctdCell = c;
		}
	}
}
