/*
 * Describes a floating-point DSP processing block to the design tool. Subclasses report their
 * memory sizes, and Code and InitCode turn those sizes, the pin list and the DSP's circular-buffer
 * sizes into lines of target setup text. Serialization adds an output buffer size and plugin
 * version data on top of the base class data. The output buffer size lives in one field that
 * SizeOutBlock fills lazily from the block size. SetOutputBufferSize, the context-menu dialog and
 * serialization all read or change that field, and each pushes it into a subclass's
 * OutputBufferSize property through reflection.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using RALDARENCtrls;
using Microsoft.VisualBasic;
using System.Xml;

using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.Logging;


namespace SharcPubLib
{
   /// <summary>
   /// Serialized through the GetObjectData override below, which adds output buffer and plugin
   /// version entries after the base class entries.
   /// </summary>
   [Serializable]
   public abstract class BaseSharcAlgorithm : BaseAlgorithm, IDspFloatingPoint
   {
      /// <summary>
      /// Backing value for ExtModuleInitOffset. The constructor sets it to -1, and nothing in this
      /// class changes it after that.
      /// </summary>
      private long _initcodeoffset;
      /// <summary>
      /// Backing value for BitstreamChannel. It starts at -1 and only changes through the property
      /// setter.
      /// </summary>
      private long _bschannel;
      public bool bCompatibilityInfoAbsent;
      /// <summary>
      /// Written to the serialized data under its own name, but only for ISharcExt algorithms.
      /// </summary>
      public bool bCorruptSerInfo;
      /// <summary>
      /// Backing list for SaveCompatiblePlugInVersions. It is never null unless a caller assigns
      /// null, because the constructor creates it empty.
      /// </summary>
      private ArrayList savecompatiblelist;
      /// <summary>
      /// Backing string for SavePlugInVersion, empty until a caller assigns it.
      /// </summary>
      private string savepluginver;
      /// <summary>
      /// Output bitstream buffer size in words. Zero means not yet decided, and SizeOutBlock then
      /// derives it from blockSize. SetOutputBufferSize and ModifyBufferSize overwrite it.
      /// </summary>
      private int _outblocksize;

      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      public BaseSharcAlgorithm()
      {
         _initcodeoffset = -1;
         _bschannel = -1;
         // Created here so the SaveCompatiblePlugInVersions getter returns an empty list rather
         // than null on a fresh instance.
         savecompatiblelist = new ArrayList();
         savepluginver = "";
      }

      /// <summary>
      /// Deserialization constructor: reads back the optional entries GetObjectData adds.
      /// </summary>
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      public BaseSharcAlgorithm(SerializationInfo info, StreamingContext context) : base(info, context)
      {
         _initcodeoffset = -1;
         _bschannel = -1;
         savecompatiblelist = new ArrayList();
         savepluginver = "";
         foreach (SerializationEntry e in info)
         {
            if (e.Name == "OutputBufferSize") _outblocksize = (int)e.Value;
            else if (e.Name == "PlugInVersion") savepluginver = (string)e.Value;
            else if (e.Name == "SaveCompatiblePlugInVersions") savecompatiblelist = (ArrayList)e.Value;
            else if (e.Name == "bCorruptSerInfo") bCorruptSerInfo = (bool)e.Value;
         }
      }

      /// <summary>
      /// Defines the block's constants; this base defines none.
      /// </summary>
      protected virtual void DefConstants_dm()
      {
      }

      /// <summary>
      /// Size of the 32-bit state area. Code emits a "state32" .VAR line for it only when it is
      /// greater than zero in the block path, but always in the non-block path.
      /// </summary>
      public abstract long SizeState32Mem
      {
         get;
      }
      //
      public abstract long SizeState48Mem
      {
         get;
      }
      //
      public abstract long SizeParamMem
      {
         get;
      }
      //
      /// <summary>
      /// Gets the size of the circular buffer memory.
      /// </summary>
      /// <value>The size of the circular buffer memory.</value>
      public abstract long SizeCirc32Mem
      {
         get;
      }
      //
      /// <summary>
      /// Gets the size of the circular buffer memory.
      /// </summary>
      /// <value>The size of the circular buffer memory.</value>
      public abstract long SizeCirc48Mem
      {
         get;
      }
      //

      public virtual long SizeSIMDCirc32Mem
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]get
         {
            return 0;  // no circular memory used by default
         }
      }
      //
      public virtual long SizeScratchMem
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]get
         {
            return 0;  // no scratch memory used by default
         }
      }
      /// <summary>
      /// Sizes the scratch memory.
      /// </summary>
      /// <value>The size scratch memory.</value>
      public virtual long SizeScratchExtPreMem
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]get
         {
            return 0;  // no scratch memory used by default
         }
      }
      //
      public virtual long SizeScratchMemPM
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]get
         {
            return 0;  // no scratch memory used by default
         }
      }
      //
      public virtual long SizeTableMem
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]get
         {
            return 0;  // no table memory used by default
         }
      }
      //
      public virtual long SizeState32BMem
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]get
         {
            return 0;  // no table memory used by default
         }
      }
      //
      public virtual long SizeState32CMem
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]get
         {
            return 0;  // no table memory used by default
         }
      }
      //
      public virtual bool IsSWC
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]get
         {
            return false;  // no, it's probably not a swc (to work in Model Configurator)
         }
      }
      //
      public virtual long ExtModuleInitOffset
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)] get
         {
            return _initcodeoffset;
         }
         //
         [MethodImplAttribute(MethodImplOptions.NoInlining)] set
         {
            _initcodeoffset = value;
         }
      }
      //
      public virtual long BitstreamChannel
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get
         {
            return _bschannel;
         }
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         set
         {
            _bschannel = value;
         }
      }

      //
      //Returns the version of the stage 2 extensions suported by this
      //algorithm. Algorithms which return 0 for this will be given a
      //zero initcodeoffset and their initialisation code will be executed
      //in syscfg.s
      public virtual long ExtModuleVer
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get
         {	
            return 0;
         }
      }

      /// <summary>
      /// Serializes this algorithm in Xml
      /// </summary>
      /// <param name="info"></param>
      /// <param name="context"></param>
      /// <include file='../../../GreenDocs/BaselibGreenDoc.xml' path='class[@name="Analog.BaseLib.Algorithm.BaseAlgorithm"]/function[@name="GetObjectData"]/*'/> 
      [MethodImplAttribute(MethodImplOptions.NoInlining)] 
      public override void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         base.GetObjectData(info, context);

         // Any exception inside is swallowed, so the base entries and whatever values were already
         // added stay in the data, and serialization goes on without the rest.
         try {
            //
            if (this is IBSOutput)
            {
               info.AddValue("OutputBufferSize", (int)SizeOutBlock);
            }
            else if( IsPCMxModule() )
            {
               info.AddValue("OutputBufferSize", (int)SizeOutBlock);
               info.AddValue("Compatiblity", true);
            }

            if (this is ISharcExt) {
               Assembly a = this.GetType().Assembly;
               if (PlugInVersion == "0.0.0.0") {
                  info.AddValue("PlugInVersion", a.GetName().Version.ToString());
               } else {
                  info.AddValue("PlugInVersion", PlugInVersion);
               }
               // The key says SaveCompatiblePlugInVersions, but the value comes from
               // CompatiblePlugInVersions, so the field set through SaveCompatiblePlugInVersions
               // is never written here.
               info.AddValue("SaveCompatiblePlugInVersions", CompatiblePlugInVersions);
               info.AddValue("bCorruptSerInfo", bCorruptSerInfo);
            }
         } catch {}
      }

      /// <summary>
      /// Gets the algorithm code, which is stored in the configuration file
      /// </summary>
      /// <value></value>
      /// <include file='../../../GreenDocs/SharcPubLibGreenDoc.xml' path='class[@name="SharcPubLib.BaseSharcAlgorithm"]/property[@name="Code"]/*'/>
      public override ArrayList Code
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get
         {

            ArrayList alCode = new ArrayList();

            if (this is IBlockAlg)
            {
               // Emit the algorithm members because it is a block processing alg
               alCode.Add(";Set up the algorithm instance");
               alCode.Add(";================================");
               //
               alCode.Add("Dm_state      DM(I3M1) = DM(_dparam);"+
                           "Pm_state      PM(I2M1) = PM(_pparam);   //Store some useful info");
               //
               alCode.Add("CALL _set_mem_params;");

               //
               //check if  circular buffer is required to be allocated and
               //store the pointer in the state
               if( ((BaseSharcIC)Dsp).CircBuffer32Size > 0 )
               {
                  alCode.Add("CALL _set_circ_buffer_32;");
               }
               //
               //
               if (((BaseSharcIC)Dsp).CircBuffer48Size > 0)
               {
                  alCode.Add("CALL _set_circ_buffer_48;");
               }
               //check if  circular buffer is required to be allocated and
               //store the pointer in the state
               if( ((BaseSharcIC)Dsp).CircSIMDBuff32Size > 0 )
               {
                  alCode.Add("CALL _set_circ_simd_buffer_32;");
               }
     
               alCode.Add("CALL _set_state_ptrs;");

               //---------- Create Pin Inits --------------------------            
               int nCurPMAddr = 1;
               // First the input pins
               for (int iCurPin = 0; iCurPin < PinCount; iCurPin++)
               {
                  if ((((BasePin)(Pins[iCurPin])).Direction == BasePin.PinDirection.Input))
                  {
                     alCode.Add("\t' ;Initialize pin " + ((BasePin)(Pins[iCurPin])).Name + " with a safe value");
                     alCode.Add("\t' cmp=_setpin");
                     alCode.Add("\t' PM( " + nCurPMAddr.ToString() + " ) ;");
                     nCurPMAddr = nCurPMAddr + 2;
                  }
               }

               // Second the output pins
               for (int iCurPin = 0; iCurPin < PinCount; iCurPin++)
               {
                  if ((((BasePin)(Pins[iCurPin])).Direction == BasePin.PinDirection.Output))
                  {
                     alCode.Add("\t' ;Initialize pin " + ((BasePin)(Pins[iCurPin])).Name + " with a safe value");
                     alCode.Add("\t' cmp=_setpin");
                     alCode.Add("\t' PM( " + nCurPMAddr.ToString() + " ) ;");
                     nCurPMAddr = nCurPMAddr + 2;
                  }
               }

               // and finally the reinitialisation line (use the algorithm as its own parameter).
               alCode.Add("\t' cmp=_constructor PM( " + (( 2*PinCount )).ToString() + ") ;");
               alCode.Add("\t' CALL '");

               // Only the 2000 branch emits the auto-init check and the external symbol count. The
               // other positive branch uses the _pp routines instead.
               if (ExtModuleVer == 2000)
               {
                  //============================
                  alCode.Add("\t' ;check if the autoinit feature is set, if so call init function and");
                  alCode.Add("\t' clear the flag");
                  alCode.Add("\t' cmp=_check_auto_init alsopfree");
                  alCode.Add("\t' CALL '");
                  alCode.Add("\t' cmp=_floatarrangeinit");

                  // These sections appear only for algorithms that override SizeState32BMem or
                  // SizeState32CMem with a positive size, and they embed that size, for example
                  // SIZE( 16 ).
                  if (SizeState32BMem > 0)
                  {
                     alCode.Add("\t' ;Prepare the BS mem autoinit here.");
                     alCode.Add("\t' cmp=_fill_bs_autoinit");
                     alCode.Add("\t' access=PM");
                     alCode.Add("\t' var=SIZE( " + SizeState32BMem.ToString() + ") ;");
                     alCode.Add("\t' CALL '");
                  }
                  if (SizeState32CMem > 0)
                  {
                     alCode.Add("\t' ;Prepare the statec autoinit here.");
                     alCode.Add("\t' cmp=_fill_statec_autoinit");
                     alCode.Add("\t' access=PM");
                     alCode.Add("\t' var=SIZE( " + SizeState32CMem.ToString() + ") ;");
                     alCode.Add("\t' CALL '");
                  }

                  alCode.Add("\t' cmp=_manage_sharc_inline");
                  alCode.Add("\t' CALL '");
                  //
                  if (ExternalSymbols.Count > 0)
                  {
                     // (needs change to be in memory within the limits of the sharc)
                     alCode.Add("\t' cmp=_update_parameterRAM PM( " + ExternalSymbols.Count.ToString() + ") ;");
                  }
               }
               else if (ExtModuleVer > 0)
               {
                  alCode.Add("\t' ;check if the autoinit feature is set, if so call init function and");
                  alCode.Add("\t' clear the flag");
                  alCode.Add("\t' cmp=_floatarrangeinit");
                  alCode.Add("\t' CALL '");
                  alCode.Add("\t' cmp=_manage_sharc_inline_pp");
                  if (SizeState32BMem > 0)
                  {
                     alCode.Add("\t' ;Prepare the BS mem autoinit here.");
                     alCode.Add("\t' cmp=_fill_statec_autoinit");
                     alCode.Add("\t' access=PM");
                     alCode.Add("\t' var=SIZE( " + SizeState32BMem.ToString() + ") ;");
                     alCode.Add("\t' CALL '");
                  }
                  if (SizeState32CMem > 0)
                  {
                     alCode.Add("\t' ;Prepare the statec autoinit here.");
                     alCode.Add("\t' CALL '");
                     alCode.Add("\t' access=PM");
                     alCode.Add("\t' var=SIZE( " + SizeState32CMem.ToString() + ") ;");
                     alCode.Add("\t' CALL '");
                  }
                  alCode.Add("\t' cmp=_manage_sharc_inline");
                  alCode.Add("\t' cmp=_manage_blocksize_pp");
               }
               else
               {
                  alCode.Add("\t' ;check if the autoinit feature is set, if so call safe init function and");
                  alCode.Add("\t' clear the flag");
                  alCode.Add("\t' cmp=_fill_statec_autoinit");
                  alCode.Add("\t' CALL '");
                  alCode.Add("\t' CALL '");
               }

               alCode.Add("\t' cmp=_sci_receive PM( 0 ) ;");

               //====================================
               // State48 structure (if required)
               //====================================
               if (SizeState48Mem > 0)
               {
                  alCode.Add("\t' .VAR /ALIGN=4 state48 SIZE( " + SizeState48Mem.ToString() + ") ;");
               }

               //====================================
               // State32 structure (if required)
               //====================================
               if (SizeState32Mem > 0)
               {
                  alCode.Add("\t' .VAR /ALIGN=4 state32 SIZE( " + SizeState32Mem.ToString() + ") ;");
               }

               //=====================
               // Create Xml Parameters
               //=====================
               if (SizeParamMem > 0)
               {
                  alCode.Add("\t' cmp=_update_parameterRAM PM( " + SizeParamMem.ToString() + ") ;");
               }
               //store the algorithm in the state
               alCode.Add("\t' .VAR/PM                            _Alg" + AlgorithmType + "_ParamStore[2] = 0x00000000;");

               // The instance and module names both come from base.Text. RUN_BANK is 0 here and 1
               // in the non-block layout.
               alCode.Add("\t' {\"SCHEMA\":");
               alCode.Add("\t'[\"Instance\",\"" + base.Text + "\"],");
               alCode.Add("\t'[\"Module\",\"AD_" + base.Text + "\",\"RUN_BANK\",0],");
               alCode.Add("\t']");

               //=========================================
               // Create Terminal Instances
               //=========================================
               alCode.Add("\t'  SIGMA_TEXT,\"MOD\":");
               alCode.Add("\t'  [\"Terminal\",\"Name\",\"DBL_IN\",\"Module\",\"AD_DOUBLE_IN\"],");
               // The same DSP size tests as above decide which terminals appear, and the size
               // becomes part of the module name. For example, a CircBuffer32Size of 256 gives
               // AD_CircMem256, and a CircBuffer48Size of 256 gives AD_CircMem48_256.
               if (((BaseSharcIC)Dsp).CircBuffer32Size > 0)
               {
                  alCode.Add("\t'  [\"CircMem\",\"Name\",\"CCircMem32\",\"Module\",\"AD_CircMem" + ((BaseSharcIC)Dsp).CircBuffer32Size.ToString() + "\"],");
               }
               if (((BaseSharcIC)Dsp).CircBuffer48Size > 0)
               {
                  alCode.Add("\t'  [\"CircMem48\",\"Name\",\"CCircMem48\",\"Module\",\"AD_CircMem48_" + ((BaseSharcIC)Dsp).CircBuffer48Size.ToString() + "\"],");
               }
               if (((BaseSharcIC)Dsp).CircSIMDBuff32Size > 0)
               {
                  alCode.Add("\t'  [\"CircMem96\",\"Name\",\"CCircMem96\",\"Module\",\"AD_CircMem96_" + ((BaseSharcIC)Dsp).CircSIMDBuff32Size.ToString() + "\"],");
               }

               alCode.Add("\t' }' cmp=_endxmltext 0");

            }
            else
            {
               // non block alg
               alCode.Add("\t' cmp=_setpin PM( 0 ) ;   // Set pin 0 to a defined value (C135)");
               alCode.Add(";Set up the algorithm instance");
               alCode.Add(";================================");
               alCode.Add("Dm_state      DM(I3M1) = DM(_dparam);"+
                           "Pm_state      PM(I2M1) = PM(_pparam);   //Store some useful info");
               alCode.Add("CALL _set_mem_params;");
               //
               if (((BaseSharcIC)Dsp).CircBuffer32Size > 0)
               {
                  alCode.Add("CALL _set_circ_buffer_32;");
               }
               if (((BaseSharcIC)Dsp).CircBuffer48Size > 0)
               {
                  alCode.Add("CALL _set_circ_buffer_48;");
               }
               if (((BaseSharcIC)Dsp).CircSIMDBuff32Size > 0)
               {
                  alCode.Add("CALL _set_circ_simd_buffer_32;");
               }

               // Only the input pins are initialised, the output pins are counted
               int nOutPinCount = 0;
               for (int iCurPin = 0; iCurPin < PinCount; iCurPin++)
               {
                  if ((((BasePin)(Pins[iCurPin])).Direction == BasePin.PinDirection.Input))
                  {
                     alCode.Add("\t' ;Initialize input pin " + ((BasePin)(Pins[iCurPin])).Name + " with pin 0 status");
                     alCode.Add("\t' CALL '");
                  }
                  else
                  {
                     nOutPinCount++;
                  }
               }

               // ISharcExtPre algorithms reserve their state48 size, and all others their state32
               // size. Either line is written even when the size is zero.
               if (this is ISharcExtPre)
               {
                  alCode.Add("\t' ;Pre-processing extension");
                  alCode.Add("\t' .SECTION /PM sec_pm data1 (DIFHDR);");
                  alCode.Add("\t' .VAR /ALIGN=4 state48 SIZE( " + SizeState48Mem.ToString() + ") ;");
               }
               else
               {
                  alCode.Add("\t' .SECTION /PM sec_pm data1 (DIFHDR);");
                  alCode.Add("\t' .VAR /ALIGN=4 state32 SIZE( " + SizeState32Mem.ToString() + ") ;");
               }

               alCode.Add("\t' ;Output pins");
               alCode.Add("\t' .VAR /ALIGN=4 state32 SIZE( " + nOutPinCount.ToString() + ") ;");

               // Any exception from RepCount, not only a specific type, switches to the fixed
               // fallback line.
               try
               {
                  alCode.Add("\t' [\"PinRepeatStore\",\"SIZE\",\"" + RepCount.ToString() + "\"],");
               }
               catch
               {
                  alCode.Add("\t' .VAR /PM PinRepeatStore[0] = ;");
               }

               alCode.Add("\t' cmp=_xmltext");
               // Written unconditionally here, unlike the block layout, which skips it when
               // SizeParamMem is zero.
               alCode.Add("\t' cmp=_update_parameterRAM PM( " + SizeParamMem.ToString() + ") ;");
               alCode.Add("\t' .VAR/PM                            _Alg" + AlgorithmType + "_ParamStore[2] = 0x00000000;");

               alCode.Add("\t' {\"SCHEMA\":");
               alCode.Add("\t'[\"Instance\",\"" + base.Text + "\"],");
               alCode.Add("\t'[\"Module\",\"AD_" + base.Text + "\",\"RUN_BANK\",1],");
               if (this is ISharcExtPre)
               {
                  alCode.Add("\t' ;Pre-processing extension module");
               }

               // Create Terminal Instances
               alCode.Add("\t'  SIGMA_TEXT,\"MOD\":");
               alCode.Add("\t'  [\"Terminal\",\"Name\",\"DBL_IN\",\"Module\",\"AD_DOUBLE_IN\"],");
               if (((BaseSharcIC)Dsp).CircBuffer32Size > 0)
               {
                  alCode.Add("\t'  [\"CircMem\",\"Name\",\"CCircMem32\",\"Module\",\"AD_CircMem" + ((BaseSharcIC)Dsp).CircBuffer32Size.ToString() + "\"],");
               }
               if (((BaseSharcIC)Dsp).CircBuffer48Size > 0)
               {
                  alCode.Add("\t'  [\"CircMem48\",\"Name\",\"CCircMem48\",\"Module\",\"AD_CircMem48_" + ((BaseSharcIC)Dsp).CircBuffer48Size.ToString() + "\"],");
               }
               if (((BaseSharcIC)Dsp).CircSIMDBuff32Size > 0)
               {
                  alCode.Add("\t'  [\"CircMem96\",\"Name\",\"CCircMem96\",\"Module\",\"AD_CircMem96_" + ((BaseSharcIC)Dsp).CircSIMDBuff32Size.ToString() + "\"],");
               }

               alCode.Add("\t' }' cmp=_endxmltext 0");
            }

            return alCode;
         }
      }

      /// <summary>
      /// Gets the InitCode for the tigerSHARC. This is sent to the tigerSHARC once when 
      /// the provessing is first initialised
      /// </summary>
      /// <value></value>
      public ArrayList InitCode
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get
         {
            ArrayList alCode;

            alCode = new ArrayList();

            // Create algorithm instance
            alCode.Add(";Set up the algorithm instance");
            alCode.Add(";================================");
            alCode.Add("Dm_state      DM(I3M1) = DM(_dparam);"+
                        "Pm_state      PM(I2M1) = PM(_pparam);   //Store some useful info");
            alCode.Add("CALL _set_mem_params;");

            //check if  circular buffer is required to be allocated and
            //store the pointer in the state
            if (((BaseSharcIC)Dsp).CircBuffer32Size > 0)
            {
               alCode.Add("CALL _set_circ_buffer_32;");
            }

            if (((BaseSharcIC)Dsp).CircBuffer48Size > 0)
            {
               alCode.Add("CALL _set_circ_buffer_48;");
            }
            //check if  circular buffer is required to be allocated and
            //store the pointer in the state
            if (((BaseSharcIC)Dsp).CircSIMDBuff32Size > 0)
            {
               alCode.Add("CALL _set_circ_simd_buffer_32;");
            }

            // The test here is on the DSP type, whereas Code decides by the algorithm type.
            if (Dsp is IBlockIC)
            {
               alCode.Add("CALL _set_state_ptrs;");
            }

            alCode.Add("\t//_set_mem_params( " + base.Text + ") ;");
            alCode.Add("\t//_set_circ_buffer_32( " + base.Text + ") ;");
            alCode.Add("\t//_set_circ_buffer_48( " + base.Text + ") ;");
            alCode.Add("\t//CALL");
            alCode.Add("\t//_fill_bs_autoinit( " + base.Text + ") ;");
            alCode.Add("\t' CALL '");
            alCode.Add("\t//Prepare the statec autoinit here.");
            alCode.Add("\t//_fill_statec_autoinit( " + base.Text + ") ;");
            alCode.Add("\t' CALL '");

            // Create Pin Inits  --------------------------            
            int nCurPMAddr = 1;
            // First the input pins
            for (int iCurPin = 0; iCurPin < PinCount; iCurPin++)
            {
               if ((((BasePin)(Pins[iCurPin])).Direction == BasePin.PinDirection.Input))
               {
                  alCode.Add("\t' ;Initialize pin " + ((BasePin)(Pins[iCurPin])).Name + " with a safe value");
                  alCode.Add("\t' cmp=_setpin");
                  alCode.Add("\t' PM( " + nCurPMAddr.ToString() + " ) ; //CALL");
                  nCurPMAddr = nCurPMAddr + 2;
               }
            }

            // Second the output pins
            for (int iCurPin = 0; iCurPin < PinCount; iCurPin++)
            {
               if ((((BasePin)(Pins[iCurPin])).Direction == BasePin.PinDirection.Output))
               {
                  alCode.Add("\t' ;Initialize pin " + ((BasePin)(Pins[iCurPin])).Name + " with a safe value");
                  alCode.Add("\t' cmp=_setpin");
                  alCode.Add("\t' PM( " + nCurPMAddr.ToString() + " ) ; //CALL");
                  nCurPMAddr = nCurPMAddr + 2;
               }
            }

            // and finally the reinitialisation line (use the algorithm as its own parameter).
            alCode.Add("\t' cmp=_update_parameterRAM PM( " + (2 * PinCount).ToString() + ") ;");
            alCode.Add("\t' CALL '");

            if (ExtModuleVer == 2000)
            {
               //============================
               alCode.Add("\t' ;check if the autoinit feature is set, if so call init function and");
               alCode.Add("\t' clear the flag");
               alCode.Add("\t' cmp=_check_auto_init alsopfree");
               alCode.Add("\t' CALL '");
               alCode.Add("\t' cmp=_floatarrangeinit");

               // Unlike Code, these branches emit only the cmp names, without the access and SIZE
               // lines.
               if (SizeState32BMem > 0)
               {
                  alCode.Add("\t' ;Prepare the BS mem autoinit here.");
                  alCode.Add("\t' cmp=_fill_bs_autoinit");
               }
               if (SizeState32CMem > 0)
               {
                  alCode.Add("\t' ;Prepare the statec autoinit here.");
                  alCode.Add("\t' cmp=_fill_statec_autoinit");
               }

               alCode.Add("\t' cmp=_manage_sharc_inline");
               alCode.Add("\t' CALL '");

               if (ExternalSymbols.Count > 0)
               {
                  alCode.Add("\t' cmp=_update_parameterRAM PM( " + ExternalSymbols.Count.ToString() + ") ;");
               }
            }
            else if (ExtModuleVer > 0)
            {
               alCode.Add("\t' ;check if the autoinit feature is set, if so call init function and");
               alCode.Add("\t' clear the flag");
               alCode.Add("\t' cmp=_floatarrangeinit");
               alCode.Add("\t' CALL '");
               alCode.Add("\t' cmp=_manage_sharc_inline_pp");
               if (SizeState32BMem > 0)
               {
                  alCode.Add("\t' ;Prepare the BS mem autoinit here.");
                  alCode.Add("\t' cmp=_fill_statec_autoinit");
               }

               if (SizeState32CMem > 0)
               {
                  alCode.Add("\t' ;Prepare the statec autoinit here.");
                  alCode.Add("\t' CALL '");
               }

               alCode.Add("\t' cmp=_manage_sharc_inline");
               alCode.Add("\t' cmp=_manage_blocksize_pp");
            }
            else
            {
               alCode.Add("\t' ;check if the autoinit feature is set, if so call safe init function and");
               alCode.Add("\t' clear the flag");
               alCode.Add("\t' cmp=_fill_statec_autoinit");
               alCode.Add("\t' CALL '");
               alCode.Add("\t' CALL '");
            }

            alCode.Add("\t' cmp=_sci_receive PM( 0 ) ;");

            //store the algorithm in the state
            alCode.Add("\t//.VAR/PM _Alg" + AlgorithmType + "_ParamStore[2] = 0x00000000;");

            alCode.Add("\t' {\"SCHEMA\":");
            alCode.Add("\t//[\"Instance\",\"" + base.Text + "\"],");
            alCode.Add("\t//[\"Module\",\"AD_" + base.Text + "\",\"RUN_BANK\",0],");
            alCode.Add("\t']");

            //=========================================
            // Create Terminal Instances
            //=========================================
            alCode.Add("\t'  SIGMA_TEXT,\"MOD\":");
            alCode.Add("\t'  [\"Terminal\",\"Name\",\"DBL_IN\",\"Module\",\"AD_DOUBLE_IN\"],");
            if (((BaseSharcIC)Dsp).CircBuffer32Size > 0)
            {
               alCode.Add("\t'  [\"CircMem\",\"Name\",\"CCircMem32\",\"Module\",\"AD_CircMem" + ((BaseSharcIC)Dsp).CircBuffer32Size.ToString() + "\"],");
            }
            if (((BaseSharcIC)Dsp).CircBuffer48Size > 0)
            {
               alCode.Add("\t'  [\"CircMem48\",\"Name\",\"CCircMem48\",\"Module\",\"AD_CircMem48_" + ((BaseSharcIC)Dsp).CircBuffer48Size.ToString() + "\"],");
            }
            if (((BaseSharcIC)Dsp).CircSIMDBuff32Size > 0)
            {
               alCode.Add("\t'  [\"CircMem96\",\"Name\",\"CCircMem96\",\"Module\",\"AD_CircMem96_" + ((BaseSharcIC)Dsp).CircSIMDBuff32Size.ToString() + "\"],");
            }

            alCode.Add("\t' }' cmp=_endxmltext 0");

            return alCode;
         }

      }


      /// <summary>
      /// Returns the list of compatible Plugin versions. Defaults to an empty list (ie no
      /// problems expected) and this should be overridden if that assumption is wrong
      /// </summary>
      /// <value></value>
      public virtual ArrayList CompatiblePlugInVersions
      {
         //Default is no incompatiblities
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get {return new ArrayList();}
      }

      public virtual string PlugInVersion
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get {return "0.0.0.0";}
      }

      /// <summary>
      /// This should be emitted ONLY when loading from a BI save. Saves should only emit the
      /// results of the CompatiblePlugInVersions property
      /// </summary>
      /// <value></value>
      public virtual ArrayList SaveCompatiblePlugInVersions
      {
         //Default is no incompatiblities
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get 
         {
            return savecompatiblelist;
         }
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         set
         {
            savecompatiblelist = value;
         }
      }

      /// <summary>
      /// This should be emitted ONLY when loading from a BI save. Saves should only emit the
      /// results of the PlugInVersion property
      /// </summary>
      /// <value></value>
      public virtual string SavePlugInVersion
      {
         //Default is no incompatiblities
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get 
         {
            return savepluginver;
         }
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         set
         {
            savepluginver = value;
         }
      }

      /// <summary>
      /// Returns additional linking rules that this algorithm knows about
      /// </summary>
      /// <value></value>
      public virtual ArrayList GlobalRelInfo
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get 
         {
            return new ArrayList();
         }
      }

      public virtual ArrayList GlobalStateBuff
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get 
         {
            return new ArrayList();
         }
      }

      /// <summary>
      /// Returns globally mapped data rules that this algorithm knows about in the format
      /// varname/numins/expectedrel/forbiddenrel/nextvarname..... for example y_in/1/pm_in/pm_out/z_in::x_in/2/pm_in/dm_out/pm_out
      /// </summary>
      /// <value></value>
      public virtual ArrayList GlobalDataRelInfo
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get 
         {
            return new ArrayList();
         }
      }

      /// <summary>
      /// Returns globally mapped data rules that this algorithm knows about ro CHECK IN THE OPPOSITE 
      /// DIRECTION to the first
      /// </summary>
      /// <value></value>
      public virtual ArrayList GlobalDataRelInfo2
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get 
         {
            return new ArrayList();
         }
      }
      
      /// <summary>
      /// Temporary stage 2 interface - Along with a new extension Init routine this will be 
      /// merged into the Code...
      /// </summary>
      public virtual ArrayList ExtModuleCode
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]get
         {
            return new ArrayList();
         }
      }
      //
      /// <summary>
      /// Temporary stage 2 interface - Along with a new extension Init routine this will be 
      /// merged into the Code...
      /// </summary>
      public virtual ArrayList ExtModuleCodeBlockB
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]get
         {
            return new ArrayList();
         }
      }
      //
      public virtual ArrayList ExternalSymbols
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)] get
         {
            return new ArrayList();
         }
      }


      public virtual System.Collections.ArrayList DLM
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get
         {
            return new ArrayList();
         }
      }

      public virtual System.Collections.ArrayList DLM_VISA
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get
         {
            return new ArrayList();
         }
      }

      /// <summary>
      /// Overridden so that we can tailor our tooltips, access the GUI etc at the end of a constuct
      /// </summary>
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      public override void SetToolTipPinName()
      {
         int inpincount = 0;
         int outpincount = 0;

         string[] inpinnames = null;
         string[] outpinnames = null;

         if ((Attribute.IsDefined(GetType(), typeof(PinNameAtt)) == true)
            || (Attribute.IsDefined(GetType().BaseType, typeof(PinNameAtt)) == true))
         {
            if (Attribute.IsDefined(GetType(), typeof(PinNameAtt)))
            {
               inpinnames = PinNameAtt.GetAttr(GetType()).InPinNames;
               outpinnames = PinNameAtt.GetAttr(GetType()).OutPinNames;
            }
            else
            {
               inpinnames = PinNameAtt.GetAttr(GetType().BaseType).InPinNames;
               outpinnames = PinNameAtt.GetAttr(GetType().BaseType).OutPinNames;
            }
            // If there are more than enough pins for the normal set use the last 
            // repeat set onwards
            int pincountinoffset = (int)(inpinnames.Length - this.InputPinCount);
            int pincountoutoffset = (int)(outpinnames.Length - this.OutputPinCount);


            Analog.BaseLib.Pin.BasePin myPin;

            // Assign each pin the appropriate name
            foreach (BasePin myPin2 in _pins)
            {
               myPin = myPin2;
               // Reset the offsets to point back at the first repeat if necessary
               if (pincountinoffset >= inpinnames.Length) pincountinoffset = (int)(inpinnames.Length - this.InputPinCount);
               if (pincountoutoffset >= outpinnames.Length) pincountoutoffset = (int)(outpinnames.Length - this.OutputPinCount);

               if (myPin.Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
               {
                  if (inpincount < inpinnames.Length)
                  {
                     myPin.GPToolTipName = inpinnames[inpincount];
                  }
                  else
                  {
                     myPin.GPToolTipName = inpinnames[pincountinoffset];
                     // Increment the counter
                     pincountinoffset = pincountinoffset + 1;
                  }

                  inpincount = inpincount + 1;
               }
               else
               {
                  if (outpincount < outpinnames.Length)
                  {
                     myPin.GPToolTipName = outpinnames[outpincount];
                  }
                  else
                  {
                     myPin.GPToolTipName = outpinnames[pincountoutoffset];
                     // Increment the counter
                     pincountoutoffset = pincountoutoffset + 1;
                  }

                  outpincount = outpincount + 1;
               }
            }
         }
      }

      /// <summary>
      /// Type.ToString gives the namespace-qualified name, which Code puts into the ParamStore
      /// label.
      /// </summary>
      public string AlgorithmType
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get
         {
            return this.GetType().ToString();
         }
      }

      /// <summary>True when the block is placed on a SHARC 2146x IC.</summary>
      public bool IsSharc46x => Dsp is ISharc46xDSP;


      /// <summary>
      /// Adds a separator and the resize item only for algorithms with bitstream output, except
      /// PCMxFeedBkAlgoBlk, which gets nothing.
      /// </summary>
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      public override void AddAlgorithmMenuItemContextMenu(ContextMenu cm)
      {
         // No menu item to demonstrate or change if there is no output
         if (this is IBSOutput || IsPCMxModule())
         {
            if (this is PCMxFeedBkAlgoBlk)
            {
               // Do nothing - no menu option available here yet
            }
            else
            {
               MenuItem bufferMenuItem = new MenuItem("Modify the size of the allocated Bitstream buffer", new System.EventHandler(ModifyBufferSize));
               cm.MenuItems.Add("-");
               cm.MenuItems.Add(bufferMenuItem);
            }
         }
      }


      /// <summary>
      /// A non-zero size is stored and pushed to any OutputBufferSize property the concrete type
      /// exposes. Zero keeps the current size and pushes SizeOutBlock, which may derive it from
      /// blockSize. Only MissingMethodException is caught, so other failures from the property
      /// setter propagate. Returns false and changes nothing for algorithms without bitstream
      /// output.
      /// </summary>
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      public override bool SetOutputBufferSize(int nOutBufSize)
      {
         // Return false when there is no output to handle
         if (this is IBSOutput || IsPCMxModule())
         {
            if (nOutBufSize != 0)
            {
               _outblocksize = nOutBufSize;

               try
               {
                  this.GetType().InvokeMember("OutputBufferSize", System.Reflection.BindingFlags.SetProperty, null, this, new object[] { nOutBufSize });
               }
               catch (MissingMethodException){}
            }
            else
            {
               try
               {
                  this.GetType().InvokeMember("OutputBufferSize", System.Reflection.BindingFlags.SetProperty, null, this, new object[] { SizeOutBlock });
               }
               catch (MissingMethodException){}
            }

            // The base class is always called with 0, whatever size was requested.
            base.SetOutputBufferSize(0);

            return true;
         }
         else
         {
            return false;
         }
      }

      /// <summary>
      /// True as soon as any output pin carries bitstream data. An empty pin list gives false.
      /// </summary>
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      private bool IsPCMxModule()
      {
         bool bIsPCMxItem = false;

         for( int i=0;i < Pins.Count;i++ )
         {
            Analog.BaseLib.Pin.BasePin pin = (Analog.BaseLib.Pin.BasePin)Pins[i];

            if( pin.Direction == BasePin.PinDirection.Output &&
                pin.Data == BasePin.PinData.BitStream )
            {
               bIsPCMxItem = true;
               break;
            }
         }

         return bIsPCMxItem;
      }

      /// <summary>
      /// Called by the context menu using this algorithm. ONLY DO THIS IF THIS IS A IBSOUTPUT
      /// ALGORITHM
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      [MethodImplAttribute(MethodImplOptions.NoInlining)] protected virtual void ModifyBufferSize(object sender, EventArgs e)
      {
         OutputSizeWnd myWnd = new OutputSizeWnd();

         myWnd.BufferSize = (int)SizeOutBlock;

         if (myWnd.ShowDialog() == DialogResult.Yes)
         {
            if (myWnd.BufferSize >= 8)
            {
               _outblocksize = myWnd.BufferSize;
            }
            else
            {
               SigmaMessageBox.Show("Minimum buffer size is 8 words", "Buffer Size", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
         }
         myWnd.Dispose();

         try
         {
            GetType().InvokeMember("OutputBufferSize", System.Reflection.BindingFlags.SetProperty, null, this, new object[] { _outblocksize });
         }
         catch (MissingMethodException){}
      }

      /// <summary>
      /// Worked example: with blockSize 64 the first read gives 64 * 3 * 4 = 768. The value is
      /// cached, so later changes to blockSize do not change it. With blockSize 0 it stays 0 and is
      /// recomputed on every read.
      /// </summary>
      public long SizeOutBlock
      {
         [MethodImplAttribute(MethodImplOptions.NoInlining)]
         get
         {
            if (_outblocksize == 0)
            {
               // Create the outblocksize from the framelength (words * 3 bytes per word * 4 frames buffered)
               _outblocksize = blockSize * 3 * 4; // Block size frames
            }

            return _outblocksize;
         }
      }

      // Members the algorithms of SharcPubLib/src/Algorithms take from their base: the words of the block descriptor
      // some Code listings start with, the set-up calls of their constructors, the master-mode
      // checks, the message check and the user's own code lines.

      /// <summary>Lines of the block descriptor: header, input pin, pin number prefix, buffer size and return.</summary>
      protected const string ALGOBLK = "AlgoBlk;";
      protected const string INPIN = "InPin;";
      protected const string PINN = "PIN";
      protected const string BLOCKSIZE = "BlockSize;";
      protected const string RETSTR = "RTS;";

      /// <summary>
      /// Set-up calls of the algorithms' constructors. The pins and the data they hold are made
      /// when the host initializes the algorithm on its cell (Initialize), so none has more to do.
      /// </summary>
      protected void InitializePin()
      {
      }

      protected void InitializeAlgorithm()
      {
      }

      protected void InitBlock()
      {
      }

      protected void InitializeBlkData()
      {
      }

      protected void InitializeComponent()
      {
      }

      /// <summary>
      /// Master-mode checks, named after the member that asks: a block writes its values (the
      /// check answers false), computes its response and gives its code (the checks answer true).
      /// </summary>
      protected bool BaseBlockMasterMode(string member)
      {
         return false;
      }

      protected bool BaseCalcTFMasterMode(string member)
      {
         return true;
      }

      protected bool BaseCodeBlockMasterMode(string member)
      {
         return true;
      }

      /// <summary>
      /// Shows the message the block has for the user (MessageStr), once; true lets the caller go
      /// on with its work.
      /// </summary>
      protected bool ShowMessage()
      {
         if (MessageStr.Length > 0)
         {
            Analog.Logging.SigmaMessageBox.Show(MessageStr.ToString(), Text);
            MessageStr.Length = 0;
         }
         return true;
      }

      protected bool ShowMessage(ArrayList data, int repcount)
      {
         return ShowMessage();
      }

      /// <summary>Code lines the user put in place of the generated ones; Code gives them while set.</summary>
      public ArrayList Codes;

      public bool IsCustomized
      {
         get { return Codes != null; }
      }

      /// <summary>Opens the code section of a block's assembly listing.</summary>
      protected const string _ASM = ".SECTION/PM seg_pmco;";

      // The lines of the peak detector's channel setup: code1 and code2 take the input and output
      // pin names (each closed by comm), code4 is the pipeline wait the 2146x needs again.
      public const string code1 = "   i0 = ";
      public const string code2 = "   i1 = ";
      public const string comm = ";";
      public const string code3 = "   m0 = 1;";
      public const string code4 = "   nop;";
      public const string code5 = "   l0 = 0;";
      public const string code6 = "   l1 = 0;";
      public const string code7 = "   m1 = 1;";
      public const string code8 = "   r3 = 0;";
      public const string code9 = "   i8 = dm(dsEasyDSPInit);";
      public const string code10 = "   m8 = 1;";
   }


}
