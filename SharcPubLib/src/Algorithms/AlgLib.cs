/*
 * Defines three designer blocks: a two-input logic block and two condition blocks, one with two
 * inputs and one with four, that each write DSP assembly text for their input pins through the
 * Code property. The designer stores an integer state in each block, through GetState or a
 * write-only State setter, and Code reads it on every get to choose the state lines it emits. In
 * all three blocks, Code walks Pins in order, skips output pins, gives the first input the inpoll
 * buffer and the next the inserv buffer. The four-input block also gives the third input inpbuf
 * and every later input outpbuf. Every block reports zero memory of each kind, and ReceiveData
 * does nothing.
 */
#region Using directives

using System;
using System.Collections;
using System.Windows.Forms;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

#endregion
#region Namespaces
namespace SharcPubLib{
	#region LogicAlg (#)
	[
	Serializable(),
	TreeToolBoxAtt("Logic"),
	PinsAttribute(2,1),
	AlgFriendlyName("Logic Operations"),
	PinNameAtt(new string[]{"A Input","B Input"}, new string[]{"Logic Result"}),
	]
	public class LogicAlg:BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, RALDARENCtrls.INuLogic
	{
		// Holds the selected state, written only by GetState. Code acts on values 0 to 4; any
		// other value leaves only the buffer lines in the output.
		protected int statevalue;

		// All five size properties return zero, so this block reserves no state, parameter or
		// circular memory.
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

		public LogicAlg():base()
		{
		}
		// This constructor does not restore statevalue itself, so after loading it keeps its
		// default of zero until GetState is called again.
		public LogicAlg(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info,context)
		{
		}

		public override void ReceiveData (ArrayList rarr, int repcount)
		{
		}
		
		// Builds a fresh list on each get. For example, with inputs A and B followed by one output
		// and state 4, A yields only the inpoll line. B yields the inserv line, the B0 block and
		// the B1 block. The output pin is skipped, and PUSH LOOP is added last.
		public override ArrayList Code 
		{
			get 
			{
				ArrayList f;

				f = new ArrayList();
				
				bool bfirstBuffer = true;

				//input Ports		
				for (int i = 0;i < base.PinCount ;i++) 
				{			
					if( ((BasePin)base.Pins[i]).Direction != BasePin.PinDirection.Output )
					{
						//which buffer has to be used
						if( bfirstBuffer )
						{
							f.Add("		DM(inpoll"+((BasePin) base.Pins[i]).Name+") = I4;");
							bfirstBuffer = false;
							// The continue skips the state block, so the first input never gets
							// state lines; they follow only inserv lines.
							continue;
						}
						else
						{ 
							f.Add("		DM(inserv"+((BasePin) base.Pins[i]).Name+") = I4;");
						}

						//which state has to be used
						if( statevalue == 0 )
						{
							// States 0, 1 and 2 emit the same OpID bits, differing only in
							// spacing; state 3 uses other bits, and state 4 adds a second B1
							// block.
							f.Add("		B0: {");
							f.Add(        "		*OpID =  mBITT | mBIT2 ;");
							f.Add(        "		//2 Bits for state");
							f.Add(        "		//bits 0-1 ==> MSB-1,MSB        ");
							f.Add("		}");
						}
						else if( statevalue == 1 ) 
						{
							f.Add("		B0: {");
							f.Add(        "		*OpID =  mBITT |  mBIT2 ;");
							f.Add(        "		//2 Bits for state");
							f.Add(        "		//bits 0-1 ==> MSB-1,MSB            ");
							f.Add("		}");
						}
						else if( statevalue == 2 ) 
						{
							f.Add("		B0: {");
							f.Add(        "		*OpID =  mBITT | mBIT2 ;");
							f.Add(        "		//2 Bits for state");
							f.Add(        "		//bits 0-1 ==> MSB-1,MSB      ");
							f.Add("		}");
						}
						else if( statevalue == 3 ) 
						{
							f.Add("		B0: {");
							f.Add(        "		*OpID = mBITT | mBIT3 | mBIT0;");
							f.Add(        "		//2 Bits for state");
							f.Add(        "		//bits 0-1 ==> MSB-1,MSB      ");
							f.Add("		}");
						}
						else if( statevalue == 4 ) 
						{
							//upper
							f.Add("		B0: {");
							f.Add(        "		*OpID =  mBITT | mBIT2 ;");
							f.Add(        "		//2 Bits for state");
							f.Add(        "		//bits 0-1 ==> MSB-1,MSB       ");
							f.Add("		}");
							//mid
							f.Add("		B1: {");
							f.Add(        "		*OpID = mBIT3 | mBIT0;");
							f.Add("		}");
						}//else if( statevalue == 4 ) 
					}//if( ((BasePin)base.Pins[i]).Direction != BasePin.PinDirection.Output )
				}//for (int i = 0;i < base.PinCount ;i++) 

				// Added once after the loop in every case, even if no pin is an input.
				f.Add("		PUSH LOOP;");

				return f;
			} 
		}

