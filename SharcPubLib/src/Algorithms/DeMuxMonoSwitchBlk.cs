/*
 * Three switch classes build the assembly text for a mono switch with one input and several
 * outputs. Each overrides Code to fill an ArrayList with line strings in a fixed order, filling in
 * the repetition count, half the block size, the pin count and the block's Text. The two slewing
 * variants add a loop that reads each parameter word, takes its difference from F12, passes it
 * through TRUNC with the power-of-two constant in r0 and adds F12 back. DeMuxMonoSlewSwitchBlk
 * also keeps a list of scale records that ReserveResources adds to and ReturnResources removes
 * from. ReceiveData reads those records by index, so it needs at least as many of them as the
 * values it receives.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	/*! \addtogroup SignalProcessingModules SigProc Modules
	 *  @{
	 */
	/// <summary>
	/// One input and N output Monoaural Switch.
	/// </summary>
	[Serializable]
	[AlgFriendlyName("1xN Mono DeMux Switch (Block)")]
	public class DeMuxMonoSwitchBlk : DeMuxMonoSwitch, IBlockAlg
	{

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public DeMuxMonoSwitchBlk() : base()
		{
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public DeMuxMonoSwitchBlk(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) 
			: base(info, context)
		{}
		#endregion
		
		#region IBlockAlg members

		/// <summary>
		/// Returns assembly code and size string (not called for parallel method)
		/// </summary>
		public override ArrayList Code
		{
			// Lines are added in the order they must appear in the assembly output, so moving an
			// Add call moves that instruction or label.
			get
			{
				ArrayList cycodeout
					= new ArrayList();
				cycodeout.Add(".EXTERNAL gen_state;\r\n.EXTERNAL gen_param;\r\n");
				cycodeout.Add(".ENTRY Start_Work;\r\n");
				cycodeout.Add("Start_Work:\r\n");
				cycodeout.Add("MODIFY(I9 = gen_state, B9 = gen_state);\r\n");
				cycodeout.Add("MODIFY(I8 = gen_param, B8 = gen_param);\r\n");
				cycodeout.Add("If GE CALL(I7, ADSP_Loop1511);\r\n");
				// The repetition count becomes the L8 length, and Text follows as an assembly
				// comment; with RepCount 4 and Text "Sw1" this emits "L8 = RepCount = 4); // Sw1".
				cycodeout.Add(string.Concat(
					"MODIFY(I8 = gen_param, B8 = gen_param, L8 = RepCount = ", this.RepCount.ToString(), "); // ",
					this.Text, "\r\n"));
				cycodeout.Add("PROC;"); 
				cycodeout.Add("Start_Work:\r\n");
				cycodeout.Add("Start_Cir:\r\n");
				// Integer division halves the block size: 64 gives 32, and an odd 65 also gives
				// 32.
				cycodeout.Add(string.Concat("MODIFY(I8 = gen_param, B8 = gen_param, L8 = RepCount = ", 
					(this.BlockSize / 2).ToString(), "); // ", this.Text, "\r\n"));
				cycodeout.Add("if (Daddr == 999) jump(511);\r\n");
				cycodeout.Add("if (Daddr == -999) jump(499);\r\n");
				cycodeout.Add(this.Text + "In_Config_:\r\n");
				cycodeout.Add(string.Concat(this.Text, "_BL:\r\n")); // branch here if we jump out of loop for some reason
				cycodeout.Add("NOP;\r\n");
				// The shift amount is the negated pin count, so a switch with 4 pins emits "ashift
				// SE by -4 (hi)".
				cycodeout.Add("PX1=ashift SE by " + (-1 * this.PinCount).ToString() + " (hi);\r\n");
				// Only ISharc46xDSP targets get the extra NOP; all other processors get the
				// sequence without it.
				if (this.Dsp is ISharc46xDSP)
				{
					cycodeout.Add("NOP;\r\n");
				}
				return cycodeout;
			 } // end of get Code
		} // end of IBlockAlg.Code

		#endregion	// IBlockAlg members
	};	// end of DeMuxMonoSwitchBlk
	
	/// <summary>
	/// One input and N output Monoaural Switch With Slew Capabilities.  
	/// Please use Mono slew switch class instead of this.
	/// </summary>
	[Serializable]
	[AlgFriendlyName("1xN Mono DeMux Switch - SW slew (Block)")]
	[Obsolete]
	public class DeMuxMonoSlewSwitchBlk : DeMuxMonoSwitch, IBlockAlg 
	{
		#region Private type definition

		/// <summary>
		/// Algorithm Data Structure
		/// </summary>
		private class AlgDataStructure
		{
			/// <summary>
			/// Holds the last value ReceiveData stored for one reserved slot.
			/// </summary>
			public double scale;		// current scale
		};
		#endregion
		#region private members

		/// <summary>
		/// Rebuilt on every ReceiveData call, with one package per received value.
		/// </summary>
		private FloatPackage[] packarr;
		/// <summary>
		/// Generic Data structure array for chromatic Scales,
		/// </summary>
		private ArrayList gendataarr;
		#endregion
		#region overrides

		/// <summary>
		/// Size of State Memory in 32-bit Words
		/// </summary>
        public override long SizeState32Mem
        {
            // Reserves one 32-bit state word for each repetition.
            get
            {
                return RepCount;
            }
        }
		/// <summary>
		/// Size of State Memory in 48-bit Words
		/// </summary>
        public override long SizeState48Mem
        {
            get
            {
                // The switch uses no 48-bit state memory.
                return 0L;
            }
        }
		/// <summary>
		/// Size of Parameter Memory
		/// </summary>
		public override long SizeParamMem
		{
			get 
			{
				// Reserves one parameter word per repetition, which matches the L8 = RepCount
				// length that Code emits for gen_param.
				return RepCount; 
			}
		}
		/// <summary>
		/// Size of Data Memory in 32-bit Circular Words
		/// </summary>
		public override long SizeCirc32Mem
		{
			get 
			{
				// No circular buffers are needed in either word width.
				return 0;
			}
		}
		/// <summary>
		/// Size of Data Memory in 48-bit Circular Words
		/// </summary>
		public override long SizeCirc48Mem
		{
			get 
			{
				return 0;
			}
		}

		#endregion
		#region Public/Protected properties
		/// <summary>
		/// Exponent of the slew step: 12 makes Code emit the factor 2^-12 = 0.000244140625.
		/// </summary>
		private double SlewStepFactor
		{
			get { return 12.0; }
		}
		#endregion
		#region IDynamicResourceAllocation overrides
		/// <summary>
		/// Reserve Dynamic Memory on DSP.
		/// </summary>
		/// <param name="b"> repetition count after which the parameters are changing.</param>
		/// <returns>True if success</returns>
		public override bool ReserveResources(int b)
		{
			// Adds one record per reservation; ReceiveData later reaches these records by
			// position, starting at index 0.
			AlgDataStructure algdata = new AlgDataStructure();
			gendataarr.Add(algdata);
			return true;
		}
		/// <summary>
		/// Free dynamic memory on DSP.
		/// </summary>
		public override void ReturnResources()
		{
			// Removes the most recently reserved record; on an empty list Count-1 is -1 and
			// RemoveAt throws ArgumentOutOfRangeException.
			gendataarr.RemoveAt(gendataarr.Count-1);
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public DeMuxMonoSlewSwitchBlk() : base()
		{
			// Both constructors create the list because the serialization constructor does not
			// chain to the default one.
			gendataarr = new ArrayList();
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public DeMuxMonoSlewSwitchBlk(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) 
			: base(info, context)
		{
			gendataarr = new ArrayList();
		}
		#endregion
		#region private members

		/// <summary>
		/// Initialize scale pack
		/// </summary>
		private void InitializePack(int rep)
		{
			// Allocates a fresh array each call, so the packages from an earlier call are
			// discarded.
			packarr = new FloatPackage[rep];
			for(int i = 0; i < rep; i++)
			{
				// Each package starts with address -1 and name SCALE0, SCALE1 and so on;
				// ReceiveData replaces these fields before writing.
				packarr[i] = new FloatPackage(this, Dsp, "", -1, 
					"SCALE" + i.ToString());
			}
		}
		#endregion
		#region IBlockAlg members
		
		/// <summary>
		/// Receive Generator Data from the models.
		/// </summary>
		/// <param name="dataarr">FLP double array list</param>
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
			// Any exception is passed on to the caller, and CalculateTF is skipped. This covers
			// fewer reserved records than values, an element that is not a boxed double, and a
			// failing Dsp.Write.
			try
			{
				InitializePack(dataarr.Count);
				for(int i = 0; i < dataarr.Count; i++)
				{
					AlgDataStructure temp = (AlgDataStructure)gendataarr[i];
					// Unboxing needs an exact boxed double; a boxed int in dataarr throws
					// InvalidCastException and ends up in the catch.
					temp.scale = (double)dataarr[i];
					packarr[i].DoubleValue = temp.scale;
					packarr[i].mode = 1;
					// The name is prefixed with the block's Text and the address is the index;
					// with Text "Sw1", value 2 is named "Sw1SCALE2" at address 2.
					packarr[i].parameterName = Text + "SCALE" + i.ToString();
					packarr[i].address = (uint)i;
				}
				// All packages go out in a single write after the loop, so no value is written
				// unless every element converted.
				Dsp.Write(packarr);
				// Runs only after the write has returned without an exception.
				CalculateTF();
			}
			catch
			{
				throw;
			}
		}
		/// <summary>
		/// Returns assembly code and size string (not called for parallel method)
		/// </summary>
		public override ArrayList Code
		{
			get
			{
				ArrayList cycodeout
					= new ArrayList();
				cycodeout.Add(".ENTRY Start_Work;\r\n");
				cycodeout.Add("Start_Work:\r\n");
				cycodeout.Add("MODIFY(I9 = gen_state, B9 = gen_state);\r\n");
				cycodeout.Add("MODIFY(I8 = gen_param, B8 = gen_param);\r\n");

				// With SlewStepFactor 12, r0 is loaded with 2^-12, written in the invariant culture.
				double factor = System.Math.Pow(2.0d, -(SlewStepFactor));
				cycodeout.Add("r0  = " + factor.ToString(System.Globalization.CultureInfo.InvariantCulture) + "; // Constant pow(2, -STEP)\r\n");
				
				cycodeout.Add(string.Concat("MODIFY(I8 = gen_param, B8 = gen_param, L8 = RepCount = ", 
					this.RepCount.ToString(), "); // ", this.Text, "\r\n"));
				cycodeout.Add("PROC;"); 
				cycodeout.Add("Start_Work:\r\n");
				cycodeout.Add("Start_Cir:\r\n");
				// Starts the loop whose body ends at the L_FCT label.
				cycodeout.Add("DO L_FCT UNTIL LCE;\r\n");
				
				// Reads the next parameter word through I8 and advances I8 by one; the PM read
				// goes to Dummy.
				cycodeout.Add("   F3 = DM(I8, 1); Dummy = PM(i4, m4);");
				cycodeout.Add("   F12 = ABS F12;\r\n");
				// The difference between the parameter and the current F12 is passed through TRUNC
				// with r0. F12 is then added back and the sum becomes the new F12.
				cycodeout.Add("   F3 = F3 - F12;\r\n");
				cycodeout.Add("   F3 = TRUNC F3 BY r0;\r\n"); 
				cycodeout.Add("   F3 = F3 + F12;\r\n"); 
				cycodeout.Add("   F12 = PASS F3;");
				cycodeout.Add("L_FCT:");
				cycodeout.Add("FAYW =PX1;\r\n");
				cycodeout.Add("DMctl=FAYW;\r\n");
				cycodeout.Add("PX2 = 0;\r\n");
				cycodeout.Add(".EXTERNAL gen_state;\r\n.EXTERNAL gen_param;\r\n");
				cycodeout.Add("NOP;\r\n");
				if (this.Dsp is ISharc46xDSP)
				{
					cycodeout.Add("NOP;\r\n");
				}
				// The second section repeats the gen_param setup, this time with half the block
				// size as the length.
				cycodeout.Add("Data_Clear_:\r\n");
				cycodeout.Add(string.Concat("MODIFY(I8 = gen_param, B8 = gen_param, L8 = RepCount = ", 
					(this.BlockSize / 2).ToString(), "); // ", this.Text, "\r\n"));
				cycodeout.Add("if (Daddr == 999)  jump(511);\r\n");
				cycodeout.Add("if (Daddr == -999) jump(499);\r\n");
				cycodeout.Add(this.Text + "In_Config_:\r\n");
				cycodeout.Add("NOP;\r\n");
				cycodeout.Add("NOP;\r\n");
				if (this.Dsp is ISharc46xDSP)
				{
					cycodeout.Add("NOP;\r\n");
				}
				// Unlike DeMuxMonoSwitchBlk, this call is emitted after the configuration label
				// and its NOPs rather than near the start.
				cycodeout.Add("If GE CALL(I7, ADSP_Loop1511);\r\n");
				cycodeout.Add(string.Concat(this.Text, "_BL:\r\n")); // branch here if we jump out of loop for some reason
				cycodeout.Add("PX1=ashift SE by " + (-1 * this.PinCount).ToString() + " (hi);\r\n");
				return cycodeout;
			} // end of get Code
		} // end of IBlockAlg.Code

		#endregion	// IBlockAlg members
	}; // end of class 
	/// <summary>
	/// One input and N output Monoaural Switch With Slew Capabilities.  Digital Mask 
	/// interface, which should not be modified externally.
	/// </summary>
	[Serializable]
	[AlgFriendlyName("1xN Mono DeMux Switch- SW slew (Block)")]
	public class DeMuxMonoSlewSwBlk : DeMuxMonoSlewSwitch, IBlockAlg 
	{

		#region Public parameters

		#endregion
		#region Public/Protected properties

		/// <summary>
		/// Same exponent as in DeMuxMonoSlewSwitchBlk, giving the same 2^-12 constant.
		/// </summary>
		private double SlewStepFactor
		{
			get { return 12.0; }
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public DeMuxMonoSlewSwBlk() : base()
		{
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public DeMuxMonoSlewSwBlk(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) 
			: base(info, context)
		{}
		#endregion

		#region IBlockAlg members
		
		/// <summary>
		/// Returns assembly code and size string (not called for parallel method)
		/// </summary>
		public override ArrayList Code
		{
			// Emits text identical, line for line, to DeMuxMonoSlewSwitchBlk.Code, so editing one
			// sequence without the other makes the two classes generate different code.
			get
			{
				ArrayList cycodeout
					= new ArrayList();
				cycodeout.Add(".ENTRY Start_Work;\r\n");
				cycodeout.Add("Start_Work:\r\n");
				cycodeout.Add("MODIFY(I9 = gen_state, B9 = gen_state);\r\n");
				cycodeout.Add("MODIFY(I8 = gen_param, B8 = gen_param);\r\n");

				// 2^-12 is loaded into r0 before the loop that uses it in TRUNC.
				double factor = System.Math.Pow(2.0d, -(SlewStepFactor));
				cycodeout.Add("r0  = " + factor.ToString(System.Globalization.CultureInfo.InvariantCulture) + "; // Constant pow(2, -STEP)\r\n");
				
				cycodeout.Add(string.Concat("MODIFY(I8 = gen_param, B8 = gen_param, L8 = RepCount = ", 
					this.RepCount.ToString(), "); // ", this.Text, "\r\n"));
				cycodeout.Add("PROC;"); 
				cycodeout.Add("Start_Work:\r\n");
				cycodeout.Add("Start_Cir:\r\n");
				// The loop body below matches the obsolete class: load a parameter, take its
				// difference from F12, apply TRUNC with r0, add F12 back.
				cycodeout.Add("DO L_FCT UNTIL LCE;\r\n");
				
				cycodeout.Add("   F3 = DM(I8, 1); Dummy = PM(i4, m4);");
				cycodeout.Add("   F12 = ABS F12;\r\n");
				cycodeout.Add("   F3 = F3 - F12;\r\n");
				cycodeout.Add("   F3 = TRUNC F3 BY r0;\r\n"); 
				cycodeout.Add("   F3 = F3 + F12;\r\n"); 
				cycodeout.Add("   F12 = PASS F3;");
				cycodeout.Add("L_FCT:");
				cycodeout.Add("FAYW =PX1;\r\n");
				cycodeout.Add("DMctl=FAYW;\r\n");
				cycodeout.Add("PX2 = 0;\r\n");
				cycodeout.Add(".EXTERNAL gen_state;\r\n.EXTERNAL gen_param;\r\n");
				cycodeout.Add("NOP;\r\n");
				if (this.Dsp is ISharc46xDSP)
				{
					cycodeout.Add("NOP;\r\n");
				}
				cycodeout.Add("Data_Clear_:\r\n");
				// Half the block size again, for example 128 gives 64.
				cycodeout.Add(string.Concat("MODIFY(I8 = gen_param, B8 = gen_param, L8 = RepCount = ", 
					(this.BlockSize / 2).ToString(), "); // ", this.Text, "\r\n"));
				cycodeout.Add("if (Daddr == 999)  jump(511);\r\n");
				cycodeout.Add("if (Daddr == -999) jump(499);\r\n");
				cycodeout.Add(this.Text + "In_Config_:\r\n");
				cycodeout.Add("NOP;\r\n");
				cycodeout.Add("NOP;\r\n");
				// The extra NOP is emitted only for ISharc46xDSP targets, as in the other two Code
				// getters.
				if (this.Dsp is ISharc46xDSP)
				{
					cycodeout.Add("NOP;\r\n");
				}
				cycodeout.Add("If GE CALL(I7, ADSP_Loop1511);\r\n");
				cycodeout.Add(string.Concat(this.Text, "_BL:\r\n")); // branch here if we jump out of loop for some reason
				// The shift uses the negated pin count, for example -6 for six pins.
				cycodeout.Add("PX1=ashift SE by " + (-1 * this.PinCount).ToString() + " (hi);\r\n");
				return cycodeout;
			} // end of get Code
		} // end of IBlockAlg.Code

		#endregion	// IBlockAlg members
	}; // end of class 
    //! @}
} // end of namespace
