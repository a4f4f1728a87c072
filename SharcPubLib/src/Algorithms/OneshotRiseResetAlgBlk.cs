/*
 * Block-sized form of the rising-edge one-shot reset, built on OneshotRiseResetAlg. MakePin forces
 * double-precision data on chosen pins before the base class builds them. Code returns the target
 * lines with BlockSize and Text spliced in. Both parts read PinCount, BlockSize and Text from the
 * base and keep no state of their own.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib {
    /// <summary>
    /// OneshotRiseReset
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Oneshot Reset - Rise Edge (Block)")]
    public class OneshotRiseResetAlgBlk : OneshotRiseResetAlg, IBlockAlg {

        public OneshotRiseResetAlgBlk() : base() {}
        /// <summary>
        /// This is the deserialization constructor. The subclass adds no fields, so the base class
        /// restores all stored state.
        /// </summary>
        public OneshotRiseResetAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context) {}

        /// <summary>
        /// While PinCount reads 1 or 2, the data type becomes FLOAT64. At any other count, the
        /// requested type, direction and signal reach the base unchanged. This is the same rule as
        /// the falling-edge variant.
        /// </summary>
        public override Analog.BaseLib.Pin.BasePin MakePin(Analog.BaseLib.Pin.BasePin.PinDirection dir, Analog.BaseLib.Pin.BasePin.PinSignal signal, Analog.BaseLib.Pin.BasePin.PinData data) {
            if ( this.PinCount == 1 || this.PinCount == 2 ) {
                data = Analog.BaseLib.Pin.BasePin.PinData.FLOAT64;
            }
            return base.MakePin(dir, signal, data);
        }

        public override ArrayList Code {
            get {
                // The list is built anew on every read. It has the same 31-line shape as the
                // falling-edge block, and only the base class differs.
                ArrayList block = new ArrayList();
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "_" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "/" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                // BlockSize - 1 is written as a number; a BlockSize of 128 emits 127. Text is
                // spliced in here and again further down.
                block.Add( $"////////////////////{BlockSize - 1}////////////////////////////////{Text}///////////////////////////" );
                block.Add( "_" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "/" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( $"{Text}////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                // The line count never depends on the pins.
                return block;
            }
        }
    }
}
