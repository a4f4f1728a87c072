/*
 * Emits the block-mode code listing for a two-channel mixer; gains and response handling come from
 * TwoChannelMixer. The listing declares two inputs on pins 1 and 2 with buffers B0 and B1 and one
 * output on pin 0. It then calls the multiply routine and the output copy routine, both counted by
 * RepCount.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Analog.BaseLib.IC;

namespace SharcPubLib {
	[Serializable, AlgFriendlyName("2 Channel Mixer (Block)")]
	public class TwoChannelMixerBlk : TwoChannelMixer, IBlockAlg {
		public TwoChannelMixerBlk() {
		}
		public TwoChannelMixerBlk(SerializationInfo info, StreamingContext context) : base(info, context) {
		}

		#region Code
		public override ArrayList Code {
			get {
				ArrayList code = new ArrayList();

				code.Add(ALGOBLK);
				code.Add("InPins 2;");
				// The "B#" is the number of the block buffer, if any, attached to the pin according to the order declared.
				// "PIN#" is the actual pin number on the algorithm as defined in code by visiting other algorithms
				// attached to this one.
				code.Add(INPIN);
				code.Add("PIN1;");
				code.Add(BLOCKSIZE);
				code.Add("B0;");
				code.Add(INPIN);
				code.Add("PIN2;");
				code.Add(BLOCKSIZE);
				code.Add("B1;");
				code.Add("OutPins 1;");
				code.Add("PIN0;");
				code.Add("O0;");
				code.Add("ExtFns " + 42 + " " + 42 + ";");// Ext functions

				code.Add("");
				// Both calls take RepCount as their count, whereas the N-channel block passes half
				// the block size.
				code.Add("CALL fixibufmult (I0," + RepCount + ",B0,B1,O0);			// algorithm function");
				code.Add("CALL fixobuf_2par (I1," + RepCount + ",O0,B0);		// B0 is arbitrary");

				code.Add("");
				code.Add(RETSTR);

				return code;
			}
		}
		#endregion
	}
}