		#region INuLogic Members

		// Despite its name this stores the value rather than returning it; the new state only
		// shows in the next read of Code.
		public void GetState(int a)
		{
			statevalue = a;
		}

		#endregion
	}
	#endregion
	
	#region ABCondAlg12
	[
	Serializable(),
	TreeToolBoxAtt("Logic"),
	PinsAttribute(2,1),
	PinNameAtt(new string[]{"A Input","B Input"}, new string[]{"Logic Result"}),
	AlgFriendlyName("AB in/out condition"),
	]
	public class ABCondAlg12:BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, RALDARENCtrls.ICond
	{
		// Holds the selected state, written only through the State setter; Code handles values 0
		// to 3.
		protected int statevalue;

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

		public ABCondAlg12():base()
		{
		}
		public ABCondAlg12(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info,context)
		{
		}
		

		#region ICond Members

		public int State
		{ 
			set 
			{ 
				statevalue = value;
			}
		}

		#endregion

		#region BaseAlgorithm Members

		public override void ReceiveData (ArrayList rarr, int repcount)
		{
		}
		
		
		// Only calls the base, so statevalue is not added to the serialized data here.
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,  System.Runtime.Serialization.StreamingContext context)  
		{
			base.GetObjectData(info,context); 
		}

		#endregion

