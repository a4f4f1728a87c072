using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Globalization;

using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;

using Analog.BaseLib.IC;



namespace SharcDesigner
{
    public partial class DLLBuilder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private StringBuilder GroupPackageBuilder(Analog.BaseLib.IC.Package pack32, string sPackName, int safeLoadmemberID, int numPacks)
        /*############################################################################
        This returns part of package initializer function body for control
        without the closing tags for the two functions I know of
        ############################################################################*/
        {
            //NOTE: upper level will check fortypes
            StringBuilder sbGob = new StringBuilder();
            bool bfIsParam; int param_insert_order;

            param_insert_order = (this.m_dllInfo.paramArrangeType == DLLBuilderInfo.ParamArrangeType.PAT_Interleave) ? 0 : 1;
            bfIsParam = (param_insert_order == 1);


     
            if (pack32 is FloatPackage)
            {    //package it as a float type
                sbGob.AppendLine("  " + sPackName + "[" + safeLoadmemberID.ToString() + "].fptr= " + pack32.parameterName + ";"); //put a ptr to the member pointer in
            }
            else
            {
                var fixPack = (pack32 as FixInt32Package);
                sbGob.AppendLine("  " + sPackName + "[" + safeLoadmemberID.ToString() + "].fIptr= &" +  pack32.parameterName + ";"  +
                                                            " /*OML="+(fixPack.FixInt.Size.Integer).ToString()+","+"&RMD="+(fixPack.FixInt.Size.Fraction).ToString()+"*/ ");
            }
            sbGob.AppendLine("  /*fnum: overwrite as needed, special case for FFT, default works for normal control parameters*/");
            //in the future, we may need to make this something different
            //or have a control with different options, but right now we always want to
            //point to the member when there's more than one.
            if (!(pack32.data is string))
            {
                if (pack32 is FloatPackage) //now supports both float and fix types
                    sbGob.AppendLine("  INIT_flt_val = " + (pack32 as FloatPackage).DoubleValue.ToString(CultureInfo.InvariantCulture)+";");
                else
                    sbGob.AppendLine("  INIT_flt_val = " + (pack32 as FixInt32Package).DoubleValue.ToString(CultureInfo.InvariantCulture)+";");
            }
            else
            {
                sbGob.AppendLine("  INIT_flt_val = " + (pack32.data as String) +";");
            }
            sbGob.AppendLine("  " + sPackName + "[" + safeLoadmemberID.ToString() +
                    "].fnum=0;");
            sbGob.AppendLine("strcpy(" + sPackName + "[" + safeLoadmemberID.ToString()
                    + "].var_str,\"PI_" + pack32.parameterName + "\");" );
            sbGob.AppendLine("strcpy(" + sPackName + "[" + safeLoadmemberID.ToString()
                    + "].mode,\"" + pack32.mode + "\");");
            
            if (bfIsParam)
            {
                if ((m_dllInfo.aGrowthInfoA.CtrlGrowable) && (pack32.isstatic==false))
                {
                    sbGob.AppendLine("  " + sPackName + "[" + safeLoadmemberID.ToString()      // output pointer
                        + "].aout_ptr_ptr = &" + pack32.parameterName+";" );                       // control parameter "real value" holder
                }
                else
                {
                    sbGob.AppendLine("  " + sPackName + "[" + safeLoadmemberID.ToString()      // if we are not a growable control, we can output directly to the
                        + "].aout_ptr_ptr = " + pack32.parameterName+";");                         // control parameter "real value" holder, no wasted memory
                }
            }
            else
            {
                if ((m_dllInfo.aGrowthInfoA.CtrlGrowable) && (pack32.isstatic==false))     //dynamic
                {
                    sbGob.AppendLine("  static int iGrowableCtrlParamBufSizesAfterCreate[] = {0}; "); // used to track RT changes
                    sbGob.AppendLine("  " + sPackName + "[" + safeLoadmemberID.ToString()      // growable control param pointer to statically tracked num_core (this way we trigger growable size calls at the right time)
                        + "].pGrowAlgParamCount= &" + "iGrowableCtrlParamBufSizesAfterCreate["+pack32.parameterName+ "];");
                    sbGob.AppendLine("  /*control parameter \"real value\" holder*/");
                    sbGob.AppendLine("  " + sPackName + "[" + safeLoadmemberID.ToString()
                        + "].aout_ptr_ptr = &" + pack32.parameterName+";");                        // control parameter "real value" holder
                }
                else
                {
                    sbGob.AppendLine("  " + sPackName + "[" + safeLoadmemberID.ToString()
                        + "].aout_ptr_ptr = &" + pack32.parameterName+";");                        // control parameter "real value" holder
                }
            }


            if (safeLoadmemberID == (numPacks - 1)) { 
                 sbGob.AppendLine("  SET_STACK_APP_IN_MODE(" + sPackName + ");");
            }
            return sbGob;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private StringBuilder FloatStaticArrayPackageBuilder(Analog.BaseLib.IC.Package packarray)
        {
            return StaticArrayPackageBuilder(packarray, "SETUP_Ptr_"); //SPECIAL: names force float usage
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private StringBuilder FixInt32StaticArrayPackageBuilder(Analog.BaseLib.IC.Package packarray)
        {
            return StaticArrayPackageBuilder(packarray, "FI_SETUP_Ptr_");
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private StringBuilder StaticArrayPackageBuilder(Analog.BaseLib.IC.Package packarray,string sPackName)
        {
            StringBuilder sbGoarr = new StringBuilder();
            string vstr = String.Empty;

            if (packarray is FloatArrayPackage)
            {    //package it as a float type
                FloatArrayPackage arr = (packarray as FloatArrayPackage);
                sbGoarr.AppendLine( "  " + sPackName + "fnum=\"" + packarray.parameterName + "\"; /*OML=" + arr.DoubleValues.Length + "*/ " );
                vstr = "  INIT_VEC[" + arr.DoubleValues.Length + "] = {";
                foreach (double d in arr.DoubleValues)
                    vstr += d.ToString(CultureInfo.InvariantCulture) + ",";
            }
            else
            {
                FixInt32ArrayPackage arrfix = (packarray as FixInt32ArrayPackage);
                sbGoarr.AppendLine("  " + sPackName + "fnum=\"" + packarray.parameterName + "\"; /*OML=" + (arrfix.FixIntArray.Size.Integer) + ",RMD="
                                    + (arrfix.FixIntArray.Size.Fraction) + ",VecLen="+ arrfix.DoubleValues.Length + "*/ " );
                vstr = "  INIT_" + sPackName + "[" + arrfix.DoubleValues.Length + "] = {";
                foreach (double d in arrfix.DoubleValues)
                    vstr += d.ToString(CultureInfo.InvariantCulture) + ",";
            }

            vstr = vstr.TrimEnd(new char[] { ',' });
            vstr += "};";
            sbGoarr.AppendLine(vstr);
            sbGoarr.AppendLine("  " + sPackName + "size= DFVecLen;"); 
            sbGoarr.AppendLine( "  " + sPackName + "= " + packarray.parameterName + ";");
            sbGoarr.AppendLine("  " + sPackName + "var_str=2;");
            if (m_dllInfo.aGrowthInfoA.CtrlGrowable)
            {
                sbGoarr.AppendLine("  " + sPackName + "pGrowAlgParamCount=&" + packarray.parameterName + "_" + (packarray.data as String) + ";");
            }
            else
            {
                sbGoarr.AppendLine("  " + sPackName + "pGrowAlgParamCount=&" + packarray.parameterName + "_one_blk_proc;");  /// Static variables set to one;
            }
            sbGoarr.AppendLine("  SET_STACK_APP_IN_MODE(" + sPackName + ");");   /// set the stack packages
            return sbGoarr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private StringBuilder PrivateVariableDeclaration(bool bPack, bool bPacks, bool bArrayPack)
        /*############################################################################
         simplest strategy for "packs" and "packssafe" is to go ahead and make them
         each length numControls+2 I never have to worry about conditions then on
         loading etc., but we could "mod" one or either way.
        ############################################################################*/
        {
 
        //load me up with the regular accoutrements I require
            StringBuilder sbVarDef = new StringBuilder();
            if (bPack || bPacks)
            {
                sbVarDef.AppendLine("  static useful_parameter_type *addressarray[2];");
            }

            if(bArrayPack)
            {
                /// we have a static somewhere to set up for, but we have already stored the loaded values to it in ourselves
                sbVarDef.AppendLine("  static useful_array_type eArraytbl[1];");
            }

        if(bPack)
        { 
                sbVarDef.AppendLine("    useful_parameter_type PACK_Param[1];"); 
                sbVarDef.AppendLine("  array_type Param;");
            }

            if(bPacks)
        {
                sbVarDef.AppendLine("  useful_parameter_type PACK_Params_Block[MAX_PARAMS];");
                sbVarDef.AppendLine("  array_type Params;");
        }
            if(bArrayPack)
            {
                sbVarDef.AppendLine("  static useful_array_type ARRAYPACK_Block[MAX_ARRAY_PTRS];");
                sbVarDef.AppendLine("  array_type ArrayPack;");    /// This we need to use;
            }
        sbVarDef.AppendLine("");

        return sbVarDef;
    }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private StringBuilder TablePackageBuilder(System.Collections.ArrayList aGlobTab, string sPackName)
        /*############################################################################
         Builds up a integer vector with control parameter values
         e.g. for "TE7DemuxLen_GDC" control it will look like:
         static const int DMC_LEN_VEC[] = { -1, 0, 1, ...
         Inputs:
            aGlobTab - table of control parameter values
        /////////////////////////////////////////////////////////////////////////////*/
        {
            StringBuilder sbTpack = new StringBuilder();
            int lineTokens=0;
            int nTokens=0;
            string sTabCatrPack; //first part of the effects message, the rest is packed
            sbTpack.AppendLine("  " + sPackName + "fnum=\"TAB\";/*" + m_dllInfo.aGlobTab.Count + "*/");
            sbTpack.AppendLine("  INIT_VEC[" + aGlobTab.Count + "];");
            sbTpack.AppendLine("  " + sPackName + "size=STAB_STACK_PARAM;");
            sbTpack.AppendLine("  " + sPackName + "var_str=" + "One" + "; /*Replace*/");
            sbTpack.AppendLine("  " + sPackName + "pGrowAlgParamCount = &" + "one_blk_proc;");
            sbTpack.AppendLine("  " + sPackName + "=&PACK_Block[0];");

            sTabCatrPack = "  INIT_TAB = {52 /*smessageType=32*/ ,2/*ncontrols=3*/, 4, 0, -1 /*controlid,TabLen=2,Link_0=3,FinalValue_6=1*/, ";
            //begin the packing
            //what we want is a string of comma delimited values
            //we need to fill in the rest of the message too

            //PROBLEM:Floats not the array promised, and to include an extra Max must call conversion once for every entry too!
            //SO MUCH MORE INEFFICIENT  2007-10-30
            byte[] aRawTab = IntArr2ByteArr(aGlobTab);//1st has message identifier(=1).. not painful at all

            foreach (byte btoken in aRawTab)
            {
                nTokens++;
                if (lineTokens == 100)
                {
                    lineTokens = 1;
                    sTabCatrPack += "\r\n" + (btoken).ToString() + ",";
                }
                else
                {
                    lineTokens++;
                    sTabCatrPack += btoken.ToString() + ",";
                }
                if (nTokens == 5000)
                {
                    sbTpack.AppendLine(sTabCatrPack);
                    sTabCatrPack = String.Empty;
                    nTokens = 0;
                }
            }
   


            sTabCatrPack = sTabCatrPack.TrimEnd(new char[] { ',' });
            sTabCatrPack += "};";

            sbTpack.AppendLine(sTabCatrPack);
            sbTpack.AppendLine("  " + sPackName  + ".pArrayPtr=&ARRAYPACK_Block[0];");
            sbTpack.AppendLine("  " + sPackName + ".nFullArrayPtrs="+ "eArraytbl[0].nFullArrayPtrs;");
            sbTpack.AppendLine("  SET_STACK_APP_IN_MODE(" + sPackName + ");");

            return sbTpack;
        }

[MethodImpl(MethodImplOptions.NoInlining)]
        private CodeMemberProperty GenerateRTParamValue(KeyValuePair<string, double> kvp)
        {
            CodeMemberProperty rtProp = new CodeMemberProperty();
            string strGetBody = String.Format(CultureInfo.InvariantCulture, " return {0};",kvp.Value);

            List<string> sizeParamDependencies = m_dllInfo.rtSizeParamDependencies[kvp.Key];

            if (sizeParamDependencies.Count > 0 &&  //has size dependencies
                kvp.Key != "FFT Size" && //exclude FFT (will evaluate to 0 size)
                kvp.Key != "FIR1 Size" &&  //exclude Convolver 
                kvp.Key != "FIR2 Size" &&  //exclude Convolver 
                kvp.Key != "FIR2 Max Size" ) //exclude Convolver 
            {
                for (int i = 0; i < rtControlAssignments.Count; i++)
                {
                    if (rtControlAssignments[i]._controlTypeName != "Group Box" &&
                        rtControlAssignments[i]._controlTypeName != "System Mixed Group Box")
                    {
                        if (rtControlAssignments[i]._rtControlName == kvp.Key)
                        {
                            strGetBody = String.Format(" return {0}.{1}.{2}{3};", rtControlAssignments[i]._controlTypeName,
                                rtControlAssignments[i]._controlName,
                                rtControlAssignments[i]._propertyName,
                                    m_dllInfo.ctrlName);
                            break;
                        }
                    }
                }
            }

            rtProp.Name = kvp.Key.Replace(" ", "_");
            rtProp.Attributes = MemberAttributes.Public;
            rtProp.Type = new CodeTypeReference("System.Double");
            rtProp.HasGet = true;
            rtProp.GetStatements.Add(new CodeSnippetExpression(strGetBody));

            return rtProp;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private CodeMemberMethod GetRTBufferGrowthLength(KeyValuePair<string, double> kvp)
        {
            CodeParameterDeclarationExpression hasCoresParameter = new CodeParameterDeclarationExpression("System.Int32", "bufferInterval");
            string strGetBody = String.Format(" iGrowableCtrlParamBufSizesAfterCreate[bufferInterval]= {0};", 1); //by convention the bufferIntervals max at 1


            List<string> bufferDependencies = m_dllInfo.rtBufferDependencies[kvp.Key];
                        List<string> bufferSizeDependencies = m_dllInfo.rtSizeBufferDependencies[kvp.Key];

                        if (bufferSizeDependencies.Count > 0 || bufferDependencies.Count > 0)
                        {
                            if (kvp.Key != "FFT Size" && //exclude FFT (will evaluate to 0 size)
                                kvp.Key != "FIR1 Size" &&  //exclude Convolver 
                                kvp.Key != "FIR2 Size" &&  //exclude Convolver 
                                kvp.Key != "FIR2 Max Size") //exclude Convolver 
                            {
                                for (int i = 0; i < rtControlAssignments.Count; i++)
                                {
                                    if (rtControlAssignments[i]._controlTypeName != "Group Box" &&
                                        rtControlAssignments[i]._controlTypeName != "System Mixed Group Box")
                                    {
                                        if (rtControlAssignments[i]._rtControlName == kvp.Key)
                                        {
                                            strGetBody = String.Format(" iGrowableCtrlParamBufSizesAfterCreate[bufferInterval]= {0}.{1}.{2}{3};", 
                                                rtControlAssignments[i]._controlTypeName,
                                                rtControlAssignments[i]._controlName,
                                                rtControlAssignments[i]._propertyName,
                                                m_dllInfo.ctrlName);
                                            break;
                                        }
                                    }
                                }
                            }
                        }


            CodeMemberMethod rtLengthMethod = new CodeMemberMethod();
            rtLengthMethod.Name = "Get_RTBuffLength_" + kvp.Key.Replace(" ", "_");
            rtLengthMethod.Attributes = MemberAttributes.Public | MemberAttributes.Final;
            rtLengthMethod.ReturnType = new CodeTypeReference(typeof(void));
            rtLengthMethod.Statements.Add(new CodeSnippetStatement(strGetBody));

            rtLengthMethod.Parameters.Add(hasCoresParameter);

            return rtLengthMethod;
        }



    }
}
