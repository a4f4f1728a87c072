/*
 * Turns per-filter settings into second-order (biquad) coefficients and writes them into one
 * parameter block on the DSP. That block holds two header values, then five values per filter (b0,
 * b1, b2, -a1, -a2), with filter i starting at 2+5i. ReceiveData rebuilds the whole block from a
 * flat settings list, and ReceiveSingleBiQuad rewrites one five-value slot. Both also copy one
 * filter's coefficients into a per-repetition AlgDataStructure in gendataarr. CalculateTF reads
 * that structure to multiply each input pin's frequency response by the biquad and pass it on.
 * ReserveResources must run before either receive method, because they index gendataarr directly;
 * the Code property emits the block's DSP code text.
 */
using System;
using System.Collections;
using Microsoft.VisualBasic;
using System.Runtime.Serialization;
 
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.ComplexN;

using RALDARENCtrls.Filters;
using WeldeLin;
 
namespace SharcPubLib
{
     /// <summary>
     /// Declares two input pins, named index select first and then signal, and one output; MakePin
     /// turns the first created pin into control data, and Code emits the lookup table for that
     /// pin.
     /// </summary>
     [Serializable(),
     Analog.BaseLib.Algorithm.PinsAttribute(2, 1),
     PinNameAtt(new string[] {"Index Select Input","Input"},new string[] {"Output"}),
     AlgFriendlyName("Index Lookup Second Order Filter (Ext Precision)"),
     TreeToolBoxAtt("Second Order.Look Up.Extended Precision Float")]
     public class IndexSelectFiltExtPre:
          BaseSharcAlgorithm,
          RALDARENCtrls.Filters.IMultipleFilterSelect,
          RALDARENCtrls.Filters.IIndividualBiQuad,
          ISharcDSP,
          ISharc46xDSP
     {     	
     	#region "variables"
     	// Write cursor into the coefficient array in ReceiveData; it is reset to 2 on each call
     	// and moves forward by 5 per filter.
     	protected int increment;
     	// Index of the filter whose coefficients ReceiveData copies into the display structure; it
     	// is 0 when there is one filter or the cell has just loaded.
     	protected int sel;
     	                                                                     
     	// One AlgDataStructure per repetition; entries are added by ReserveResources and removed
     	// from the end by ReturnResources, and the receive methods read them by index.
     	protected System.Collections.ArrayList gendataarr;
 
          // CalculateTF builds zminusone, zminustwo and result once, from the first non-null input
          // frequency grid, and reuses them on every later call; data is the working transfer
          // function.
          protected ComplexArr data, zminusone, zminustwo, result;	
     	#endregion
          public override long SizeState32Mem
          {
               [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
               get
               {
                    // Fixed at six words, whatever the filter count or repetition count.
                    return 6;
               }
          } //End SizeState32Mem
          
          public override long SizeState48Mem
          {
               [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
               get
               {
                    return 0;
               }
          } //End SizeState48Mem
          
          public override long SizeParamMem
          {
               [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
               get
               {
                    // Matches the layout ReceiveData writes: two header values plus five
                    // coefficients per filter, so three filters need 2 + 15 = 17 words.
                    return 2 + 5 * NumFilters;
               }
          } //End SizeParamMem
          
          public override long SizeCirc32Mem
          {
               [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
               get
               {
                    return 0;
               }
          } //End SizeCirc32Mem
          
          public override long SizeCirc48Mem
          {
               [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
               get
               {
                    // Ten words per repetition, so a RepCount of 2 gives 20.
                    return RepCount * 10;
               }
          } //End SizeCirc48Mem
          
          public override long SizeScratchMem
          {
               [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
               get
               {
                    // One scratch word per repetition.
                    return RepCount;
               }
          } //End SizeScratchMem

          #region "Modifiers"
          protected uint NumFilters
          {
               [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
               get
               {
                    // Cell must implement IMultipleFilterSelectCell; otherwise the as-cast yields
                    // null and reading NumberOfFilters throws.
                    return (uint)(Cell as IMultipleFilterSelectCell).NumberOfFilters;
               }
          } //End NumFilters
          #endregion
     	
     	/// <summary>
          /// Constructor - Default constructor for creation of this class
          /// </summary>
          /// <remarks></remarks>
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          public IndexSelectFiltExtPre() :
               base()
          {
               // Starts empty; ReserveResources adds one display entry per repetition.
               gendataarr = new System.Collections.ArrayList();
          } //End Constructor


          //Serialization constructor
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          public IndexSelectFiltExtPre(SerializationInfo info,
          StreamingContext context)
          : base(info, context)
          {
               // The display list is not taken from the serialized data, so it starts empty here
               // and is filled again by ReserveResources.
               gendataarr = new ArrayList();
          }


          /// <summary>
          /// ReceiveSingleBiQuad - Receives data from only one filter (used usually when a single filter in one of the sections is changed)
          /// </summary>
          /// <param name="arr">Current parameters of the filter</param>
          /// <param name="index">The index of the biquad which has changed</param>
          /// <remarks>A lot faster than the ReceiveData sub as that one updates all of the filters</remarks>
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          public virtual void ReceiveSingleBiQuad(ArrayList arr,int index)
          {
               // Returns without touching the DSP or the display when code is not being compiled.
               if (!CompileCode) return;
               //We'll need this structure to update the display when (and If) it's currently showing and not hidden
               IndexSelectFiltExtPre.AlgDataStructure agd = gendataarr[0] as IndexSelectFiltExtPre.AlgDataStructure;
               // Package for exactly five values, one biquad slot; its address is set further
               // down, before the write.
               FloatArrayPackage FAP = new FloatArrayPackage(this,Dsp,this.Text+" - "+index.ToString()+" BiQuad Filter Array",5);
               double [] coeffs=new double[5];
               WeldeLin.FilterCoefficients FC=null;
               // The last element of arr chooses between computing coefficients from the settings
               // and the identity section below. Element 0 picks the filter family, and for
               // families 1 to 5 element 3 picks the low (0) or high (1) variant.
               if(!(bool)arr[arr.Count-1])
               {
                    switch ((int)arr[0])
                    {
                    case 0:
                         FC=WeldeLin.FilterMath.Peaking((double)arr[3], (double)arr[4], (double)arr[5], (double)arr[6], FS);
                         break;
                    case 1:
                         if ((int)arr[3]==0) FC=WeldeLin.FilterMath.LowShelf((double)arr[4], (double)arr[5], (double)arr[6], (double)arr[7], FS);
                         if ((int)arr[3]==1) FC=WeldeLin.FilterMath.HighShelf((double)arr[4], (double)arr[5], (double)arr[6], (double)arr[7], FS);
                         break;
                    case 2:
                         if ((int)arr[3]==0) FC=WeldeLin.FilterMath.GeneralLowPass((double)arr[4], (double)arr[5], (double)arr[6], FS);
                         if ((int)arr[3]==1) FC=WeldeLin.FilterMath.GeneralHighPass((double)arr[4], (double)arr[5], (double)arr[6], FS);
                         break;
                    case 3:
                         if ((int)arr[3]==0) FC=WeldeLin.FilterMath.ButterWorthLowPass((double)arr[4],(double)arr[5], FS);
                         if ((int)arr[3]==1) FC=WeldeLin.FilterMath.ButterWorthHighPass((double)arr[4],(double)arr[5], FS);
                         break;
                    case 4:
                         if ((int)arr[3]==0) FC=WeldeLin.FilterMath.BesselLowPass((double)arr[4],(double)arr[5], FS);
                         if ((int)arr[3]==1) FC=WeldeLin.FilterMath.BesselHighPass((double)arr[4],(double)arr[5], FS);
                         break;
                    case 5:
                         // Elements 6 and 5 are passed in that order here, unlike the general low
                         // and high pass case above.
                         if ((int)arr[3]==0) FC=WeldeLin.FilterMath.ChebyshevLowPass((double)arr[4], (double)arr[6], (double)arr[5], FS);
                         if ((int)arr[3]==1) FC=WeldeLin.FilterMath.ChebyshevHighPass((double)arr[4], (double)arr[6], (double)arr[5], FS);
                         break;
                    case 6:
                         // Elements 4 and 6 choose LR instead of RC for the numerator and
                         // denominator; the other settings pass straight through to
                         // FirstOrderFilters.
                         WeldeLin.FirstOrderType Num=WeldeLin.FirstOrderType.LowPass;
                         WeldeLin.FirstOrderType Den=WeldeLin.FirstOrderType.LowPass;
                         if((bool)arr[4]) Num=WeldeLin.FirstOrderType.HighPass;
                         if((bool)arr[6]) Den=WeldeLin.FirstOrderType.HighPass;
                         FC=WeldeLin.FilterMath.FirstOrderFilters((double)arr[3], Num, (double)arr[5], Den, (double)arr[7], (double)arr[8], (bool)arr[9], (bool)arr[10], FS);
                         break;
                    case 7:
                         // Coefficients entered directly: A1 and A2 are stored as given and
                         // negated only when copied into the DSP array below.
                         FC=new WeldeLin.FilterCoefficients();
                         FC.A1=(double)arr[3];
                         FC.A2=(double)arr[4];
                         FC.B0=(double)arr[5];
                         FC.B1=(double)arr[6];
                         FC.B2=(double)arr[7];
                         break;
                    case 8:
                         FC=WeldeLin.FilterMath.AllPass((double)arr[3], (double)arr[4], (double)arr[5], FS);
                         break;
                    }
               } else
               {
                    // Identity biquad (b0 = 1, all others 0), so output equals input for this
                    // slot.
                    FC=new WeldeLin.FilterCoefficients();
                    FC.A1=0;
                    FC.A2=0;
                    FC.B0=1;
                    FC.B1=0;
                    FC.B2=0;
               }
               // The DSP array stores the feedback terms negated. A filter with A1 = -1.2
               // therefore writes 1.2 at position 3 of the slot.
               coeffs[0]=FC.B0;
               coeffs[1]=FC.B1;
               coeffs[2]=FC.B2;
               coeffs[3]=-1.0*FC.A1;
               coeffs[4]=-1.0*FC.A2;
               // Always updates the first repetition's display entry. It flips the negated values
               // back, so the display keeps A1 and A2 in the sign FilterMath returned.
               agd.b0=coeffs[0];
               agd.b1=coeffs[1];
               agd.b2=coeffs[2];
               agd.a1=-1.0*coeffs[3];
               agd.a2=-1.0*coeffs[4];
               FAP.mode=1;
               FAP.DoubleValues=coeffs;
               //We write out the filter
               //Where to begin writing
               FAP.address=(uint)(2+index*5);
               // Only these five words are written; the header and the other filters' slots stay
               // as they are on the DSP.
               Dsp.Write(FAP);
               // Recomputes the displayed response from the display entry just updated.
               CalculateTF();
          } //End ReceiveSingleBiquad
          
          
          /// <summary>
          /// ReceiveData - Receives the array of filters and properly set the display
          /// </summary>
          /// <param name="arra">Array containing one or more BiQuad filters</param>
          /// <param name="repcount">Used to select the BiQuad filter to display</param>
          /// <remarks></remarks>
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          public override void ReceiveData(ArrayList arra,int repcount)
          {
               // Same early exit as ReceiveSingleBiQuad; neither the DSP nor the display changes
               // when code is not being compiled.
               if (!CompileCode ) return;
               //Gets to the individual element in the array (to save typing)
               IndexSelectFiltExtPre.AlgDataStructure agd = gendataarr[repcount] as IndexSelectFiltExtPre.AlgDataStructure;
               // The filter count read from element 1 sets the array length. For example, 4
               // filters give 2 + 20 = 22 values. Elements 1 and 2 also sit inside the first
               // 13-entry settings group.
               int address=2+5*(int)arra[1];
               // Sized to the full parameter block so one write covers the header and every
               // filter.
               FloatArrayPackage FAP = new FloatArrayPackage(this,Dsp,this.Text+" BiQuad Filter Array",address);
               FAP.FriendlyName="Filter Slab Parameters";
               // Every 13-entry group in arra must fit this length; a list with more groups than
               // the count in element 1 runs past the end while filling.
               double [] coeffs=new double[address];
               // Header values derived from element 2. For example, an exponent of 8 gives
               // coeffs[0] = 2^(8-24) = 2^-16 and coeffs[1] = 2^-8.
               double exponent= (double)arra[2];
               coeffs[0]= Math.Pow(2,(exponent-24.0));
               coeffs[1]=Math.Pow(2,(-1*exponent));
               // Filter coefficients start right after the two header values.
               increment=2;
               // Each filter uses 13 entries, and integer division drops any trailing partial
               // group. For example, 53 entries give 4 filters.
               int numfilters= arra.Count/13;
               System.Collections.ArrayList filterEntries=new ArrayList();
               for (int i =0; i < numfilters;i++)
               {
                    // Takes filter i's 13 entries. The type code sits at 0 and the identity flag
                    // at 12, laid out as in ReceiveSingleBiQuad.
                    filterEntries=arra.GetRange(i*13,13);
                    WeldeLin.FilterCoefficients FC=null;
                    // When entry 12 is true, the filter gets the identity coefficients in the else
                    // branch instead of computed ones.
                    if(!(bool)filterEntries[12])
                    {
                         switch ((int)filterEntries[0])
                         {
                         case 0:
                              FC=WeldeLin.FilterMath.Peaking((double)filterEntries[3], (double)filterEntries[4], (double)filterEntries[5], (double)filterEntries[6], FS);
                              break;
                         case 1:
                              if ((int)filterEntries[3]==0) FC=WeldeLin.FilterMath.LowShelf((double)filterEntries[4], (double)filterEntries[5], (double)filterEntries[6], (double)filterEntries[7], FS);
                              if ((int)filterEntries[3]==1) FC=WeldeLin.FilterMath.HighShelf((double)filterEntries[4], (double)filterEntries[5], (double)filterEntries[6], (double)filterEntries[7], FS);
                              break;
                         case 2:
                              if ((int)filterEntries[3]==0) FC=WeldeLin.FilterMath.GeneralLowPass((double)filterEntries[4], (double)filterEntries[5], (double)filterEntries[6], FS);
                              if ((int)filterEntries[3]==1) FC=WeldeLin.FilterMath.GeneralHighPass((double)filterEntries[4], (double)filterEntries[5], (double)filterEntries[6], FS);
                              break;
                         case 3:
                              if ((int)filterEntries[3]==0) FC=WeldeLin.FilterMath.ButterWorthLowPass((double)filterEntries[4],(double)filterEntries[5], FS);
                              if ((int)filterEntries[3]==1) FC=WeldeLin.FilterMath.ButterWorthHighPass((double)filterEntries[4],(double)filterEntries[5], FS);
                              break;
                         case 4:
                              if ((int)filterEntries[3]==0) FC=WeldeLin.FilterMath.BesselLowPass((double)filterEntries[4],(double)filterEntries[5], FS);
                              if ((int)filterEntries[3]==1) FC=WeldeLin.FilterMath.BesselHighPass((double)filterEntries[4],(double)filterEntries[5], FS);
                              break;
                         case 5:
                              if ((int)filterEntries[3]==0) FC=WeldeLin.FilterMath.ChebyshevLowPass((double)filterEntries[4], (double)filterEntries[6], (double)filterEntries[5], FS);
                              if ((int)filterEntries[3]==1) FC=WeldeLin.FilterMath.ChebyshevHighPass((double)filterEntries[4], (double)filterEntries[6], (double)filterEntries[5], FS);
                              break;
                         case 6:
                              WeldeLin.FirstOrderType Num=WeldeLin.FirstOrderType.LowPass;
                              WeldeLin.FirstOrderType Den=WeldeLin.FirstOrderType.LowPass;
                              if((bool)filterEntries[4]) Num=WeldeLin.FirstOrderType.HighPass;
                              if((bool)filterEntries[6]) Den=WeldeLin.FirstOrderType.HighPass;
                              FC=WeldeLin.FilterMath.FirstOrderFilters((double)filterEntries[3], Num, (double)filterEntries[5], Den, (double)filterEntries[7], (double)filterEntries[8], (bool)filterEntries[9], (bool)filterEntries[10], FS);
                              break;
                         case 7:
                              FC=new WeldeLin.FilterCoefficients();
                              FC.A1=(double)filterEntries[3];
                              FC.A2=(double)filterEntries[4];
                              FC.B0=(double)filterEntries[5];
                              FC.B1=(double)filterEntries[6];
                              FC.B2=(double)filterEntries[7];
                              break;
                         case 8:
                              FC=WeldeLin.FilterMath.AllPass((double)filterEntries[3], (double)filterEntries[4], (double)filterEntries[5], FS);
                              break;
                         }
                    } else
                    {
                         FC=new WeldeLin.FilterCoefficients();
                         FC.A1=0;
                         FC.A2=0;
                         FC.B0=1;
                         FC.B1=0;
                         FC.B2=0;
                    }
                    // Fills the current five-value slot, with the feedback terms negated exactly
                    // as in ReceiveSingleBiQuad.
                    coeffs[increment]=FC.B0;
                    coeffs[increment+1]=FC.B1;
                    coeffs[increment+2]=FC.B2;
                    coeffs[increment+3]=-1.0*FC.A1;
                    coeffs[increment+4]=-1.0*FC.A2;
                    // Moves the cursor to the next slot. Filter 0 fills 2..6 and filter 1 fills
                    // 7..11.
                    increment=increment+5;
               }
               FAP.mode=1;
               FAP.DoubleValues=coeffs;
               //Only write out the param once (really only needed for non SUB based blocks)
               FAP.address=0;
               // The whole block is written from address 0 only for the first repetition. Other
               // repetitions only update their own display entry.
               if (repcount==0)
               {
                    Dsp.Write(FAP);
               }
               //Also need to send out to the display structure which filter was selected
               if ((Cell as IMultipleFilterSelectCell).NumberOfFilters ==1) sel=0;
               else if ((Cell as IMultipleFilterSelectCell).JustLoaded==true) sel=0;
               else sel=(Cell as IMultipleFilterSelectCell).SelectedFilter;
               // Offset of the selected filter's slot. For example, sel = 1 gives 7, so the
               // display reads coeffs[7..11] and flips the last two back to the FilterMath sign.
               int check=5*sel+2;
               agd.b0=coeffs[check];
               agd.b1=coeffs[check+1];
               agd.b2=coeffs[check+2];
               agd.a1=-1.0*coeffs[check+3];
               agd.a2=-1.0*coeffs[check+4];

               CalculateTF();
          } //End ReceiveData
          
          
          /// <summary>
          /// ReserveResources - Adds a display data structure for a repetition of the filter
          /// </summary>
          /// <param name="b"></param>
          /// <returns></returns>
          /// <remarks></remarks>
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          public override bool ReserveResources(int b)
          {
               //Add a new gendataarr entry for every Rep
               IndexSelectFiltExtPre.AlgDataStructure agd = new IndexSelectFiltExtPre.AlgDataStructure();
               // Every repetition gets its own display entry, appended in repetition order, so
               // index repcount in ReceiveData finds it.
               gendataarr.Add(agd);
               return true;
          } //End ReserveResources
          
          /// <summary>
          /// ReturnResources - Removes the display data structure of the last repetition
          /// </summary>
          /// <remarks>Part of the setup routines</remarks>
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          public override void ReturnResources()
          {
               // Must follow an earlier ReserveResources; on an empty list, RemoveAt(-1) throws
               // ArgumentOutOfRangeException.
               gendataarr.RemoveAt(gendataarr.Count-1);
          } //End ReturnResources
          
          
          /// <summary>
          /// MakePin - Creates a pin and assigns it the name and the directions
          /// </summary>
          /// <param name="dir"></param>
          /// <param name="signal"></param>
          /// <param name="data"></param>
          /// <returns></returns>
          /// <remarks></remarks>
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          public override BasePin MakePin(BasePin.PinDirection dir,
                                          BasePin.PinSignal signal,
                                          BasePin.PinData data)
          {
               // Only the first pin created, the index select input, is forced to control data,
               // whatever data kind the caller asked for.
               if(PinCount == 0)
                    data = BasePin.PinData.Cont;
               
               // Every other pin keeps the requested direction, signal and data kind.
               return base.MakePin (dir, signal, data);
          } //End MakePin
          
          
          // Without repetitions the base class count applies; with any repetition the block
          // reports a single input.
          public override long InputPinCount
          {
               [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
               get
               {
                    // Only one input pin per group of filters (if non-repeated filter)
                    if(RepCount == 0)
                         return base.InputPinCount;
                    else return 1;
               }
          } //End InputPinCount
          
          
          /// <summary>
          /// CalculateTF - Calculate the transfer function based on given filter parameters sent from different structures for display
          /// </summary>
          /// <remarks>Uses information from a structure gendataarr</remarks>
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
          public override void CalculateTF()
          {
               // Skips the response calculation entirely when code is not being compiled.
               if (!CompileCode) return;
               // Repetitions are numbered from 1. Repetition n reads its input response from pin
               // 2n-1 and writes its output to pin 2n, so n = 1 uses pins 1 and 2.
               for(int index=1; index<=RepCount; index++)
               {
                    // A repetition whose input pin has no response array is skipped, and its
                    // output pin is left unchanged.
                    data=(Pins[2 * index -1] as BasePin).TFarr;
                    if( ( Pins[2 * index -1] as BasePin).TFarr !=null) 
                    {
                         //Initialize to speed things when the TFarr is not null (long wihtout it)
                         if( zminusone==null  || zminustwo==null || result==null)
                         {
                              // The z^-1, z^-2 and result arrays take the frequency points of the
                              // first response seen, and later calls reuse them.
                              zminusone = new ComplexArr(data.WArr, -1);
                              zminustwo = new ComplexArr(data.WArr, -2);
                              result = new ComplexArr(data.WArr);
                         }
                         
                         //Calculate Transfer Function
                         if(((Pins[2 * index -1] as BasePin).TFarr) !=null)
                         {
                              // Runs once and always reads display entry 0, so every repetition is
                              // shaped by the first repetition's coefficients.
                              for(int BiQuad = 0; BiQuad<1; BiQuad++)
                              {		
                                   // Multiplies the incoming response by the biquad evaluated at
                                   // every frequency point of the cached arrays.
                                   data *= result.Polinomial(  (gendataarr[BiQuad] as IndexSelectFiltExtPre.AlgDataStructure).a1, 
                                        (gendataarr[BiQuad] as IndexSelectFiltExtPre.AlgDataStructure).a2,
                                        (gendataarr[BiQuad] as IndexSelectFiltExtPre.AlgDataStructure).b0,
                                        (gendataarr[BiQuad] as IndexSelectFiltExtPre.AlgDataStructure).b1,
                                        (gendataarr[BiQuad] as IndexSelectFiltExtPre.AlgDataStructure).b2, 
                                        zminusone, zminustwo);
                              }
                              (Pins[2 * index] as BasePin).TFarr = data;
                              (Pins[2 * index] as BasePin).SendToOpposedPin();
                         }
                    }
               }
          } //End CalculateTF
          #region "Code Generation"
          public override System.Collections.ArrayList Code
          {
               [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
               get
               {
                    // Stays null when code is not being compiled, so callers receive null rather
                    // than an empty list.
                    ArrayList outp = null;
                    int data_number=0;
                    if (CompileCode)
                    {
                         outp = new System.Collections.ArrayList();

                         // Generate lines for the repeated section
                         for(int pin=0; pin < PinCount; pin++)
                         {
                              // Each control-data input, the index select pin, gets a static float
                              // table named after the pin.
                              if( ((Pins[pin] as BasePin).Direction == BasePin.PinDirection.Input)  &&  ((Pins[pin] as BasePin).Data == BasePin.PinData.Cont) )
                              {
                                   // The table is aligned to 4 and placed in the seg_pmda section;
                                   // the closing line restores the default section.
                                   outp.Add(" #pragma align (4) \n" + " #pragma section (\"seg_pmda\")\n" + " static float " +  (Pins[pin] as BasePin).Name + "[] = {");
                                   outp.Add(" 0,");
                                   outp.Add(" 16,");
                                   outp.Add(" 1.74532925199432957692222E-03,");
                                   // Fourth entry is one less than the filter count, so 4 filters
                                   // give 3. The table has 32 entries in all.
                                   outp.Add(" " + (NumFilters - 1).ToString() + ",");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0,");
                                   outp.Add(" 0};\n" + " #pragma section (\"\")");
                              }
                              // Float inputs only open a float array declaration named after
                              // the pin.
                              if( ((Pins[pin] as BasePin).Direction == BasePin.PinDirection.Input)  &&  ((Pins[pin] as BasePin).Data == BasePin.PinData.Float) )
                              {
                                   outp.Add(" float " + (Pins[pin] as BasePin).Name + "[] = {");
                                   // With more than one repetition, each throughput input adds its
                                   // own Number entry, and data_number numbers them from 0 in pin
                                   // order.
                                   if (RepCount > 1)
                                   {
                                        outp.Add("Number[" + (data_number++).ToString() + "].Nxt;\n");
                                   }
                              }
                         }
                         // Second pass over the pins adds the block's processing text, again once
                         // per control-data input.
                         for(int pin2=0; pin2 < PinCount; pin2++)
                         {
                              if( ((Pins[pin2] as BasePin).Direction == BasePin.PinDirection.Input)  &&  ((Pins[pin2] as BasePin).Data==BasePin.PinData.Cont) )
                              {
                                   // With repetitions, a NoUpdate section first copies the table's
                                   // first entry, Text[0], into Number[RepCount].Pzero.
                                   if (RepCount > 1)
                                   {
                                        outp.Add("NoUpdate:\nNumber[" + RepCount.ToString() + "].Pzero = " + Text + "[0];\n");
                                        outp.Add("loop;\n");
                                   }
                                   outp.Add("NoZeroIndexPlease:\n");
                                   outp.Add("if (C = 1) jump Update else jump PassThru;\n"); 
                                   outp.Add("Update:"); 
                                   // Reads the new value through i1 and the stored one through i2.
                                   // When they are equal, the branch to VarLoad skips the store
                                   // and the pm read.
                                   outp.Add("r1 = dm(i1,m2);"); 
                                   outp.Add("r2 = dm(i2,0);");
                                   outp.Add("r3 = r1-r2;"); 
                                   outp.Add("if eq jump VarLoad;\n");
                                   outp.Add("dm(i1,m1) = r1;");
                                   outp.Add("dm(i1,0) = r1;\n");
                                   outp.Add("r0 = pm(i5, m5);\n");
                                   outp.Add("r0 = pass r0;\n");
                                   outp.Add("VarLoad:" ); 
                                   outp.Add("PassThru:");
                                   outp.Add("r6 = dm(i9,m11);\n"); 
                                   outp.Add("f0=0;\n");
                                   outp.Add("CNTR = 3;\n");
                                   outp.Add(Text + ":nop;\n"); 
                                   if (RepCount > 1)
                                   {
                                        // Negative repetition count, for example -3 when RepCount
                                        // is 3.
                                        outp.Add("m6 = " + (-RepCount).ToString() + ";\n");
                                   }
                                   outp.Add("nop;\n");
                                   outp.Add("PassThru2:\n");
                                   // Length of the coefficient region: 5 per filter, so 4 filters
                                   // give 20. This matches the per-filter part of SizeParamMem.
                                   outp.Add("L8=" + (5*NumFilters).ToString() + ";\n");
                              }
                         }
                    }            
                    // Lines are returned in the order they were added; both pin loops follow the
                    // Pins order.
                    return outp;
               }
          } //End Code
          #endregion
          #region "Additional class"
          /// <summary>
          /// Class AlgDataStructure
          /// </summary>
          /// <remarks></remarks>
          protected class AlgDataStructure
          {
               /// <summary>
               /// Constructor - AlgDataStructure
               /// </summary>
               /// <remarks></remarks>
               [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
               public AlgDataStructure():
                    base()
               {
               } //End Constructor

               /// <summary>
               /// b0, b1 and b2 hold the feedforward coefficients of the one filter shown for this
               /// repetition.
               /// </summary>
               public double b0;
               public double b1;
               public double b2;
               /// <summary>
               /// a1 and a2 keep the sign FilterMath returned, the opposite of the negated values
               /// written to the DSP. CalculateTF passes them to Polinomial in that form.
               /// </summary>
               public double a1;
               public double a2;       
          }
          #endregion
     }
}
