/*
 * Sets up a stereo block with a gain and a low-pass coefficient. ReceiveData converts two widget
 * values into those two parameters and writes them to parameter slots 0 and 1, which matches
 * SizeParamMem of 2. Code binds the first input pin to channel 1 and any later input to channel 2,
 * then appends fixed declarations whose .param[2] size also matches those two slots.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using RALDARENCtrls;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;

namespace SharcPubLib {
	[Serializable]
	[TreeToolBoxAtt("Surround & 3D Audio"),
	 AlgFriendlyName("Phat Stereo Algorithm"), 
	 PinNameAtt(new string[]{/*inputs*/"Ch1 Input", "Ch2 Input"},
         				new string[]{/*outputs*/ "Ch1 Output", "Ch2 Output"}),
       	PinsAttribute(2, 2)]
	public class PhatStrAlg : BaseSharcAlgorithm, IPhatStereoAlg, ISharcDSP, ISharc46xDSP {
		FloatPackage[] packs;
		public override long SizeState32Mem {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 1;	/// Needs a lowpass filter
			} 
		}
		public override long SizeState48Mem {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 0;}
		}
		public override long SizeParamMem {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 2;}	/// Gain and Coefficient	
		}
		public override long SizeCirc32Mem {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 0;}	/// We need NONE
		}
		public override long SizeCirc48Mem {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return 0;}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PhatStrAlg () {
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PhatStrAlg (SerializationInfo  info,StreamingContext  context) 
			:  base (info, context){			
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList /*double*/ paramarr, int repcount)  {
			// Only a repcount of 2 writes anything; any other value leaves the DSP unchanged.
			if (repcount == 2) {
				// The coefficient comes from paramarr[0] as cf = 1 - 2.7^(-6.28 * v / FS). With v
				// = 1000 and FS = 48000, the exponent is about -0.131, the power about 0.878, and
				// cf about 0.122. A smaller v gives a smaller cf.
				double cf = (1.0 - Math.Pow(2.7, (-6.28 * (double)paramarr[0] / FS)));
				// paramarr[1] is read in decibels: 6 gives 10^(6/20) ≈ 1.995, and 0 gives exactly
				// 1.
				double gn = Math.Pow(10, ((double)paramarr[1] / 20));
				packs = new FloatPackage[2];
				// Both packages are built with null where PeakRMSNoGainStereo passes Dsp, and with
				// protocol 0. The two are then written together through Dsp.
				packs[0] = new FloatPackage(this, null, Text + ".gain", -1, "Gain");
				packs[0].protocol = 0;
				packs[0].mode = 1;
				packs[0].DoubleValue = gn;
				packs[0].address = 0;
				packs[1] = new FloatPackage(this, null, Text + ".coeff", -1, "Coefficient");
				packs[1].protocol = 0;
				packs[1].mode = 1;
				packs[1].DoubleValue = cf; 	// LP Filter coefficient
				packs[1].address = 1;
				Dsp.Write(packs);
				
			} 
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int buffsize)  {
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReturnResources() {
		}
		public override ArrayList Code {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				// Any repcount above 1 returns null. Otherwise, the first input pin found goes to
				// .ch1.pkg and every later input to .ch2.pkg, so a third input would add a second
				// .ch2.pkg line.
				if (RepCount > 1)
					return null;
				ArrayList al = new ArrayList();
				bool first = true;
				for(int i = 0; i < PinCount; i++) {
					if((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
						if(first == true) {
							al.Add(".ch1.pkg	= " + (Pins[i] as BasePin).Name + ";");
							first = false;
						} else {
							al.Add(".ch2.pkg	= " + (Pins[i] as BasePin).Name + ";");
						}
				}
				al.Add(".reference	phatStr_DspId;");
				al.Add("._X	start accesses	 .scratch;");
				al.Add("._Y	start accesses	 .scratch;");
				al.Add(".int			.scratch;");
				al.Add(".}			at	 	dmParam32;");
				al.Add(".Param32	 .param[2] pkg ;");
				al.Add(".2 address space;"); 
				return al;
			}
		}
	}
}
