/*
 * Generates SHARC assembly for a block that keeps a running sum of its Signal input. It has a
 * Reset input, one output and one 32-bit state word per repetition. It needs no parameter, 48-bit
 * or circular memory, always reports its resources as reserved, and ignores data passed to
 * ReceiveData. Code emits an outer loop run RepCount times around an inner loop run BlockSize - 1
 * times. Both labels are built from Text, so each instance needs its own Text for the labels to
 * stay unique.
 */
namespace SharcPubLib
{
	using System;
	using System.Collections;	
	using System.Windows.Forms;
	using System.Runtime.Serialization;
	using Analog.BaseLib.Pin;
	using Analog.BaseLib.Algorithm;
	using Analog.BaseLib.IC;
	using EvviNex;
				
    [Serializable()]
    [PinsAttribute(2, 1)]
    [AlgFriendlyName(@"Summation (Block)")]
	[TreeToolBoxAtt(@"Arithmetic Operations")]
	[PinNameAtt(new String[]{"Reset","Signal"}, new string[]{"Summation"})]
	public class SummationAlgBlk : BaseSharcAlgorithm, ISharcDSP, ISummation, ISharc46xDSP, IBlockAlg
	{		
		#region Auto Property

		public override long SizeState32Mem
		{
			get {return this.RepCount;}
		}
		public override long SizeState48Mem
		{
			get {return 0;}
		}
		public override long SizeParamMem
		{
			get {return 0;}
		}		
		public override long SizeCirc32Mem
		{
			get {return 0;}
		}		
		public override long SizeCirc48Mem
		{
			get {return 0;}
		}
				
        #endregion
		#region contructor

		public SummationAlgBlk(): base()
		{
		}

		public SummationAlgBlk(SerializationInfo info, StreamingContext context) : 
			base(info, context)
		{
		}
		#endregion
		#region public method

		public override bool ReserveResources(int b)
		{
			return true;
		}

		public override void ReturnResources()
		{
		}

		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
		}

		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, 
			BasePin.PinData data)
		{
			// The first pin made, which is the Reset input by the pin-name order, gets
			// PinData.Disale whatever data type the caller asked for.
			if(this.PinCount == 0)
			{
				data = BasePin.PinData.Disale;
			}
			return base.MakePin (dir, signal, data);
		}
		#endregion
		#region private property
		
		public override long InputPinCount 
		{
			get 
			{
				// Once RepCount is set, the block reports a single input pin. Until then the base
				// count applies.
				if( this.RepCount == 0)
				{
					return base.InputPinCount;
				}
				else
					return 1;
			}
		}

		#endregion
		#region process

		public override ArrayList Code
		{
			get
			{
				ArrayList code = new ArrayList();
					
					code.Add(@"//Summation");
					code.Add(@"r0 = dm(_vp);");
					code.Add(@"dm(_vp) = r0;");
					// RepCount is read whenever Code is read, so a RepCount of 2 emits lcntr = 2.
					code.Add(@"lcntr = " + this.RepCount + @", do " + Text + @"_ResetLoop until lce;");
					code.Add(@"r1 = dm(i15,m7);");	//load the data in the stack into a register
					code.Add(@"r0 = dm(_vp);");
					code.Add(@"r2 = dm(0, r2);");
					code.Add(@"r0 = r1 + r2;");
					code.Add(@"r0 = dm(_vp);");
					// The two operands go to overadd in r7 and r6, with r8 = 2.
					code.Add(@"r7 = r1;");//overflow check		
					code.Add(@"r6 = r2;");		
					code.Add(@"r8 = 2;");	
					code.Add(@"call overadd;");
					code.Add(@"dm(0, m15) = r0;");
					// With a BlockSize of 64 the inner count is 63.
					code.Add(@"lcntr = " + (this.BlockSize - 1) + @", do " + Text + @"_reset until lce;");
					code.Add(@"r1 = dm(_vp);");
					code.Add(@"r1 = dm(0,r1);");
					code.Add(@"call overadd;");
					code.Add(Text + @"_reset: r12 = pass r12;");
					code.Add(@"call _var_shift;");			//save to output
					code.Add(@"r1 = dm(0,r1);");
					code.Add(@"r15 = r15 + 1;");
					// The closing lines load r1 with -BlockSize and r15 with -PinCount. With a
					// BlockSize of 64 and two pins this gives r1 = -64 and r15 = -2.
					code.Add(Text + @"_ResetLoop: r1 = " + (-this.BlockSize) + @";");
					code.Add(@"r15 = " + (-PinCount) + @";");
				
				return code;
			}
		}
		#endregion
	}	
}
