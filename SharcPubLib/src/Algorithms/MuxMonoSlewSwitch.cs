/*
 * Drives a mono slew-switch block. ReceiveData stores each incoming value in a per-instance record
 * and writes the index of every value equal to 1 to processor address 0. CalculateTF then combines
 * the transfer functions on pins 1 to RepCount, weighted by those stored values, into pin 0 and
 * propagates the result. Records come from ReserveResources in stack order and must cover
 * RepCount, because both methods index them by position. Code emits assembly definitions with a
 * slew step of 2^-13, using one template when RepCount is 2 and another otherwise.
 */
using System;
using RALDARENCtrls;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.ComplexN;

using System.Runtime.Serialization;
using System.Collections;

namespace SharcPubLib
{
	/// <summary>
	/// Mono multiplexer switch with slew.
	/// </summary>
	[Serializable]
    [AlgFriendlyName("Nx1 Mono Mux Slew Switch")]
    [TreeToolBoxAtt("Multiplexers.Switch.Clickless SW Slew.1 Ch")]
    [PinNameAtt(new string[]{"Input","Input"},new string[]{"Output"})]
    [PinsAttribute(1,1)]
	public class MuxMonoSlewSwitch:BaseSharcAlgorithm,IMux,ISharcDSP,ISharc46xDSP
	{
        // Recreated on each ReceiveData call and reused for every write within that call.
        private FixInt32Package pack;
		private ArrayList gendataarr;
        private class AlgDataStructure
        {
            public double scale;
        }

        // Scratch arrays shared by CalculateTF; result is reset to null at the start of each call,
        // so only that call's contributions reach pin 0.
        private ComplexArr data;
        private ComplexArr result;
        private ComplexArr state;
        private ComplexArr temp;

