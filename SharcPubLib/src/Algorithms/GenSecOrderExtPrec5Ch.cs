/*
 * Models a five-channel cascade of second-order filter stages, with one stage per repetition and
 * all five channels sharing the same stages. ReserveResources adds one coefficient record per
 * stage. ReceiveData turns a stage's equalizer settings into five coefficients, sends them to the
 * chip, keeps the values the packages hold, and then calls CalculateTF. CalculateTF multiplies
 * each input pin's response by every stored stage and passes the product to the matching output
 * pin. SetFS clears the cached delay arrays, and the Code property emits the block's assembly text
 * for either one stage or several.
 */
#pragma warning disable CS0169, CS0414, CS8618
using System;
using System.Windows.Forms;
using System.Collections;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.ComplexN;
using RALDARENCtrls;

namespace SharcPubLib
{
    /// <summary>
    /// Generizer verzija biquad-a sa 5 kanala
    /// </summary>
    [Serializable]
    [PinsAttribute(5, 5)]
    [PinNameAtt(new string[]{"Ch1 Input","Ch2 Input", "Ch3 Input",
                                 "Ch4 Input","Ch5 Input"
          },new string[]{"Ch1 Output","Ch2 Output",
                             "Ch3 Output","Ch4 Output",
                             "Ch5 Output"})]
    [AlgFriendlyName("5 Channel Extended Precision Floating Point")]
    [TreeToolBoxAtt("Second Order.Extended Precision.5 Ch")]
    public class GenSecOrderExtPrec5Ch : BaseSharcAlgorithm, IEQ, ISharcDSP, ISharc46xDSP
    {
        #region Registers
        public override long SizeState32Mem{get{return(long)0;}}
        public override long SizeState48Mem{get{return(long)0;}}
        // Five parameter words per stage (B0, B1, B2, A1, A2), which matches the addresses
        // 5*repcount to 5*repcount+4 written in ReceiveData.
        public override long SizeParamMem{get{return 5*RepCount;}}
        public override long SizeCirc32Mem{get{return (long)0;}}
        // A fixed 15 words plus 10 per stage; for example, RepCount 3 gives 15+30 = 45.
        public override long SizeCirc48Mem{get{return (long)((long)15+RepCount*(long)(5+5));} }
        public override long SizeScratchMem{get{return (long)5;}}
        
        #endregion
        
        // Holds one AlgDataStructure per reserved stage, indexed by repcount; CalculateTF cascades
        // every entry in list order.
        internal System.Collections.ArrayList gendataarr=new System.Collections.ArrayList();
        internal FloatPackage[] packarr=null;
        internal ComplexArr[] data=null;
        // zminusone, zminustwo and result are built lazily from the first channel's frequency grid
        // and reused for all channels until SetFS clears them.
        internal ComplexArr                 zminusone=null;
        internal ComplexArr                 zminustwo=null;
        internal ComplexArr                 result=null;
        
        public GenSecOrderExtPrec5Ch()
        {
            gendataarr=new System.Collections.ArrayList();
        }
        /// <summary>
        /// Deserializationa constructor
        /// </summary>
        public GenSecOrderExtPrec5Ch(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context):base(info,context)
        {
            // The coefficient list is not read back from the serialization data, so a deserialized
            // block starts with no stages until ReserveResources is called again.
            gendataarr=new System.Collections.ArrayList();
        }    
        class AlgDataStructure
        {
            public double a1,a2,b0,b1,b2;
        }
        
        /// <returns>true</returns>
        public override bool ReserveResources(int b)
        {
            // Each call appends one stage, so the n-th reservation becomes the record that
            // ReceiveData reaches through repcount n-1.
            AlgDataStructure ads= new AlgDataStructure();
            gendataarr.Add(ads);
            return true;
        }//end 
        
        public override void ReturnResources()
        {
            // Drops the most recent stage, so calls pair with ReserveResources in last-in,
            // first-out order.
            gendataarr.RemoveAt(gendataarr.Count-1);
        }//end method
        
