/*
 * Supplies a constant floating-point value as the only output of a block with no inputs. When the
 * designer sends a value, ReceiveData wraps it in a float package at parameter address 0 and
 * writes it to the processor. The memory size properties report just that one parameter slot. The
 * sample form emits only an entry label that returns at once. The block form first copies the IC's
 * global block size in ReserveResources, then declares a data buffer and emits register setup for
 * it.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using SharcPubLib;
using RALDARENCtrls;

#pragma warning disable 1591

//<summary>
// Creates a Sharc DC Value Input
//</summary>
namespace SharcPubLib
{
    [PinsAttribute(0, 1)]
    [TreeToolBoxAtt("DC")]
    [PinNameAtt(new string[] { }, new string[] { "DC Value" })]
    [AlgFriendlyName("DC Input")]
    [Serializable()]
    public class DCInAlg : BaseSharcAlgorithm, IDCInput, ISharcDSP, ISharc46xDSP, IInput
    {
        // Holds the package built by the most recent ReceiveData call.
        private FloatPackage pack;

        public override long SizeState32Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeState48Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeParamMem
        {
            get
            {
                // One parameter slot, matching the single value ReceiveData writes at address 0.
                return 1;
            }
        }

        public override long SizeCirc32Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeCirc48Mem
        {
            get
            {
                return 0;
            }
        }

        public DCInAlg()
            : base()
        {
        }

        public DCInAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        // The value in rarr[0] is converted to double. Any failure, including one from the
        // write, is passed on to the caller.
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                pack = new FloatPackage(this, Dsp, base.Text,repcount, "floatS");
                pack.DoubleValue = Convert.ToDouble(rarr[0]);
                pack.mode = 1;
                pack.address = 0;
                Dsp.Write(pack);
            }
            catch
            {
                throw;
            }
        }

        // Every pin is made FLOAT, whatever data type the caller asks for.
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            data = BasePin.PinData.FLOAT;
            return base.MakePin(dir, signal, data);
        }

        public override ArrayList Code
        {
            get
            {
                //Pseudo Code representation
                //dmPinPmAlg( [DM[i]], PM[j]);
                ArrayList codearr = new ArrayList();
                // Only a global entry label and a delayed return are emitted, so the sample form
                // does no processing of its own.
                codearr.Add(".GLOBAL dmPinPmAlg;");
                codearr.Add("dmPinPmAlg:	RTS (DB);");

                return codearr;
            }
        }

        public void SetInitialSamplingRate(int samplingrate)
        {
            FS = (double)samplingrate;
        }
    }

	#region DCInBlock
    [AlgFriendlyName("DC Input (Block)")]
    [Serializable()]
    public class DCInAlgBlk : DCInAlg, IBlockAlg
    {
		public DCInAlgBlk() : base() {}
		public DCInAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context) {}
        public override bool ReserveResources(int a)
        {
			// Throws InvalidCastException if Dsp is not a BaseSharcIC. The block size is stored
			// before the base reservation runs.
			blockSize = ((BaseSharcIC)Dsp).GlobalBlockSize;
			return base.ReserveResources(a);
		}
        public override ArrayList Code
        {
            get
            {
                ArrayList codearr;
                // Numbers this block's segments apart from other DC blocks of the cell.
                int num = CellIndex;

                if(IsCustomized){
                      codearr = Codes;
                }else{
              		
	           		codearr = new ArrayList();
					codearr.Add("#include <filter.h>");
	           		codearr.Add(".SEGMENT/DM dm_in_"+GetType().Name+num+";");
	           		// The buffer length equals the block size, so a block size of 64 declares
	           		// Text[64].
	           		codearr.Add("	.VAR "+Text+"["+BlockSize.ToString()+"]; ");
	           		codearr.Add(".ENDSEG;");
	           		codearr.Add(".SEGMENT/PM  seg_dmda_"+GetType().Name+num+";");
		            codearr.Add("dmPinPmAlg:	");
			        codearr.Add(".GLOBAL dmPinPmAlg;");
					codearr.Add(Text+".base = ^"+Text+";");
					codearr.Add("M10 = ^"+Text+";");
					// The end address goes to M8 when Dsp implements ISharc46xDSP and to M9
					// otherwise. For example, Text dc1 with block size 64 gives M8 = ^dc1+64-1;.
					if(Dsp is ISharc46xDSP)
						codearr.Add("M8 = ^"+Text+"+"+BlockSize+"-1;");
					else
						codearr.Add("M9 = ^"+Text+"+"+BlockSize+"-1;");
	           	}
				// These closing lines are added in both branches, so a customized listing also
				// ends with them.
				codearr.Add("M11 = ^"+Text+"+"+BlockSize+"-1;");
	           	codearr.Add("cntr = "+BlockSize+";");
	            codearr.Add("RTS (DB);");
	            return codearr;
            }
        }
    }
	#endregion
}
#pragma warning restore 1591
