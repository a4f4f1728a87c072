/*
 * Two blocks, MaxAlg and MinAlg, emit target code that puts a per-input max or min into R15,
 * stores it with SetMem and LoadMem, and sets up a copy from stValue to p0 of GN words before
 * calling Germany.CopyXAY32_Opt. The two classes differ only in the emitted opcode and wording.
 * Each has fixed memory sizes, a MakePin override that forces value data on the first pin, empty
 * resource and data hooks, and a Code property that gathers the output lines. Both carry Obsolete,
 * so compiling any reference to them gives a warning.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib;
using RALDARENCtrls;

namespace SharcPubLib
{
        [Serializable, PinNameAtt(new string[] { "Reset", "Signal" }, new string[] { "Max of values" }),
        PinsAttribute(2, 1), Obsolete, AlgFriendlyName("Max and hold With Reset"), TreeToolBoxAtt("Logic.Min-Max.Hold")]
    public class MaxAlg : BaseSharcAlgorithm, IMax, ISharcDSP, ISharc46xDSP
	{
		// Reports two words of State32 memory; every other memory kind below is zero, so the block
		// asks for no parameter or circular buffers.
		public override long SizeState32Mem
		{
			get
			{
                return 2;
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
				return 0;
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

		public MaxAlg()
			: base()
		{
			
		}

		// Only the first pin created, while PinCount is still zero, has its data kind replaced by
		// Value; every later pin keeps the data the caller passed.
		public override BasePin MakePin( BasePin.PinDirection dir , BasePin.PinSignal signal , BasePin.PinData data )
		{
            if (PinCount == 0)// an input pin
                data = BasePin.PinData.Value;
            return base.MakePin(dir, signal, data);
		}

        public MaxAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

		// Always reports success for any b and reserves nothing, so ReturnResources has nothing to
		// undo.
		public override bool ReserveResources( int b )
		{
			return true;
		}

		public override void ReturnResources()
		{

		}


		public override void ReceiveData( ArrayList dataarr , int repcount )
		{
			
		}

		public override ArrayList Code
		{
			get
			{
                
				// A new list is built on every read, so changing a returned list does not affect
				// later reads; with no input pins it comes back empty.
				ArrayList MaxBuffer;
				MaxBuffer = new ArrayList();
				bool Hdr = true;
				for( int i = 0; i < PinCount; i++ )
				{
					if( ( Pins[ i ] as BasePin ).Direction == BasePin.PinDirection.Input )
					{
						if( Hdr )
						{
							MaxBuffer.Add("/* ------------------------------------------------------------------------ */\n");
							Hdr = false;
						}
						MaxBuffer.Add("/* Input Buffer " + ( this.Pins[i] as BasePin ).Name + " with max value in R15 */\n");
						// The pin index i becomes part of the operand, so inputs at positions 0
						// and 1 give G0 and G1; two inputs yield one separator plus two ten-line
						// blocks, 21 strings in all.
						MaxBuffer.Add("R15=MAXDM0 (A,G"+i+");\n");
						MaxBuffer.Add("SetMem( (unsigned int)&stValue, R15);\n");
						MaxBuffer.Add("LoadMem( (unsigned int) &MemValue, R15);\n");
						MaxBuffer.Add("ReadAddress=(int)&stValue - (int)OperandBuff;\n");
						// The copy goes to p0 with length GN, unlike the hold blocks in
						// MaxSHAlg.cs, which write one word back to MemValue.
						MaxBuffer.Add("WriteAddress=(int)p0;\n");
						MaxBuffer.Add("ReadLength=(int)1;\n");
						MaxBuffer.Add("WriteLength=(int)GN;\n");

						MaxBuffer.Add("par=DVframe;\n");

						MaxBuffer.Add("Germany.CopyXAY32_Opt ();\n");
					}
				}
				return MaxBuffer;

			}
		}
	}



        [Serializable, PinNameAtt(new string[] { "Reset", "Signal" }, new string[] { "Min of values" }), PinsAttribute(2, 1),
        AlgFriendlyName("Min and hold With Reset"), TreeToolBoxAtt("Logic.Min-Max.Hold"), Obsolete]
    public class MinAlg : BaseSharcAlgorithm, IMin, ISharcDSP, ISharc46xDSP
	{
		public override long SizeState32Mem
		{
			get
			{
                return 2;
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
				return 0;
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

		public MinAlg()
			: base()
		{
		}

		public override BasePin MakePin( BasePin.PinDirection dir , BasePin.PinSignal signal , BasePin.PinData data )
		{
			if( PinCount == 0 )// an input pin
				data = BasePin.PinData.Value;
			return base.MakePin( dir , signal , data );
		}

        public MinAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

		public override bool ReserveResources( int b )
		{
			return true;
		}

		public override void ReturnResources()
		{

		}


		public override void ReceiveData( ArrayList dataarr , int repcount )
		{
			
		}

		public override ArrayList Code
		{
			get
			{
				ArrayList MinBuffer;
				MinBuffer = new ArrayList();
				bool Hdr = true;
				for( int i = 0; i < PinCount; i++ )
				{
					if( ( Pins[ i ] as BasePin ).Direction == BasePin.PinDirection.Input )
					{
						if( Hdr )
						{
							MinBuffer.Add("/* ------------------------------------------------------------------------ */\n");
							Hdr = false;
						}
						MinBuffer.Add("/* Input Buffer " + ( this.Pins[i] as BasePin ).Name + " with min value in R15 */\n");
						// Same block as MaxAlg's, with MINDM0 in place of MAXDM0 and "min" in the
						// comment text.
						MinBuffer.Add("R15=MINDM0 (A,G"+i+");\n");
						MinBuffer.Add("SetMem( (unsigned int)&stValue, R15);\n");
						MinBuffer.Add("LoadMem( (unsigned int) &MemValue, R15);\n");
						MinBuffer.Add("ReadAddress=(int)&stValue - (int)OperandBuff;\n");
						MinBuffer.Add("WriteAddress=(int)p0;\n");
						MinBuffer.Add("ReadLength=(int)1;\n");
						MinBuffer.Add("WriteLength=(int)GN;\n");

						MinBuffer.Add("par=DVframe;\n");

						MinBuffer.Add("Germany.CopyXAY32_Opt ();\n");
					}
				}

				return MinBuffer;
			}
		}
	}
}