        private void InitializePack(int rep)
        {
            // The packages are created once, with the rep of the first call; later calls only
            // overwrite their value, mode, name and address.
            if(packarr==null)
            {
                packarr=new FloatPackage[5];  
                packarr[0] = new FloatPackage(this, Dsp, "", rep,"B0");
                packarr[1] = new FloatPackage(this, Dsp, "", rep,"B1");
                packarr[2] = new FloatPackage(this, Dsp, "", rep,"B2");
                packarr[3] = new FloatPackage(this, Dsp, "", rep,"A1");
                packarr[4] = new FloatPackage(this, Dsp, "", rep,"A2");
            }
        }//end func
        
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            AlgDataStructure ads= (AlgDataStructure)gendataarr[repcount];//za repcount
            WeldeLin.FilterCoefficients fc=RALDARENCtrls.EQAlg.GetCoef(rarr,FS);
            bool invertCoeff=false;
            bool nzn=true;

            // The UI repetition index is the total of the repeat lengths of all earlier cells plus
            // repcount; for example, earlier lengths 2 and 3 with repcount 1 give 2+3+1 = 6.
            int cellIdx=_algCellIdx;
            int sum=0;
            try
            {
                InitializePack(repcount);
                if (cellIdx > 0)
                {
                    for (int i = 0; i < cellIdx; i++)
                    {
                        sum += _cell.UIs.RepeatLength(i);
                    }
                }
                // Both settings are optional, and a missing entry keeps the defaults set above
                // (invertCoeff false, nzn true).
                if(_cell.UIs.GetUIRep(sum+repcount)["Invert"] is Analog.Data.UIData)
                    invertCoeff=(bool)((_cell.UIs.GetUIRep(sum+repcount)["Invert"]) as Analog.Data.UIData).Data;
                if(_cell.UIs.GetUIRep(sum+repcount)["Nzn"] is Analog.Data.UIData)
                    nzn=(bool)((_cell.UIs.GetUIRep(sum+repcount)["Nzn"]) as Analog.Data.UIData).Data;
 
                // Only the numerator coefficients change sign, and only when both flags are set;
                // this flips the polarity of the output while leaving the poles as they are.
                if(invertCoeff==true)
                {
                    if(nzn)
                    {
                        fc.B0=-fc.B0;
                        fc.B1=-fc.B1;
                        fc.B2=-fc.B2;
                    }
               }
                packarr[0].DoubleValue			=	fc.B0;
                packarr[0].mode					=	1;
                packarr[0].parameterName		=	this.Text+" B0 "+(repcount+1).ToString();  
                packarr[0].address				=	(uint)(5*repcount);
                // Stores the package's TruncatedValue rather than fc.B0, so the response drawn
                // later comes from the value held by the package.
                ads.b0=packarr[0].TruncatedValue;

                packarr[1].DoubleValue			=	fc.B1;
                packarr[1].mode					=	1;
                packarr[1].parameterName		=	this.Text+" B1 "+(repcount+1).ToString();  
                packarr[1].address				=	(uint)(5*repcount+1);
                ads.b1=packarr[1].TruncatedValue;

                packarr[2].DoubleValue			=	fc.B2;
                packarr[2].mode					=	1;
                packarr[2].parameterName		=	this.Text+" B2 "+(repcount+1).ToString();  
                packarr[2].address				=	(uint)(5*repcount+2);
                ads.b2=packarr[2].TruncatedValue;

                // The A coefficients are sent with their sign negated. The stored record negates
                // the truncated value again, so ads.a1 and ads.a2 keep the sign that EQAlg
                // returned.
                packarr[3].DoubleValue			=	(-fc.A1);
                packarr[3].mode					=	1;
                packarr[3].parameterName		=	this.Text+" A1 "+(repcount+1).ToString();  
                packarr[3].address				=	(uint)(5*repcount+3);
                ads.a1=-packarr[3].TruncatedValue;

                packarr[4].DoubleValue			=	(-fc.A2);
                packarr[4].mode					=	1;
                packarr[4].parameterName		=	this.Text+" A2 "+(repcount+1).ToString();  
                packarr[4].address				=	(uint)(5*repcount+4);
                ads.a2=-packarr[4].TruncatedValue;

                // All five coefficients of the stage go to the chip in one Write call, after every
                // package has been filled in.
                Dsp.Write(packarr);
                
            }
            catch
            {
                // Any failure inside the try block, including a failed UI lookup or write, zeroes
                // this stage and throws, so CalculateTF is skipped for this call.
                ads.a1=0;
                ads.a2=0;
                ads.b0=0;
                ads.b1=0;
                ads.b2=0;
                throw new ArgumentOutOfRangeException("","Error setting coefficients.");
           }//end cat
            CalculateTF();
            
        }//end 
        
