/*
 * Holds one selection parameter for an eight-channel mux block. ReserveResources and
 * ReturnResources grow and shrink a list of per-instance records in stack order. ReceiveData
 * indexes that list by position, so one record must exist for each incoming value before data
 * arrives. ReceiveData stores each value, takes the last nonzero position as the channel index,
 * writes that index to the processor and then recalculates the transfer function. The Code
 * property emits assembly definitions built from pin names.
 */
using System;
using RALDARENCtrls;
using System.Runtime.Serialization;
using System.Collections;
using Analog.BaseLib.IC;
using Analog.ComplexN;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
	/// <summary>
	/// Eight channel multiplexer switch without slew.
	/// </summary>
	[Serializable]
    [AlgFriendlyName("8 Channel Mux")]
    [TreeToolBoxAtt("Multiplexers.Switch.No Slew (Standard).8 Ch")]
    [PinNameAtt(new string[]{"Input","Input","Input","Input","Input","Input","Input","Input"},new string[]{"Output ch1","Output ch2","Output ch3","Output ch4","Output ch5","Output ch6","Output ch7","Output ch8"})]
    [PinsAttribute(8,8)]
	public class Mux8ChSwitch:BaseSharcAlgorithm,ISMux8,ISharcDSP,ISharc46xDSP
	{
		// Rebuilt by InitializePack on every ReceiveData call, so field settings from an earlier
		// call never carry over.
		private FixInt32Package pack;
		// Holds one AlgDataStructure per reservation; ReceiveData maps value i to entry i, so more
		// values than records throws and the catch passes it on to the caller.
		private ArrayList gendataarr;
        private class AlgDataStructure
        {
            public double scale;
        }

		public override long SizeState32Mem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 0;}
		}
		public override long SizeState48Mem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 0;}
		}
		// One parameter word: the selected channel index, written at address 0.
		public override long SizeParamMem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{return 1;}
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
            // Removes the most recent record to undo the matching Add; on an empty list
            // RemoveAt(-1) throws ArgumentOutOfRangeException.
            this.gendataarr.RemoveAt(this.gendataarr.Count-1);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Mux8ChSwitch():base()
		{	
			this.gendataarr = new ArrayList();
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Mux8ChSwitch(SerializationInfo info, StreamingContext context) :
			base (info, context)
		{	
			// Deserialization does not run the default constructor, so the list is created here
			// too and starts empty until ReserveResources fills it.
			this.gendataarr = new ArrayList();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializePack(int rep)
		{
			this.pack = new FixInt32Package(this,this.Dsp,"",32,0,-1,"");
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
			try
			{
				this.InitializePack(dataarr.Count);
				int i;
				AlgDataStructure data;
				for(i=0;i<dataarr.Count;i++)
				{
                    data = (AlgDataStructure)this.gendataarr[i];
                    data.scale = (double)dataarr[i];
					// Each nonzero value overwrites the index, so the last nonzero position wins;
					// values {0,1,0,1} select channel index 3.
					if((double)dataarr[i] != 0d)
					{
						this.pack.DoubleValue = i;
						this.pack.mode = 1;
						this.pack.parameterName = this.Text + "";
						this.pack.address = 0;
					}
                }
                // Written once after the loop, so only the final selection reaches the processor.
                this.Dsp.Write(this.pack);
                // Runs after every scale is stored, so the transfer-function pass sees the new
                // values.
                this.CalculateTF();
			}
			catch
			{
				throw;
			}

		}

		public override System.Collections.ArrayList Code
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				ArrayList al = new ArrayList();
				int i;
				al.Add("#include signalflow\n");
				al.Add("#define algoName			node_Mux8ChSwitch3\n");
					for(i=0;i<this.PinCount;i++)
					{
						if(((this.Pins[i] as BasePin).Direction == 0 ))
						{
							// The first pin with Direction 0 names ADDRESS_INPUT and ADDRESS_OUTPUT0
							// to 7 name the eight output pins after the eight inputs. The index
							// advances inside the body, so the loop's own step moves past the inputs.
							al.Add("#define ADDRESS_INPUT	          " + (this.Pins[i] as BasePin).Name + "\n");
							al.Add("#define ADDRESS_OUTPUT0	          " + (this.Pins[8+i++] as BasePin).Name + "\n");
							al.Add("#define ADDRESS_OUTPUT1	          " + (this.Pins[8+i++] as BasePin).Name + "\n");
							al.Add("#define ADDRESS_OUTPUT2	          " + (this.Pins[8+i++] as BasePin).Name + "\n");
							al.Add("#define ADDRESS_OUTPUT3	          " + (this.Pins[8+i++] as BasePin).Name + "\n");
							al.Add("#define ADDRESS_OUTPUT4	          " + (this.Pins[8+i++] as BasePin).Name + "\n");
							al.Add("#define ADDRESS_OUTPUT5	          " + (this.Pins[8+i++] as BasePin).Name + "\n");
							al.Add("#define ADDRESS_OUTPUT6	          " + (this.Pins[8+i++] as BasePin).Name + "\n");
							al.Add("#define ADDRESS_OUTPUT7	          " + (this.Pins[8+i] as BasePin).Name + "\n");
							al.Add("#define ADDRESS_PARAM_NEEDED           ");
							al.Add("#define ADDRESS_PARAMMEM_START		0x0");
							al.Add("#define ADDRESS_SPORTNUMBER	          0x28");
							al.Add("#define ADDRESS_PARAM       			0x36");
							al.Add("");
							al.Add("");
							al.Add("");
							al.Add("");
							al.Add("");
						}
					}
				return al;
			}
		}
	}
}
