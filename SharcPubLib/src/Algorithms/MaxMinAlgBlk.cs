/*
 * Defines four design-time blocks that compute a running maximum or minimum and hold it until
 * reset: MaxAlgBlk and MinAlgBlk, which are marked Obsolete, and MaxSHAlgBlk and MinSHAlgBlk. All
 * four work the same way. Both constructors call SetDynMemoryConfig, including the one used for
 * deserialization. MakePin forces the data type of the first pin. InputPinCount is capped at one
 * once RepCount is nonzero. SizeState32Mem reports RepCount+1 state words. Code returns the target
 * C source as an ArrayList of strings, rebuilt on every read from the current values of RepCount,
 * BlockSize, PinCount, Text and the pins, so it reflects whatever pins exist when it is read.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
	#region MaxAlgBlk
	///<summary>
	///Calculates a max and holds the value until it is reset by another signal.
	///</summary>
	[Serializable]
	[AlgFriendlyName("Max and hold With Reset (Block)")]
	[Obsolete]
	public class MaxAlgBlk: MaxAlg, IBlockAlg
	{	
		#region ClassMethods
		/// <summary>
		/// Returns the memory size of the algoritm
		/// </summary>
		public override long SizeState32Mem
		{	
			// The state size grows by one word per repetition plus one extra word, as the trailing
			// comment says. RepCount 0 gives 1, and RepCount 4 gives 5.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return RepCount+1; }			// Number of reps plus 1 for last max
		}
		
		/// <summary>
		/// Default ctor
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MaxAlgBlk()
		{
			// We must init the list pointers
			SetDynMemoryConfig();
		}

		/// <summary>
		/// Serility supporting constructor
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MaxAlgBlk(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{	
			// We must init the list pointers
			SetDynMemoryConfig();
		}
			//---------------------------------------------------------------------
	
		/// <summary>
		/// Make a new pin
		/// </summary>
		/// <remarks>Will set the pin to the first Data type when first block is made</remarks>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override BasePin MakePin(
			BasePin.PinDirection dir, 
			BasePin.PinSignal signal, 
			BasePin.PinData data)
		{	// Force first pin to be the first data type
			// Only the very first pin created, while PinCount is still 0, has its requested data
			// type replaced by PAccumulate. Every later pin keeps the type the caller passed.
			// Because Code emits text only for PAnalog inputs, this first pin never produces a
			// section in Code.
			if (this.PinCount == 0)
				data = BasePin.PinData.PAccumulate;
			// Now call the base constructor that actually makes the pin
			return base.MakePin (dir, signal, data);
		}
		//---------------------------------------------------------------------
		#endregion
		#region Properties
		/// <summary>
		/// Insure that only one input per block
		/// </summary>
		public override long InputPinCount
		{	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{	if (RepCount == 0) 
					return(base.InputPinCount);
				// A nonzero RepCount overrides the base count with exactly one input. For example,
				// RepCount 3 reports 1 even if the base would report more. With RepCount 0 the
				// base value is returned unchanged.
				return(1);
			}
		}
		//---------------------------------------------------------------------
		#endregion
		#region Code
		/// <summary>
		/// Return the algorithm code
		/// </summary>
		public override ArrayList Code
		{	
			// A new list is built on every read, so nothing is cached between calls. Callers that
			// read Code before and after changing pins or RepCount get different text.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Build a string collection of the code 
				ArrayList al = new ArrayList();
				
				// Each pin that is both an Input and PAnalog appends its own full section, so two
				// such pins produce two copies with different indices. If no pin matches, the
				// returned list holds only the closing marker line.
				for (int i=0; i<PinCount; i++)
				{	if ( 
						(((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input) &&
						(((BasePin)Pins[i]).Data == BasePin.PinData.PAnalog)
						)
					{
						al.Add("void (short isSize, char *isSamp, short nIn");
						al.Add(",sShort *isIn");
						al.Add(",short osSize,char *osSamp,short nOut,sDouble *osOut); ");
						al.Add("minClkCnt=0;");
						// The pin's index in Pins is spliced into the name. A pin at index 2 gives
						// "if (*isIn2>1)", and the later line uses i+1, giving "isIn3".
						al.Add("if (*isIn" + i + ">1)");
						al.Add("memset(isSamp,0,sizeof(unsigned char)*getSSM32CNT()*sizeof(long));\n");
						al.Add("{");
						al.Add("if (*isIn" + (i + 1) + ">1)");
						al.Add("}");
						// RepCount appears twice, the second time negated. RepCount 4 yields
						// "Asm(D4)" followed by "Asm(D-4)", and RepCount 0 yields "D0" on both
						// lines.
						al.Add("register s_int pMin Asm(D" + RepCount + ");");
						al.Add("register s_int pMin Asm(D" + (-RepCount) + ");");
						al.Add("// Add code for Max-X==hold");
						// BlockSize and Text are inserted by plain string concatenation with no
						// quoting or escaping. A null Text therefore becomes an empty string under
						// C# concatenation rules, and any characters in Text pass straight into
						// the C source.
						al.Add("BlockSize = " + BlockSize.ToString() + "; FAText = " + Text + "; nIn = " + i + ";");
						al.Add("#pragma MESSAGE(DISABLE C1805)");
						al.Add("#pragma MESSAGE(DISABLE C1806)");
						al.Add("#pragma MESSAGE(DISABLE C1893)");
						al.Add("#pragma MESSAGE(DISABLE C1855)");
						al.Add("#pragma MESSAGE(DISABLE C1877)");
						al.Add("#pragma MESSAGE(DISABLE C1810)");
						al.Add("// Code for actual max block");
						// Text is joined to the pin index, so Text "Max1" with index 2 gives
						// "Max1; nIn = 2.phasicSample;".
						al.Add(Text + "; nIn = " + i + ".phasicSample;");
						al.Add("#pragma MESSAGE(DISABLE 1593)");
					}
				}

				// This marker line is always appended last, whether or not the loop added any
				// sections, so the list is never empty.
				al.Add("// End of min/max ohjective lib code");
				return(al);					
			}
		}
		#endregion
	}	// End of MaxAlgBlk class
	#endregion
	#region MinAlgBlk
	///<summary>
	/// Calculates a min and holds the value until it is reset by another signal.
	///</summary>
	[Serializable]
	[AlgFriendlyName("Min and hold With Reset (Block)")]
	[Obsolete]
	public class MinAlgBlk: MinAlg, IBlockAlg
	{	
		#region ClassMethods

		/// <summary>
		/// Returns the memory size of the algoritm
		/// </summary>
		public override long SizeState32Mem
		{	
			// Same sizing as MaxAlgBlk: RepCount+1 words, so RepCount 2 gives 3.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return RepCount+1; }			// Number of reps plus 1 for last max
		}
		
		/// <summary>
		/// Default ctor
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MinAlgBlk()
		{
			// We must init the list pointers
			SetDynMemoryConfig();
		}

		/// <summary>
		/// Serility supporting constructor
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MinAlgBlk(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{	
			// We must init the list pointers
			SetDynMemoryConfig();
		}
		//---------------------------------------------------------------------
		
		/// <summary>
		/// Make a new pin
		/// </summary>
		/// <remarks>Will set the pin to the first Data type when first block is made</remarks>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override BasePin MakePin(
			BasePin.PinDirection dir, 
			BasePin.PinSignal signal, 
			BasePin.PinData data)
		{	// Force first pin to be the first data type
			// As in MaxAlgBlk, only the first pin is coerced to PAccumulate, so it is never
			// selected by the PAnalog filter in Code.
			if (this.PinCount == 0)
				data = BasePin.PinData.PAccumulate;
			// Now call the base constructor that actually makes the pin
			return base.MakePin (dir, signal, data);
		}
		//---------------------------------------------------------------------
		#endregion
		#region Properties
		/// <summary>
		/// Insure that only one input per block
		/// </summary>
		public override long InputPinCount
		{	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{	if (RepCount == 0) 
					return(base.InputPinCount);
				// One input whenever RepCount is nonzero, otherwise the base count.
				return(1);
			}
		}
		//---------------------------------------------------------------------
		#endregion
		#region Code
		/// <summary>
		/// Return the algorithm code
		/// </summary>
		public override ArrayList Code
		{	
			// Built fresh on each read, in the same way as MaxAlgBlk.Code. It differs only in its
			// marker comments, "Min-X==hold" and "actual min block".
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Build a string collection of the code 
				ArrayList al = new ArrayList();
				
				// One section per Input pin of type PAnalog. With no such pins, only the end
				// marker is returned.
				for (int i=0; i<PinCount; i++)
				{	if ( 
						(((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input) &&
						(((BasePin)Pins[i]).Data == BasePin.PinData.PAnalog)
						)
					{
						al.Add("void (short isSize, char *isSamp, short nIn");
						al.Add(",sShort *isIn");
						al.Add(",short osSize,char *osSamp,short nOut,sDouble *osOut); ");
						al.Add("minClkCnt=0;");
						// Uses index i here and i+1 on the later "if" line, so index 0 gives isIn0
						// and then isIn1.
						al.Add("if (*isIn" + i + ">1)");
						al.Add("memset(isSamp,0,sizeof(unsigned char)*getSSM32CNT()*sizeof(long));\n");
						al.Add("{");
						al.Add("if (*isIn" + (i + 1) + ">1)");
						al.Add("}");
						// The same positive and negated RepCount pair as the max block, for
						// example "D5" then "D-5".
						al.Add("register s_int pMin Asm(D" + RepCount + ");");
						al.Add("register s_int pMin Asm(D" + (-RepCount) + ");");
						al.Add("// Add code for Min-X==hold");
						al.Add("BlockSize = " + BlockSize.ToString() + "; FAText = " + Text + "; nIn = " + i + ";");
						al.Add("#pragma MESSAGE(DISABLE C1805)");
						al.Add("#pragma MESSAGE(DISABLE C1806)");
						al.Add("#pragma MESSAGE(DISABLE C1893)");
						al.Add("#pragma MESSAGE(DISABLE C1855)");
						al.Add("#pragma MESSAGE(DISABLE C1877)");
						al.Add("#pragma MESSAGE(DISABLE C1810)");
						al.Add("// Code for actual min block");
						// Text is followed by the pin index and ".phasicSample", unquoted.
						al.Add(Text + "; nIn = " + i + ".phasicSample;");
						al.Add("#pragma MESSAGE(DISABLE 1593)");
					}
				}

				// Always appended, so the caller gets at least this one line.
				al.Add("// End of min/max ohjective lib code");
				return(al);					
			}
		}
		#endregion
	}	// End of MinAlgBlk class
	#endregion
	#region Max SH
	///<summary>
	///Calculates a max and holds the value until it is reset by another signal.
	///</summary>
	[Serializable]
	[AlgFriendlyName("Max and hold With Reset (Block)")]
	public class MaxSHAlgBlk: MaxSHAlg, IBlockAlg
	{	
		#region ClassMethods
		/// <summary>
		/// Returns the memory size of the algoritm
		/// </summary>
		public override long SizeState32Mem
		{	
			// RepCount+1 state words, for example 1 when RepCount is 0.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return RepCount+1; }			// Number of reps plus 1 for last max
		}
		
		/// <summary>
		/// Default ctor
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MaxSHAlgBlk()
		{
			// We must init the list pointers
			SetDynMemoryConfig();
		}

		/// <summary>
		/// Serility supporting constructor
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MaxSHAlgBlk(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{	
			// We must init the list pointers
			SetDynMemoryConfig();
		}
			//---------------------------------------------------------------------
	
		/// <summary>
		/// Make a new pin
		/// </summary>
		/// <remarks>Will set the pin to the first Data type when first block is made</remarks>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override BasePin MakePin(
			BasePin.PinDirection dir, 
			BasePin.PinSignal signal, 
			BasePin.PinData data)
		{	// Force first pin to be the first data type
			// Replaces the requested data type with PAccumulate only while no pins exist yet. This
			// class's Code does not filter on pin type, so every pin counts there through
			// PinCount.
			if (this.PinCount == 0)
				data = BasePin.PinData.PAccumulate;
			// Now call the base constructor that actually makes the pin
			return base.MakePin (dir, signal, data);
		}
		//---------------------------------------------------------------------
		#endregion
		#region Properties
		/// <summary>
		/// Insure that only one input per block
		/// </summary>
		public override long InputPinCount
		{	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{	if (RepCount == 0) 
					return(base.InputPinCount);
				// Reports 1 input once RepCount is nonzero, and defers to the base when it is 0.
				return(1);
			}
		}
		//---------------------------------------------------------------------
		#endregion
		#region Code
		/// <summary>
		/// Return the algorithm code
		/// </summary>
		public override ArrayList Code
		{	
			// Unlike the two classes above, this getter has no loop over pins. It always emits one
			// fixed sequence of lines, and only the numbers from RepCount, BlockSize and PinCount
			// and the Text value vary.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Build a string collection of the code 
				ArrayList al = new ArrayList();
				
				// The first three entries are always emitted in this order, regardless of how many
				// pins exist.
				al.Add("void (short isSize, char *isSamp, short nIn");
				al.Add(",sShort *isIn"); 
				al.Add(",short osSize,char *osSamp,short nOut,sDouble *osOut); ");
				// RepCount is used both in the register line and as the "BlockSize =" value on the
				// next line. RepCount 4 gives "Asm(D4)" and "BlockSize = 4".
				al.Add("register s_int pMax Asm(D" + RepCount + ");");
				al.Add("BlockSize = " + RepCount.ToString() + "; FAText = " + Text + ";");
				al.Add("minClkCnt=0;");
				// The ",sShort *isIn" fragment is emitted here and again two lines below, around
				// the braces, in addition to its first use in the header.
				al.Add(",sShort *isIn"); 
				al.Add("memset(isSamp,0,sizeof(unsigned char)*getSSM32CNT()*sizeof(long));\n");
				al.Add("{");
				al.Add(",sShort *isIn"); 
				al.Add("}");
				al.Add("int");
				al.Add("// Add code for Max-X==hold");

				// This second "BlockSize =" line takes the BlockSize property, not RepCount. The
				// two lines match only when those values are equal.
				al.Add("BlockSize = " + BlockSize.ToString() + "; FAText = " + Text + ";");
				al.Add("#pragma MESSAGE(DISABLE C1805)");
				al.Add("#pragma MESSAGE(DISABLE C1806)");
				al.Add("#pragma MESSAGE(DISABLE C1893)");
				al.Add("#pragma MESSAGE(DISABLE C1855)");
				al.Add("#pragma MESSAGE(DISABLE C1877)");

				// Code for actual max block
				al.Add("// Code for actual max block");
				// Text is prefixed directly to the member name with no quoting, so a Text of
				// "MaxSH1" yields "MaxSH1.PhasicSB=phasicSample;".
				al.Add(Text + ".PhasicSB=phasicSample;");
				al.Add("#pragma MESSAGE(DISABLE 1593)");
				// BlockSize is negated before formatting. BlockSize 8 gives "phasicSample + -8",
				// and BlockSize 0 gives "+ 0".
				al.Add(Text + ".phasicSB=phasicSample + " + (-BlockSize).ToString() + ";");
				// The offset is the negated count of all pins, of every direction and type. For
				// example, 3 pins give "phasicSB + -3".
				al.Add("phasicSample=phasicSB + " + (-1 * PinCount).ToString() + ";");

				// Closing marker, always the last entry.
				al.Add("// End of min/max ohjective lib code");
				return(al);					
			}
		}
		#endregion
	}	// End of MaxSHAlgBlk class
	#endregion
	#region Min SH
	///<summary>
	/// Calculates a min and holds the value until it is reset by another signal.
	///</summary>
	[Serializable]
	[AlgFriendlyName("Min and hold With Reset (Block)")]
	public class MinSHAlgBlk: MinSHAlg, IBlockAlg
	{	
		#region ClassMethods
		#region Constructors/Destructors
		/// <summary>
		/// Returns the memory size of the algoritm
		/// </summary>
		public override long SizeState32Mem
		{	
			// Same sizing rule as the other blocks: RepCount 3 gives 4 state words.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return RepCount+1; }			// Number of reps plus 1 for last max
		}
		
		/// <summary>
		/// Default ctor
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MinSHAlgBlk()
		{
			// We must init the list pointers
			SetDynMemoryConfig();
		}

		/// <summary>
		/// Serility supporting constructor
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MinSHAlgBlk(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{	
			// We must init the list pointers
			SetDynMemoryConfig();
		}
		#endregion
		//---------------------------------------------------------------------
			
		/// <summary>
		/// Make a new pin
		/// </summary>
		/// <remarks>Will set the pin to the first Data type when first block is made</remarks>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override BasePin MakePin(
			BasePin.PinDirection dir, 
			BasePin.PinSignal signal, 
			BasePin.PinData data)
		{	// Force first pin to be the first data type
			// Only the first pin is forced to PAccumulate. Later pins are created with the data
			// type the caller passed.
			if (this.PinCount == 0)
				data = BasePin.PinData.PAccumulate;
			// Now call the base constructor that actually makes the pin
			return base.MakePin (dir, signal, data);
		}
		//---------------------------------------------------------------------
		#endregion
		#region Properties
		/// <summary>
		/// Insure that only one input per block
		/// </summary>
		public override long InputPinCount
		{	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{	if (RepCount == 0) 
					return(base.InputPinCount);
				// Capped at one input for any nonzero RepCount.
				return(1);
			}
		}
		//---------------------------------------------------------------------
		#endregion
		#region Code
		/// <summary>
		/// Return the algorithm code
		/// </summary>
		public override ArrayList Code
		{	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Build a string collection of the code 
				ArrayList al = new ArrayList();
				
				// A single fixed sequence that mirrors MaxSHAlgBlk.Code line for line, except for
				// the register name pMin and the min marker comments.
				al.Add("void (short isSize, char *isSamp, short nIn");
				al.Add(",sShort *isIn"); 
				al.Add(",short osSize,char *osSamp,short nOut,sDouble *osOut); ");
				// RepCount feeds both this register line and the following "BlockSize =" line.
				// RepCount 2 gives "Asm(D2)" and "BlockSize = 2".
				al.Add("register s_int pMin Asm(D" + RepCount + ");");
				al.Add("BlockSize = " + RepCount.ToString() + "; FAText = " + Text + ";");
				al.Add("minClkCnt=0;");
				al.Add(",sShort *isIn"); 
				al.Add("memset(isSamp,0,sizeof(unsigned char)*getSSM32CNT()*sizeof(long));\n");
				al.Add("{");
				al.Add(",sShort *isIn"); 
				al.Add("}");
				al.Add("int");
				al.Add("// Add code for Min-X==hold");

				al.Add("BlockSize = " + BlockSize.ToString() + "; FAText = " + Text + ";");
				al.Add("#pragma MESSAGE(DISABLE C1805)");
				al.Add("#pragma MESSAGE(DISABLE C1806)");
				al.Add("#pragma MESSAGE(DISABLE C1893)");
				al.Add("#pragma MESSAGE(DISABLE C1855)");
				al.Add("#pragma MESSAGE(DISABLE C1877)");

				// Code for actual min block
				al.Add("// Code for actual min block");
				// Text is spliced in unquoted. A null Text leaves the line starting with
				// ".PhasicSB".
				al.Add(Text + ".PhasicSB=phasicSample;");
				al.Add("#pragma MESSAGE(DISABLE 1593)");
				// With BlockSize 16 this emits "phasicSample + -16".
				al.Add(Text + ".phasicSB=phasicSample + " + (-BlockSize).ToString() + ";");
				// The negated total pin count is used, so a block with 2 pins emits "phasicSB +
				// -2".
				al.Add("phasicSample=phasicSB + " + (-1 * PinCount).ToString() + ";");

				// Always appended as the final line of the list.
				al.Add("// End of min/max ohjective lib code");
				return(al);					
			}
		}
		#endregion
	}	// End of MinSHAlgBlk class
	#endregion
}	// End of sharclib namespace
