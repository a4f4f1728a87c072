/*
 * Describes a processing block with adjustable pin counts and memory sizes, which the design tool
 * reads when it lays out target memory. Pin counts start at one input and one output. Only
 * ChangeAlgorithm changes them, using a flat table of method records, and the size and pin-count
 * overrides report the results. Saving stores only the two pin counts, so the data and parameter
 * sizes read as zero after loading until ChangeAlgorithm runs again. Code generation and data
 * reception do nothing, so the block adds no assembly lines.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using Analog.BaseLib;
using System.Windows.Forms;
using Analog.BaseLib.Algorithm;



namespace SharcPubLib {
    /// <summary>
    /// ExtModuleAlgo, this is the algorithm created for the ext module
    /// </summary>

	[Serializable()]
	[TreeToolBoxAtt("External Module")]
	[AlgFriendlyName("External Module ")]
	[Pins(1,1)]
	public class ExtModuleAlgo : BaseSharcAlgorithm,IExt,Analog.BaseLib.IC.ISharcDSP,Analog.BaseLib.IC.ISharc46xDSP
	{
        /// <summary>
        /// Reported by InputPinCount; set to 1 on construction and rewritten by ChangeAlgorithm.
        /// </summary>
        private int _ipin;
        private int _opin;
        /// <summary>
        /// Parameter-memory size in words, returned by both SizeParamMem and SizeParameterMem; zero
        /// until a method record is applied.
        /// </summary>
        private int _sizpm;
        /// <summary>
        /// Data-memory size in words, returned by SizeState32Mem; ChangeAlgorithm sets it to the
        /// record's data size plus its input-pin count.
        /// </summary>
        private int _sizdm;
        /// <summary>
        /// Both constructors allocate one element and nothing here resizes it.
        /// </summary>
        private double[] _parambuffer;

        #region constructors


        public override long SizeState32Mem // size of the memory (words) to define in the state32 file
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _sizdm; }
        }
        public override long SizeState48Mem // not used here, but can be used for extendedprecision 
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        public override long SizeParamMem // used for the param mem in int
        { 
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _sizpm; } // size of the param memory (words) to define in the state32 file
        }
        public override long SizeCirc32Mem // size of the memory (words) to define in the state32 file
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; } 
        }

        public override long SizeCirc48Mem // not used here, but can be used for extendedprecision 
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }
        public override long InputPinCount 
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _ipin; }
        }// number of ipin                

        public override long OutputPinCount { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return _opin; } }// number of output pins

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public ExtModuleAlgo():base()
		{
            _ipin = 1;
            _opin = 1;
            _parambuffer = new double[1];
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public ExtModuleAlgo(SerializationInfo info,StreamingContext context):base(info,context)
		{
            // These keys must match the ones GetObjectData writes; if either key is missing,
            // GetInt32 throws and the load fails.
            _ipin = info.GetInt32("_ipin");
            _opin = info.GetInt32("_opin");
       

            _parambuffer = new double[1];

			// Shown every time a saved block of this type is loaded, because no check comes before
			// it.
			Analog.Logging.SigmaMessageBox.Show("Warning: The data you are currently viewing may not be up to date.This means some of your changes may have been loss and your layout may not be displayed properly.\n", "Inconsistency found in the file", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override void GetObjectData(SerializationInfo info,StreamingContext context)
		{
			try
			{
				// Base data is written first, then the two pin counts under the keys the
				// deserializing constructor reads; sizes and the parameter buffer are not stored.
				base.GetObjectData(info,context);
                info.AddValue("_ipin", _ipin);
                info.AddValue("_opin", _opin);

            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Read by ChangeAlgorithm as records of five entries: name (string), input pins, output
        /// pins, data size and parameter size (boxed ints). If the count is not a multiple of five,
        /// indexing the last partial record throws.
        /// </summary>
        ArrayList methodArray = new ArrayList(); //array of methods for the GUI

        /// <summary>
        /// returns a list with all the methods available to generate code for this algorithm
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public ArrayList GetAvailableResources()
        {
            // Returns a new, empty list on every call, so no methods are offered for this block.
            ArrayList list = new ArrayList();
            return list;
        }

        /// <summary>
        /// It´s called when the user selects a method from the list, it should update the pins count or any other consequences of changing the method
        /// </summary>
        /// <param name="AlgoName">name of the selected method</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void ChangeAlgorithm(string AlgoName)
        {
			ELFObjFileManager objFileManager = new ELFObjFileManager(); //object file manager to get the info in the .obj files from the dsp programs

            // Steps five entries at a time. Every record whose name matches is applied, so with
            // duplicate names the last one wins; with no match nothing changes.
            for (int i = 0; i < methodArray.Count; i += 5)
            {
                if ((string)methodArray[i] == AlgoName) // if the name is the same as in the list of methods
                {
                    int ipin = (int)methodArray[i + 1];
                    int opin = (int)methodArray[i + 2];

                    // Splits the record's count against the current one. With current 1 and record
                    // 3, ipin becomes 2 (the extra pins) and _ipin becomes 0. With current 4 and
                    // record 2, _ipin becomes 2 and ipin becomes 0. Outputs are split the same
                    // way.
                    if (ipin >= _ipin) // ipin stuff
                    {
                        ipin -= _ipin;
                        _ipin = 0;
                       
                    }
                    else
                    {
                        _ipin -= ipin;
                        ipin = 0;
                    }
                    if (opin >= _opin) // opin stuff
                    {
                        opin -= _opin;
                        _opin = 0;
                    }
                    else
                    {
                        _opin -= opin;
                        opin = 0;
                    }
                 
                    // While RepCount is 1 the pin fields hold only the differences from above;
                    // after RepCount becomes 2 they hold the record's full counts. Keep these
                    // assignments in this order relative to the two RepCount settings.
                    RepCount= 1; // get the info from repcount = 1
   
                    _ipin = ipin;
                    _opin = opin;
                    // One extra word per input pin is added to the record's data size: data size
                    // 10 with 3 inputs gives 13.
                    _sizdm = (int)methodArray[i + 3] + (int)methodArray[i + 1];
                    _sizpm = (int)methodArray[i + 4];


                    RepCount = 2; // get the info from repcount = 2

                    // The record's full counts replace the differences and are what InputPinCount
                    // and OutputPinCount report from now on.
                    _ipin = (int)methodArray[i + 1];
                    _opin = (int)methodArray[i + 2];

                } 

             }


        }

        /// <summary>
        /// Returns the same array instance each time, so a caller writing into it changes this
        /// block's buffer.
        /// </summary>
        public double[] ParamBuffer { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return _parambuffer; } }


        public int SizeParameterMem { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return _sizpm; } }

        #region build methods
        /// <summary>
        /// Receives the data from the BuildT method
        /// </summary>
        /// <param name="dataarr"> the data obtained in the BuildT</param>
        /// <param name="repcount"> repcount when this was called</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override void ReceiveData(ArrayList dataarr, int repcount)
        {
        }

        /// <summary>
        /// Write the code of the algorithm
        /// Write the code of the algorithm
        /// </summary>
public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Nothing is added, so callers always receive an empty list.
                ArrayList pcode = new ArrayList();





                return pcode;
            }
        }
        #endregion



    }
}