        public override void CalculateTF()
        {
            // Channel i reads input pin i and writes output pin i+5. A channel whose input has no
            // TFarr is skipped, and its output pin is left unchanged.
            data=new ComplexArr[5];//po broju ulaza;
            for(int i=0;i<5;i++)
            {
                data[i]=((BasePin)Pins[i]).TFarr;
                if(((BasePin)Pins[i]).TFarr!=null)
                {
                    if(zminusone==null || zminustwo==null || result==null)
                    {
                        zminusone=new ComplexArr(data[i].WArr,-1.0);
                        zminustwo=new ComplexArr(data[i].WArr,-2.0);
                        result=new ComplexArr(data[i].WArr);
                    }
                    for(int j=0;j<gendataarr.Count;j++)
                    {
                        // Multiplies in every stored stage in turn, so the output response is the
                        // product of all stages applied to the input response.
                        data[i]*=result.Polinomial(
                            ((AlgDataStructure)gendataarr[j]).a1,
                            ((AlgDataStructure)gendataarr[j]).a2,
                            ((AlgDataStructure)gendataarr[j]).b0,
                            ((AlgDataStructure)gendataarr[j]).b1,
                            ((AlgDataStructure)gendataarr[j]).b2,
                            zminusone,zminustwo);
                    }//end for od j
                    ((BasePin)Pins[i+5]).TFarr=data[i];
                    ((BasePin)Pins[i+5]).SendToOpposedPin();
                }//end if od bool													
            }//end for by channel				
        }//end method 	
        
        public override bool SetFS()
        {
            bool b=base.SetFS();
            // The cached arrays hold the old frequency grid, so they are cleared here and
            // CalculateTF rebuilds them on its next run.
            zminusone=null;
            zminustwo=null;
            result=null;
            return b;           
        }//end function
        
        public override ArrayList Code
        {
            get
            {

                ArrayList arr=new ArrayList();
                int ips=0;
                // The first input pin gets a "." prefix and no register line. Each later pin gets
                // "," plus the next register, so five input pins produce r0 to r3.
                bool flag=true;
                //head
                if(RepCount==1)
                {
                    // The single-stage form puts @map before the pin list and ends with an "eof"
                    // line.
                    arr.Add("@map");
                    for(int i=0;i<PinCount;i++)
                                if(((BasePin)Pins[i]).Direction==BasePin.PinDirection.Input)
                    {
                        if(flag)
                        {
                            arr.Add("."+((BasePin)Pins[i]).Name+" a0=");
                            flag=false;
                        }
                        else
                        {
                            arr.Add(","+((BasePin)Pins[i]).Name+" a0=");
                            arr.Add("r"+(ips++).ToString()+",");
                        }
                    }   //end if
                    arr.Add(" i0= ABIQUADCIRC(5)");
                    arr.Add("     param="+this.Text+",");
                    arr.Add("     circ=");
                    arr.Add("@{circ=CALLABIQUADCIRC(5,r1,r");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add(this.Text+"");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("eof");
                    return arr;
                }//end if single rep
              
                // head

                for(int i=0;i<PinCount;i++)
                                if(((BasePin)Pins[i]).Direction==BasePin.PinDirection.Input)
                                {
                                    if(flag)
                                    {
                                        arr.Add("."+((BasePin)Pins[i]).Name+" a0=");
                                        flag=false;
                                    }
                                    else
                                    {
                                        arr.Add(","+((BasePin)Pins[i]).Name+" a0=");
                                        arr.Add("r"+(ips++).ToString()+",");
                                    }

                                }
                // With several stages, the pin list comes first, followed by the map. The offset
                // and the final count both scale with RepCount; for example, RepCount 4 gives -20
                // and 20.
                arr.Add("@map");
                arr.Add("@{eof}");
                arr.Add(".{0,"+(-5*RepCount).ToString()+"} _in_out=");
                arr.Add("     param="+this.Text+".circ:"); 
                arr.Add("      circ=");
                arr.Add("");
                arr.Add("");
                arr.Add("@{circ=CALLABIQUADCIRC("+RepCount.ToString()+","+this.Text+",_in_out,_in_out);");
                arr.Add("");
                arr.Add("");
                arr.Add("");
                arr.Add("");
                arr.Add(this.Text+"");
                arr.Add("");
                arr.Add("");
                arr.Add(this.Text+"");
                arr.Add("");
                arr.Add("");
                arr.Add(""+(5*RepCount).ToString()+"");
                
                return arr;
            }
        }//end func
    }
}