		public override long SizeState32Mem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.RepCount; }
		}
		public override long SizeState48Mem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 0;}
		}
		public override long SizeParamMem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 1; }
		}
		public override long SizeCirc32Mem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 0;}
		}
		public override long SizeCirc48Mem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 0;}
		}

		private uint BaseDataMemory
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{ return 0 ;}
		}
		// Code turns this into step = 2^-13 = 0.0001220703125, the value written as
		// SLEW_STEP_CODE.
		private int SlewStepFactor
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 13;}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int dftcoresperchip)
        {
            AlgDataStructure data = new AlgDataStructure();
            this.gendataarr.Add(data);
            return true;
        }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
          {
              // Pops the newest record; calls must pair with earlier ReserveResources calls, and
              // an empty list throws ArgumentOutOfRangeException.
              this.gendataarr.RemoveAt(this.gendataarr.Count - 1);
        }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MuxMonoSlewSwitch():base()
		{
            this.gendataarr = new ArrayList();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MuxMonoSlewSwitch(SerializationInfo info, StreamingContext context) : base(info, context)
          {
              // The serialization constructor bypasses the default one, so the record list must be
              // created here.
              this.gendataarr = new ArrayList();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializePack(int rep)
		{
            // The package takes the block's Text as its name at creation instead of having it set
            // during ReceiveData.
            this.pack = new FixInt32Package(this, this.Dsp,this.Text , 32, 0, -1, "");
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
            try
            {
                this.InitializePack(repcount);
                AlgDataStructure data;
                for (int i = 0; i < dataarr.Count; i++)
                {
                    data = (AlgDataStructure)this.gendataarr[i];
                    data.scale = (double)dataarr[i];
                    // Only an exact 1 selects. Values {0.5,1,0} write index 1. Each value equal to
                    // 1 triggers its own write, so with several of them the processor ends on the
                    // last one.
                    if (data.scale == 1)
                    {
                        this.pack.DoubleValue = i;
                        this.pack.mode = 1;
                        this.pack.address = 0;
                        this.Dsp.Write(this.pack);
                    }
                }
                // Runs even when no write happened, so pin 0's response still follows the newly
                // stored scales.
                this.CalculateTF();
            }
            catch
            {
                throw;
            }
        }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CalculateTF()
		{
			//Calculate the TF of the output(s) and call the SendToOpposedPin
			//method from the BasePin to propagate TF accross to opposed pins
			
			//Note Pin 0 is the output
			this.result = null;
            // Pin 0 is the output, so instance i reads input pin i+1 and record i. This needs at
            // least RepCount records and RepCount+1 pins; otherwise the cast or the indexer
            // throws.
            for (int i = 0; i < this.RepCount; i++)
            {
                AlgDataStructure data = (AlgDataStructure)this.gendataarr[i];
                // Inputs without a transfer function are skipped. If none has one, result stays
                // null and pin 0 keeps its old response without propagation.
                if (((BasePin)this.Pins[i + 1]).TFarr != null)
                {
                    // Builds data from the input's WArr, then adds the input's TFarr onto it.
                    this.data = new ComplexArr(((BasePin)this.Pins[i + 1]).TFarr.WArr);
                    this.data = this.data + ((BasePin)this.Pins[i + 1]).TFarr;
                    if (this.result == null)
                    {
                        // The first contributing input seeds result with an array built from its
                        // WArr before its own term is added.
                        this.result = new ComplexArr(this.data.WArr);
                    }
                    this.temp = new ComplexArr(this.data.WArr);
                    this.state = new ComplexArr(this.data.WArr, 0);
                    // The term is (temp + state scaled by the record's value) multiplied by data,
                    // and it is summed into result. The value stored by ReceiveData therefore sets
                    // how the state term enters each input's share.
                    this.result = this.result + ((this.temp + this.state * data.scale) * this.data);
                }
            }
            // Assigns and propagates only when at least one input contributed.
            if (this.result != null)
            {
                ((BasePin)this.Pins[0]).TFarr = this.result;
                ((Analog.BaseLib.Pin.BasePin)this.Pins[0]).SendToOpposedPin();
            }
        }

        public override System.Collections.ArrayList Code
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                ArrayList al = new ArrayList();
                bool first = true;
                double step = Math.Pow(2, -SlewStepFactor);
                // A RepCount of 2 selects the node_SlewMonoSwitch2 template; any other count uses
                // node_SlewMonoSwitch.
                if (this.RepCount == 2)
                {

                    for (int i = 0; i < this.PinCount; i++)
                    {
                        if ((this.Pins[i] as BasePin).Direction == 0)
                        {
                            // The first pin with Direction 0 gets the header block with the step,
                            // include and constants. Each later such pin gets a shorter block
                            // naming it ADDRESS_OUTPUT.
                            if (first == true)
                            {
                                al.Add("#define ADDRESS_OUTPUT	          " + (this.Pins[i] as BasePin).Name + "\n");
                                // The step is inserted as text with a decimal point whatever the
                                // culture, for example 0.0001220703125.
                                al.Add("#define SLEW_STEP_CODE               " + step.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\n");
                                al.Add("#include signalflow\n");
                                al.Add("#define algoName			node_SlewMonoSwitch2\n");
                                al.Add("#define c0   		        	        (0*SLEW_STEP_CODE)                    			//Mute\n");
                                al.Add("#define c1   			                (1*SLEW_STEP_CODE)					//Unmute\n");
                                al.Add("#define c2   			                (0.25*SLEW_STEP_CODE)					//Unmute\n");
                                al.Add("#define c3   	                            (0.5*SLEW_STEP_CODE)                                //Unmute\n");
                                al.Add("#define c4   				            (0.75*SLEW_STEP_CODE)					//Unmute\n");
                                al.Add("#define ADDRESS_PARAMMEM_START	  0x0\n");
                                al.Add("#define ADDRESS_SPORTNUMBER	      0x28\n");
                                first = false;
                            }
                            else
                            {
                                al.Add("#define c0   		        	        (0*SLEW_STEP_CODE)                    			//Mute\n");
                                al.Add("#define ADDRESS_OUTPUT	          " + (this.Pins[i] as BasePin).Name + "\n");
                                al.Add("#define ADDRESS_PARAM       			0x37\n");
                                al.Add("#define c2   			                (0.25*SLEW_STEP_CODE)					//Unmute\n");
                                al.Add("#define c3   	                            (0.5*SLEW_STEP_CODE)                                //Unmute\n");
                                al.Add("#define c4   				            (0.75*SLEW_STEP_CODE)					//Unmute\n");
                            }
                        }
                    }
                    // These closing definitions are emitted once after the pin loop, whatever
                    // number of pins matched.
                    al.Add("#define ADDRESS_PARAM		1\n");
                    al.Add("#define ADDRESS_PARAMMEM_SIZE         0x1\n");
                    al.Add("#define Max_index		2\n");
                }
                else
                {
                    for (int i = 0; i < this.PinCount; i++)
                    {
                        if ((this.Pins[i] as BasePin).Direction == 0)
                        {
                            if (first == true)
                            {
                                // In this template the first matching pin is named ADDRESS_INPUT
                                // rather than ADDRESS_OUTPUT.
                                al.Add("#define ADDRESS_INPUT	          " + (this.Pins[i] as BasePin).Name + "\n");
                                al.Add("#define SLEW_STEP_CODE               " + step.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\n");
                                al.Add("#include signalflow\n");
                                al.Add("#define algoName			node_SlewMonoSwitch\n");
                                al.Add("#define c0   		        	        (0*SLEW_STEP_CODE)                    			//Mute\n");
                                al.Add("#define c1   			                (1*SLEW_STEP_CODE)					//Unmute\n");
                                al.Add("#define c2   			                (0.25*SLEW_STEP_CODE)					//Unmute\n");
                                al.Add("#define c3   	                            (0.5*SLEW_STEP_CODE)                                //Unmute\n");
                                al.Add("#define c4   				            (0.75*SLEW_STEP_CODE)					//Unmute\n");
                                al.Add("#define ADDRESS_PARAMMEM_START	  0x0\n");
                                first = false;
                            }
                            else
                            {
                                al.Add("#define ADDRESS_OUTPUT	          " + (this.Pins[i] as BasePin).Name + "\n");
                                al.Add("#define ADDRESS_INPUT_SIZE	      0x1\n");
                                al.Add("#define c0   		        	        (0*SLEW_STEP_CODE)                    			//Mute\n");
                                al.Add("#define c1   			                (1*SLEW_STEP_CODE)					//Unmute\n");
                                al.Add("#define c2   			                (0.25*SLEW_STEP_CODE)					//Unmute\n");
                                al.Add("#define c3   	                            (0.5*SLEW_STEP_CODE)                                //Unmute\n");
                                al.Add("#define c4   				            (0.75*SLEW_STEP_CODE)					//Unmute\n");
                                // Each later matching pin repeats the constants and the two
                                // parameter addresses, so several matching pins produce repeated
                                // definitions.
                                al.Add("#define ADDRESS_PARAM	           0x40\n");
                                al.Add("#define ADDRESS_PARAM2	          0x41\n");
                            }
                        }
                    }
                    // A single empty entry closes the list for this template.
                    al.Add("");
                }
                
                return al;
            }
		}
	}
}
