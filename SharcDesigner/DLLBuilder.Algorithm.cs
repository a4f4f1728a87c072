/*
 * Builds a CodeDOM class declaration for one compiled processing module from the settings held in
 * m_dllInfo, and leaves it in ctdAlgs for later code generation. Pin entries are counted and
 * labelled first, because those counts decide the base types, the attribute arguments and several
 * generated methods. Growth settings A and B pick the text of the growth attribute and of the
 * growth-length properties. Three passes over m_dllInfo.aParamPacks then build running control and
 * offset sums and a per-pack method. The last pass writes the methods that load runtime
 * parameters, runtime buffers and initial values, each body written as one source snippet from the
 * pack builders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Linq;
using Analog.BaseLib.IC;
using Analog.Logging;

namespace SharcDesigner;

public partial class DLLBuilder
{
	/// <summary>
	/// Fills ctdAlgs with a fresh class declaration and returns nothing, so callers read the result
	/// from that field. m_cellName, m_cellTypeName and every m_dllInfo collection must be set
	/// beforehand. Most generated text comes from fixed strings joined with data from m_dllInfo, so
	/// any change to a snippet must keep the surrounding fragments matched.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void FormatTheAlgorithm()
	{
		// When this check is true the method leaves before building anything, so ctdAlgs keeps
		// whatever it held before.
		if (eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(328))
		{
			return;
		}
		CodeTypeDeclaration ctd = new CodeTypeDeclaration();
		int iNumInputs = 0;
		int iNumOutputs = 0;
		StringBuilder sbInputNames = new StringBuilder();
		StringBuilder sbOutputNames = new StringBuilder();
		// An entry whose key contains the first marker counts as an input, and one containing the
		// second counts as an output. The input test runs first, so a key containing both counts
		// only as an input, and a key containing neither is not counted at all.
		foreach (KeyValuePair<string, int> pinEntry in m_dllInfo.ins_and_outs)
		{
			if (pinEntry.Key.Contains(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35266)))
			{
				iNumInputs++;
			}
			else if (pinEntry.Key.Contains(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35278)))
			{
				iNumOutputs++;
			}
		}
		// Each label gets a leading and a trailing fixed fragment; the first label uses a
		// different leading fragment from the rest. For example, labels L0, L1 and L2 become
		// first+L0+end, rest+L1+end and rest+L2+end.
		if (m_dllInfo.bPinLabelScheme)
		{
			// With the per-direction scheme the label lists set how many names there are, whatever
			// the counts from ins_and_outs say.
			for (int in_indx = 0; in_indx < m_dllInfo.aInPinLabel.Count; in_indx++)
			{
				if (in_indx == 0)
				{
					sbInputNames.Append(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35292) + (string)m_dllInfo.aInPinLabel[in_indx] + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35300));
				}
				else
				{
					sbInputNames.Append(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35308) + (string)m_dllInfo.aInPinLabel[in_indx] + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35300));
				}
			}
			for (int out_indx = 0; out_indx < m_dllInfo.aOutPinLabel.Count; out_indx++)
			{
				if (out_indx == 0)
				{
					sbOutputNames.Append(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35292) + (string)m_dllInfo.aOutPinLabel[out_indx] + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35300));
				}
				else
				{
					sbOutputNames.Append(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35308) + (string)m_dllInfo.aOutPinLabel[out_indx] + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35300));
				}
			}
		}
		else
		{
			// Without that scheme one shared list holds the input labels first and the output
			// labels after them. It must hold at least iNumInputs + iNumOutputs entries or the
			// indexing throws.
			for (int in_indx2 = 0; in_indx2 < iNumInputs; in_indx2++)
			{
				if (in_indx2 == 0)
				{
					sbInputNames.Append(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35292) + (string)m_dllInfo.aPinLabel[in_indx2] + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35300));
				}
				else
				{
					sbInputNames.Append(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35308) + (string)m_dllInfo.aPinLabel[in_indx2] + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35300));
				}
			}
			for (int out_indx2 = 0; out_indx2 < iNumOutputs; out_indx2++)
			{
				if (out_indx2 == 0)
				{
					// Output k is read at k + iNumInputs. With 2 inputs and 3 outputs, the output
					// names come from entries 2, 3 and 4.
					sbOutputNames.Append(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35292) + (string)m_dllInfo.aPinLabel[out_indx2 + iNumInputs] + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35300));
				}
				else
				{
					sbOutputNames.Append(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35308) + (string)m_dllInfo.aPinLabel[out_indx2 + iNumInputs] + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35300));
				}
			}
		}
		ctd = new CodeTypeDeclaration();
		ctd.IsClass = true;
		// The class name is the cell name placed into a fixed format string.
		ctd.Name = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35318), m_cellName);
		ctd.TypeAttributes = TypeAttributes.Public;
		// Growth setting B decides which of two base types comes first. The second base type added
		// below is always present.
		if (m_dllInfo.aGrowthInfoB.Growable)
		{
			ctd.BaseTypes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35334));
		}
		else
		{
			ctd.BaseTypes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35384));
		}
		ctd.BaseTypes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35424));
		if (m_dllInfo.precision == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35446))
		{
			ctd.BaseTypes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35466));
		}
		// Adds one extra base type only for the first entry whose value is 2 and whose key ends
		// with the output marker. The break stops a second entry from adding it again.
		foreach (KeyValuePair<string, int> pinEntry in m_dllInfo.ins_and_outs)
		{
			if (pinEntry.Value == 2 && pinEntry.Key.EndsWith(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35278)))
			{
				ctd.BaseTypes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35494));
				break;
			}
		}
		ctd.BaseTypes.Add(m_cellTypeName);
		// Null entries and entries matching neither fixed value are skipped. One value adds two
		// base types, and the other adds only the second of those two.
		foreach (string DPS in m_dllInfo.aDPSs)
		{
			string text = DPS;
			if (text != null)
			{
				if (!(text == eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(10552)))
				{
					if (text != eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(10576))
					{
						continue;
					}
				}
				else
				{
					ctd.BaseTypes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35516));
					ctd.BaseTypes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35562));
					continue;
				}
				ctd.BaseTypes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35562));
			}
		}
		// A module with no inputs, or no outputs, gets a matching extra base type. With neither,
		// the user is warned, but the class is still built.
		if (iNumInputs == 0)
		{
			ctd.BaseTypes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35614));
		}
		if (iNumOutputs == 0)
		{
			ctd.BaseTypes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35630));
		}
		if (iNumInputs == 0 && iNumOutputs == 0)
		{
			SigmaMessageBox.Show(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35648), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(532), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		if (m_dllInfo.IsBlockProcessing)
		{
			ctd.BaseTypes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35744));
		}
		// The two DLM lists share the same type string and differ only in the member name passed.
		CodeMemberProperty cmp = GenDLMArraylist(m_dllInfo.aDLM, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35766), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35776));
		ctd.Members.Add(cmp);
		CodeMemberProperty cmp2 = GenDLMArraylist(m_dllInfo.aDLM_SWC, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35788), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35776));
		ctd.Members.Add(cmp2);
		CodeMemberProperty codeWork = GenOverrideArraylist(m_dllInfo.aCode, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35808), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35776));
		ctd.Members.Add(codeWork);
		CodeMemberProperty cmpB = GenOverrideArraylist(m_dllInfo.aCodeB, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35838), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35776));
		ctd.Members.Add(cmpB);
		CodeMemberProperty code = GenOverrideArraylistwoAdd(m_dllInfo.AICompVersions, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35880));
		ctd.Members.Add(code);
		// A public override getter whose single snippet is a fixed prefix followed by AIVersion in
		// double quotes.
		CodeMemberProperty cmp3 = new CodeMemberProperty();
		cmp3.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35932);
		cmp3.Attributes = MemberAttributes.Public | MemberAttributes.Override;
		cmp3.Type = new CodeTypeReference(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35962));
		cmp3.HasGet = true;
		cmp3.GetStatements.Add(new CodeSnippetExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35980) + '"' + m_dllInfo.AIVersion + '"'));
		ctd.Members.Add(cmp3);
		CodeMemberProperty cmp4 = GenOverrideArraylist(m_dllInfo.aExtSymbols, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35996), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36030));
		ctd.Members.Add(cmp4);
		CodeMemberProperty cmp5 = GenOverrideArraylist(m_dllInfo.aRelInfo, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36040), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36030));
		ctd.Members.Add(cmp5);
		CodeMemberProperty cmp6 = GenOverrideArraylist(m_dllInfo.aDtaSectCodeRelInfo, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36070), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36030));
		ctd.Members.Add(cmp6);
		CodeMemberProperty cmp7 = GenOverrideArraylist(m_dllInfo.aDtaSectDataRelInfo, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36108), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36030));
		ctd.Members.Add(cmp7);
		CodeMemberProperty cmp8 = GenOverrideArraylist(m_dllInfo.aGlobBuff, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36148), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36030));
		ctd.Members.Add(cmp8);
		ctd.CustomAttributes.Add(new CodeAttributeDeclaration(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(26556)));
		// CodePrimitiveExpression writes the friendly name as a quoted literal, while the pin
		// counts below go in as raw snippet text through a format string.
		ctd.CustomAttributes.Add(new CodeAttributeDeclaration(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36182), new CodeAttributeArgument(new CodePrimitiveExpression(m_dllInfo.algfriendlyName))));
		ctd.CustomAttributes.Add(new CodeAttributeDeclaration(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36216), new CodeAttributeArgument(new CodeSnippetExpression(string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36246), iNumInputs, iNumOutputs)))));
		// The toolbox category attribute is added only when the category is not the empty string.
		if (m_dllInfo.treetoolboxCategory != string.Empty)
		{
			ctd.CustomAttributes.Add(new CodeAttributeDeclaration(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36264), new CodeAttributeArgument(new CodePrimitiveExpression(m_dllInfo.treetoolboxCategory))));
		}
		// The pin-name attribute wraps the input-name and output-name text built above in fixed
		// fragments, so the labels become part of the emitted source.
		ctd.CustomAttributes.Add(new CodeAttributeDeclaration(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36296), new CodeAttributeArgument(new CodeSnippetExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36320) + sbInputNames.ToString() + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36352) + sbOutputNames.ToString() + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36390)))));
		// These defaults stay in force when no growth setting is active. outNamesMin and
		// outNamesMax are only read in the growth-B attribute below.
		string minArgsInputs = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36630);
		string minArgsOutputs = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36396);
		string maxArgsInputs = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36630);
		string maxArgsOutputs = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36480);
		string outNamesMin = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36558);
		string outNamesMax = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36558);
		string outPutNamesMin = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36558);
		string outPutNamesMax = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36558);
		string minBuffSize = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18516);
		string maxBuffSize = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18516);
		// Growth A sets the input range from MinGrowth and MaxGrowth. CtrlGrowth from 0 to 3 picks
		// the minimum-outputs text; any other value keeps the default.
		if (m_dllInfo.aGrowthInfoA.Growable)
		{
			minArgsInputs = m_dllInfo.aGrowthInfoA.MinGrowth.ToString();
			maxArgsInputs = m_dllInfo.aGrowthInfoA.MaxGrowth.ToString();
			switch (m_dllInfo.aGrowthInfoA.CtrlGrowth)
			{
			case 0:
				minArgsOutputs = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36396);
				break;
			case 1:
				minArgsOutputs = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36636);
				break;
			case 2:
				minArgsOutputs = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36732);
				break;
			case 3:
				minArgsOutputs = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36824);
				break;
			}
			// A zero input or output growth keeps the default names text, and any non-zero growth
			// switches to the alternate text.
			switch (m_dllInfo.aGrowthInfoA.InputGrowth)
			{
			case 0:
				outPutNamesMin = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36558);
				break;
			default:
				outPutNamesMin = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36912);
				break;
			}
			switch (m_dllInfo.aGrowthInfoA.OutputGrowth)
			{
			case 0:
				outPutNamesMax = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36558);
				break;
			default:
				outPutNamesMax = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36912);
				break;
			}
		}
		// Growth B sets the buffer range to one less than its growth bounds; MinGrowth 2 and
		// MaxGrowth 9 give "1" and "8". It also resets minArgsOutputs and outPutNamesMax,
		// replacing what growth A chose for them.
		if (m_dllInfo.aGrowthInfoB.Growable)
		{
			minBuffSize = (m_dllInfo.aGrowthInfoB.MinGrowth - 1).ToString();
			maxBuffSize = (m_dllInfo.aGrowthInfoB.MaxGrowth - 1).ToString();
			minArgsOutputs = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36396);
			outPutNamesMax = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36558);
			outNamesMax = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36558);
			switch (m_dllInfo.aGrowthInfoB.OutputGrowth)
			{
			case 0:
				outNamesMin = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36558);
				break;
			default:
				outNamesMin = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36912);
				break;
			}
		}
		// The two branches emit different attributes with different field orders. The first writes
		// six fields: the input pair, the output pair, then the two names texts. The second writes
		// ten fields: the output pair, the input pair, the names pair, the buffer pair, then
		// outNamesMax followed by outNamesMin. All fields are joined with the same separator.
		if (!m_dllInfo.aGrowthInfoB.Growable)
		{
			ctd.CustomAttributes.Add(new CodeAttributeDeclaration(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36986), new CodeAttributeArgument(new CodeSnippetExpression(minArgsInputs + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + maxArgsInputs + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + minArgsOutputs + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + maxArgsOutputs + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + outPutNamesMin + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + outPutNamesMax))));
		}
		else
		{
			// maxArgsOutputs is replaced only here, so only the growth-B attribute carries this
			// value.
			maxArgsOutputs = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37024);
			outPutNamesMax = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36558);
			outNamesMax = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36558);
			ctd.CustomAttributes.Add(new CodeAttributeDeclaration(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37106), new CodeAttributeArgument(new CodeSnippetExpression(minArgsOutputs + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + maxArgsOutputs + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + minArgsInputs + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + maxArgsInputs + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + outPutNamesMin + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + outPutNamesMax + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + minBuffSize + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + maxBuffSize + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + outNamesMax + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30480) + outNamesMin))));
		}
		CodeConstructor cc = new CodeConstructor();
		cc.Attributes = MemberAttributes.Public;
		cc.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression());
		ctd.Members.Add(cc);
		// The second constructor declares two typed parameters and passes only the one with the
		// fixed name on to the base constructor.
		CodeConstructor cc2 = new CodeConstructor();
		cc2.Attributes = MemberAttributes.Public;
		cc2.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(26960)));
		cc2.Parameters.Add(new CodeParameterDeclarationExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(26856), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(26894)));
		cc2.Parameters.Add(new CodeParameterDeclarationExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(26906), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(26942)));
		ctd.Members.Add(cc2);
		bool isstatic = false;
		string cLine = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18516);
		string str = string.Empty;
		string fParamCL = string.Empty;
		string cntrlLine = string.Empty;
		string offsetLine = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18516);
		// cLine collects a running sum over the packs. Each pack's property receives cntrlLine,
		// the sum taken before that pack's own term is added. For scalar A, array B and scalar C,
		// A gets the start value, B gets start plus A's term, and C gets that plus B's term. The
		// finished sum goes into ctrlpp below.
		for (int i = 0; i < m_dllInfo.aParamPacks.Count; i++)
		{
			Package cPack = m_dllInfo.aParamPacks[i];
			isstatic = cPack.isstatic;
			// A scalar contributes fixed text. An array's term contains its data string, which
			// these packs are expected to hold as text.
			if (cPack is FloatPackage || cPack is FixInt32Package)
			{
				str = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(36630);
				fParamCL = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(14694);
			}
			else if (cPack is FloatArrayPackage || cPack is FixInt32ArrayPackage)
			{
				str = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35186) + (cPack.data as string) + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37154);
				fParamCL = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35186) + (cPack.data as string) + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37164);
			}
			cntrlLine = cLine;
			// A pack that is not static, when growth A allows control growth, contributes its
			// control-form term instead of the plain one. Using & instead of && only means both
			// sides are always evaluated; the result is the same.
			if (!isstatic & m_dllInfo.aGrowthInfoA.CtrlGrowable)
			{
				cLine = cLine + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37188) + fParamCL;
			}
			else
			{
				cLine = cLine + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37188) + str;
			}
			CodeMemberProperty cmpB2 = new CodeMemberProperty();
			cmpB2.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37198) + cPack.parameterName;
			cmpB2.Attributes = MemberAttributes.Public;
			cmpB2.Type = new CodeTypeReference(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30690));
			cmpB2.HasGet = true;
			cmpB2.GetStatements.Add(new CodeSnippetExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30222) + cntrlLine));
			ctd.Members.Add(cmpB2);
		}
		// offsetLine is a second running sum built the same way: each pack's offset property gets
		// the total of all packs before it. A scalar adds a fixed term, and an array adds a term
		// containing its data text. The finished total feeds the property built after the loop.
		for (int i2 = 0; i2 < m_dllInfo.aParamPacks.Count; i2++)
		{
			Package cPack2 = m_dllInfo.aParamPacks[i2];
			CodeMemberProperty cmpB3 = new CodeMemberProperty();
			cmpB3.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37220) + cPack2.parameterName;
			cmpB3.Attributes = MemberAttributes.Public;
			cmpB3.Type = new CodeTypeReference(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30690));
			cmpB3.HasGet = true;
			cmpB3.GetStatements.Add(new CodeSnippetExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30222) + offsetLine));
			ctd.Members.Add(cmpB3);
			if (cPack2 is FloatPackage || cPack2 is FixInt32Package)
			{
				offsetLine += eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37250);
			}
			else if (cPack2 is FloatArrayPackage || cPack2 is FixInt32ArrayPackage)
			{
				offsetLine = offsetLine + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37262) + (cPack2.data as string) + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37290);
			}
		}
		// Builds one bool method per pack. Its body has a fixed header, then a line for every
		// non-static pack when control growth is on, then a middle line, then the same kind of
		// lines again for only the packs before this one.
		for (int i3 = 0; i3 < m_dllInfo.aParamPacks.Count; i3++)
		{
			Package cPack3 = m_dllInfo.aParamPacks[i3];
			StringBuilder sfcb = new StringBuilder();
			sfcb.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(34806));
			sfcb.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37300));
			sfcb.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37394));
			for (int z = 0; z < m_dllInfo.aParamPacks.Count; z++)
			{
				Package cP = m_dllInfo.aParamPacks[z];
				if (!cP.isstatic & m_dllInfo.aGrowthInfoA.CtrlGrowable)
				{
					if (cP is FloatPackage || cP is FixInt32Package)
					{
						// string.Format with no arguments still parses the format, so doubled
						// braces in the fixed text collapse to single ones.
						sfcb.AppendLine(string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37424)));
					}
					else if (cP is FloatArrayPackage || cP is FixInt32ArrayPackage)
					{
						// The data text is joined in before string.Format runs, so a brace inside
						// it is read as format syntax, and an unmatched one throws
						// FormatException.
						sfcb.AppendLine(string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37454) + (cP.data as string) + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37498)));
					}
				}
			}
			sfcb.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37510));
			// The break at y == i3 limits this list to earlier packs. For the third pack, only
			// packs 0 and 1 appear here, while all packs appear in the first list.
			for (int y = 0; y < m_dllInfo.aParamPacks.Count; y++)
			{
				if (y == i3)
				{
					break;
				}
				Package cP2 = m_dllInfo.aParamPacks[y];
				if (!cP2.isstatic & m_dllInfo.aGrowthInfoA.CtrlGrowable)
				{
					if (cP2 is FloatPackage || cP2 is FixInt32Package)
					{
						sfcb.AppendLine(string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37424)));
					}
					else if (cP2 is FloatArrayPackage || cP2 is FixInt32ArrayPackage)
					{
						sfcb.AppendLine(string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37454) + (cP2.data as string) + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37540)));
					}
				}
			}
			sfcb.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35136));
			CodeMemberMethod cmm = new CodeMemberMethod();
			cmm.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37566) + cPack3.parameterName;
			cmm.Attributes = MemberAttributes.Public | MemberAttributes.Final;
			cmm.ReturnType = new CodeTypeReference(typeof(bool));
			cmm.Statements.Add(new CodeSnippetStatement(sfcb.ToString()));
			CodeParameterDeclarationExpression cpde = new CodeParameterDeclarationExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30866), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(34438));
			cmm.Parameters.Add(cpde);
			ctd.Members.Add(cmm);
		}
		// ctrlpp and cmp9 return the finished control and offset sums, that is, the totals over
		// every pack.
		CodeMemberProperty ctrlpp = new CodeMemberProperty();
		ctrlpp.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37604);
		ctrlpp.Attributes = MemberAttributes.Public;
		ctrlpp.Type = new CodeTypeReference(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30690));
		ctrlpp.HasGet = true;
		ctrlpp.GetStatements.Add(new CodeSnippetExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30222) + cLine));
		ctd.Members.Add(ctrlpp);
		CodeMemberProperty cmp9 = new CodeMemberProperty();
		cmp9.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37644);
		cmp9.Attributes = MemberAttributes.Public;
		cmp9.Type = new CodeTypeReference(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30690));
		cmp9.HasGet = true;
		cmp9.GetStatements.Add(new CodeSnippetExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30222) + offsetLine));
		ctd.Members.Add(cmp9);
		CodeMemberProperty cmp10 = new CodeMemberProperty();
		cmp10.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(14714);
		cmp10.Attributes = MemberAttributes.Public;
		cmp10.Type = new CodeTypeReference(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30690));
		cmp10.HasGet = true;
		// Growth B alone picks which fixed getter body this property gets.
		if (m_dllInfo.aGrowthInfoB.Growable)
		{
			cmp10.GetStatements.Add(new CodeSnippetExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37676)));
		}
		else
		{
			cmp10.GetStatements.Add(new CodeSnippetExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37734)));
		}
		ctd.Members.Add(cmp10);
		// Each runtime parameter adds one value property, and each runtime buffer adds two
		// growth-length methods and one length property, all from helpers that take the key/value
		// pair.
		foreach (KeyValuePair<string, double> oRT in m_dllInfo.rtParameters)
		{
			CodeMemberProperty oCMP = GenerateRTParamValue(oRT);
			ctd.Members.Add(oCMP);
		}
		foreach (KeyValuePair<string, double> oRTBuff in m_dllInfo.rtBuffers)
		{
			CodeMemberMethod oCMM2 = GetRTBufferGrowthLength(oRTBuff);
			ctd.Members.Add(oCMM2);
			CodeMemberMethod oCMM3 = GetRTBufferGrowthSumLength(oRTBuff);
			ctd.Members.Add(oCMM3);
			CodeMemberProperty oCMP2 = GetRTBufferLength(oRTBuff);
			ctd.Members.Add(oCMP2);
		}
		CodeMemberProperty cmp11 = GenOverrideLong(m_dllInfo.stateMem, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37754));
		ctd.Members.Add(cmp11);
		CodeMemberProperty cmp12 = GenOverrideLong(m_dllInfo.stateBMem, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37786));
		ctd.Members.Add(cmp12);
		CodeMemberProperty cmp13 = GenOverrideLong(m_dllInfo.stateCMem, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37820));
		ctd.Members.Add(cmp13);
		CodeMemberProperty cmp14 = GenOverrideLong(m_dllInfo.extPreStateMem, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37854));
		ctd.Members.Add(cmp14);
		// Two of these overrides get the same fixed value text rather than a field from m_dllInfo.
		CodeMemberProperty cmp15 = GenOverrideLong(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18516), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37886));
		ctd.Members.Add(cmp15);
		CodeMemberProperty cmp16 = GenOverrideLong(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18516), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37916));
		ctd.Members.Add(cmp16);
		// The value passed is the same string used above as ctrlpp's name, so this override's
		// value text is that property's name.
		CodeMemberProperty cmp17 = GenOverrideLong(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37604), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37946));
		ctd.Members.Add(cmp17);
		CodeMemberProperty cmp18 = GenOverrideLong(m_dllInfo.aGlobTab.Count.ToString(), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37974));
		ctd.Members.Add(cmp18);
		CodeMemberProperty cmp19 = GenOverrideLong(m_dllInfo.scratchDMMem, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38002));
		ctd.Members.Add(cmp19);
		CodeMemberProperty cmp20 = GenOverrideLong(m_dllInfo.scratchPMMem, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38034));
		ctd.Members.Add(cmp20);
		CodeMemberProperty cmp21 = GenOverrideLong(m_dllInfo.nInitCodeOffset.ToString(), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38070));
		ctd.Members.Add(cmp21);
		CodeMemberProperty cmp22 = new CodeMemberProperty();
		cmp22.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38112);
		cmp22.Attributes = MemberAttributes.Public | MemberAttributes.Override;
		cmp22.Type = new CodeTypeReference(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30690));
		cmp22.HasGet = true;
		cmp22.GetStatements.Add(new CodeSnippetExpression(string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38140))));
		ctd.Members.Add(cmp22);
		// cmp23 is always built but is added to the class only for bIsVISA modules.
		CodeMemberProperty cmp23 = new CodeMemberProperty();
		cmp23.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38166);
		cmp23.Attributes = MemberAttributes.Public | MemberAttributes.Override;
		cmp23.Type = new CodeTypeReference(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38180));
		cmp23.HasGet = true;
		cmp23.GetStatements.Add(new CodeSnippetExpression(string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38194))));
		if (m_dllInfo.bIsVISA)
		{
			ctd.Members.Add(cmp23);
		}
		CodeMemberMethod cmm2 = new CodeMemberMethod();
		cmm2.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38220);
		cmm2.Attributes = MemberAttributes.Public | MemberAttributes.Override;
		cmm2.ReturnType = new CodeTypeReference(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38238));
		cmm2.Parameters.Add(new CodeParameterDeclarationExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38294), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38376)));
		cmm2.Parameters.Add(new CodeParameterDeclarationExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38386), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38462)));
		cmm2.Parameters.Add(new CodeParameterDeclarationExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38478), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38550)));
		int ccSAIndx = 0;
		StringBuilder sbSAS = new StringBuilder();
		// Emits one case per ins_and_outs entry, numbered by its position in the enumeration. The
		// counter also advances for values outside 1 to 3, which get no case, so case numbers
		// always match positions.
		foreach (KeyValuePair<string, int> pinEntry in m_dllInfo.ins_and_outs)
		{
			if (pinEntry.Value == 1)
			{
				string caseStr = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38562), ccSAIndx);
				sbSAS.AppendLine(caseStr);
				sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38640));
			}
			// Value 2 entries get a five-line body that reuses the same header and middle fixed
			// lines as the per-pack methods above.
			if (pinEntry.Value == 2)
			{
				string caseStr2 = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38562), ccSAIndx);
				sbSAS.AppendLine(caseStr2);
				sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37394));
				sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38776));
				sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38928));
				sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(37510));
			}
			if (pinEntry.Value == 3)
			{
				string caseStr3 = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(38562), ccSAIndx);
				sbSAS.AppendLine(caseStr3);
				sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39072));
			}
			ccSAIndx++;
		}
		// With growth A on, a second block remaps the pins that move when the pin set grows. It
		// starts with a line carrying the total number of entries.
		if (m_dllInfo.aGrowthInfoA.Growable)
		{
			string numPToolFormat = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39202), m_dllInfo.ins_and_outs.Count);
			sbSAS.AppendLine(numPToolFormat);
			sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39262));
			foreach (KeyValuePair<string, int> pinEntry in m_dllInfo.ins_and_outs)
			{
				int changeOffset = 0;
				int idx = 0;
				bool pinMoves = false;
				// Here inputs are keys ending with the input marker, while the count above used
				// Contains. A key that matches neither way is treated as an output.
				bool bIsInput = pinEntry.Key.EndsWith(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(35266));
				string pinKey = pinEntry.Key;
				// Every digit in the key is joined into one number, so a key with the digits 1
				// then 2 yields 12.
				idx = Convert.ToInt32(new string(pinKey.Where(char.IsDigit).ToArray()));
				if (bIsInput)
				{
					// An input index is shifted by InputGrowth and kept only if it passes the
					// input count, then wrapped back. With 4 inputs and growth 2, index 3 gives 5,
					// which is at least 4, so it becomes 1; index 1 gives 3, which is below 4, so
					// it is skipped.
					changeOffset = idx + m_dllInfo.aGrowthInfoA.InputGrowth;
					if (changeOffset >= iNumInputs)
					{
						pinMoves = true;
						idx = changeOffset - iNumInputs;
					}
				}
				else
				{
					changeOffset = idx + m_dllInfo.aGrowthInfoA.OutputGrowth;
					if (changeOffset >= iNumOutputs)
					{
						pinMoves = true;
						// A wrapped output lands after the grown inputs. With 3 outputs, output
						// growth 1 and input growth 2, index 2 gives 3, which is at least 3, so it
						// becomes 0 + 2 = 2.
						idx = changeOffset - iNumOutputs + m_dllInfo.aGrowthInfoA.InputGrowth;
					}
				}
				if (!pinMoves)
				{
					continue;
				}
				if (pinEntry.Value == 1)
				{
					// The size line carries the remapped index, the total entry count and the
					// combined growth of both directions.
					string sizeLine = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39274), idx, m_dllInfo.ins_and_outs.Count, m_dllInfo.aGrowthInfoA.InputGrowth + m_dllInfo.aGrowthInfoA.OutputGrowth);
					sbSAS.AppendLine(sizeLine);
					sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39356));
				}
				if (pinEntry.Value == 2)
				{
					string buffLine = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39274), idx, m_dllInfo.ins_and_outs.Count, m_dllInfo.aGrowthInfoA.InputGrowth + m_dllInfo.aGrowthInfoA.OutputGrowth);
					sbSAS.AppendLine(buffLine);
					sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39470));
					sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39484));
					sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39614));
					sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39736));
				}
				if (pinEntry.Value == 3)
				{
					string growthLine = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39274), idx, m_dllInfo.ins_and_outs.Count, m_dllInfo.aGrowthInfoA.InputGrowth + m_dllInfo.aGrowthInfoA.OutputGrowth);
					sbSAS.AppendLine(growthLine);
					sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39750));
				}
			}
			sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39858));
		}
		sbSAS.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39870));
		cmm2.Statements.Add(new CodeSnippetStatement(sbSAS.ToString()));
		ctd.Members.Add(cmm2);
		// cmp24 is always built, but it is added only when input growth is positive.
		ArrayList lnes = new ArrayList();
		lnes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(39978));
		lnes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40080) + m_dllInfo.aGrowthInfoA.InputGrowth.ToString() + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40126));
		CodeMemberProperty cmp24 = GenOverrideLong(lnes, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40172));
		if (m_dllInfo.aGrowthInfoA.InputGrowth > 0)
		{
			ctd.Members.Add(cmp24);
		}
		// The output-growth property reads growth A when B is not growable. Otherwise it reads
		// growth B and adds two more fixed lines, and it is added only when that growth is
		// positive.
		if (!m_dllInfo.aGrowthInfoB.Growable)
		{
			lnes = new ArrayList();
			lnes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40202));
			lnes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40080) + m_dllInfo.aGrowthInfoA.OutputGrowth.ToString() + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40306));
			CodeMemberProperty cmp25 = GenOverrideLong(lnes, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40354));
			if (m_dllInfo.aGrowthInfoA.OutputGrowth > 0)
			{
				ctd.Members.Add(cmp25);
			}
		}
		else
		{
			lnes = new ArrayList();
			lnes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40386));
			lnes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40430));
			lnes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40684));
			lnes.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40080) + m_dllInfo.aGrowthInfoB.OutputGrowth.ToString() + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40306));
			CodeMemberProperty cmp26 = GenOverrideLong(lnes, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40354));
			if (m_dllInfo.aGrowthInfoB.OutputGrowth > 0)
			{
				ctd.Members.Add(cmp26);
			}
		}
		// Writes one loader method per runtime parameter, named with a fixed prefix plus the
		// parameter key. Every such method lists all runtime parameters with indices 0, 1, 2 and
		// so on, in the same order, before its own pack code.
		foreach (KeyValuePair<string, double> oRT2 in m_dllInfo.rtParameters)
		{
			int ccIndxx = 0;
			int cLevel = 0;
			int openCLevel = 0;
			int sfIndxx = 0;
			CodeParameterDeclarationExpression cpde2 = new CodeParameterDeclarationExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(29942), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(29976));
			StringBuilder sbOut = new StringBuilder();
			sbOut.AppendLine(PrivateVariableDeclaration(bPack: true, bPacks: true, bArrayPack: false).ToString());
			foreach (KeyValuePair<string, double> oInnerParam in m_dllInfo.rtParameters)
			{
				string paramLine = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40818), oInnerParam.Key, sfIndxx++);
				sbOut.AppendLine(paramLine);
			}
			// Only packs named in this parameter's dependency list are loaded, kept in aParamPacks
			// order.
			List<string> rtPDepLst = m_dllInfo.rtParamDependencies[oRT2.Key];
			for (int i4 = 0; i4 < m_dllInfo.aParamPacks.Count; i4++)
			{
				Package gPack = m_dllInfo.aParamPacks[i4];
				if (!rtPDepLst.Contains(gPack.parameterName))
				{
					continue;
				}
				// A non-zero deviceAddress marks a group. Since ccIndxx starts at 0, the first
				// grouped pack always opens a header holding the group's member count, and each
				// later pack at the same address raises cLevel by one.
				if (gPack.deviceAddress != 0)
				{
					// Dependent packs at addresses 5, 5, 0, 5 give header, level 0, level 1,
					// plain, then a new header at level 0, because address 0 resets ccIndxx. A
					// skipped non-dependent pack does not reset it, so same-address dependents
					// around it stay in one group.
					if (gPack.deviceAddress != ccIndxx)
					{
						openCLevel = GetNumberOfGroupMembers(gPack.deviceAddress, rtPDepLst);
						// FloatPackage groups get one header; every other grouped pack gets the
						// second header.
						if (gPack is FloatPackage)
						{
							sbOut.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40890) + openCLevel + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(33958));
						}
						else
						{
							sbOut.AppendLine(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40974) + openCLevel + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(33958));
						}
						cLevel = 0;
						ccIndxx = gPack.deviceAddress;
					}
					else
					{
						cLevel++;
					}
					// Only scalar packs produce load code in these methods. Array packs are
					// handled by the buffer loaders.
					if (gPack is FloatPackage)
					{
						sbOut.Append(FloatGroupPackageBuilder(gPack, cLevel, openCLevel).ToString());
					}
					else if (gPack is FixInt32Package)
					{
						sbOut.Append(FixInt32GroupPackageBuilder(gPack, cLevel, openCLevel).ToString());
					}
				}
				else
				{
					ccIndxx = 0;
					if (gPack is FloatPackage)
					{
						sbOut.Append(FloatPackageBuilder(gPack).ToString());
					}
					else if (gPack is FixInt32Package)
					{
						sbOut.Append(FixInt32PackageBuilder(gPack).ToString());
					}
				}
			}
			CodeMemberMethod cmmM = new CodeMemberMethod();
			cmmM = new CodeMemberMethod();
			cmmM.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(29914) + oRT2.Key.Replace(" ", "_");
			cmmM.Attributes = MemberAttributes.Public | MemberAttributes.Final;
			cmmM.Statements.Add(new CodeSnippetStatement(sbOut.ToString()));
			cmmM.Parameters.Add(cpde2);
			ctd.Members.Add(cmmM);
		}
		// Writes one loader method per runtime buffer, named with the same prefix as the parameter
		// loaders plus the buffer key.
		foreach (KeyValuePair<string, double> oRTBuff2 in m_dllInfo.rtBuffers)
		{
			int sfIndxx2 = 0;
			CodeParameterDeclarationExpression cpde3 = new CodeParameterDeclarationExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(29942), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(29976));
			StringBuilder sbOut2 = new StringBuilder();
			sbOut2.AppendLine(PrivateVariableDeclaration(bPack: false, bPacks: false, bArrayPack: true).ToString());
			foreach (KeyValuePair<string, double> oInnerParam2 in m_dllInfo.rtParameters)
			{
				string paramLine2 = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40818), oInnerParam2.Key, sfIndxx2++);
				sbOut2.AppendLine(paramLine2);
			}
			string paramLine3 = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41062));
			sbOut2.AppendLine(paramLine3);
			// sfIndxx2 now equals the number of runtime parameters, so this line gets the next
			// free index; with three parameters it gets 3.
			paramLine3 = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41126), sfIndxx2);
			sbOut2.AppendLine(paramLine3);
			// Every buffer's three lines appear in each buffer loader, not just the current
			// buffer's lines.
			foreach (KeyValuePair<string, double> oInnerBuff in m_dllInfo.rtBuffers)
			{
				paramLine3 = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41194));
				sbOut2.AppendLine(paramLine3);
				string buffLine = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41310), oInnerBuff.Key);
				sbOut2.AppendLine(buffLine);
				paramLine3 = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41526));
				sbOut2.AppendLine(paramLine3);
			}
			// Only array packs on this buffer's dependency list emit code here; scalar dependents
			// are skipped.
			List<string> rtDepLst = m_dllInfo.rtBufferDependencies[oRTBuff2.Key];
			for (int i5 = 0; i5 < m_dllInfo.aParamPacks.Count; i5++)
			{
				Package gPack2 = m_dllInfo.aParamPacks[i5];
				if (!rtDepLst.Contains(gPack2.parameterName))
				{
					continue;
				}
				if (gPack2 is FloatArrayPackage)
				{
					sbOut2.Append(FloatArrayPackageBuilder(gPack2).ToString());
				}
				else if (gPack2 is FixInt32ArrayPackage)
				{
					sbOut2.Append(FixInt32ArrayPackageBuilder(gPack2).ToString());
				}
			}
			CodeMemberMethod cmmM2 = new CodeMemberMethod();
			cmmM2 = new CodeMemberMethod();
			cmmM2.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(29914) + oRTBuff2.Key.Replace(" ", "_");
			cmmM2.Attributes = MemberAttributes.Public | MemberAttributes.Final;
			cmmM2.Statements.Add(new CodeSnippetStatement(sbOut2.ToString()));
			cmmM2.Parameters.Add(cpde3);
			ctd.Members.Add(cmmM2);
		}
		// Writes the initial-value loader, which overrides a base method. Its prelude matches the
		// buffer loaders, with the loop variable also declared, and then it loads every pack
		// regardless of dependencies.
		CodeParameterDeclarationExpression Initcpde = new CodeParameterDeclarationExpression(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(29942), eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(29976));
		StringBuilder sbMIS = new StringBuilder();
		sbMIS.AppendLine(PrivateVariableDeclaration(bPack: true, bPacks: false, bArrayPack: true).ToString());
		int facCounter = 0;
		foreach (KeyValuePair<string, double> oInnerParam3 in m_dllInfo.rtParameters)
		{
			string paramLine4 = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(40818), oInnerParam3.Key, facCounter++);
			sbMIS.AppendLine(paramLine4);
		}
		string buffCall = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41062));
		sbMIS.AppendLine(buffCall);
		buffCall = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41126), facCounter);
		sbMIS.AppendLine(buffCall);
		foreach (KeyValuePair<string, double> oInnerBuff2 in m_dllInfo.rtBuffers)
		{
			buffCall = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41194));
			sbMIS.AppendLine(buffCall);
			string buffLine2 = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41310), oInnerBuff2.Key);
			sbMIS.AppendLine(buffLine2);
			buffCall = string.Format(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41526));
			sbMIS.AppendLine(buffCall);
		}
		// Static arrays use their own builders here, while the dependency-driven buffer loaders
		// always use the non-static ones.
		for (int i6 = 0; i6 < m_dllInfo.aParamPacks.Count; i6++)
		{
			Package gPack3 = m_dllInfo.aParamPacks[i6];
			if (gPack3 is FloatPackage)
			{
				sbMIS.Append(FloatPackageBuilder(gPack3).ToString());
				continue;
			}
			if (gPack3 is FloatArrayPackage)
			{
				if (gPack3.isstatic)
				{
					sbMIS.Append(FloatStaticArrayPackageBuilder(gPack3).ToString());
				}
				else
				{
					sbMIS.Append(FloatArrayPackageBuilder(gPack3).ToString());
				}
				continue;
			}
			if (gPack3 is FixInt32Package)
			{
				sbMIS.Append(FixInt32PackageBuilder(gPack3).ToString());
				continue;
			}
			if (gPack3 is FixInt32ArrayPackage)
			{
				if (gPack3.isstatic)
				{
					sbMIS.Append(FixInt32StaticArrayPackageBuilder(gPack3).ToString());
				}
				else
				{
					sbMIS.Append(FixInt32ArrayPackageBuilder(gPack3).ToString());
				}
			}
		}
		// The global table is loaded last, and only when it has entries.
		if (m_dllInfo.aGlobTab.Count > 0)
		{
			sbMIS.Append(TablePackageBuilder(m_dllInfo.aGlobTab, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(31950)).ToString());
		}
		CodeMemberMethod cmmInitLoader = new CodeMemberMethod();
		cmmInitLoader.Name = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(41618);
		cmmInitLoader.Attributes = MemberAttributes.Public | MemberAttributes.Override;
		cmmInitLoader.Statements.Add(new CodeSnippetStatement(sbMIS.ToString()));
		cmmInitLoader.Parameters.Add(Initcpde);
		ctd.Members.Add(cmmInitLoader);
		// Only modules with no inputs get the extra initial method from the helper.
		if (iNumInputs == 0)
		{
			CodeMemberMethod cmmSIF = GenSetInitialFSMethod();
			ctd.Members.Add(cmmSIF);
		}
		// ctdAlgs is the method's only output; it is replaced on every run that passes the opening
		// check.
		ctdAlgs = ctd;
	}
}
