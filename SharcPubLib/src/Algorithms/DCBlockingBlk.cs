/*
 * Gives the per-block form of the DC-blocking filter. It reuses every DCBlocking setting except
 * the 32-bit state size, which it scales with the pin count. Like the base, its ReceiveData sends
 * nothing.
 */
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
    /// <summary>
    /// This is a simple first order filter.
    /// f0(n) = f0(n-1) + x(n-1) - x(n)
    /// y(n) = f0
    /// </summary>
    [System.Serializable]
    [AlgFriendlyName("DC-Blocking (Block)")]
    public class DCBlockingBlk : DCBlocking, Analog.BaseLib.Algorithm.IBlockAlg
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DCBlockingBlk()
            : base()
        {
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DCBlockingBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        /// <summary>
        /// Sets memory tags and instructions to be used in code generation
        /// </summary>
        /// <param name="rarr"></param>
        /// <param name="repcount"></param>
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
        }
     
        /// <summary>
        /// Integer division rounds an odd pin count down: two pins give 2 words, three give 2, and
        /// four give 4.
        /// </summary>
        public override long SizeState32Mem { get { return 2 * (PinCount / 2); } }
    }
}
