/*
 * Defines a block-processing cross multiplexer that keeps one gain value per repeat, sizes its
 * target memory from the repeat and output counts, and generates its assembly listing as text.
 * ReserveResources and ReturnResources grow and shrink the per-repeat list, and ReceiveData
 * indexes into that list with the address it is given, so a repeat must be reserved before its
 * gain arrives. Each received gain is stored, packed and written to the running processor, and
 * then the transfer function is recalculated. The Code property reads pin directions, RepCount,
 * NumberOfOutputs, BlockSize and Text each time it is read, so the listing follows the block's
 * current configuration.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using SharcPubLib;
using RALDARENCtrls;
using Analog.BaseLib.IC;


namespace SharcPubLib
{
	/// <summary>
	/// CrossMuxAlgo class.
	/// </summary>
  [Serializable]
	[TreeToolBoxAtt("Multiplexers.CrossMux.No Slew (Standard)")]
	[AlgFriendlyName("Cross Mux (Block)")]
	[Pins(1, 1)]
	
  public class CrossMuxAlgo : MultiBaseSharcAlgorithm, ICrossMux, ISharcDSP, ISharc46xDSP , IBlockAlg
  {
    #region Protected members

    #region ISharcDSP Members


    /// <summary>
    /// Called once per repeat; each call appends a fresh entry with a zero scale, so
    /// gendataarr.Count tracks how many repeats have been reserved. It always reports success.
    /// </summary>
    public override bool ReserveResources(int b)
    {
      AlgDataStructure gendata=new AlgDataStructure();
      gendataarr.Add(gendata);
      return true;
    }
    /// <summary>
    /// Removes only the newest entry, and only while the list holds more entries than RepCount:
    /// with RepCount 3, a list of 5 loses one entry per call until it holds 3, and further calls
    /// leave it unchanged.
    /// </summary>
    public override void ReturnResources()
    {
      if (gendataarr.Count==0)
        return;

      if (gendataarr.Count>RepCount)
        gendataarr.RemoveAt(gendataarr.Count-1);
      return;
    }


    /// <summary>
    /// Expects dataarr[0] to be the gain as a double and dataarr[1] to be the repeat index as an
    /// int; that index selects both the stored entry and the target address.
    /// </summary>
    public override void ReceiveData(System.Collections.ArrayList dataarr,int repcount)
    {
      try
      {
        int address=(int)dataarr[1];
        AlgDataStructure genData = (AlgDataStructure)gendataarr[address];
        genData.scale = (double)dataarr[0];

        // The parameter name joins Text, "DAUMUX" and the index, so a block named Mux1 that
        // receives index 2 writes the parameter Mux1DAUMUX2.
        FixInt32Package package=new FixInt32Package(this,Dsp,"",32,0,address,"DAUMUX"); 
        package.DoubleValue =(genData.scale);
			 package.mode=1;
        package.parameterName=Text+"DAUMUX"+address.ToString();
        package.address=(uint)address;
        // The value is written to the processor before the transfer function is recalculated. If
        // any cast, lookup or write throws, the catch passes the exception on to the caller and the
        // remaining steps are skipped.
        Dsp.Write(package);
        CalculateTF();
      }
      catch
      {
        throw;
      }
			
    }



    #endregion

    // Data structure for repeated parameters
    private class AlgDataStructure
    {
      public double scale;
    }

    /// <summary>
    /// One entry per reserved repeat, indexed by the address passed to ReceiveData. Both
    /// constructors, including the serialization one, start it empty, so entries come only from
    /// ReserveResources.
    /// </summary>
    private ArrayList gendataarr;

    #endregion

    #region Public members

    #region Memory sizes
    /// <summary>
    /// State Int memory
    /// </summary>
    public override long SizeState32Mem
    {
      get
      {
        // One word for each output
        return NumberOfOutputs;
      }
    }
    /// <summary>
    /// State 48 memory
    /// </summary>
    public override long SizeState48Mem
    {
      get
      {
        return 0;
      }
    }
    /// <summary>
    /// Parameter memory, per repeat
    /// </summary>
    public override long SizeParamMem
    {
      get
      {
        // one word for parameter for each input
        return RepCount;
      }
    }
    /// <summary>
    /// Circular Int memory
    /// </summary>
    public override long SizeCirc32Mem
    {
      get
      {
        return 0;
      }
    }
    /// <summary>
    /// Circular 48 memory
    /// </summary>
    public override long SizeCirc48Mem
    {
      get
      {
        return 0;
      }
    }
    /// <summary>
    /// Scratch memory (shared)
    /// </summary>
    public override long SizeScratchMem
    {
      get
      {
        // one word for each input
        return RepCount;
      }
    }
    /// <summary>
    /// Scratch PM memory (shared)
    /// </summary>
    public override long SizeScratchMemPM
    {
      get
      {
        // one word for each output
        return NumberOfOutputs;
      }
    }

    /// <summary>
    /// Code generation of the algorithm.
    /// This code is assembled and off-loaded to the target.
    /// </summary>
    public override ArrayList Code
    {
      get
      {
        ArrayList assarr = new ArrayList();
        assarr.Add("#define USE_BLOCKS \t1\n");
        assarr.Add("#define BUFFER_LENGTH "+PinCount+"\n");

        // Inputs and outputs are numbered separately, in pin order. For pins in/out/in/out, the
        // inputs become XCALC_GAIN_0 and XCALC_GAIN_1 and the outputs out0 and out1, while the pin
        // buffers keep the raw pin index.
        int inputPinNumber=0;
        int outputPinNumber=0;
        for(int i=0;i<PinCount;i++)
        {
          if((Pins[i] as BasePin).Direction==BasePin.PinDirection.Input)
          {
            assarr.Add(".external \tgetDataPointersBlock;\n");
            assarr.Add(".external \tpin"+i+"_buf;\n");
            assarr.Add(".external \tin_type;\n");
            assarr.Add(".external \tin_circ_length;\n");
            assarr.Add(".import \tXCALC_GAIN_"+(inputPinNumber++)+";\n");
          }
        }
        // Outputs are declared only after every input, so output symbols follow all input symbols
        // whatever the pin order.
        for(int i=0;i<PinCount;i++)
        {
          if((Pins[i] as BasePin).Direction==BasePin.PinDirection.Output)
          {
            assarr.Add(".external \tpin"+i+"_buf;\n");
            assarr.Add(".external \tout"+(outputPinNumber++)+"_generic_addr;\n");
          }
        }
        assarr.Add(".import \tgetDataPointersBlock;\n");
        assarr.Add(".section/pm seg_pmco;\n");
        // Labels carry Text as a prefix, so each block instance emits its own label names.
        assarr.Add("lcntr="+RepCount+", do "+Text+"_loop until lce;\n");
        assarr.Add("ax0=dm(i0,m0);\n");
        assarr.Add("ay0=dm(i1,m1);\n");
        assarr.Add("af=ax0+ay0;\n");
        assarr.Add("dm(i2,m2)=af;\n");
        assarr.Add("m0=0;\n");
        assarr.Add("i0=dm(in_type);\n");
        assarr.Add("l0=dm(in_circ_length);\n");
        assarr.Add("call getDataPointersBlock(db);\n");
        assarr.Add("r15=l0;\n");

        assarr.Add("m7=1;\n");
        // Loop counts are integer divisions of BlockSize: a BlockSize of 64 gives 32 iterations
        // here and 16 in the copy loop, and an odd size drops the remainder.
        assarr.Add("lcntr="+(BlockSize/2)+", do "+Text+"_inLoop until lce;\n");
        assarr.Add("f0=dm(i0,m7);\n");
        assarr.Add(Text+"_inLoop: dm(i4,m7)=f0;\n");
        assarr.Add("modify(i0,m7);\n");
        assarr.Add(Text+"_inputIndex: r0=dm(i0,m0);\n");
        assarr.Add("r1=dm(i1,m1);\n");
        assarr.Add("f0=f0+f1;\n");
        assarr.Add("dm(i4,m7)=f0;\n");
        assarr.Add("lcntr="+NumberOfOutputs+", do "+Text+"_outLoop until lce;\n");
        assarr.Add("f1=dm(i1,m1);\n");
        assarr.Add("f0=f0*f1;\n");
        assarr.Add("dm(i4,m4)=f0;\n");
        assarr.Add("modify(i1,1);\n");
        assarr.Add("r0=dm("+Text+"_inputIndex);\n");
        assarr.Add("ax0=dm(i0,m0);\n");
        assarr.Add("call getDataPointersBlock(db);\n");
        assarr.Add("r15=l0;\n");
        assarr.Add("m7=1;\n");
        assarr.Add("lcntr="+(BlockSize/4)+", do "+Text+"_copyLoop until lce;\n");
        assarr.Add("f0=dm(i0,m7);\n");
        assarr.Add(Text+"_copyLoop: dm(i4,m7)=f0;\n");
        assarr.Add("modify(i0,m7);\n");
        assarr.Add(Text+"_outLoop: r0=pass r0;\n");
        // The extra nop is emitted only when the target processor implements ISharc46xDSP.
        if(Dsp is ISharc46xDSP)
          assarr.Add("nop;\n");
        assarr.Add(Text+"_result: r0=dm(i0,m0);\n");
        assarr.Add("m0="+NumberOfOutputs+";\n");
        assarr.Add("r0=r0-"+(-RepCount)+";\n");
        assarr.Add(".extern getDataPointersBlock;\n");
        return assarr;
      }
    }
    #endregion

    /// <summary>
    /// One more than the repeater's count: a RepeatCount of 3 gives 4 outputs, which also sets the
    /// state and scratch PM sizes and the output loop count.
    /// </summary>
    public int NumberOfOutputs { get { return (int)RepeaterM.RepeatCount + 1; } }



    #endregion

    #region Public / overriden methods
    /// <summary>
    /// Default constructor
    /// </summary>
    public CrossMuxAlgo() : base()
    {
      gendataarr=new ArrayList();
    }

    /// <summary>
    /// Serialization constructor
    /// </summary>
    public CrossMuxAlgo(SerializationInfo info, StreamingContext context) : 
      base(info, context)
    {
      gendataarr=new ArrayList();
    }

    #endregion
  }
}
