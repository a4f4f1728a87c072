/*
 * Reads one value back from the running processor so it can be shown in the design tool. When the
 * processor allows communication, ReceiveData sends a read request for this block's single
 * parameter word. The reply comes back through ReadCallBack, which passes it to _cell together
 * with this block. The memory properties reserve only that one word, and Code emits three assembly
 * lines for each input pin.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text;
using System.Runtime.Serialization;

using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

using FixIntLib;

namespace SharcPubLib
{
	[Serializable(),PinNameAtt(new string[]{"Input"},new string[]{"Output"}), TreeToolBoxAtt("DSP Functions"), AlgFriendlyName("Read Back Data"), Pins(1,1)]
	public class ReadBackSharc : BaseSharcAlgorithm, RALDARENCtrls.IReadBack, ISharcDSP, ISharc46xDSP
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ReadBackSharc()	{}

		// Deserialization constructor; the class declares no fields of its own, so the base class
		// restores all state.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ReadBackSharc(SerializationInfo info, StreamingContext context) : base(info,context)	{}

		public override long SizeState32Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

			get { return 0; }
		}

		public override long SizeState48Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

			get { return 0; }
		}

		// One parameter word, which is the word the read request in ReceiveData targets; no state
		// or circular buffer memory is used.
		public override long SizeParamMem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

			get { return 1; } 
		}// SizeParamMem

		public override long SizeCirc32Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

			get { return 0; } 
		}// SizeCirc32Mem

		public override long SizeCirc48Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

			get { return 0; } 
		}// SizeCirc48Mem

		// Nothing beyond the memory sizes above is reserved, so this always succeeds and
		// ReturnResources has nothing to undo.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int a)	
		{
			return true;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReadCallBack(PackageReturn packs)
		{	
			_cell.RenderData(this, packs);
		}// ReadCallBack

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			try
			{
				if (Dsp.AllowCommunication)
				{
					// The request carries a four-byte buffer, one 32-bit word, and names the
					// parameter by the block's Text; when AllowCommunication is false nothing is
					// sent at all.
					Package package = new Package(this,null,SharcPubLibLoc.GetString(100850));
					package.FriendlyName	= SharcPubLibLoc.GetString(100880);
					package.mode			= 3;
					package.data			= 1;
					package.parameterName	= this.Text;
					package.values			= new byte[4];

					Dsp.Read(package);
				}
			}
			catch 
			{
				// Any exception from the communication path, including one thrown by Dsp.Read, is
				// replaced by this one built from localized text, so callers only ever see
				// ArgumentOutOfRangeException.
				throw new ArgumentOutOfRangeException(SharcPubLibLoc.GetString(100310), SharcPubLibLoc.GetString(13394));
			}
		}// ReceiveData

		public override ArrayList Code
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				ArrayList array = new ArrayList();

				// Only input pins emit code; with the single input declared by Pins(1,1) the
				// result is three lines, and the first of them embeds that pin's name.
				for(int n=0; n<PinCount; n++)
				{ 
					if ( ((BasePin)Pins[n]).Direction == BasePin.PinDirection.Input )
					{
						//	Add to the array the symbol to name this pin
						array.Add(SharcPubLibLoc.GetString(52914) + ((BasePin)Pins[n]).Name + SharcPubLibLoc.GetString(30));					

						//	Adding the pin to the array
						array.Add(SharcPubLibLoc.GetString(191646));

						//	Adding the pin tag to the array
						array.Add(SharcPubLibLoc.GetString(191728));
					}	
				}	
				return array;
			}

		}// Code
	}// ReadBackSharc
}// SharcPubLib
