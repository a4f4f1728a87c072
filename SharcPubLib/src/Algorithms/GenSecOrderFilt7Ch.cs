/*
 * Applies a cascade of second-order filter stages to seven channels, where each stage (repetition)
 * owns five coefficients. ReserveResources and ReturnResources grow and shrink a list holding one
 * coefficient record per stage. ReceiveData fills one stage's record from the user settings,
 * writes the five values to the processor at consecutive offsets, then calls CalculateTF.
 * CalculateTF multiplies each connected input's frequency response by every stage's polynomial and
 * passes the result on through the matching output pin. It reuses delay arrays that SetFS discards
 * when the sample rate changes. The Code property emits the block's assembly lines, with a
 * separate form when there is more than one stage.
 */
using System;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using RALDARENCtrls;
using Analog.Data;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using System.Collections;
using Analog.ComplexN;

namespace SharcPubLib
{
	[PinNameAtt(new string[] {"Ch1 Input", "Ch2 Input", "Ch3 Input", "Ch4 Input", "Ch5 Input", "Ch6 Input", "Ch7 Input"}, 
			 new string[] {"Ch1 Output", "Ch2 Output", "Ch3 Output", "Ch4 Output", "Ch5 Output", "Ch6 Output",  "Ch7 Output"})]
	[AlgFriendlyName("7 Channel Single Precision Floating Point")]
	[Pins(7, 7)]
	[Serializable]
	[TreeToolBoxAtt("Second Order.Single Precision.7 Ch")]  
	public class GenSecOrderFilt7Ch: BaseSharcAlgorithm, IEQ, ISharcDSP, ISharc46xDSP
	{
		#region Private fields
		// One AlgDataStructure per stage, indexed by repetition number; ReserveResources appends
		// and ReturnResources removes the last, so the count follows the number of reserved
		// stages.
		private ArrayList  gendataarr;
		// Five packages for one stage in the order b0, b1, b2, a1, a2; InitializePack rebuilds
		// this array on every ReceiveData call.
		private FloatPackage[]  packarr ;
		// Per-channel response arrays, rebuilt on each CalculateTF call for the seven inputs.
		private Analog.ComplexN.ComplexArr[]  data;
		// z^-1, z^-2 and the working array are built once from the first connected input's
		// frequency grid and shared by all channels until SetFS clears them.
		private Analog.ComplexN.ComplexArr  zminusone ;
		private Analog.ComplexN.ComplexArr  zminustwo ;
		private Analog.ComplexN.ComplexArr  result ;
		#endregion

		#region Public Properties
		/// <summary>
		/// SizeState32Mem 
		/// </summary>
		
		public override long	SizeState32Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    	get {   return 1 ;}
						
		}      
		/// <summary>
		/// SizeState48Mem 
		/// </summary>
		