		// Uses the same buffer order as LogicAlg, but each later input gets TOPPUSH and a B0 line,
		// and no PUSH LOOP is added at the end.
		public override ArrayList Code 
		{
			get 
			{
				ArrayList f;

				f = new ArrayList();

				bool bfirstBuffer = true;

				//input Ports		
				for (int i = 0;i < base.PinCount ;i++) 
				{			
					if( ((BasePin)base.Pins[i]).Direction != BasePin.PinDirection.Output )
					{
						//which buffer has to be used
						if( bfirstBuffer )
						{
							f.Add("		DM(inpoll"+((BasePin) base.Pins[i]).Name+") = I4;");
							bfirstBuffer = false;
							continue;
						}
						else
						{ 
							f.Add("		DM(inserv"+((BasePin) base.Pins[i]).Name+") = I4;");
						}

						// Emitted before the state check, so an input with an unhandled state
						// value still gets its inserv and TOPPUSH lines.
						f.Add("		TOPPUSH;");

						//which state has to be used
						if( statevalue == 0 )
						{
							f.Add("		B0: {");
							f.Add(        "		*OpID = mBITT | mBIT2 | mBIT0;");
						}
						else if( statevalue == 1 ) 
						{
							f.Add("		B0: {");
							f.Add(        "		*OpID = mBITT | mBIT2 | mBIT1 | mBIT0;");
						}
						else if( statevalue == 2 ) 
						{
							f.Add("		B0: {");
							// State 2 emits a status-bit clear instead of an OpID assignment;
							// states 1 and 3 emit identical text.
							f.Add(        "		BIT CLR ASTAT AQ;");
						}
						else if( statevalue == 3 ) 
						{
							f.Add("		B0: {");
							f.Add(        "		*OpID = mBITT | mBIT2 | mBIT1 | mBIT0;");
						}
					}////if( ((BasePin)base.Pins[i]).Direction != BasePin.PinDirection.Output )
				}//for (int i = 0;i < base.PinCount ;i++) 

				return f;
			} 
		}
	}
	#endregion

	#region ABCDCondAlg
	[
	Serializable(),
	TreeToolBoxAtt("Logic"),
	PinNameAtt(new string[]{"A Input","B Input","C Input","D Input"}, new string[]{"Logic Result"}),
	AlgFriendlyName("AB in CD out Cond"),
	PinsAttribute(4,1),
	]
	public class ABCDCondAlg:BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, RALDARENCtrls.ICond2
	{
		// Holds the selected state, written only through the State setter; Code handles values 0
		// to 4.
		protected int statevalue;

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

		public ABCDCondAlg():base()
		{
		}
		#region ICond2 Members

		public int State
		{
			set 
			{ 
				statevalue = value;
			}
		}

		#endregion

        public ABCDCondAlg(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info,context)
		{
		}

		#region BaseAlgorithm Members

		public override void ReceiveData (ArrayList rarr, int repcount)
		{
		}
		

		// Unlike the other blocks, the first input does not skip the rest of the loop body.
		// Instead, flags step through the buffers. With inputs A to D, A gets inpoll, B gets
		// inserv, C gets inpbuf, and D gets outpbuf, a nop and the B1 line.
		public override ArrayList Code 
		{
			get 
			{
				ArrayList f;

				f = new ArrayList();
				
				bool bfirstBuffer = true;
				// Each flag turns false once its buffer is used, so inserv and inpbuf are each
				// assigned to exactly one input.
				bool bB = true;
				bool bC = true;

				//input Ports		
				for (int i = 0;i < base.PinCount ;i++) 
				{			
					if( ((BasePin)base.Pins[i]).Direction != BasePin.PinDirection.Output )
					{
						//which buffer has to be used
						if( bfirstBuffer )
						{
							f.Add("		DM(inpoll"+((BasePin) base.Pins[i]).Name+") = I4;");
							bfirstBuffer = false;
						}
						else if( bB )
						{ 
							f.Add("		DM(inserv"+((BasePin) base.Pins[i]).Name+") = I4;");
							bB = false;
						}
						else if( bC )
						{  
							f.Add("		DM(inpbuf"+((BasePin) base.Pins[i]).Name+") = I4;");
							bC = false;
						}
						else
						{
							// Every input after the third lands here, so a fifth input would also
							// get outpbuf; only these inputs carry state lines.
							f.Add("		DM(outpbuf"+((BasePin) base.Pins[i]).Name+") = I4;");
							f.Add("		nop;	");

                            //which state has to be used
							if( statevalue == 0 )
							{
								//mid A
								f.Add("		B1: {");
								f.Add(        "		*OpID =  mBITT | mBIT2 ;");
							}
							else if( statevalue == 1 ) 
							{
								//mid A
								f.Add("		B1: {");
								f.Add(        "		*OpID =  mBITT |  mBIT2 ;");
							}
							else if( statevalue == 2 ) 
							{
								//mid A
								f.Add("		B1: {");
								f.Add(        "		*OpID =  mBITT |  mBIT2 ;");
							}
							else if( statevalue == 3 ) 
							{
								//mid A
								f.Add("		B1: {");
								f.Add(        "		*OpID =  mBITT | mBIT2;");
							}
							else if( statevalue == 4) 
							{
								//mid A
								f.Add("		B1: {");
								f.Add(        "		*OpID =  mBITT | mBIT2;");
							}
						}
					}//if( ((BasePin)base.Pins[i]).Direction != BasePin.PinDirection.Output )
				}//for (int i = 0;i < base.PinCount ;i++) 

				// Returns without a trailing PUSH LOOP, so the list holds only per-input lines.
				return f;
			} 
		}

		#endregion

    }
	#endregion
	
}//namespace SharcPubLib
#endregion
