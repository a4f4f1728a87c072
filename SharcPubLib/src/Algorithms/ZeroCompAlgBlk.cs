/*
 * Block-sized form of the zero comparator, built on ZeroCompAlg. It does not override MakePin, so
 * every pin keeps the data type it was created with. Code walks Pins in index order and emits one
 * group of lines for each input pin. It then appends a single closing line.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

namespace SharcPubLib {
    /// <summary>
    /// ZeroCompAlg
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Zero Comparator")]
    public class ZeroCompAlgBlk : ZeroCompAlg, IBlockAlg {

        public ZeroCompAlgBlk() : base() {}
        /// <summary>
        /// This is the deserialization constructor. The pins and other state come back through the
        /// base class.
        /// </summary>
        public ZeroCompAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context) {}

        public override ArrayList Code {
            get {
                ArrayList block = new ArrayList();
                // The loop runs over every pin, but output pins add nothing. Each entry must be a
                // BasePin, or the cast throws InvalidCastException.
                for ( int i = 0; i < PinCount; ++i ) {
                    BasePin pin = (BasePin) this.Pins[i];
                    if ( pin.Direction == BasePin.PinDirection.Input ) {
                        block.Add( "////////////////////////////////" );
                        // The group holds the input's own index and, two lines later, the next
                        // index. Input pin 0 writes 0 here and 1 below.
                        block.Add( $"////////////////////////////////////{i}/////////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( $"////////////////////////////////////{i + 1}/////////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( "_" );
                        block.Add( "////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        // BlockSize - 1, Text and the pin index all go into this line. With
                        // BlockSize 64 and input 2, it carries 63 and 2.
                        block.Add( $"////////////////////{BlockSize - 1}////////////////////////////////{Text}////////////////////////////////{i}/////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( $"{Text}////////////////////////////////{i}////////////////////////////////" );
                        block.Add( "/////////////////////////////////" );
                    }
                }
                // This closing line is written once, after all groups. With no input pins, the
                // list holds only this line.
                block.Add( "////////////////////////////////" );
                return block;
            }
        }
    }
}