		public override long	SizeState48Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    	get { return 0 ;}
														
		}
		/// <summary>
		/// SizeParamMem 
		/// </summary>
		
		public override long 	SizeParamMem
		{
			// Five parameter words per stage, matching the addresses 5*repcount to 5*repcount+4
			// used in ReceiveData; three stages need 15 words.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {  return this.RepCount*5 ;} 
					
		}
		
		/// <summary>
		/// SizeCirc32Mem 
		/// </summary>
		
		public override long		SizeCirc32Mem
		{   
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 0 ;} 
					
		}
		
		/// <summary>
		/// SizeSIMDCirc32Mem 
		/// </summary>
		
		public override long	SizeSIMDCirc32Mem
		{   
			// A fixed 24 words plus 16 per stage; for example, two stages give 24 + 32 = 56.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {  return 24 + 8*2*this.RepCount ;} 
					
		}
		
		/// <summary>
		/// SizeCirc48Mem 
		/// </summary>
		
		public override long	SizeCirc48Mem
		{   
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get  { return 0 ;} 
					
		}
		
		/// <summary>
		/// SizeScratchMem 
		/// </summary>
		
		public override long	SizeScratchMem
		{   
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 8 ;} 
					
		}
		#endregion

		#region Constructor Destructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// 
	
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GenSecOrderFilt7Ch():base()
		{
			// The stage list starts empty and is filled only through ReserveResources.
			gendataarr = new ArrayList();
		}

		/// <summary>
		/// Constructor used during deserialization
		/// </summary>
		/// <param name="info">Serialization information</param>
		/// <param name="context">Streaming context</param>

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GenSecOrderFilt7Ch(SerializationInfo info, StreamingContext context) : base(info,context)
		{
			// The stage list is not read from the stream, so after deserialization it is empty
			// until ReserveResources runs again.
			gendataarr = new ArrayList();
		}
		#endregion

		#region Overridden Methods
		/// <summary>
		/// Overridden Method ReserveResources
		/// </summary>
		/// 
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool	ReserveResources(int b)
		{	
				// The argument is not used; each call adds exactly one stage record and always
				// reports success.
				AlgDataStructure aa =  new AlgDataStructure();
				
				gendataarr.Add(aa);
				
				return true;
		}

		/// <summary>
		/// Overridden Method ReturnResources
		/// </summary>
		/// 
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void	ReturnResources(){

			// Removes the most recently reserved stage; on an empty list RemoveAt(-1) throws
			// ArgumentOutOfRangeException.
			gendataarr.RemoveAt(gendataarr.Count-1);
		}


		 [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void		InitializePack(int	rep)
		{ 
		
		  // Creates fresh packages tied to this block and its processor, each given the stage
		  // number and the suffix that matches its slot.
		  packarr = new FloatPackage[5]  ; 
			
		 packarr[0] = new  FloatPackage(this,  Dsp, "",rep,  "_b0") 	  ;
		 packarr[1] = new  FloatPackage(this,  Dsp, "",rep,  "_b1") 	  ;
		 packarr[2] = new  FloatPackage(this,  Dsp,  "",rep, "_b2") 	  ; 
		 packarr[3] = new  FloatPackage(this,  Dsp, "",rep,  "_a1") 	  ;
		 packarr[4] = new  FloatPackage(this,  Dsp, "",rep,  "_a2") 	  ; 
		 
		}
		
		
		/// <summary>
		/// ReceiveData - Receives Algorithm Data
		/// </summary>		
		/// <returns> void	</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReceiveData( ArrayList   rarr, int repcount)
		{
		  // Requires repcount to be below the number of reserved stages; otherwise this throws
		  // before the try block, so the stored coefficients are left unchanged.
		  AlgDataStructure dd =	(AlgDataStructure)(gendataarr[repcount]) ;

		  WeldeLin.FilterCoefficients  coeff   = EQAlg.GetCoef(rarr, base.FS	);
		  
		  // Defaults used when the UI entries below are not UIData: the coefficient signs are
		  // flipped only when both flags end up true.
		  bool              pos      = false ;
		  bool              neg      = true ;
		
		
		  
		    // The UI repetitions of all cells before this one are summed to find where this cell's
		    // entries begin; adding repcount then selects this stage's entry.
		    int cellIdx = base._algCellIdx;
		    int uiOffset=0;
		    try 
		    {  
		     InitializePack(repcount) ;
		     if(cellIdx > 0)
				for(int i=0; i<cellIdx ; i++) 
					uiOffset += base._cell.UIs.RepeatLength(i);
									
				if(this._cell.UIs.GetUIRep(uiOffset + repcount)["Invert"] 	is UIData ) 
					pos = (bool) ( ( (UIData) (this._cell.UIs.GetUIRep(uiOffset + repcount)["Invert"])).Data) ;
				if(this._cell.UIs.GetUIRep(uiOffset + repcount)["Constant Coefficient(s) Signs"] 	is UIData ) 
					neg = (bool)( ( (UIData) (this._cell.UIs.GetUIRep(uiOffset + repcount)["Constant Coefficient(s) Signs"]) ).Data) ;
					
			 
		     // When both flags are set, only the numerator coefficients B0, B1 and B2 are negated;
		     // A1 and A2 keep their sign.
		     if(pos)
		      {	
			      if(neg)
			       {
			            coeff.B0 = -coeff.B0 ;
			            coeff.B1 = -coeff.B1 ;
			            coeff.B2 = -coeff.B2 ;
			       }
		      }
		 
	 
			  // Each package gets mode 1, a name such as Text + "_b0" + stage number counted from
			  // 1, and an address five words per stage; stage index 2 uses addresses 10 to 14 and
			  // the suffix 3.
			  packarr[0].DoubleValue                                  =      coeff.B0 ;
			  ((Package)packarr[0]).mode                              =       1 ;
			  ((Package)packarr[0]).parameterName                     =      Text +  "_b0" + (repcount+1).ToString() ;
			  ((Package)packarr[0]).address                           =      (uint)(5*repcount) ;
			  // The record keeps the value after truncation by the package, so the computed
			  // response matches what the processor receives rather than the exact coefficient.
			  dd.b0 = packarr[0].TruncatedValue ;
			  
			  packarr[1].DoubleValue                                  =      coeff.B1 ;
			  ((Package)packarr[1]).mode                              =       1 ;
			  ((Package)packarr[1]).parameterName                     =      Text +  "_b1" + (repcount+1).ToString() ;
			  ((Package)packarr[1]).address                           =      (uint)(5*repcount + 1) ;
			  dd.b1 = packarr[1].TruncatedValue ;
			   
			  packarr[2].DoubleValue                                  =      coeff.B2 ;
			  ((Package)packarr[2]).mode                              =       1 ;
			  ((Package)packarr[2]).parameterName                     =      Text +  "_b2" + (repcount+1).ToString() ;
			  ((Package)packarr[2]).address                           =      (uint)(5*repcount + 2) ;
			  dd.b2 = packarr[2].TruncatedValue ;
			    
			  // The feedback coefficients are written negated and negated back when stored, so the
			  // record holds A1 and A2 in the sign of the coefficient set while the processor
			  // holds their negatives.
			  packarr[3].DoubleValue                                  =      -coeff.A1 ;
			  ((Package)packarr[3]).mode                              =       1 ;
			  ((Package)packarr[3]).parameterName                     =      Text +  "_a1" + (repcount+1).ToString() ;
			  ((Package)packarr[3]).address                           =      (uint)(5*repcount + 3) ;
			  dd.a1 = -packarr[3].TruncatedValue ;
			  
			  packarr[4].DoubleValue                                  =      -coeff.A2 ;
			  ((Package)packarr[4]).mode                              =       1 ;
			  ((Package)packarr[4]).parameterName                     =      Text +  "_a2" + (repcount+1).ToString() ;
			  ((Package)packarr[4]).address                           =      (uint)(5*repcount + 4) ;
			  dd.a2 = -packarr[4].TruncatedValue ;
			  
			  // All five values are written in one call after every package is prepared.
			  Dsp.Write(  packarr) ;
			}
	        catch 
	        {	
	          // Any failure while reading settings or preparing packages zeroes this stage's
	          // record before throwing, so CalculateTF is skipped and a later run sees the stage
	          // as all zeros.
	          dd.a1 = 0 ;
	          dd.a2 = 0 ;
	          dd.b0 = 0 ;
	          dd.b1 = 0 ;
	          dd.b2 = 0 ;
	          throw new ArgumentOutOfRangeException("", "GenBiQuad_Float_7Ch.InvalidCoeff"); 
		    } 
			 
		  // Runs only after a successful write, so every channel's response reflects the new
		  // coefficients.
		  CalculateTF() ;

		 
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CalculateTF()
		{
		  data =  new Analog.ComplexN.ComplexArr[7] ;
	
		  for(int i = 0; i<7  ; i++)
			{
			 // Input i corresponds to output pin i + 7; inputs with no response array are skipped,
			 // and their outputs are not updated.
			 data[i] =  ((BasePin)Pins[i]).TFarr ;
			 if(((BasePin)this.Pins[i]).TFarr !=  null)
			 {	
			 // The delay arrays follow the frequency grid of the first connected channel, and
			 // later channels reuse them.
			 if( zminusone == null || zminustwo == null || result == null)
			 {	
				zminusone = new Analog.ComplexN.ComplexArr(data[i].WArr, -1d); 
				zminustwo = new Analog.ComplexN.ComplexArr(data[i].WArr, -2d); 
				result = new Analog.ComplexN.ComplexArr(data[i].WArr); 
			 }
		
			 // Multiplying by each stage's polynomial in turn gives the cascade response; with no
			 // reserved stages the input passes through unchanged.
			 for(int j=0; j < gendataarr.Count ; j++)
			 { 
				data[i] = data[i] * result.Polinomial( ((AlgDataStructure)(gendataarr[j])).a1 , 
			 				((AlgDataStructure)(gendataarr[j])).a2 , 
							((AlgDataStructure)(gendataarr[j])).b0 , 
							((AlgDataStructure)(gendataarr[j])).b1 , 
							((AlgDataStructure)(gendataarr[j])).b2 , zminusone, zminustwo); 
			}
					
			((BasePin)Pins[i +7]).TFarr =  data[i]  ;				
			((BasePin)Pins[i +7]).SendToOpposedPin();
			 }
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool SetFS()
		{
		    // Clearing the cached arrays makes the next CalculateTF rebuild them for the new
		    // frequency grid; the base result is returned as is.
		    bool result  = base.SetFS() ;
		    zminusone = null ;
		    zminustwo = null ;
		    this.result = null ;
		    return result ;
		    
		}
		
		public override ArrayList Code
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				ArrayList  f =  new ArrayList();
				
				// With one stage the coefficient setup is shorter; with several stages, parameter
				// write, index register and length lines sized by RepCount are added.
				if(this.RepCount==1)
				{
					// The k++ calls inside the body move through seven consecutive pins, so when
					// the seven inputs come first one pass names pins 0 to 6 and the loop then
					// meets only output pins.
					for(int k=0; k < this.PinCount ; k++) 
					{
					 if(((BasePin)this.Pins[k]).Direction==BasePin.PinDirection.Input) 
					 { 
					 	 f.Add(	  ".FRAME     = " +  ((BasePin)this.Pins[k++]).Name + ";" );
					 	 f.Add(	  "icntl      = " +  ((BasePin)this.Pins[k++]).Name + ";" );
						 f.Add(	  ".DISALGN   = " +  ((BasePin)this.Pins[k++]).Name + ";" );
						 f.Add(	  ".CIRCBUF     = " +  ((BasePin)this.Pins[k++]).Name + ";" );
						 f.Add(	  ".MODIFYbuf   = " +  ((BasePin)this.Pins[k++]).Name + ";" );	
  						 f.Add(	  ".OPERANDSbuf   = " +  ((BasePin)this.Pins[k++]).Name + ";" );
						 f.Add(	  ".OUT       = " +  ((BasePin)this.Pins[k]).Name + ";" );
 						 					                                             
					 	 f.Add(	  "align 4;"  ) ;
					 	 f.Add(	  ".DISALGNbuf;" );
						 
						 // This line is added only for processors that implement ISharc46xDSP.
						 if(this.Dsp is ISharc46xDSP )
						 {						 
 						     f.Add(".FLUSHZbuf;" );
 						 }
 						 f.Add(	  ".LENbuf;" ) ;
					 	 f.Add(	  "ustat1 = dm(igpbuf);" ) ;
					 	 f.Add(	  "igpbuf = dm(IIOPbuf);" ) ;
					    }
					}
					
					f.Add(	  "modify(FP0, calculate"+    Text + "Coeff);" ) ;
					f.Add(	  "call FP0;"  ) ;
					f.Add(	  ".MODIFY igpbuf = ustat1;" ) ;
					f.Add(	  "Mr0 = 0;" ) ;
					f.Add(	  "Mr1 = 0;" ) ;
					f.Add(	  "Mr2 = 0;" ) ;
					f.Add(	  "Mx0 = 0;" ) ;
					f.Add(	  "Mx1 = 0;" ) ;
					f.Add(	  "Mx2 = 0;" ) ;
					
					f.Add(	  ".PM i1,x"+ Text + "_Init"  ) ;
					
					f.Add(	  "reset circ_buf32;" ) ;
					f.Add(	  "reset circ_buf40;" ) ;
					f.Add(	  "icntl = 0;" ) ;
				}
		else
		{
		 // Uses the same pin walk as the single-stage branch, naming seven consecutive pins for
		 // each input pin found.
		 for(int i = 0; i<this.PinCount ; i++)
			 {
			  if(((BasePin)this.Pins[i]).Direction==BasePin.PinDirection.Input) 
			     { 
				 	 f.Add(	  ".FRAME     = " +  ((BasePin)this.Pins[i++]).Name + ";" );
				 	 f.Add(	  "icntl      = " +  ((BasePin)this.Pins[i++]).Name + ";" );
					 f.Add(	  ".DISALGN   = " +  ((BasePin)this.Pins[i++]).Name + ";" );
					 f.Add(	  ".CIRCBUF     = " +  ((BasePin)this.Pins[i++]).Name + ";" );
					 f.Add(	  ".MODIFYbuf   = " +  ((BasePin)this.Pins[i++]).Name + ";" );	
					 f.Add(	  ".OPERANDSbuf   = " +  ((BasePin)this.Pins[i++]).Name + ";" );
					 f.Add(	  ".OUT       = " +  ((BasePin)this.Pins[i]).Name + ";" );
						
				 	 f.Add(	  "align 4;"  ) ;
			         // The parameter write line is added to the output; three stages give
			         // ".PARAMWRITE(-15);".
			         f.Add(	  ".PARAMWRITE("+(-5*RepCount ).ToString()+");" ) ;
					 
					 if(this.Dsp is ISharc46xDSP )
					 {						 
 					     f.Add(".FLUSHZbuf;" );
 					 }
 					 f.Add(	  ".LENbuf;" ) ;
				 	 f.Add(	  "ustat1 = dm(igpbuf);" ) ;
				 	 f.Add(	  "igpbuf = dm(IIOPbuf);" ) ;
				    }
				 }
		
		  f.Add(	  ".MODIFY m1 = 1   ;" ) ;
		  f.Add(	  "modify(FP0, calculate"+Text + "Coeff);" ) ;
		  f.Add(	  "call FP0;"  ) ;
		  f.Add(	  ".MODIFY igpbuf = ustat1;" ) ;
		  f.Add(	  "Mr0 = 0;" ) ;
		  // The index offsets from the block's Init label: RepCount is added for i3, and i1 uses
		  // the same 24 words that SizeSIMDCirc32Mem reserves ahead of the per-stage part.
		  f.Add(	  ".MODIFY i3 = "+ RepCount.ToString() + " + 0x"+ Text + "_Init ;" ) ;
		  f.Add(	  "Mr2 = 0;" ) ;
		  f.Add(	  "Mx0 = 0;" ) ;
		  f.Add(	  "Mr1 = 0;" ) ;
		  f.Add(	  "Mx1 = 0;" ) ;
		  f.Add(	  ".MODIFY i1 = 0x"+ Text + "_Init + 24  ;" ) ;
		  f.Add(	  ".MODIFY m3 = 1   ;" ) ;
		  f.Add(	  "Mx2 = 0;" ) ;

		  f.Add(	  ".PM i1 ,x"+Text+"_Init"  ) ;
		  
		  f.Add(	  "reset circ_buf32;" ) ;
		  // The buffer length is five words per stage, matching SizeParamMem; three stages give
		  // 15.
		  f.Add(	  "length1 = "+( 5*RepCount).ToString() +";" ) ;
		  f.Add(	  "icntl = 0;" ) ;
		  
		}
				
				return f ;
			}

		}
		#endregion
		
		// One stage's coefficients as stored by ReceiveData after truncation, with a1 and a2 in
		// the sign of the coefficient set; CalculateTF reads them to build each stage's
		// polynomial.
		private class AlgDataStructure
		{
			public double a1 ;
			public double a2 ;
			public double b0 ;
			public double b1 ;
			public double b2 ;
		}
		

	}
}
