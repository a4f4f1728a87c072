/*
 * Writes one user-set value to processor parameter memory and emits code lines for a one-input
 * inverter. ReserveResources and ReturnResources push and pop a helper record, and ReceiveData
 * picks one by repcount, stores the value in it and writes it to address 0. The Code property
 * never reads that stored state.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using RALDARENCtrls;

namespace SharcPubLib
{
	/// <summary>
	/// Signal invert algorithm.
	/// </summary>
	[Serializable] [TreeToolBoxAtt("Arithmetic Operations.Invert")] [AlgFriendlyName("Signal Invert")]
	[PinsAttribute(1,1)] [PinNameAtt(new string[]{"Input"}, new string[]{"Output"})] 
	public class SigInv : BaseSharcAlgorithm, IInverter , ISharcDSP, ISharc46xDSP
	{
		// Used as a stack of AlgDataStructure records. ReceiveData reads index repcount, so
		// repcount must stay below the number of reservations made.
		private ArrayList gendataarr;

		public override long SizeState32Mem						{get {return 1;}}
		public override long SizeState48Mem						{get {return 0;}}
		// The single parameter word is the address-0 slot that ReceiveData writes.
		public override long SizeParamMem						{get {return 1;}}
		public override long SizeCirc32Mem						{get {return 0;}}	
		public override long SizeCirc48Mem						{get {return 0;}}	
		#region Constructors
        protected double StepSize
        {
            get
            {
                return 0.001;
            }
        }

		public SigInv()
		{
			gendataarr = new ArrayList();
		}

		public SigInv(SerializationInfo info, StreamingContext context) : base (info, context)
		{
			gendataarr = new ArrayList();
		}
		#endregion

		#region Parameter Helper Structure
		private class AlgDataStructure
		{
			public double mute;
		}
		#endregion

		public override bool ReserveResources(int b)
		{
			AlgDataStructure ads = new AlgDataStructure();
			gendataarr.Add(ads);
			return true;
		}

		public override void ReturnResources()
		{
			// With no prior reservation the list is empty, and RemoveAt(-1) throws
			// ArgumentOutOfRangeException.
			gendataarr.RemoveAt(gendataarr.Count-1);
		}

		FloatPackage pack;

		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
			// This lookup sits outside the try, so an out-of-range repcount throws to the caller;
			// an entry of another type gives null and fails inside the try instead.
			AlgDataStructure ads = gendataarr[repcount] as AlgDataStructure;
			// Failures here are swallowed and nothing reaches the processor, for example an empty
			// dataarr or a first element that is not a boxed double.
			try
			{
				ads.mute = (double) dataarr[0];
				pack = new FloatPackage(this,Dsp,Text+"FloatVar",-1,"FloatVar");
				pack.DoubleValue = ads.mute;
				pack.mode=1;
				pack.address=0;
				Dsp.Write(pack);
			}
			catch
			{}
		}


        public override ArrayList Code
        {
            get
            {
                ArrayList codeStr = new ArrayList();
                // Output pins are skipped, so with the single input pin the block is emitted once,
                // and its first line names that pin.
                for (int i = 0; i < PinCount; ++i)
                {
                    if ( (Pins[i] as Analog.BaseLib.Pin.BasePin).Direction != Analog.BaseLib.Pin.BasePin.PinDirection.Input) continue; 

                    codeStr.Add("volume_double " + (Pins[i] as Analog.BaseLib.Pin.BasePin).Name + ";");
                    codeStr.Add("const double StepSize = " + StepSize.ToString() + ";");
                    codeStr.Add("float dspminusonef = -1.0;");
                    codeStr.Add("float temp0 = " + (Pins[i] as Analog.BaseLib.Pin.BasePin).Name + ";");
                    codeStr.Add("float temp1 = dspminusonef;");
                    codeStr.Add("float temp2 = temp0;");
                    codeStr.Add("temp1 = MAD(temp1,temp2,0.0);");
                    codeStr.Add("output(&temp1);");
                }
                return codeStr;
            }
        }
	}
}
