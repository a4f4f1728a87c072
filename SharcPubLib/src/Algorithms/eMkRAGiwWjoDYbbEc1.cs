/*
 * Builds the block-mode arithmetic modules (signal multiply, two-input multiplier, signal invert
 * and signal divide), each of which emits its generated lines through the Code getter. Every
 * getter builds a fresh list in execution order: fixed lines first, then lines whose text embeds a
 * count taken from BlockSize, RepCount or PinCount, and this module's Text. A trailing line is
 * added once more when the target implements ISharc46xDSP. Three classes inherit all pin and
 * memory behaviour from their sample-based bases and replace only Code. The multiplier derives
 * from BaseSharcAlgorithm directly, so it also states zero memory needs, accepts any resource
 * request and makes its first pin a control pin.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Collections;
using System.Windows.Forms;
using RALDARENCtrls;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
namespace SharcPubLib
{
	/// <summary>
	/// Block form of signal multiply; everything except the generated lines comes from SigMulAlg.
	/// </summary>
	[Serializable]
	[AlgFriendlyName("Signal Multiply (Block)")]
	public class SigMulBlkAlg : SigMulAlg, IBlockAlg
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SigMulBlkAlg()
		{
			RuntimeSetup.Loader.Initialize();
		}

		/// <summary>
		/// The base restores the saved fields first, then the same setup call as in the default
		/// constructor runs, so loaded and newly created instances reach the same state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SigMulBlkAlg(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			
			: base(info, context)
		{
			RuntimeSetup.Loader.Initialize();
		}

		/// <summary>
		/// A new list is built on every read, so changes to BlockSize or Text show up the next time
		/// the lines are requested; list order is the order the lines are emitted.
		/// </summary>
		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				ArrayList arrayList = default(ArrayList);
				if (EncodedStrings.Reader.Skip(96))
				{
				}
				else
				{
					arrayList = new ArrayList();
					arrayList.Add((object)EncodedStrings.Reader.Read(4012));
					arrayList.Add((object)EncodedStrings.Reader.Read(4092));
					arrayList.Add((object)EncodedStrings.Reader.Read(4188));
					arrayList.Add((object)EncodedStrings.Reader.Read(5404));
					arrayList.Add((object)EncodedStrings.Reader.Read(4422));
					arrayList.Add((object)EncodedStrings.Reader.Read(5486));
					arrayList.Add((object)EncodedStrings.Reader.Read(4280));
					arrayList.Add((object)EncodedStrings.Reader.Read(4342));
					arrayList.Add((object)EncodedStrings.Reader.Read(6548));
					arrayList.Add((object)EncodedStrings.Reader.Read(4518));
					arrayList.Add((object)EncodedStrings.Reader.Read(5636));
				}
				arrayList.Add((object)EncodedStrings.Reader.Read(5726));
				ArrayList arrayList2 = arrayList;
				// Five parts joined in index order: a fixed prefix, the count BlockSize / 2 - 1, a
				// separator, this module's Text and a fixed suffix. For a block size of 64 the
				// count written is "31".
				string[] obj = new string[5]
				{
					EncodedStrings.Reader.Read(4700),
					(BlockSize / 2 - 1).ToString(),
					EncodedStrings.Reader.Read(2882),
					base.Text,
					null
				};
				int num = 4;
				string text = EncodedStrings.Reader.Read(4720);
				object obj2 = text;
				// Slot 4 is filled after the array is built but before string.Concat, so the
				// suffix still lands at the end of the line.
				obj[num] = (string)obj2;
				arrayList2.Add((object)string.Concat(obj));
				arrayList.Add((object)EncodedStrings.Reader.Read(6644));
				arrayList.Add((object)EncodedStrings.Reader.Read(5726));
				// The module's Text is placed at the start of this line, so each instance's line
				// carries its own text.
				arrayList.Add((object)(base.Text + EncodedStrings.Reader.Read(5934)));
				arrayList.Add((object)EncodedStrings.Reader.Read(6762));
				arrayList.Add((object)EncodedStrings.Reader.Read(6080));
				arrayList.Add((object)EncodedStrings.Reader.Read(5206));
				arrayList.Add((object)EncodedStrings.Reader.Read(5268));
				// Targets that implement ISharc46xDSP get one more copy of the last line; other
				// targets end with a single copy.
				if (base.Dsp is ISharc46xDSP)
				{
					arrayList.Add((object)EncodedStrings.Reader.Read(5268));
				}
				return arrayList;
			}
		}
	}
	/// <summary>
	/// Two inputs and one output, named by PinNameAtt in pin order; needs no memory of any kind and
	/// emits lines that depend on BlockSize, RepCount and PinCount.
	/// </summary>
	[Serializable]
	[TreeToolBoxAtt("Arithmetic Operations.Multiplier")]
	[PinNameAtt(new string[]
	{
		"Multiplier",
		"Input"
	}, new string[]
	{
		"Multiplied Output"
	})]
	[AlgFriendlyName("Multiplier (Block)")]
	[PinsAttribute(2, 1)]
	public class MultiplierBlkAlg : BaseSharcAlgorithm, IMult, ISharcDSP, ISharc46xDSP, IBlockAlg
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MultiplierBlkAlg()
		{
			RuntimeSetup.Loader.Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MultiplierBlkAlg(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			
			: base(info, context)
		{
			RuntimeSetup.Loader.Initialize();
		}

		// All five memory sizes are zero, so layout reserves no state, parameter or circular space
		// for this module.
		public override long SizeState32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0L;
			}
		}

		public override long SizeState48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0L;
			}
		}

		public override long SizeParamMem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0L;
			}
		}

		public override long SizeCirc32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0L;
			}
		}

		public override long SizeCirc48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0L;
			}
		}

		// Always reports success and ignores b, because no memory has to be set aside;
		// ReturnResources accordingly has nothing to release.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int b)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
		}

		// There are no parameters to load, so incoming data is ignored.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
		}

		// While no pin exists yet, the requested data kind is replaced with Control, so the first
		// pin made is always a control pin; later pins keep the caller's kind.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Analog.BaseLib.Pin.BasePin MakePin(Analog.BaseLib.Pin.BasePin.PinDirection dir, Analog.BaseLib.Pin.BasePin.PinSignal signal, Analog.BaseLib.Pin.BasePin.PinData data)
		{
			if (PinCount == 0)
			{
				data = BasePin.PinData.Control;
			}
			return base.MakePin(dir, signal, data);
		}

		// With RepCount at 0 the base count is reported; any other RepCount reports a single input
		// pin.
		public override long InputPinCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (RepCount == 0)
				{
					return base.InputPinCount;
				}
				return 1L;
			}
		}

		// Lines are emitted in order: an opening group with a RepCount line, then a BlockSize
		// line, then lines that embed -BlockSize and -PinCount.
		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				ArrayList arrayList = default(ArrayList);
				if (EncodedStrings.Reader.Skip(100))
				{
				}
				else
				{
					arrayList = new ArrayList();
					arrayList.Add((object)EncodedStrings.Reader.Read(6792));
					arrayList.Add((object)EncodedStrings.Reader.Read(6874));
					arrayList.Add((object)EncodedStrings.Reader.Read(6968));
					arrayList.Add((object)EncodedStrings.Reader.Read(7018));
					arrayList.Add((object)EncodedStrings.Reader.Read(4280));
					ArrayList arrayList2 = arrayList;
					// Same five-part layout as the block-count line, but slot 1 holds RepCount;
					// with RepCount 4 the line carries "4".
					string[] obj = new string[5]
					{
						EncodedStrings.Reader.Read(4700),
						null,
						null,
						null,
						null
					};
					int num = 1;
					object obj2 = RepCount.ToString();
					obj[num] = (string)obj2;
					obj[2] = EncodedStrings.Reader.Read(2882);
					obj[3] = base.Text;
					int num2 = 4;
					object obj3 = EncodedStrings.Reader.Read(5580);
					object obj4 = obj3;
					obj[num2] = (string)obj4;
					arrayList2.Add((object)string.Concat(obj));
					arrayList.Add((object)EncodedStrings.Reader.Read(4012));
					arrayList.Add((object)EncodedStrings.Reader.Read(5280));
					arrayList.Add((object)EncodedStrings.Reader.Read(4188));
					arrayList.Add((object)EncodedStrings.Reader.Read(4342));
					arrayList.Add((object)EncodedStrings.Reader.Read(5280));
					arrayList.Add((object)EncodedStrings.Reader.Read(4518));
				}
				// These lines follow the opening group in every case.
				arrayList.Add((object)EncodedStrings.Reader.Read(7112));
				ArrayList arrayList3 = arrayList;
				// The count is BlockSize / 2 - 1, as in signal multiply; a block of 128 gives
				// "127".
				string[] obj5 = new string[5]
				{
					EncodedStrings.Reader.Read(4700),
					(BlockSize / 2 - 1).ToString(),
					EncodedStrings.Reader.Read(2882),
					base.Text,
					null
				};
				int num3 = 4;
				object obj6 = EncodedStrings.Reader.Read(4720);
				object obj7 = obj6;
				obj5[num3] = (string)obj7;
				arrayList3.Add((object)string.Concat(obj5));
				arrayList.Add((object)EncodedStrings.Reader.Read(7292));
				arrayList.Add((object)(base.Text + EncodedStrings.Reader.Read(5934)));
				arrayList.Add((object)EncodedStrings.Reader.Read(6762));
				arrayList.Add((object)EncodedStrings.Reader.Read(6080));
				// The negated block size is written with its sign: BlockSize 64 gives "-64",
				// placed between this module's Text plus a fixed part and a fixed suffix.
				arrayList.Add((object)(base.Text + EncodedStrings.Reader.Read(7500) + (-BlockSize).ToString() + EncodedStrings.Reader.Read(6224)));
				arrayList.Add((object)EncodedStrings.Reader.Read(5206));
				// The pin count is negated the same way: three pins give "-3".
				arrayList.Add((object)(EncodedStrings.Reader.Read(6344) + (-1 * base.PinCount).ToString() + EncodedStrings.Reader.Read(6224)));
				// On ISharc46xDSP targets one extra line is appended at the very end.
				if (base.Dsp is ISharc46xDSP)
				{
					arrayList.Add((object)EncodedStrings.Reader.Read(5268));
				}
				return arrayList;
			}
		}
	}
	/// <summary>
	/// Block form of signal invert; pins and parameters come from SigInv, including StepSize, which
	/// is written into the generated lines.
	/// </summary>
	[Serializable]
	[AlgFriendlyName("Signal Invert (Block)")]
	public class SigInvBlk : SigInv, IBlockAlg
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SigInvBlk()
		{
			RuntimeSetup.Loader.Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SigInvBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			
			: base(info, context)
		{
			RuntimeSetup.Loader.Initialize();
		}

		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				ArrayList arrayList = default(ArrayList);
				if (EncodedStrings.Reader.Skip(104))
				{
				}
				else
				{
					arrayList = new ArrayList();
					arrayList.Add((object)EncodedStrings.Reader.Read(7590));
					ArrayList arrayList2 = arrayList;
					object obj = EncodedStrings.Reader.Read(7676);
					// StepSize is written with the default double formatting, so 0.25 appears as
					// "0.25".
					double num2 = StepSize;
					arrayList2.Add((object)((string)obj + num2.ToString() + EncodedStrings.Reader.Read(742)));
					arrayList.Add((object)EncodedStrings.Reader.Read(7690));
					arrayList.Add((object)EncodedStrings.Reader.Read(7774));
					arrayList.Add((object)EncodedStrings.Reader.Read(7898));
					arrayList.Add((object)EncodedStrings.Reader.Read(7928));
					arrayList.Add((object)EncodedStrings.Reader.Read(7958));
					arrayList.Add((object)EncodedStrings.Reader.Read(7988));
					arrayList.Add((object)EncodedStrings.Reader.Read(8008));
					arrayList.Add((object)EncodedStrings.Reader.Read(8038));
					arrayList.Add((object)EncodedStrings.Reader.Read(8068));
					arrayList.Add((object)EncodedStrings.Reader.Read(8088));
					arrayList.Add((object)EncodedStrings.Reader.Read(8118));
					arrayList.Add((object)EncodedStrings.Reader.Read(4280));
					arrayList.Add((object)EncodedStrings.Reader.Read(4012));
				}
				arrayList.Add((object)EncodedStrings.Reader.Read(4092));
				arrayList.Add((object)EncodedStrings.Reader.Read(4188));
				arrayList.Add((object)EncodedStrings.Reader.Read(4342));
				arrayList.Add((object)EncodedStrings.Reader.Read(4422));
				arrayList.Add((object)EncodedStrings.Reader.Read(4518));
				ArrayList arrayList3 = arrayList;
				// Unlike multiply, the count is BlockSize / 2 with no minus one: a block of 64
				// gives "32".
				string[] obj3 = new string[5]
				{
					EncodedStrings.Reader.Read(4700),
					(BlockSize / 2).ToString(),
					EncodedStrings.Reader.Read(2882),
					base.Text,
					null
				};
				int num3 = 4;
				object obj4 = EncodedStrings.Reader.Read(8138);
				object obj5 = obj4;
				obj3[num3] = (string)obj5;
				// The same fixed prefix and separator as the other modules are used, with a
				// different suffix.
				arrayList3.Add((object)string.Concat(obj3));
				arrayList.Add((object)EncodedStrings.Reader.Read(8180));
				arrayList.Add((object)EncodedStrings.Reader.Read(8300));
				arrayList.Add((object)(base.Text + EncodedStrings.Reader.Read(8360)));
				arrayList.Add((object)EncodedStrings.Reader.Read(5206));
				arrayList.Add((object)EncodedStrings.Reader.Read(5268));
				// The extra copy for ISharc46xDSP targets comes before the final fixed line, so
				// that line stays last on every target.
				if (base.Dsp is ISharc46xDSP)
				{
					arrayList.Add((object)EncodedStrings.Reader.Read(5268));
				}
				arrayList.Add((object)EncodedStrings.Reader.Read(8470));
				return arrayList;
			}
		}
	}
	/// <summary>
	/// Block form of signal divide; everything except the generated lines comes from SigDivAlg.
	/// </summary>
	[Serializable]
	[AlgFriendlyName("Signal Divide (Block)")]
	public class SigDivAlgBlk : SigDivAlg, IBlockAlg
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SigDivAlgBlk()
		{
			RuntimeSetup.Loader.Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SigDivAlgBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			
			: base(info, context)
		{
			RuntimeSetup.Loader.Initialize();
		}

		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				ArrayList arrayList = default(ArrayList);
				if (EncodedStrings.Reader.Skip(108))
				{
				}
				else
				{
					arrayList = new ArrayList();
					arrayList.Add((object)EncodedStrings.Reader.Read(4012));
					arrayList.Add((object)EncodedStrings.Reader.Read(4092));
					arrayList.Add((object)EncodedStrings.Reader.Read(4188));
					arrayList.Add((object)EncodedStrings.Reader.Read(5404));
					arrayList.Add((object)EncodedStrings.Reader.Read(4422));
					arrayList.Add((object)EncodedStrings.Reader.Read(5486));
					arrayList.Add((object)EncodedStrings.Reader.Read(4342));
					arrayList.Add((object)EncodedStrings.Reader.Read(6548));
					arrayList.Add((object)EncodedStrings.Reader.Read(4518));
					arrayList.Add((object)EncodedStrings.Reader.Read(4280));
					arrayList.Add((object)EncodedStrings.Reader.Read(5268));
					// The ISharc46xDSP check appears twice in divide, once among the opening lines
					// and once at the end, so such targets get an extra copy of that line in both
					// places.
					if (base.Dsp is ISharc46xDSP)
					{
						arrayList.Add((object)EncodedStrings.Reader.Read(5268));
					}
					arrayList.Add((object)EncodedStrings.Reader.Read(536));
					arrayList.Add((object)EncodedStrings.Reader.Read(374));
				}
				ArrayList arrayList2 = arrayList;
				// The count is BlockSize / 2, matching invert: a block of 32 gives "16".
				string[] obj = new string[5]
				{
					EncodedStrings.Reader.Read(4700),
					(BlockSize / 2).ToString(),
					EncodedStrings.Reader.Read(2882),
					base.Text,
					null
				};
				int num = 4;
				object obj2 = EncodedStrings.Reader.Read(8138);
				object obj3 = obj2;
				obj[num] = (string)obj3;
				arrayList2.Add((object)string.Concat(obj));
				arrayList.Add((object)EncodedStrings.Reader.Read(5636));
				arrayList.Add((object)EncodedStrings.Reader.Read(8554));
				arrayList.Add((object)EncodedStrings.Reader.Read(468));
				arrayList.Add((object)EncodedStrings.Reader.Read(504));
				arrayList.Add((object)EncodedStrings.Reader.Read(556));
				arrayList.Add((object)EncodedStrings.Reader.Read(580));
				arrayList.Add((object)EncodedStrings.Reader.Read(626));
				arrayList.Add((object)EncodedStrings.Reader.Read(652));
				arrayList.Add((object)EncodedStrings.Reader.Read(698));
				// As in the other modules, the module's Text starts this line, followed by a fixed
				// suffix.
				arrayList.Add((object)(base.Text + EncodedStrings.Reader.Read(8646)));
				arrayList.Add((object)EncodedStrings.Reader.Read(5206));
				arrayList.Add((object)EncodedStrings.Reader.Read(5268));
				// The final check repeats the trailing line for ISharc46xDSP targets, after all
				// other lines.
				if (base.Dsp is ISharc46xDSP)
				{
					arrayList.Add((object)EncodedStrings.Reader.Read(5268));
				}
				return arrayList;
			}
		}
	}
}
