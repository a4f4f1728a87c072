/*
 * A block variant of the designer algorithm. It adds only the IBlockAlg interface and takes all
 * its behavior, including zero memory sizes and empty code, from DesignSharcVDSPAlg.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Analog.BaseLib.Algorithm;
using SharcPubLib;
using Analog.BaseLib.IC;

namespace SharcDesignerVDSP
{
    /* This class and its associated body of code is obsolete and no longer in use. Use pre-v1.8.4 libraries.
     */ 
    [Serializable]
    [Obsolete]
    [AlgFriendlyName("SHARC Algorithm Designer (Block)")]

    public class DesignSharcAlgBlk : DesignSharcVDSPAlg, IBlockAlg
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DesignSharcAlgBlk()
        {
        }
        /// <summary>
        /// Binary deserialization needs this constructor to rebuild the object; it passes the data
        /// on unchanged to the base class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DesignSharcAlgBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
