/*
 * Gives every SHARC processing block a serialization constructor and a typed view of the processor
 * that owns the block's cell.
 */
using Analog.BaseLib.Pin;
using Analog.BaseLib.Util;
using System;
using System.Windows.Forms;
using Analog.BaseLib.Mem;
using Analog.BaseLib.ASC;
using Analog.BaseLib.IC;
using Analog.BaseLib.Folder;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
    /// <summary>
    /// Base Algorithm Class for all Sharc Algorithms.
    /// </summary>
    [Serializable]
    public abstract class BaseSharcAlgorithm : BaseAlgorithm, ISharcGoType
    {

        protected BaseSharcAlgorithm()
        {
        }

        public BaseSharcAlgorithm(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public override ISharcDSP Dsp
        {
            get
            {
                // Yields null rather than failing when the cell's DSP is not an ISharcDSP, so
                // callers that dereference Dsp need a SHARC target.
                if ( (base.Cell.GetDSP()) is ISharcDSP)
                {
                    return base.Cell.GetDSP() as ISharcDSP;
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
