/*
 * Block-sized form of the value-hold element, built on ValueHoldAlg. MakePin makes only one pin
 * double precision. Code returns a fixed 17-line list that embeds BlockSize and Text, both read
 * from the base.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib {
    /// <summary>
    /// Value = Hold_val
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Value - Hold (Block)")]
    public class ValueHoldAlgBlk : ValueHoldAlg, IBlockAlg {

        public ValueHoldAlgBlk() : base() {}
        /// <summary>
        /// This is the deserialization constructor, and all state is restored by the base.
        /// </summary>
        public ValueHoldAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context) {}

        /// <summary>
        /// Only a call made while PinCount reads 0 turns the data into FLOAT64. Every later call
        /// keeps the type the caller asked for.
        /// </summary>
        public override Analog.BaseLib.Pin.BasePin MakePin(Analog.BaseLib.Pin.BasePin.PinDirection dir, Analog.BaseLib.Pin.BasePin.PinSignal signal, Analog.BaseLib.Pin.BasePin.PinData data) {
            if ( this.PinCount == 0 ) {
                data = Analog.BaseLib.Pin.BasePin.PinData.FLOAT64;
            }
            return base.MakePin(dir, signal, data);
        }

        public override ArrayList Code {
            get {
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
                // Unlike the one-shot blocks, this writes BlockSize itself, not BlockSize - 1; a
                // BlockSize of 64 emits 64.
                block.Add( $"////////////////////{BlockSize}////////////////////////////////{Text}///////////////////////////" );
                block.Add( "/" );
                block.Add( "_" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                block.Add( "////////////////////////////////" );
                // Text is spliced in a second time here, so both lines name the same value.
                block.Add( $"{Text}////////" );
                block.Add( "/" );
                return block;
            }
        }
    }
}
