/*
 * Emits the assembler text for the block version of the sawtooth generator, made of global
 * declarations and data-memory segments sized from the block size. ReserveResources copies the
 * processor's global block size and must run first, because every buffer length in Code is
 * computed from BlockSize as a literal number. Labels and segment names carry Text, so several
 * instances can coexist in one program. Inactive instances still emit all their segments but
 * export no labels.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using SharcPubLib;

namespace SharcPubLib
{
	/// <summary>
	/// SawtoothGenBLK.
	/// </summary>
	[AlgFriendlyName("Sawtooth - Wave (Block)")] 
	[Serializable ()]
	public class SawtoothGenBlk : SawtoothGen , IBlockAlg
	{
        // Symbol and segment names of this instance in the generated code, each made from Text.
        string memName { get { return Text + "_mem"; } }
        string strName { get { return Text + "_str"; } }
        string rndName { get { return Text + "_rnd"; } }
        string inName { get { return Text + "_in"; } }
        string outName { get { return Text + "_out"; } }
        string fxShiftName { get { return Text + "_fxshift"; } }
        string fractBlockName { get { return Text + "_fract"; } }
        string segName { get { return "seg_" + Text; } }
        string rndSegName { get { return "seg_rnd_" + Text; } }
        string inSegName { get { return "seg_in_" + Text; } }
        string outSegName { get { return "seg_out_" + Text; } }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SawtoothGenBlk() : base() {}
        
        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public SawtoothGenBlk(SerializationInfo info, StreamingContext context) : base (info, context)
        {
            
        }
        
        /// <summary>
        /// Reserve resources.
        /// </summary>
        public override bool ReserveResources (int resID)
        {	
            // The value is set before delegating, so the base reservation already sees it. A Dsp
            // that is not a BaseSharcIC throws InvalidCastException on the cast, and a null Dsp
            // throws NullReferenceException on the property read.
            blockSize = ((BaseSharcIC)Dsp).GlobalBlockSize;
            return base.ReserveResources (resID);
        }

        /// <summary>
        /// Code
        /// </summary>
        public override ArrayList Code 
        {
            get
            {
                // A fresh list is returned on every read, so callers can modify it without
                // affecting later reads.
                ArrayList theCode = new ArrayList();
                // When inactive, the method skips straight to the segment declarations and exports
                // no symbols.
                if(Enabled)
                {
                    theCode.Add( ".GLOBAL " + memName + ", " + strName + ";" );
                    theCode.Add( ".GLOBAL " + rndName + ";" );
                    theCode.Add( ".GLOBAL " + inName + ";" );
                    // This name contains no Text, so every instance exports the same symbol.
                    theCode.Add( ".GLOBAL " + "_raldaren_loopback_fractgen" + ";" );
                    theCode.Add( ".GLOBAL " + "_" + Text + "channelSwitch" + ", " + outName + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "gotoBeepMute" + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "endChannelSwitch" + ";");
                    theCode.Add( ".GLOBAL " + "internalMemory_32sSQRT" + ";");
                    theCode.Add( ".GLOBAL " + "internalMemory_32sSQRT"+Text + ";");
                    theCode.Add( ".GLOBAL " + "_internalMemory_32lSQRT" + ";");
                    theCode.Add( ".GLOBAL " + "_internalMemory_32lSQRT"+Text + ";");
                    theCode.Add( ".GLOBAL " + fxShiftName +  ";" );                    
                    theCode.Add( ".GLOBAL " + "program" + "Storage;");
                    theCode.Add( ".GLOBAL " + "_" + Text + "switchStart" + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "firstSwStart" + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "switchSuspend" + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "swSusEnd" + ";");
                    // The initD2 label is added only when the processor implements ISharc46xDSP.
                    if( Dsp is ISharc46xDSP)
                    {
                    	theCode.Add( ".GLOBAL " + "_" + Text + "initD2" + ";");
                    }
                    theCode.Add( ".GLOBAL " + "_" + Text + "channelSwitchL"  + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "L_swChEnd" + Text + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "L_swZero" + Text + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "L_swZero_gotoSwEnd" + Text + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "L_swZero_gotoSwEndMC" + Text + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "L_swEnd" + Text + ";");
		    theCode.Add ( ".GLOBAL " + "_" + Text + "clip_high;");
                    theCode.Add( ".GLOBAL " + "_" + Text + "clip_low;");
                    theCode.Add( ".GLOBAL " + "_sqrt_table;");
                }
                // With BlockSize 64 and Text "Saw1", the memory array gets 64/2 - 1 = 31 elements.
                // The fractional block gets 64 elements initialised from "Saw1-Da". An odd size of
                // 65 still yields 32 - 1 = 31 for the first array.
                theCode.Add( "" +
                    ".segment/dm		"+ segName +";\n"+
                    ".var "+ memName +"[" + (this.BlockSize/2 - 1) + "] = \""+Text + "-Db\";\n" + 
                    ".var					" + fractBlockName + "[" + this.BlockSize + "] = " +"\"" + Text + "-Da\";\n" + 
                    ".endseg;\n" );
                // Unlike the beep block generator, the lengths here are numbers computed in C#, so
                // the assembler needs no per-instance size symbols.
                theCode.Add( "" +
                    ".SEGMENT/DM		           dm_"+Text+"_"+segName+";\n"+
                    ".VAR					" + strName + "[" + this.BlockSize + "] = " +"\"" + Text + "-Ds\";\n" +
                    ".ENDSEG;\n" );					
                theCode.Add( "" +
                    ".SEGMENT/DM 		dm_"+Text+"_"+rndSegName+";\n" +
                    ".VAR				"+ rndName +" = \"" + Text + "-random\";\n" +
                    ".ENDSEG;\n" );					
                // The input and output buffers each hold exactly one block, for example 64
                // elements when BlockSize is 64.
                theCode.Add( "" +
                    ".SEGMENT/DM 		dm_"+Text+"_"+inSegName+";\n" +
                    ".VAR				" + inName + "[" + this.BlockSize + "] = " +"\"" + Text + "-inBlock\";\n" +
                    ".ENDSEG;\n" );					
                theCode.Add( "" +
                    ".SEGMENT/DM 		dm_"+Text+"_"+outSegName+";\n" +
                    ".VAR				" + outName + "[" + this.BlockSize + "] = " +"\"" + Text + "-outBlock\";\n" +
                    ".ENDSEG;\n" );
                // An active instance returns 31 entries, or 32 on an ISharc46xDSP. An inactive one
                // returns only the 5 segment strings.
                return theCode;
            }
        }
    }
}
