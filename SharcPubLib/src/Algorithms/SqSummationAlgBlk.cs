/*
 * Generates SHARC assembly for a block that keeps a running sum of squares of its Signal input. It
 * has a Reset input, one output and one 32-bit state word per repetition. Parameter, 48-bit and
 * circular memory are all zero, ReserveResources always succeeds, and ReturnResources and
 * ReceiveData do nothing. Code nests an inner loop of BlockSize - 1 passes inside an outer loop of
 * RepCount passes. The squaring comes from an ssfr multiply of the operand by itself, emitted
 * after the overadd call.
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
    [AlgFriendlyName(@"Square Summation (Block)")]
	[TreeToolBoxAtt(@"Arithmetic Operations")]
	[PinNameAtt(new String[]{"Reset","Signal"}, new string[]{"Square Summation"})]
	public class SqSummationAlgBlk : BaseSharcAlgorithm, ISharcDSP, EvviNex.ISqSummation, ISharc46xDSP, IBlockAlg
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

		public SqSummationAlgBlk(): base()
		{
		}

		public SqSummationAlgBlk(SerializationInfo info, StreamingContext context) : 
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
			// The first pin created, which is Reset in the pin-name order, is forced to
			// PinData.Disale regardless of the requested data type.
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
				// A nonzero RepCount makes the block report one input pin. With zero, the base
				// class count is used.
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
					// The outer count is RepCount at the time Code is read. For example, a
					// RepCount of 3 emits lcntr = 3.
					code.Add(@"lcntr = " + this.RepCount + @", do " + Text + @"_ResetLoop until lce;");
					code.Add(@"r1 = dm(i15,m7);");	//load the data in the stack into a register
					code.Add(@"r0 = dm(_vp);");
					code.Add(@"r2 = dm(0, r2);");
					code.Add(@"r0 = r1 + r2;");
					code.Add(@"r0 = dm(_vp);");
					code.Add(@"r7 = r1;");//overflow check		
					code.Add(@"r6 = r2;");		
					code.Add(@"r8 = 2;");	
					code.Add(@"call overadd;");
					// r2 is squared into r3 in ssfr mode. r3 is later passed on through r6 and
					// added into r1.
					code.Add(@"r3 = r2 * r2 (ssfr);");
					code.Add(@"dm(0, m15) = r0;");
					// With a BlockSize of 32 this emits lcntr = 31.
					code.Add(@"lcntr = " + (this.BlockSize - 1) + @", do " + Text + @"_reset until lce;");
					code.Add(@"r1 = dm(_vp);");
					code.Add(@"call overadd;");
					code.Add(@"r6 = r3;");		
					code.Add(Text + @"_reset: r12 = pass r12;");
					code.Add(@"call _var_shift;");			//save to output
					code.Add(@"r1 = r1 + r3;");
					code.Add(@"r3 = dm(r15, r0);");
					// The trailing loads put -BlockSize in r1 and -PinCount in r15. With a
					// BlockSize of 32 and two pins they give -32 and -2.
					code.Add(Text + @"_ResetLoop: r1 = " + (-this.BlockSize) + @";");
					code.Add(@"r15 = " + (-PinCount) + @";");

				return code;
			}
		}
		#endregion
	}	
}
