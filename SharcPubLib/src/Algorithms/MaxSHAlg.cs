/*
 * Three blocks, MaxSHAlg, AbsMax and MinSHAlg, share one pattern: fixed memory sizes, the first
 * pin made forced to value data, any resource request accepted, received data ignored, and target
 * code built only through Code. Code walks every pin and skips outputs. It writes one separator
 * line before the first input, then a ten-line block per input that loads R15, passes it to SetMem
 * and LoadMem, sets one-word read and write lengths and calls Germany.CopyXAY32_Opt. Unlike the
 * blocks in MaxAlg.cs, these copy into MemValue's offset rather than into p0.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib;


namespace SharcPubLib
{
      /// <summary>
      /// Not marked Obsolete, unlike MaxAlg, and placed under the DSP Functions.Hold.Max toolbox
      /// path.
      /// </summary>
      [Serializable,PinNameAtt(new string[] { "Reset", "Signal" }, new string[] { "Max of samples" })
       ,AlgFriendlyName("Max and hold With Reset")
        ,PinsAttribute(2, 1),   TreeToolBoxAtt("DSP Functions.Hold.Max")]
    public class MaxSHAlg : BaseSharcAlgorithm , IChMaxHold, ISharcDSP, ISharc46xDSP
	{
		// Two words of State32 memory and nothing else; AbsMax reports only one.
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

		public MaxSHAlg()
			: base()
		{

        }

		// As in the other blocks, only the first pin made, while PinCount is zero, is forced to
		// Value data.
		public override BasePin MakePin( BasePin.PinDirection dir , BasePin.PinSignal signal , BasePin.PinData data )
		{
            if (PinCount == 0)// an input pin
                data = BasePin.PinData.Value;
            return base.MakePin(dir, signal, data);
		}

        public MaxSHAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

		// Accepts every request without reserving anything; ReturnResources and ReceiveData are
		// empty too, so nothing here depends on the order in which these hooks are called.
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
				ArrayList MaxBuffer;
                // Hdr stays true until the first input pin is met, so the separator appears at
                // most once and never when there are no inputs.
                bool Hdr = true;
				MaxBuffer = new ArrayList();
				for( int i = 0; i < PinCount; i++ )
				{
					// Output pins are skipped, so the single output named in PinNameAtt gets no
					// code of its own.
					if( ( Pins[ i ] as BasePin ).Direction == BasePin.PinDirection.Input )
					{
                        if (Hdr)
                        {
                            MaxBuffer.Add("/* ------------------------------------------------------------------------ */\n");
                            Hdr = false;
                        }
						MaxBuffer.Add("/* Input Buffer " + ( this.Pins[i] as BasePin ).Name + " with Max value in R15 */\n");
						// For an input at index 1 this emits R15=MAXDM0 (A,G1);, which ties the
						// operand to the pin's position in Pins rather than to its name.
						MaxBuffer.Add("R15=MAXDM0 (A,G"+i+");\n");
						MaxBuffer.Add("SetMem( (unsigned int)&stValue, R15);\n");
						MaxBuffer.Add("LoadMem( (unsigned int) &MemValue, R15);\n");
						MaxBuffer.Add("ReadAddress=(int)&stValue - (int)OperandBuff;\n");
						// The destination is MemValue's offset from OperandBuff, mirroring the
						// stValue source offset, and both lengths below are 1, so each input
						// copies one word.
						MaxBuffer.Add("WriteAddress=(int)&MemValue - (int)OperandBuff;\n");
						MaxBuffer.Add("ReadLength=(int)1;\n");
						MaxBuffer.Add("WriteLength=(int)1;\n");

						MaxBuffer.Add("par=DVframe;\n");

						MaxBuffer.Add("Germany.CopyXAY32_Opt ();\n");
					}
				}

				return MaxBuffer;
			}
		}

	}



      [Serializable, TreeToolBoxAtt("DSP Functions.Hold.AbsMax")
        , AlgFriendlyName("Abs Max and hold With Reset"),
       PinNameAtt(new string[] { "Reset", "Signal" }, new string[] { "Abs Max of samples" }),
       PinsAttribute(2, 1)]
    public class AbsMax : BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, IChAbsMaxHold
	{
		// One word of State32 memory, half of what the other hold blocks report.
		public override long SizeState32Mem
		{
			get
			{
				return 1;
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

		public AbsMax()
			: base()
		{
			
		}

		public override BasePin MakePin( BasePin.PinDirection dir , BasePin.PinSignal signal , BasePin.PinData data )
		{
            if (PinCount == 0)// an input pin
                data = BasePin.PinData.Value;
            return base.MakePin(dir, signal, data);
		}

        public AbsMax(SerializationInfo info, StreamingContext context)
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
				ArrayList AbsMaxBuffer;
				AbsMaxBuffer = new ArrayList();
				bool Hdr = true;
				for( int i = 0; i < PinCount; i++ )
				{
					if( ( Pins[ i ] as BasePin ).Direction == BasePin.PinDirection.Input )
					{
						if( Hdr )
						{
							AbsMaxBuffer.Add("/* ------------------------------------------------------------------------ */\n");
							Hdr = false;
						}
						// R15 is loaded from R0 with PASS instead of an indexed opcode, so i
						// appears nowhere in AbsMax's output and every input pin produces the same
						// nine code lines after its comment line.
						AbsMaxBuffer.Add("/* Input Buffer " + ( this.Pins[i] as BasePin ).Name + " with abs max value in R15 */\n"); AbsMaxBuffer.Add("R15=PASS R0;\n");
						AbsMaxBuffer.Add("SetMem( (unsigned int)&stValue, R15);\n");
						AbsMaxBuffer.Add("LoadMem( (unsigned int) &MemValue, R15);\n");
						AbsMaxBuffer.Add("ReadAddress=(int)&stValue - (int)OperandBuff;\n");
						AbsMaxBuffer.Add("WriteAddress=(int)&MemValue - (int)OperandBuff;\n");
						AbsMaxBuffer.Add("ReadLength=(int)1;\n");
						AbsMaxBuffer.Add("WriteLength=(int)1;\n");

						AbsMaxBuffer.Add("par=DVframe;\n");

						AbsMaxBuffer.Add("Germany.CopyXAY32_Opt ();\n");
					}
				}
				return AbsMaxBuffer;
			}
		}

	}



      /// <summary>
      /// Min counterpart of MaxSHAlg, listed under DSP Functions.Hold.Min and not marked Obsolete.
      /// </summary>
      [Serializable, PinNameAtt(new string[] { "Reset", "Signal" }, new string[] { "Min of samples" }),
      TreeToolBoxAtt("DSP Functions.Hold.Min"), 
      PinsAttribute(2, 1),
       AlgFriendlyName("Min and hold With Reset")]
    public class MinSHAlg : BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, IChMinHold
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

		public MinSHAlg()
			: base()
		{
			
		}

		public override BasePin MakePin( BasePin.PinDirection dir , BasePin.PinSignal signal , BasePin.PinData data )
		{
            if (PinCount == 0)// an input pin
                data = BasePin.PinData.Value;
            return base.MakePin(dir, signal, data);
		}

        public MinSHAlg(SerializationInfo info, StreamingContext context)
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
		// Same walk as MaxSHAlg.Code: a fresh list on every read, one separator before the first
		// input, then one block per input pin.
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
						MinBuffer.Add("/* Input Buffer " + ( this.Pins[i] as BasePin ).Name + " with Min value in R15 */\n");
						// MINDM0 with the pin index, for example G0 for the first pin, replaces
						// MAXDM0; the rest of the block matches MaxSHAlg line for line.
						MinBuffer.Add("R15=MINDM0 (A,G"+i+");\n");
						MinBuffer.Add("SetMem( (unsigned int)&stValue, R15);\n");
						MinBuffer.Add("LoadMem( (unsigned int) &MemValue, R15);\n");
						MinBuffer.Add("ReadAddress=(int)&stValue - (int)OperandBuff;\n");
						MinBuffer.Add("WriteAddress=(int)&MemValue - (int)OperandBuff;\n");
						MinBuffer.Add("ReadLength=(int)1;\n");
						MinBuffer.Add("WriteLength=(int)1;\n");

						MinBuffer.Add("par=DVframe;\n");

						MinBuffer.Add("Germany.CopyXAY32_Opt ();\n");
					}
				}

				return MinBuffer;
			}
		}

	}
}
