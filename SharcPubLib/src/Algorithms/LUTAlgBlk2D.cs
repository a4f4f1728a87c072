/*
 * Maps a pair of index inputs through a two-dimensional table held by the block's cell. It sends
 * parameters to the processor and emits its assembly listing. SetParamFlags arms a full write. The
 * next ReceiveData then writes both index words and records the table size. Later calls resend
 * only the table, and only while that size is unchanged. Memory is reserved only as parameter
 * memory, laid out as the two indexes followed by the table.
 */
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using System;
using System.Collections;
using System.Runtime.Serialization;
namespace SharcPubLib
{
    [PinNameAtt(new string[]
    {
        "Table Index-X",
        "Table Index-Y"
    }, new string[]
    {
        "Table Output"
    })]
    [Analog.BaseLib.Algorithm.PinsAttribute(2, 1)]
    [AlgFriendlyName("LUT-2D (Index Limit Protection - Block)")]
    [TreeToolBoxAtt("Look Up Tables.2D.Index Limit Protection")]
    [Serializable]
    public class LUTAlgBlk2D : BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, RALDARENCtrls.I2DLookupTable, IBlockAlg
    {
        // Set by SetParamFlags. While true, the next ReceiveData writes both index words and
        // records tabSize, then clears it.
        protected bool PackAllParams;
        // Table element count recorded at the last full write. Later table writes go ahead only
        // while the current count still equals it.
        protected int tabSize;
        private Analog.BaseLib.IC.FixInt32Package pack;
        private FloatArrayPackage packarr;
        // No state or circular memory is reserved. Among the size properties, only parameter
        // memory is nonzero.
        public override long SizeState32Mem
        {
            get
            {
                return 0L;
            }
        }
        public override long SizeState48Mem
        {
            get
            {
                return 0L;
            }
        }
        // Index-X at address 0 and Index-Y at address 1, then the table from address 2. For
        // example, a 4 by 3 table gives 12 + 2 = 14.
        public override long SizeParamMem
        {
            get
            {
                return this.TableSize + 2;
            }
        }
        public override long SizeCirc32Mem
        {
            get
            {
                return 0L;
            }
        }
        public override long SizeCirc48Mem
        {
            get
            {
                return 0L;
            }
        }
        public LUTAlgBlk2D()
        {
        }
        public LUTAlgBlk2D(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        // The product of the cell's X and Y element counts. The cast throws InvalidCastException
        // if Cell is not a TableLookupElements2D.
        protected int TableSize
        {
            get
            {
                return ((RALDARENCtrls.TableLookupElements2D)this.Cell).NumberOfElementsInTableX * ((RALDARENCtrls.TableLookupElements2D)this.Cell).NumberOfElementsInTableY;
            }
        }
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // The two pins made while PinCount is 0 or 1 carry block data, whatever data value the
            // caller passed.
            if (base.PinCount == 0 || base.PinCount == 1)
            {
                data = BasePin.PinData.BLOCK;
            }
            return base.MakePin(dir, signal, data);
        }
        public override void SetParamFlags()
        {
            this.PackAllParams = true;
        }
        // rarr holds the X index at [0], the Y index at [1] and the table values from [2] on. The
        // index words must be written before the table, because the table write depends on the
        // tabSize recorded there.
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                if (this.PackAllParams)
                {
                    this.pack = new Analog.BaseLib.IC.FixInt32Package(this, base.Dsp, base.Text + ".Index-X", 32, 0, -1, ".Index-X");
                    this.pack.DoubleValue = (double)rarr[0];
                    this.pack.mode = 1;
                    this.pack.address = 0u;
                    base.Dsp.Write(this.pack);
                    this.pack = new Analog.BaseLib.IC.FixInt32Package(this, base.Dsp, base.Text + ".Index-Y", 32, 0, -1, ".Index-Y");
                    this.pack.DoubleValue = (double)rarr[1];
                    this.pack.mode = 1;
                    this.pack.address = 1u;
                    base.Dsp.Write(this.pack);
                    this.tabSize = this.TableSize;
                    this.PackAllParams = false;
                }
                // With a 4 by 3 table recorded and still 4 by 3, 12 values go out. If the table
                // became 5 by 3, this test fails.
                if (this.tabSize == this.TableSize)
                {
                    this.packarr = new FloatArrayPackage(this, base.Dsp, base.Text + ".LUT", this.TableSize);
                    this.packarr.FriendlyName = ".LUT";
                    this.packarr.mode = 1;
                    this.packarr.address = 2u;
                    // GetRange throws if rarr has fewer than TableSize + 2 entries. The cast
                    // throws if the elements are not doubles. Either failure surfaces as the
                    // download error below.
                    this.packarr.DoubleValues = (double[])rarr.GetRange(2, this.TableSize).ToArray(typeof(double));
                    base.Dsp.Write(this.packarr);
                }
                else
                {
                    // A resized table is never written. Communication stops instead, until
                    // SetParamFlags arms a new full write that records the new size.
                    this.Cell.DisableCommunication();
                }
            }
            catch
            {
                // Every failure, including the casts in TableSize, becomes this one exception. The
                // original exception is not passed on.
                throw new ArgumentOutOfRangeException(string.Empty, "Download Error");
            }
        }
        public override ArrayList Code
        {
            get
            {
                // The listing is rebuilt on every read, so it always reflects the current table
                // size, block size and processor type.
                ArrayList arrayList = new ArrayList();
                arrayList.Add(".SECTION/RAM/pm data1;");
                arrayList.Add(".VAR/CIRC/ABS=0/RAW/NW=9/DM=7/CB=0");
                arrayList.Add(".VAR/CIRC/ABS=0/RAW/NW=10/DM=9/CB=0");
                arrayList.Add(".VAR/PM .Index_X,");
                arrayList.Add(".VAR/PM .Index_Y,");
                arrayList.Add(".VAR/PM .LUT_delay;");
                arrayList.Add(".VAR .LUT_external_length [36]={");
                // The size written is TableSize - 1. A 12-element table gives ".LUT[11]".
                arrayList.Add(".VAR/PM .LUT[" + (this.TableSize - 1) + "];");
                arrayList.Add("VarOperation ,");
                arrayList.Add(".LUT_external_  ,");
                arrayList.Add(".LUT_delayX_  ,");
                arrayList.Add(".LUT_delayY_  ,");
                arrayList.Add(".LUT ,");
                arrayList.Add(".Index_X ,");
                arrayList.Add(".Index_Y ,");
                arrayList.Add("0 , // Interrupt flag");
                arrayList.Add(". Txx, // DMA Transfer Type");
                // 46x processors get one extra binary line here and another at the second check,
                // so their listing is two lines longer.
                if (base.Dsp is ISharc46xDSP)
                {
                    arrayList.Add("'b'00000000000,");
                }
                arrayList.Add("TCB, // PCIk Register Name");
                arrayList.Add("PCBS, // Processor Circular Buffer Start");
                arrayList.Add("2 , // Processor Frame");
                arrayList.Add("1 , // Processor Modify Addressing Register");
                arrayList.Add("-2 , // Processor Index Addressing Register");
                arrayList.Add("DCBS , // DMA circular buffer start");
                arrayList.Add("2 , // DMA Pointer Increment");
                arrayList.Add("1 , // DMA Modify Register");
                arrayList.Add("1 , // DMA Index Amplitude");
                arrayList.Add("0 , // Interrupt flag");
                arrayList.Add("'b'00000000000,");
                if (base.Dsp is ISharc46xDSP)
                {
                    arrayList.Add("'b'00000000000,");
                }
                arrayList.Add("0 , // Size of Encoded External Exec String");
                // Integer division, so a BlockSize of 64 writes 8, and a BlockSize of 60 writes 7.
                arrayList.Add(".VAR/CIRC/ABS=0/RAW/NW=8/DM=0/CB=0 " + this.BlockSize / 8 + " " + ".LUT_external_" + base.Text + ",");
                arrayList.Add("0 ,");
                arrayList.Add("0 ,");
                arrayList.Add("0 ,");
                // The block's Text closes the initializer list opened with the external-length
                // variable.
                arrayList.Add(base.Text + "};");
                arrayList.Add("-2 , // Processor Index Addressing Register");
                arrayList.Add("// BlockSize");
                arrayList.Add("// DMA Block Size");
                arrayList.Add(".ENDSEC;");
                return arrayList;
            }
        }
    }
}
