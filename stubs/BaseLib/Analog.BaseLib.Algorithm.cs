// Stand-in for the host's Analog.BaseLib.Algorithm: BaseAlgorithm, the base of every block
// placed on an IC, and its attributes.
using System;
using System.Collections;

namespace Analog.BaseLib.Algorithm
{
    [Serializable]
    public abstract class BaseAlgorithm
    {
        /// <summary>The block's code lines, as the IC's code generator emits them.</summary>
        public virtual ArrayList Code => new ArrayList();
    }
}
