/*
 * Emits the assembler text for the block version of the beep generator, made of global symbol
 * declarations and data-memory segments. ReserveResources must run before Code is read, because it
 * copies the processor's global block size, and BlockSize sets the length of the memory array.
 * Every label and segment name is built from the instance's Text, so two beep blocks in one design
 * get distinct symbols. Only the global declarations depend on Enabled, and the five segments are
 * always emitted.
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
	/// BeepGenBlk.
	/// </summary>
	[AlgFriendlyName("Beep Generation (Block)")] 
	[Serializable ()]
	public class BeepGenBlk : BeepGen , IBlockAlg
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
        public BeepGenBlk() : base() {}
        
        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public BeepGenBlk(SerializationInfo info, StreamingContext context) : base (info, context)
        {
            
        }
        
        /// <summary>
        /// Reserve resources.
        /// </summary>
        public override bool ReserveResources (int resID)
        {	
            // The block size is copied before the base reservation runs, so it is already set when
            // the base code executes. A Dsp that is not a BaseSharcIC makes the cast throw
            // InvalidCastException, and a null Dsp throws NullReferenceException.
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
                // A new list is built on every read, so a caller can change the returned list
                // without affecting later reads.
                ArrayList theCode = new ArrayList();
                // An inactive block still gets the memory segments below, but none of its labels
                // are exported.
                if(Enabled)
                {
                    theCode.Add( ".GLOBAL " + memName + ", " + strName + ";" );
                    theCode.Add( ".GLOBAL " + rndName + ";" );
                    theCode.Add( ".GLOBAL " + inName + ";" );
                    theCode.Add( ".GLOBAL " + "_" + Text + "channelSwitch" + ", " + outName + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "gotoBeepMute" + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "endChannelSwitch" + ";");
                    theCode.Add( ".GLOBAL " + "internalMemory_32sSQRT" + ";");
                    theCode.Add( ".GLOBAL " + "internalMemory_32sSQRT"+Text + ";");
                    theCode.Add( ".GLOBAL " + "internalMemory_32lSQRT" + ";");
                    theCode.Add( ".GLOBAL " + "_internalMemory_32lSQRT"+Text + ";");
                    theCode.Add( ".GLOBAL " + fxShiftName +  ";" );                    
                    theCode.Add( ".GLOBAL " + "program" + "Storage;");
                    theCode.Add( ".GLOBAL " + "_" + Text + "switchStart" + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "firstSwStart" + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "switchSuspend" + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "swSusEnd" + ";");
                    // The initD2 label is exported only when the processor implements
                    // ISharc46xDSP.
                    if( Dsp is ISharc46xDSP)
                    {
                    	theCode.Add( ".GLOBAL " + "_" + Text + "initD2" + ";");
                    }
                    theCode.Add( ".GLOBAL " + "_" + Text + "channelSwitchL" + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "L_swChEnd" + Text + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "L_swZero" + Text + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "L_swZero_gotoSwEnd" + Text + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "L_swZero_gotoSwEndMC" + Text + ";");
                    theCode.Add( ".GLOBAL " + "_" + Text + "L_swEnd" + Text + ";");
		    theCode.Add (".GLOBAL " + "_" + Text + "clip_high;");
                    theCode.Add( ".GLOBAL " + "_" + Text + "clip_low;");
                    theCode.Add( ".GLOBAL " + "_sqrt_table;");
                }
                // The memory array uses integer division: with BlockSize 64 it gets 64/2 - 1 = 31
                // elements, and a size of 65 also gives 31. The fractional block array takes its
                // length from an assembler symbol, Text plus "fractBlocksize", and is initialised
                // from the strName file, not from a file named after Text.
                theCode.Add( "" +
                    ".segment/dm		"+ segName +";\n"+
                    ".var "+ memName +"[" + (this.BlockSize/2 - 1) + "] = \""+Text + "-Db\";\n" + 
                    ".var					" + fractBlockName + "[" +Text+"fractBlocksize] = " + "\"" + strName + "\";\n" +   
                    ".endseg;\n" );
                // The length is a symbol, not a number. For Text "Beep1" it reads
                // Beep1strBlocksize, and the assembler must be able to resolve that name.
                theCode.Add( "" +
                    ".SEGMENT/DM		           dm_"+Text+"_"+segName+";\n"+
                    ".VAR					" + strName + "[" +Text+"strBlocksize] = " +"\"" + Text + "-Ds\";\n" +
                    ".ENDSEG;\n" );					
                // The random value is declared as a single scalar, not an array.
                theCode.Add( "" +
                    ".SEGMENT/DM 		dm_"+Text+"_"+rndSegName+";\n" +
                    ".VAR				"+ rndName +" = \"" + Text + "-random\";\n" +
                    ".ENDSEG;\n" );					
                theCode.Add( "" +
                    ".SEGMENT/DM 		dm_"+Text+"_"+inSegName+";\n" +
                    ".VAR				" + inName + "[" +Text+"inBlocksize] = " +"\"" + Text + "-inBlock\";\n" +
                    ".ENDSEG;\n" );					
                theCode.Add( "" +
                    ".SEGMENT/DM 		dm_"+Text+"_"+outSegName+";\n" +
                    ".VAR				" + outName + "[" + Text+"outBlocksize] = " +"\"" + Text + "-outBlock\";\n" +
                    ".ENDSEG;\n" );
                // An active instance returns 30 entries, or 31 on an ISharc46xDSP. An inactive one
                // returns only the 5 segment strings.
                return theCode;
            }
        }
    }
}
