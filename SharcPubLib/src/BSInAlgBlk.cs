/*
 * Reserves bitstream slots on the processor and emits block-mode assembler setup for each checked
 * input channel. RepAttr fixes the repeat count at the processor's bitstream channel count, and
 * Code walks that many controls, writing one setup block per checked channel. ReserveResources
 * claims the lowest free slot in the processor's shared Bitstreams array, and ReturnResources
 * frees the highest used one. The two must therefore be called in matching numbers across circuit
 * edits. The block uses no state, parameter or circular memory of its own.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Windows.Forms;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;



using WeldeLin;

namespace SharcPubLib {
	/// <summary>
	/// 
	/// This is a fully self contained algorithm project. To make a new
	/// algorithm it would be best to copy this project folder. Also be 
	/// sure to perform the following:
	/// 
	/// Change namespace to "SharcLib" or other appropriate
	/// 
	/// Change area in code where you find the comment "//@@"
	/// 
	/// Change lib.cd to reflect new algorithm
	/// and change second char of the first word to the next letter in the alphabet If I have a B, C bocomes D
	/// (this does not have to be done, but makes things easier to keep track and guarantees unique system wide cd numbers)
	/// (if you make changes to this version of this file and comment it as being needed by all copy this file as is 
	/// 
	/// Change lib.cs to include new algorithm within the project
	/// 
	/// To turn this alg into an external project rename using Analog.BaseLib.Algorithm.ExtFuncAttribute   "Name"
	/// instead of FriendlyName and make sure that no constants are used inside the code, put them in the DefConstant() function
	/// 
	/// 
	/// </summary>
	[Serializable()] 
	[ Analog.BaseLib.Algorithm.PinNameAtt( new string[] {  } , new string[] {  "Input"  } )]  
	[ Analog.BaseLib.Algorithm.Pins(0,1), 
	Analog.BaseLib.Algorithm.TreeToolBoxAtt("Bitstream"), 
	Analog.BaseLib.Algorithm.AlgFriendlyName("Bitstream (Block)"),
	Obsolete]
	public class BSInAlgBlk : BaseSharcAlgorithm, IBsIn, ISharc46xDSP
	{
		public override long SizeState32Mem {
			get {
				return 0;
			}
		}

		public override long SizeState48Mem {
			get {
				return 0;
			}
		}

		public override long SizeParamMem {
			get {
				return 0;
			}
		}

		public override long SizeCirc32Mem {
			get {
				return 0;
			}
		}

		public override long SizeCirc48Mem {
			get {
				return 0;
			}
		}

		public BSInAlgBlk()
		{
			DefConstants_dm();
		}

		// Deserialized blocks also run DefConstants_dm, so the constants exist whether the block
		// was newly dropped or loaded.
		public BSInAlgBlk( SerializationInfo info, StreamingContext context ) : base( info, context ) 
		{
			DefConstants_dm();
		}
		public bool IsInputAvailable(int input)
		{
			return true;
		}

		// Falls back to the current RepCount when no processor is attached, so RepAttr then keeps
		// the count the block already has.
		protected virtual int GetMaxNumberOfDspInputs()
		{
			if( Dsp != null )
				return (Dsp as IDSPSharcIC).MaxBitsteamChannels;
			return (int)RepCount;
		}

		// MaxBitsteamChannels only grows: channel 6 on a maximum of 4 raises it to 6, while
		// channel 2 leaves it at 4.
		public virtual void UpdateLastActiveChannel(int channel)
		{
			(Dsp as IDSPSharcIC).LastActiveInputChannel = channel;
			(Dsp as IDSPSharcIC).MaxBitsteamChannels = Math.Max((Dsp as IDSPSharcIC).MaxBitsteamChannels,channel);
		}

		//repeater handling. SHARC processors have a fixed number of Bitstreams
		public override RepeaterAttribute RepAttr 
		{
			get
			{
				int max = GetMaxNumberOfDspInputs();
				// Minimum and maximum are both max, so the repeat count cannot move away from the
				// processor's channel count.
				return new RepeaterAttribute(max,max,RepeaterAttribute.RepeaterControl.Up_Down, RepeaterAttribute.RepeaterCode.Rerun, RepeaterAttribute.PinGrowth.Stay, RepeaterAttribute.PinGrowth.Down);
			}
		}

		public override void ReceiveData( ArrayList dataarr, int repcount)
		{
			int max = GetMaxNumberOfDspInputs();
			if( max < RepCount )
			{

			}
		}

		public override bool ReserveResources(int b)
		{		
			//@@\\
			//in case this algorithm uses any hardware resources which cannot be shared 
			//they should be reserved and reassigned here and also "returned" in the next function
			int i;
			

			// Picks up the processor's current global block size every time resources are
			// reserved.
			blockSize = (Dsp as BaseSharcIC).GlobalBlockSize;

			//cannot have element 0 as a normal bitstream twice
			if( b==0  &&  (Dsp as IDSPSharcIC).Bitstreams()[0].used )
				return false;

			// Claims the lowest free slot, so used flags {true, false, true} give slot 1; when
			// every slot is used, nothing changes and false is returned.
			for( i = 0; i < (Dsp as IDSPSharcIC).Bitstreams().Length; i++ )
			{
				if( !(Dsp as IDSPSharcIC).Bitstreams()[i].used )
				{
					(Dsp as IDSPSharcIC).Bitstreams()[i].used = true;
					return true;
				}
			}
			return false;
		}

		// Frees exactly one slot per call, the highest-numbered used one, by scanning down from
		// the end; flags {true, true, false} free slot 1, and nothing happens if no slot is used.
		public override void ReturnResources()
		{
			//@@\\
			//this function is called every time there is an edit in the circuit
			//resources are returned and reallocated in the ReserveResources function

			for( int i = (Dsp as IDSPSharcIC).Bitstreams().Length; i > 0; i-- )
			{
				if( (Dsp as IDSPSharcIC).Bitstreams()[i-1].used )
				{
					(Dsp as IDSPSharcIC).Bitstreams()[i-1].used = false;
					return;
				}
			}
		}

		public override BasePin MakePin( BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data )
		{		
			// The requested signal and data type are ignored and every pin becomes a 4-bit digital
			// bitstream; only the direction is passed through.
			return base.MakePin(dir, BasePin.PinSignal.Bitstream, BasePin.PinData.u4_Digital);
		}

		public override ArrayList Code
		{
			get
			{	
				ArrayList ret;

				//@@\\
				//This is the datablock size
				ret = new ArrayList();

				bool found = false;
				// Adds the block-mode line once, at the first checked control. Each of the first
				// RepCount algcontrols entries must be an InputCtrl, because a failed cast gives
				// null and Checked then throws.
				for( int i = 0; i < RepCount; i++ )
				{
					if( (algcontrols[i] as InputCtrl).Checked )
					{
						ret.Add( "BSTREAM_BLOCK_MODE(1)" ); //cdmark5
						break;
					}
				}

				//@@\\
				//math to compute the value for the new datablock size
				//the new datablock size might be different than some of the other algorithms
				//format as shown
				for( int i = 0; i < RepCount; i++ )
				{
					if( (algcontrols[i] as InputCtrl).Checked )
					{
						ret.Add( ".VAR/DM/RAM/CIRCBUF bitstreamidx"+i.ToString()+";");
						ret.Add( ".CONST buffersize = @GLOBAL_BLOCK_SIZE; ");
						ret.Add( ".init /m/RAM/circbuf DSP_In_CircBufData1 : BUFF01, @AD1954_NCHANS * @GLOBAL_BLOCK_SIZE, 0;\n");
						ret.Add( ".var fragil[2] = <index of fragile part of memory>, <length of fragile buffer>");
						ret.Add( "" );
						ret.Add( "" + i.ToString() + "" );
						ret.Add( "" );
						// The buffer is one and a half block sizes, so a block size of 64 gives
						// buff[96]; the circular buffer name joins the block's Text with the
						// channel index.
						ret.Add( ".var buff[" + (BlockSize*1.5).ToString() + "]; //need extra space to 'rotate' data around\n"+
							".init /m/RAM/circbuf " + Text + "bitstreamidx" + i.ToString() + " : BUFF01, @GLOBAL_BLOCK_SIZE, 0;\n" );
						ret.Add( "" );
						ret.Add( string.Concat(Text,"bitstreamidx") + i.ToString() + "_BlockSize_Per_Chan] = <index of fragile part of memory>, <length of fragile buffer>");

						found = true;
					}
				}
						
				// The trailer depends on whether any channel was emitted: after channels it has
				// two lines, plus a third on ISharc46xDSP processors, and otherwise it has a
				// single line.
				if( found )
				{
					ret.Add( "BSTREAM_BLOCK_MODE( 1 );"); //cdmark7
					ret.Add( "BSTREAM_BLOCK_MODE( 1 );");//cdmark9
					if( Dsp is ISharc46xDSP )
						ret.Add( "BSTREAM_BLOCK_MODE( 1 );");
				}
				else
					ret.Add( "BSTREAM_BLOCK_MODE( 1 );");
				return ret;
			}
		}
		public void SetInitialSamplingRate(int samplingrate)
		{
			FS = samplingrate;
		}
	}
}
