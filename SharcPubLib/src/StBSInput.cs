/*
 * Acts as a signal-input block that turns each input channel's chosen stream format into an output
 * pin, a per-channel format code on the DSP, and a block of generated code lines. A format choice
 * arrives through ReceiveData and goes to SelectionChanged, which records the format code in
 * BSType and rebuilds that channel's pin with MakeRemovePin and MakeDuplicatePins.
 * ReserveResources and ReturnResources mark entries in the DSP's Bitstreams table as used or free,
 * and _selbschannel records which entry was claimed. The Code property later reads the checkbox
 * controls and the stored BSType codes to choose the code sequence for each checked channel.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Collections;
using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using CodeText = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1;

namespace SharcPubLib
{
	/// <summary>
	/// Declares no pins of its own, and its Size overrides all report zero, so it asks for no
	/// state, parameter or circular memory; its output pins come only from the repeater and the
	/// selection logic.
	/// </summary>
	[Serializable()]
	[PinsAttribute(0,1)]
	[TreeToolBoxAtt("Signal Input")]
	[AlgFriendlyName("Signal Input")]
	public class StBSInput :BaseSharcAlgorithm,IGenericInput
	{
		public override long SizeState32Mem
		{get{return(0);}}
		public override long SizeState48Mem
		{get{return(0);}} 
		public override long SizeParamMem
		{get{return(0);}}
		public override long SizeCirc32Mem
		{get{return(0);}}
		public override long SizeCirc48Mem
		{get{return(0);}}

		
		/// <summary>
		/// A value of -1 means no bitstream has been claimed; ReturnResources returns at once in
		/// that case, and the value is saved and restored with the serialized block.
		/// </summary>
		int _selbschannel = -1;
		/// <summary>
		/// When false, the next SelectionChanged only updates the format code and skips the pin
		/// rebuild, then sets this back to true, so the suppression lasts for one call.
		/// </summary>
		bool nonschematicload = true;
				
		public StBSInput()
			: base()
		{		
			// Only appends a warning to MessageStr and still builds the block; nothing else here
			// checks the block size.
			if (BlockSize > 16) MessageStr.AppendFormat("\n{0}:This algorithm does not work for block size > 16" , Text);	
		}

        public StBSInput(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The key must match the one written in GetObjectData, or loading a saved design
			// fails.
			_selbschannel = (int)info.GetValue("SpectralChannelSelected",typeof(int));
		}
	    
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info,context);
			info.AddValue("SpectralChannelSelected",_selbschannel);
		}
		
		public bool IsInputAvailable(int input)
		{return true;}
		
		/// <summary>
		/// Uses RepCount when no DSP is attached, so the pin count stays the same before the block
		/// is placed on a chip.
		/// </summary>
		protected virtual int GetMaxNumberOfDspInputs()
		{
			if (Dsp != null)
			{
				return (Dsp as IDSPSharcIC).MaxInputChannels;
			}
			else
				return (int)RepCount;
		}
		/// <summary>
		/// Records the channel as the last active one and raises MaxInputChannels to at least that
		/// value, so a max of 4 with channel 6 gives 6.
		/// </summary>
		public virtual void UpdateLastActiveChannel(int channel)
		{
			(Dsp as IDSPSharcIC).LastActiveInputChannel = channel;
			(Dsp as IDSPSharcIC).MaxInputChannels = Math.Max((Dsp as IDSPSharcIC).MaxInputChannels,channel);
		}
		
		public override RepeaterAttribute RepAttr
		{
			get
			{
				int val = GetMaxNumberOfDspInputs();
				// Minimum and maximum are both the DSP's input count, so the repeat count is fixed
				// and the user cannot change it.
				return new RepeaterAttribute(val,val, RepeaterAttribute.RepeaterControl.FullControl, 
					RepeaterAttribute.RepeaterCode.NoCode, RepeaterAttribute.PinGrowth.None, 
					RepeaterAttribute.PinGrowth.DoubleOut);
				
			}
		}
		
		
		/// <summary>
		/// Unknown selection text leaves the pin at Short with no signal type and leaves BSType
		/// unchanged; the three case strings must match those from GetAvailableResources.
		/// </summary>
		public void SelectionChanged(string selection,int index)
		{
			BasePin.PinData dpt = BasePin.PinData.Short;
			BasePin.PinDirection dirt = BasePin.PinDirection.Output;
			BasePin.PinSignal sigt = BasePin.PinSignal.None;
			switch (selection)
			{
				case "8 bit":
					dpt = BasePin.PinData.Byte;
					sigt = BasePin.PinSignal.IQ;
					(Dsp as IDSPSharcIC).BSType()[index] = 0;
					break;
				case "16 bit":
					dpt = BasePin.PinData.Short;
					sigt = BasePin.PinSignal.None;
					(Dsp as IDSPSharcIC).BSType()[index] = 1;
					break;
				case "Float 32":
					dpt = BasePin.PinData.Float32;
					sigt = BasePin.PinSignal.None;
					(Dsp as IDSPSharcIC).BSType()[index] = 2;
					break;
			}
		
			if (nonschematicload)
			{
				BasePin pinTemp = MakePin(dirt, sigt, dpt);
				// The old pin is removed before the new one is inserted at the same index, so pin
				// positions stay aligned with the control array and BSType.
				MakeRemovePin(index);
				pinTemp.UpdateFromEditor(pinTemp.Name,index,pinTemp.ToolTipName);
				MakeDuplicatePins(pinTemp,index);
				// MakeDuplicatePins always leaves the new pin inactive, so a channel whose
				// checkbox is ticked is switched back on here.
				if (((Control.BSIPCtrl)Cell.controlarr[index]).Checked)
				{((BasePin)Pins[index]).Active = true;}
			}
			nonschematicload = true;
		}

		/// <summary>
		/// Sets the flag to the value passed in, so passing true re-enables pin rebuilding.
		/// </summary>
		public void MakenonschematicloadFalse(bool val)
		{
			nonschematicload = val;
		}
			
		public void MakeDuplicatePins(BasePin pinTemp,int index)
		{
			_cell.Initializing = true;
			string pinName = "";
			pinName = "" + _cell.PartID + "_" + _algCellIdx;
			InsertPins(index, pinTemp); 
			pinTemp.Active = false;
			// For example, index 0 on part 3, cell 1 gives the name "3_1_BitStrm1".
			pinTemp.Name = pinName + "_BitStrm" + (index+1);
				
			_cell.Initializing = false;
			_cell.LayoutChildren(null);
			_cell.InvalidateViews();
		}
		
		public void MakeRemovePin(int index)
		{
			// An out-of-range index is ignored, so removing at a position with no pin is a no-op.
			if (index< 0 || index >= PinCount) return;
			BasePin pin = (BasePin)_pins[index];
			// Updates are suspended only around the removal from the cell; the entry is then
			// removed from _pins so the list and the diagram stay in step.
			Cell.SuspendsUpdates = true;
			_cell.Remove(pin);
			Cell.SuspendsUpdates = false;
			_pins.RemoveAt(index);
			_cell.LayoutChildren(null);
			_cell.InvalidateViews();
		}		
		
		public ArrayList GetAvailableResources()
		{
			ArrayList resourcelist = new ArrayList();
			resourcelist.Add("16 bit");
			resourcelist.Add("8 bit");
			resourcelist.Add("Float 32");
			return resourcelist;
		}
		
		public override bool ReserveResources(int b)
		{
			blockSize = (Dsp as BaseSharcIC).GlobalBlockSize;
			// When b is 0 and stream 0 is already taken, reservation fails without looking at any
			// other stream.
			if (b == 0 && (Dsp as IDSPSharcIC).Bitstreams()[0].used)
			{return false;}
			// Claims the lowest free stream, stores its index in _selbschannel and deactivates the
			// pin with the same index; it returns false when every stream is in use.
			for (int i = 0; i < (Dsp as IDSPSharcIC).Bitstreams().Length; i++)
			{
				if (!(Dsp as IDSPSharcIC).Bitstreams()[i].used)
				{
					(Dsp as IDSPSharcIC).Bitstreams()[i].used = true;
					_selbschannel = i;
					((BasePin)Pins[i]).Active = false;
					return true;
				}
			}
			return false;
		}
		
		public override void ReturnResources()
		{
			if (_selbschannel == -1) {return ;}
			// Walks the table from the last entry to the first and clears the used flag on the
			// stream this block claimed.
			int i = (Dsp as IDSPSharcIC).Bitstreams().Length;
			for (; i > 0; i--)
			{
				if (i-1 == _selbschannel && (Dsp as IDSPSharcIC).Bitstreams()[i-1].used)
				{
					(Dsp as IDSPSharcIC).Bitstreams()[i-1].used = false;
				}
			}
			_selbschannel = -1;
		}
		
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
			// Expects the selection string at position 0 and the channel index at position 1.
			SelectionChanged((string)dataarr[0], (int)dataarr[1]);
		}
		
		public override ArrayList Code
		{
			get
			{
				ArrayList codearr = new ArrayList();
				bool breakflag = false;
				// Adds the opening line once, and only if at least one channel is checked.
				for (int i =0; i < RepCount;i++)
				{
					if (((Control.BSIPCtrl)algcontrols[i]).Checked)
					{
						codearr.Add(CodeText.exnYuFjoV(6958));
						breakflag = true;
						break;
					}
				}
				for(int j = 0; j < RepCount;j++)
				{
					if (((Control.BSIPCtrl)algcontrols[j]).Checked)
					{
						// BSType codes come from SelectionChanged: 1 is 16 bit, 0 is 8 bit and 2
						// is Float 32.
						if ((Dsp as IDSPSharcIC).BSType()[j] ==1)
						{
							// Builds with a _CodeGenVer above 0x20000000u get the longer setup
							// sequence; others get the short form.
							if ((Dsp as BaseSharcIC)._CodeGenVer > 0x20000000u)
							{
								codearr.Add(CodeText.exnYuFjoV(7002));
								codearr.Add(CodeText.exnYuFjoV(7086) + j.ToString() + CodeText.exnYuFjoV(722));
								codearr.Add(CodeText.exnYuFjoV(7140));
								codearr.Add(CodeText.exnYuFjoV(7232));
								codearr.Add(CodeText.exnYuFjoV(7310));
								codearr.Add(CodeText.exnYuFjoV(4544));
							}
							else
							{
								codearr.Add(CodeText.exnYuFjoV(7374) + j.ToString() + CodeText.exnYuFjoV(2620));
								codearr.Add(CodeText.exnYuFjoV(7002));
								codearr.Add(CodeText.exnYuFjoV(4544));
							}
							codearr.Add(CodeText.exnYuFjoV(5178));
							codearr.Add(CodeText.exnYuFjoV(7452) + j.ToString() + CodeText.exnYuFjoV(7502));
							codearr.Add(CodeText.exnYuFjoV(5322));
							// The 16-bit count is half the block size, so a block size of 16 gives
							// 8.
							codearr.Add(CodeText.exnYuFjoV(4636) + (BlockSize / 2)
							            + CodeText.exnYuFjoV(4656) + Text + CodeText.exnYuFjoV(7550) + j.ToString() + CodeText.exnYuFjoV(7556));
							codearr.Add(CodeText.exnYuFjoV(7598));
							codearr.Add(Text + CodeText.exnYuFjoV(7550) + j.ToString() + CodeText.exnYuFjoV(7688));
						}
						else if ((Dsp as IDSPSharcIC).BSType()[j] == 0)
						{
							//8bit
							if ((Dsp as BaseSharcIC)._CodeGenVer > 0x20000000u)
							{
								codearr.Add(CodeText.exnYuFjoV(7002));
								codearr.Add(CodeText.exnYuFjoV(7086) + j.ToString() + CodeText.exnYuFjoV(722));
								codearr.Add(CodeText.exnYuFjoV(7140));
								codearr.Add(CodeText.exnYuFjoV(7232));
								codearr.Add(CodeText.exnYuFjoV(7310));
								codearr.Add(CodeText.exnYuFjoV(4544));
								codearr.Add(CodeText.exnYuFjoV(4544));
							}
							else
							{
								codearr.Add(CodeText.exnYuFjoV(8682));
								codearr.Add(CodeText.exnYuFjoV(8806));
								codearr.Add(CodeText.exnYuFjoV(8486));
								codearr.Add(CodeText.exnYuFjoV(4544));
							}
							
							codearr.Add(CodeText.exnYuFjoV(5178));
							codearr.Add(CodeText.exnYuFjoV(7452) + j.ToString() + CodeText.exnYuFjoV(7502));
							codearr.Add(CodeText.exnYuFjoV(5322));
							// The 8-bit path uses the full block size for the count, so a block
							// size of 16 gives 16.
							codearr.Add(CodeText.exnYuFjoV(8854) + BlockSize + CodeText.exnYuFjoV(722));
							codearr.Add(CodeText.exnYuFjoV(4636) + BlockSize + CodeText.exnYuFjoV(4656) + Text + CodeText.exnYuFjoV(7550) + j.ToString() + CodeText.exnYuFjoV(7556));
							codearr.Add(CodeText.exnYuFjoV(7598));
							codearr.Add(CodeText.exnYuFjoV(8908));
							codearr.Add(Text + CodeText.exnYuFjoV(7550) + j.ToString() + CodeText.exnYuFjoV(8954));
						}
						else
						if ((Dsp as IDSPSharcIC).BSType()[j] == 2)
						{
							//float32
							codearr.Add(CodeText.exnYuFjoV(7002));
							codearr.Add(CodeText.exnYuFjoV(7086) + j.ToString() + CodeText.exnYuFjoV(722));
							codearr.Add(CodeText.exnYuFjoV(7140));
							codearr.Add(CodeText.exnYuFjoV(7232));
							codearr.Add(CodeText.exnYuFjoV(5178));
							codearr.Add(CodeText.exnYuFjoV(7452) + j.ToString() + CodeText.exnYuFjoV(7502));
							codearr.Add(CodeText.exnYuFjoV(5322));
							// The float path takes its count from SizeOutBlock divided by 16
							// rather than from BlockSize.
							codearr.Add(CodeText.exnYuFjoV(4636) + (SizeOutBlock/16) + CodeText.exnYuFjoV(4656) + Text + CodeText.exnYuFjoV(7550) + j.ToString() + CodeText.exnYuFjoV(7556));
							codearr.Add(CodeText.exnYuFjoV(7598));
							codearr.Add(CodeText.exnYuFjoV(9092));
							codearr.Add(CodeText.exnYuFjoV(4814));
							codearr.Add(Text + CodeText.exnYuFjoV(7550) + j.ToString() + CodeText.exnYuFjoV(8954));
						}
						breakflag =true;
					}
				}
				// With any checked channel, two closing lines are added, plus one more on an
				// ISharc46xDSP; with none checked, only the single line is returned.
				if (breakflag)
				{
					codearr.Add(CodeText.exnYuFjoV(7798));
					codearr.Add(CodeText.exnYuFjoV(5166));
					if (Dsp is ISharc46xDSP)
					{codearr.Add(CodeText.exnYuFjoV(5166));}
				}
				else
				{
					codearr.Add(CodeText.exnYuFjoV(5166));
				}
				return codearr;
			}
		}
		
		/// <summary>
		/// Stores the rate directly in FS without checking its value.
		/// </summary>
		public void SetInitialSamplingRate(int samplingrate)
		{FS = samplingrate;}
		
	}
}
