/*
 * A one-input, many-output mono switch that routes its input to a selected channel.
 * ReserveResources adds one per-bank record holding a scale, and ReturnResources drops the newest
 * one, so the list works as a stack that must reach RepCount entries before ReceiveData or
 * CalculateTF index it. ReceiveData stores each bank's incoming value as that record's scale and
 * writes the index of the last nonzero value as the channel parameter. CalculateTF then gives each
 * output pin a transfer function built from the input and that bank's scale. Code emits a define,
 * a channel variable and a size increment for each output pin.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using Analog.ComplexN;
using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
    #region Lean Algorithm

    /// <summary>
    /// Summary description for DeMuxMonoSwitch.
    /// </summary>
    [Serializable()]
    [PinsAttribute(1, 1)]
    [TreeToolBoxAtt("Demultiplexers.Switch.No Slew (Standard).1 Ch")]
    [PinNameAtt(new string[] { "Input" }, new string[] { "Output", "Output" })]
    [AlgFriendlyName("1xN Mono DeMux Switch")]
    public class DeMuxMonoSwitch : BaseSharcAlgorithm, RALDARENCtrls.IDeMux, ISharcDSP, ISharc46xDSP
    {
        /// <summary>
        /// These private member data variables are for performance reason. They are allocated
        /// permanently, not local in the functions. It is faster
        /// </summary>
        FixInt32Package pack;
        // One record per reserved bank. ReceiveData fills the scales, and CalculateTF reads them
        // by the same index as the output pins.
        private ArrayList gendataarr;
        // Working arrays kept as fields and rebuilt on each CalculateTF call.
        private ComplexArr data;
        private ComplexArr result,state;

        public override long SizeState32Mem
        {

            get
            {
                return 0;
            }
        }
        public override long SizeState48Mem
        {

            get
            {
                return 0;
            }
        }
        // One parameter word: the selected channel index at address 0.
        public override long SizeParamMem
        {

            get
            {
                return 1;
            }
        }
        public override long SizeCirc32Mem
        {

            get
            {
                return 0;
            }
        }
        public override long SizeCirc48Mem
        {

            get
            {
                return 0;
            }
        }


        /// <summary>
        /// In this case all banks have the same simplex algorithm data structure.
        /// =======================================================================
        /// The lean algorithm supports certain structure. 
        /// Typically there is an array list, where for each bank the needed data is stored//
        /// This is be the case when Demultiplexer respond with more than on output
        /// </summary>
        public override bool ReserveResources(int b)
        {
            // Each call pushes exactly one record whatever b is, so n calls are needed before
            // banks 0 to n - 1 can be used.
            AlgDataStructure ads = new AlgDataStructure();
            gendataarr.Add(ads);

            return true;
        }
        public override void ReturnResources()
        {
            // Removes the most recent record. On an empty list, RemoveAt(-1) throws
            // ArgumentOutOfRangeException.
            gendataarr.RemoveAt(gendataarr.Count - 1);
        }

        public DeMuxMonoSwitch()
        {
            gendataarr = new ArrayList();
        }

        public DeMuxMonoSwitch(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The list is created here as well, because this deserializing constructor does not
            // run the default one.
            gendataarr = new ArrayList();
        }

        #region Lean Algorithm Interface Methods

        //=====
        private void InitializePack(int rep)
        {
            // A fresh package with an empty name is created on every ReceiveData call. Its name
            // and value are set only when a nonzero entry is found.
            pack = new FixInt32Package(this, Dsp, "", 32, 0, -1, "_Sw_Channel");
        }
        /// <summary>
        /// This method will be called, wheneever this algorithm's generic data is written 
        /// to the DSP. This algorithm is responsible to write its generic data 
        /// to the Hardware. For each bank there is a separate generic data handler
        /// </summary>
        public override void ReceiveData(System.Collections.ArrayList dataarr, int repcount)
        {
            // When the master-mode check returns true, nothing is written and the transfer
            // functions are left as they are.
            if (BaseBlockMasterMode("ReceiveData(System.Collections.ArrayList dataarr, int repcount)"))
                return;

            try
            {
                InitializePack(dataarr.Count);

                // Each entry must be a boxed double, and gendataarr must hold at least as many
                // records. With {0.0, 1.0, 0.0}, bank 1 gets scale 1 and the channel value becomes
                // 1. With {1.0, 0.0, 1.0}, the last nonzero entry wins and channel 2 is selected.
                for (int i = 0; i < dataarr.Count; i++)
                {

                    AlgDataStructure ds = (AlgDataStructure)gendataarr[i];
                    ds.scale = (double)dataarr[i];

                    if ((double)dataarr[i] != 0)
                    {
                        pack.DoubleValue = (double)i;
                        pack.mode = 1;   // set data only as absolute
                        pack.parameterName = Text + "_Sw_Channel";
                        pack.address = 0;
                    }
                }
                // The package is written once after the loop, whatever repcount is. If every entry
                // is zero, it is written without a value or name set by this method.
                Dsp.Write(pack);

                CalculateTF();
            }
            catch
            {
                throw;
            }
        }

        public override void CalculateTF()
        {
            if (BaseCalcTFMasterMode("CalculateTF()"))
            {
                // The result is cleared first. If the input pin has no transfer function, the
                // method returns without sending anything to the outputs.
                result = null;

                if (((BasePin)Pins[0]).TFarr == null)
                    return;

                // data is built on the input's frequency grid (WArr) and then has the input
                // transfer function added to it.
                data = new ComplexArr(((BasePin)Pins[0]).TFarr.WArr);
                data = data + ((BasePin)Pins[0]).TFarr;

                // Output pins start at index 1 because pin 0 is the input read above, so RepCount
                // + 1 pins and RepCount records are needed.
                for (int i = 0; i < RepCount; i++)
                {
                    AlgDataStructure ds = (AlgDataStructure)gendataarr[i];
                    result = new ComplexArr(data.WArr);
                    state = new ComplexArr(data.WArr, 0);
                    // Each output's transfer function is the input multiplied, through state, by
                    // that bank's scale, so it follows the value ReceiveData last stored for the
                    // bank.
                    result = result + (state * ds.scale) * data;
                    ((BasePin)Pins[i + 1]).TFarr = result;
                    ((BasePin)Pins[i + 1]).SendToOpposedPin();
                }
            }
        }


        public override ArrayList Code
        {
            get
            {
                if (BaseCodeBlockMasterMode("Code-Get"))
                {
                    ArrayList retarr = new ArrayList();

                    // Only output pins produce define lines. Each one adds a define mapping the pin
                    // name to Sw_Channel. A single channel variable set to -1 and a one-word increase
                    // of the block's bsz_ symbol follow once for the whole block.
                    for (int i = 0; i < PinCount; i++)
                        if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Output)
                        {
                            retarr.Add("#define "+(Pins[i] as BasePin).Name+"    Sw_Channel");
                        }
                    retarr.Add(".VAR    " + Text + "_Sw_Channel = - 1;");
                    retarr.Add("bsz_" + Text + "=bsz_" + Text+" + 1;");
                    return retarr;
                } return new ArrayList();
            }
        }

        #endregion Lean Algorithm Interface

        // Per-bank record whose scale holds the value last received for that bank.
        private class AlgDataStructure
        {
            public double scale;

            public AlgDataStructure()
            {
            }
        }
    }

    #endregion Lean Algorithm
}
