/*
 * Builds CodeDOM members and packed data for a generated runtime library.
 * GetRTBufferGrowthSumLength and GetRTBufferLength each turn one key/value pair into a public
 * final int member named after the key. They fill its body with a raw code-snippet string rather
 * than structured statements. The sum accessor reads dependency tables on m_dllInfo and the
 * rtControlAssignments list. IntArr2ByteArr packs integers most-significant byte first, and
 * GetNumberOfGroupMembers counts parameter packages that match both a name list and a device
 * address.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Text;
using Microsoft.CSharp;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;

namespace SharcDesigner
{
	public partial class DLLBuilder
	{
		// Retrieves the method based on the input of a kbp designator
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private CodeMemberMethod GetRTBufferGrowthSumLength(KeyValuePair<string, double> kvp)
		{
			CodeParameterDeclarationExpression param =
						new CodeParameterDeclarationExpression("int (unsigned)", "externalSize");
			StringBuilder sb = new StringBuilder();

			sb.AppendLine("\t\t" + "int sumLength = 0;");
			// Both tables are indexed by the key, so the key must be present in each of them.
			List<string> depGrd =
				m_dllInfo.rtBufferDependencies[kvp.Key];
			List<string> depSize =
				m_dllInfo.rtSizeBufferDependencies[kvp.Key];
			// The control search runs only when the key has at least one dependency and is none of
			// the four reserved names; otherwise the body holds just the sumLength declaration and return.
			if ((depSize.Count > 0 || depGrd.Count > 0)
				&& (!(kvp.Key == "input") && !(kvp.Key == "output")
				&& !(kvp.Key == "sampling_rate") && !(kvp.Key == "system_period")))
			{
				for (int j = 0; j < rtControlAssignments.Count; j++)
				{
					// Only the first block or pin control assignment whose rate-control name
					// equals the key is used, because the break ends the search.
					if ((rtControlAssignments[j]._controlTypeName == "SR_BLOCK_CONTROL" ||
						rtControlAssignments[j]._controlTypeName == "SR_PIN_CONTROL") &&
						rtControlAssignments[j]._rtControlName == kvp.Key)
					{
						// The builder is rebuilt from the earlier declaration line; for control
						// "gain", ctrlName "ctl" and property "len" the added line reads
						// "sumLength += ((int)gain[i].ctl->len);".
						sb = new StringBuilder(sb.ToString());
						sb.AppendLine("\t\t" + "int i;");
						sb.AppendLine("\t\t" + "sumLength = 0;");
						sb.AppendLine("\t\t" + "for (i = 0; i < externalSize; i++)");
						sb.AppendLine("\t\t" + "{");
						sb.AppendLine(string.Format("\t\t\t" +
							"sumLength += ((int){1}[i].{3}->{2});",
							rtControlAssignments[j]._controlTypeName,
							rtControlAssignments[j]._controlName,
							rtControlAssignments[j]._propertyName,
							m_dllInfo.ctrlName));
						sb.AppendLine("\t\t" + "}");
						break;
					}
				}
			}
			sb.AppendLine("\t\t" + "return sumLength;");
			CodeMemberMethod cmeth = new CodeMemberMethod();
			// Key "delay" yields a method get_delay taking the single parameter externalSize.
			cmeth.Name = "get_" + kvp.Key.Replace(" ", "_");
			cmeth.Attributes = MemberAttributes.Public | MemberAttributes.Final;
			cmeth.ReturnType = new CodeTypeReference(typeof(System.Int32));
			cmeth.Statements.Add(new CodeSnippetStatement(sb.ToString()));
			cmeth.Parameters.Add(param);
			return cmeth;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private CodeMemberProperty GetRTBufferLength(KeyValuePair<string, double> kvp)
		{
			CodeMemberProperty prop = new CodeMemberProperty();
			prop.Name = "len_" + kvp.Key.Replace(" ", "_");
			prop.Attributes = MemberAttributes.Public | MemberAttributes.Final;
			prop.Type = new CodeTypeReference(typeof(System.Int32));
			prop.HasGet = true;
			// The getter returns the field named by an underscore plus the key, so key "delay"
			// gives "return((int)_delay)".
			prop.GetStatements.Add(new CodeSnippetExpression
				( string.Format( "\t\t" + "return((int)_"
				+ kvp.Key + ")"
				, new object[] { }) ) );
			return prop;
		}
		// ADICT CTRL Takes An ArrayList of ints and returns a Byte Array
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private byte[] IntArr2ByteArr(ArrayList input)
		{
			byte[] result = null;
			byte[] position;

			// A null list yields null, while an empty list yields an empty array.
			if (input != null)
			{
				int numBytes = input.Count * sizeof(int);
				result = new byte[numBytes];

				for (int i = 0; i < input.Count; i++)
				{
					// Each element must be a boxed int or the cast throws; the reversed copy makes
					// 0x01020304 come out as 01 02 03 04 on a little-endian host.
					position = BitConverter.GetBytes((int)input[i]);
					result[i * 4 + 0] = position[3];
					result[i * 4 + 1] = position[2];
					result[i * 4 + 2] = position[1];
					result[i * 4 + 3] = position[0];
				}
			}

			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private int GetNumberOfGroupMembers(int groupID, List<string> rtDep)
		{
			int addressCount = 0;
			// The count is zero when nothing matches or either list is empty.
			for (int j = 0; j < m_dllInfo.aParamPacks.Count; j++)
			{
				Package parId = m_dllInfo.aParamPacks[j];
				if (rtDep.Contains(parId.parameterName)
					&& parId.deviceAddress == groupID)
				{
					addressCount++;
				}
			}
			return addressCount;
		}
	}

}
