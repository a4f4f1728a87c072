/*
 * Block-sized form of the falling-edge one-shot reset, built on OneshotFallResetAlg. MakePin
 * forces double-precision data on chosen pins before the base class builds them. Code returns the
 * target lines with BlockSize and Text spliced in. Both parts read PinCount, BlockSize and Text
 * from the base and keep no state of their own.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib {
    /// <summary>
    /// One-Shot, Falling Edge Reset
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Oneshot Reset - Fall Edge (Block)")]
    public class OneshotFallResetAlgBlk : OneshotFallResetAlg, IBlockAlg {

        public OneshotFallResetAlgBlk() : base() {}
        /// <summary>
        /// This is the deserialization constructor. The subclass adds no fields, so the base class
        /// restores all stored state.
        /// </summary>
        public OneshotFallResetAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context) {}

        /// <summary>
        /// Only the data type can change here. While PinCount reads 1 or 2, the request becomes
        /// FLOAT64. Any other count keeps the caller's choice, and direction and signal always pass
        /// through unchanged.
        /// </summary>
        public override Analog.BaseLib.Pin.BasePin MakePin(Analog.BaseLib.Pin.BasePin.PinDirection dir, Analog.BaseLib.Pin.BasePin.PinSignal signal, Analog.BaseLib.Pin.BasePin.PinData data) {
            if ( this.PinCount == 1 || this.PinCount == 2 ) {
                data = Analog.BaseLib.Pin.BasePin.PinData.FLOAT64;
            }
            return base.MakePin(dir, signal, data);
        }

        public override ArrayList Code {
            get {
                // The list is built anew on every read, so a caller that edits the returned lines
                // cannot change what later reads give.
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
                // The number written here is one less than the block length; a BlockSize of 64
                // emits 63. Text appears here and again on a later line, so the two uses come from
                // the same property value.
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
                // The result always holds the same 31 lines, whatever the pin setup.
                return block;
            }
        }
    }
}
