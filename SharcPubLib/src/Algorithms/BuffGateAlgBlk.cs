/*
 * Block-sized form of the buffer gate, built on BuffGateAlg. It keeps the base pin creation. Code
 * walks Pins in index order, emits a 14-line group for each input pin, and ends with one closing
 * line. The output depends on the pin layout, BlockSize and Text.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

namespace SharcPubLib {
    /// <summary>
    /// BuffGateAlg
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Buffer Gate (Block)")]
    public class BuffGateAlgBlk : BuffGateAlg, IBlockAlg {

        public BuffGateAlgBlk() : base() {}
        /// <summary>
        /// This is the deserialization constructor, and the base class restores all state.
        /// </summary>
        public BuffGateAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context) {}

        public override ArrayList Code {
            get {
                ArrayList block = new ArrayList();
                for ( int i = 0; i < PinCount; ++i ) {
                    // The as cast gives null for any entry that is not a BasePin, and reading
                    // Direction on it then throws NullReferenceException. Only input pins produce
                    // a group.
                    if ( (this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input ) {
                        block.Add( "////////////////////////////////" );
                        block.Add( $"////////////////////////////////////{i}/////////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        // The next pin's index is written here. Input 0 writes 0 above and 1 here.
                        block.Add( $"////////////////////////////////////{i + 1}/////////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( "////////////////////////////////////" );
                        // This line carries BlockSize - 1, Text and i. For BlockSize 32 at input
                        // 1, it holds 31 and 1.
                        block.Add( $"////////////////////{BlockSize - 1}////////////////////////////////{Text}////////////////////////////////{i}/////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( "////////////////////////////////" );
                        block.Add( $"{Text}////////////////////////////////{i}////////////////////////////////" );
                        block.Add( "/////////////////////////////////" );
                    }
                }
                // This line is always written once, even when no pin is an input.
                block.Add( "////////////////////////////////" );
                return block;
            }
        }
    }
}
