/*
 * The algorithm paired with the designer cell. It reserves no memory of any kind, always succeeds
 * in reserving resources, ignores incoming data and produces no code. Its only active work is
 * closing the cell's designer window when its resources are returned. Closing the window raises
 * the cell's Closed handler, which clears the cell's window reference.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using SharcPubLib;

namespace SharcDesignerVDSP
{
    [Serializable]
    // Now obsolete
    [Obsolete]
    [DebugAttr(true)]
    [TreeToolBoxAtt("Algorithm Design")]
    // to declare what is the alg that will be instantiated by the cells..
    [AlgFriendlyName("SHARC Algorithm Designer")]
    [PinsAttribute(0, 0)]

    public class DesignSharcVDSPAlg : BaseSharcAlgorithm, ISharcDesignerVDSP, ISharcDSP, ISharc46xDSP
    {
        /// <summary>
        /// All five memory sizes are zero, so no state, parameter or circular memory is set aside
        /// for this algorithm.
        /// </summary>
        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0;}
        }
        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }


       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DesignSharcVDSPAlg()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DesignSharcVDSPAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        /* Based on the incoming knowledge of the structure of the data,
        * this algorithm should process & pack the data and create the AlgStateVariables
        * to be sent to its DependencyCollection objects (SS
        */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList arr, int repcount)
        {
        }

        /* The SSs need to create themselves as the CodeGen method creates objects that need to be passed.
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int blockSize)
        {
            // Nothing is reserved, so this always reports success whatever the block size.
            return true;

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
            // Close the child form when the cell/algorithm is closed or deleted
            DesignSharcVDSP cell = base.Cell as DesignSharcVDSP;
            if (cell.DesignWin != null)
            {
                cell.DesignWin.Close();
            }
        }



        public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get 
            {
                // A new empty list is returned on every read, so anything a caller adds to it is
                // not seen by later reads.
                return new ArrayList();
            }
                        
        }

    }
}
