/*
 * Turns a user's bit-width choice into a processor bitstream type and a matching output pin, and
 * emits the block's assembler setup. ReserveResources claims the lowest free bitstream slot and
 * remembers its index in _selbschannel. SelectionChanged then uses that index to write the type
 * into BSType, and ReturnResources uses it to free the same slot. SelectionChanged replaces the
 * block's last pin with a newly made one, except on the first call after deserialization, when the
 * restored pins are kept. The slot index is serialized, so a loaded block writes to the slot it
 * held when saved.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Windows.Forms;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;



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
	[ Analog.BaseLib.Algorithm.TreeToolBoxAtt("Bitstream"), 
	  Analog.BaseLib.Algorithm.AlgFriendlyName("Generic Bitstream Input"), 
	  Analog.BaseLib.Algorithm.Pins(0,1), 
	  Obsolete]
	public class GenBSInput : BaseSharcAlgorithm, IGenBSInput, ISharc46xDSP, IBSOutput
	{
        /// <summary>
        /// Index of the bitstream slot this block reserved, or -1 until ReserveResources succeeds.
        /// ReturnResources frees the slot but keeps the index, so later SelectionChanged calls and
        /// serialization still see it.
        /// </summary>
        private int _selbschannel;
        /// <summary>
        /// True for newly created blocks. The deserializing constructor never sets it, so it starts
        /// false there, and the first SelectionChanged after loading keeps the restored pins
        /// instead of rebuilding them.
        /// </summary>
        private bool nonschematicload;

		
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
		public GenBSInput()
		{
			DefConstants_dm();
            _selbschannel = -1;
            nonschematicload = true;
		}

        public GenBSInput(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            DefConstants_dm();
            _selbschannel = -1;
            // GetValue throws a SerializationException when the saved data has no selbschannel
            // entry.
            _selbschannel = (int)info.GetValue("selbschannel", typeof(int));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("selbschannel", _selbschannel);
        }

        /// <summary>
        /// Needs a reserved slot: _selbschannel indexes BSType directly, so ReserveResources or
        /// deserialization must have set it before this runs.
        /// </summary>
        public void SelectionChanged(string selection)
        {
            //@@\\
            //selection is an identifier identifying the selected resource from the GetAvailableResources function!
            //this is the point where the pin width needs to be set and another bitstream (with the correct width) needs to be made
            BasePin.PinData pin = BasePin.PinData.Int32;
            // These defaults remain for any selection the switch does not match; BSType is then
            // left untouched, yet the pin is still rebuilt as a 32-bit digital output.
            BasePin.PinDirection dir = BasePin.PinDirection.Output;
            BasePin.PinSignal signal = BasePin.PinSignal.Digital;
            BasePin pinTemp;

            switch (selection)
            {
                //@@\\
                //in this part of code the bitstream type is being set by poking the appropriate internal var.
                //In this case it is nBSTYPEXX[_selbschannel], where _selbschannel selects the XX idx
                //this can be done by navigating the dsp object and then casting it to its native type. The typecasting calls the
                //specialized dsp object and we can access (read from/write to) the corresponding variable (in our case nBSTYPEXX).

                //user selected 4-bit mode
                case "4 Bits":
                    pin = BasePin.PinData.u4_Digital;
                    signal = BasePin.PinSignal.Bitstream;
                    (Dsp as IDSPSharcIC).BSType()[_selbschannel] = 0;
                    break;
                //user selected 16-bit mode
                case "16 Bits":
                    // 16-bit mode keeps the same 4-bit bitstream pin as 4-bit mode and differs
                    // only in BSType value 1.
                    pin = BasePin.PinData.u4_Digital;
                    signal = BasePin.PinSignal.Bitstream;
                    (Dsp as IDSPSharcIC).BSType()[_selbschannel] = 1;
                    break;
                //user selected 24-bit mode
                case "24 Bits":
                    // Only 24-bit mode turns the pin into a plain 32-bit digital signal, with
                    // BSType value 2.
                    pin = BasePin.PinData.Int32_Digital;
                    signal = BasePin.PinSignal.Digital;
                    (Dsp as IDSPSharcIC).BSType()[_selbschannel] = 2;
                    break;

            }
            
            if (nonschematicload)
            {
                // The new pin is made first but added only after the old last pin is removed, so
                // MakeRemovePin takes the old pin and not the new one.
                pinTemp = MakePin(dir, signal, pin); // << The GenBSInput Bitstream's syntax is made on the fly
                MakeRemovePin(); //remove the old syntax
                MakeDuplicatePins(pinTemp); //embed the new syntax
            }
            // Set after the check so that only the first call following a load is skipped.
            nonschematicload = true;
        }

        /// <summary>
        /// making of syntax - embed it into the esf files
        /// </summary>
        public void MakeDuplicatePins(BasePin pinTemp)
        {
            // Initializing stays true only while the pin is added and named; layout and redraw run
            // after it is cleared.
            this.Cell.Initializing = true;
            string n = "DecimatorBSInput" + this.Cell.PartID + "_" + _algCellIdx;
            base.AddPin(pinTemp);
            // The suffix is the pin count after adding, so a block with no other pins names this
            // one with _Data_1.
            pinTemp.Name = n + "_Data_" + base.PinCount;
            this.Cell.Initializing = false;
            this._cell.LayoutChildren(null);
            this.Cell.InvalidateViews();
        }

        public void MakeRemovePin()
        {
            int pinnumber = base.PinCount - 1;
            // Returns without change when the block has no pins, because pinnumber is then -1.
            if (pinnumber < 0 || pinnumber >= base.PinCount) return;

            BasePin pintemp = (BasePin)_pins[pinnumber];
            // The pin leaves the diagram cell with updates suspended and then leaves the _pins
            // list, so the view and the list stay in step.
            this.Cell.SuspendsUpdates = true;
            _cell.Remove(pintemp);
            this.Cell.SuspendsUpdates = false;
            _pins.RemoveAt(pinnumber);

            this._cell.LayoutChildren(null);
            this.Cell.InvalidateViews();
        }

        public ArrayList GetAvailableResources()
        {
            //@@\\
            //return an array of Strings with available selections
            ArrayList ret = new ArrayList();
            // Only the 4-bit choice is offered here. The 16- and 24-bit cases in SelectionChanged
            // run only when a caller passes those strings, for example through ReceiveData.
            ret.Add("4 Bits");
            return ret;
        }

		public override bool ReserveResources(int b)
		{
			//@@\\
			//in case this algorithm uses any hardware resources which cannot be shared 
			//they should be reserved and reassigned here and also "returned" in the next function
			
			for( int i = 0; i < (Dsp as IDSPSharcIC).Bitstreams().Length; i++ )
			{
				if( !(Dsp as IDSPSharcIC).Bitstreams()[i].used )
				{
					(Dsp as IDSPSharcIC).Bitstreams()[i].used = true;
                    // Ignores b and takes the lowest free slot, remembering it so that
                    // ReturnResources frees this slot. When every slot is used, it returns false
                    // and _selbschannel is reset to -1.
                    _selbschannel = i;
					return true;
				}
			}
			_selbschannel = -1;
			return false;
		}

		public override void ReturnResources()
		{
            // There is nothing to free before any reservation; otherwise only this block's own
            // slot is cleared.
            if (_selbschannel == -1) return;
			(Dsp as IDSPSharcIC).Bitstreams()[_selbschannel].used = false;
		}

		public override void ReceiveData( ArrayList dataarr, int repcount)
		{
            // The first element must be the selection string; an empty list or a non-string
            // element throws.
            SelectionChanged((string)dataarr[0]);
		}

		//codegen 
            public override ArrayList Code
            {
                get
                {
                    ArrayList ret;

                    //@@\\
                    //this one is easy, only specify the datablock mode bitstream 0!
                    ret = new ArrayList();
                    ret.Add("DATABLOCK_MODE(1);"); //cdmark65

                    // When _CodeGenVer is at most 0x20000000, four buffer declaration lines are
                    // emitted; larger values give five empty lines and two fragile-buffer lines
                    // instead.
                    if (((Dsp as BaseSharcIC)._CodeGenVer) <= 0x20000000)
                    {
                        ret.Add(".CONST buffersize = @GLOBAL_BLOCK_SIZE;"); //cdmark80
                        ret.Add(".var buff[" + "@AD1954_NCHANS * @GLOBAL_BLOCK_SIZE]; //need extra space to 'rotate' data around");//cdmark75
                        ret.Add(".init /m/RAM/circbuf DSP_In_CircBufData1 : BUFF01, @AD1954_NCHANS * @GLOBAL_BLOCK_SIZE, 0;\n");
                        ret.Add(".var fragil[2] = <index of fragile part of memory>, <length of fragile buffer>");
                    }
                    else
                    {
                        ret.Add("");
                        ret.Add("");
                        ret.Add("");
                        ret.Add("");
                        ret.Add("");
                        ret.Add(".var fragil[2] = <index of fragile part of memory>, <length of fragile buffer>");
                        ret.Add(".var fragil[2] = <index of fragile part of memory>, <length of fragile buffer>");
                    }

                    ret.Add("");
                    ret.Add("");
                    ret.Add("");
                    ret.Add("" + BlockSize.ToString() + "");
                    // This buffer is exactly BlockSize, so 64 gives buff[64], and the circular
                    // buffer takes its name from Text alone.
                    ret.Add(".var buff[" + BlockSize.ToString() + "]; //need extra space to 'rotate' data around\n" +
                        ".init /m/RAM/circbuf " + this.Text + " : BUFF01, @GLOBAL_BLOCK_SIZE, 0;\n");
                    ret.Add("");
                    ret.Add("");
                    ret.Add(this.Text + "");
                    ret.Add("BSTREAM_BLOCK_MODE( 1 );");

                    // The trailer has two lines, or three when the processor is an ISharc46xDSP.
                    if (Dsp is ISharc46xDSP)
                        ret.Add("BSTREAM_BLOCK_MODE( 1 );");
                    ret.Add("BSTREAM_BLOCK_MODE( 1 );");
                    return ret;
                }
            }

            public void SetInitialSamplingRate(int samplingrate)
            {
                FS = samplingrate;
            }
        }
}
