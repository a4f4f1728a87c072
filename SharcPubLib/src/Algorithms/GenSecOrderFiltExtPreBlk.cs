/*
 * A one-channel, block-processing, extended-precision second-order filter. Its size properties
 * reserve five coefficient words per repeat, no circular memory, and one block of
 * extended-precision scratch. ReceiveData computes coefficients from the UI values at FS and may
 * invert the feed-forward terms. It negates the feedback terms, writes all five to parameter
 * memory in one call, and then recomputes the transfer function. Code returns the routine's source
 * text, whose lines change with RepCount and BlockSize.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Analog.BaseLib;
using Analog.BaseLib.IC;

namespace SharcPubLib 
{
	[System.Serializable]
	[Analog.BaseLib.Algorithm.AlgFriendlyName("1 Channel Extended Precision Floating Point (Block)")]
	public class GenSecOrderFiltExtPreBlk : GenSecOrderFiltExtPrec, Analog.BaseLib.Algorithm.IBlockAlg
	{
		#region コンストラクタ
		public GenSecOrderFiltExtPreBlk() : base()
		{
		}

		public GenSecOrderFiltExtPreBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
		#endregion
        #region プロパティ
		public override long SizeState48Mem
		{
			// ReceiveData fills offsets 0 to 4 of each repeat's slot, so RepCount 3 needs 15
			// words.
			get { return RepCount * 5; } //5 = b0_(n), b1_(n), b2_(n), a1_(n), a2_(n);
			//実際はb0_(n), b1_(n), b2_(n), -a1_(n), -a2_(n)が入る
		}

		public override long SizeCirc48Mem
		{
			get { return 0; }
		}

		public override long SizeScratchExtPreMem
		{
			// The scratch area holds exactly one block.
			get { return BlockSize; }
		}
		#endregion

		#region メソッド
		/// 
		/// 各GenSecOrdFiltコントロールからの値を受け取り
		/// EQAlg.GetCoef()で算出された係数を読み込む。
		/// 
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			GenSecOrderFiltExtPrec.AlgDataStructure data = (GenSecOrderFiltExtPrec.AlgDataStructure)gendataarr[repcount];

			Analog.Data.UIData uiphase;	//位相反転ボタンUIデータ
			Analog.Data.UIData uifilter;	//フィルタ形式ボタンUIデータ
			// Only index 1 of these arrays is read. Phase defaults to off and filter type to on
			// when the UI entry is missing.
			bool[] isPhase = { false, false, false, };	//各フィルタ形式の位相
			bool[] isFilter = { true, true, true, }; //各フィルタ形式のボタン状態
			WeldeLin.FilterCoefficients HP_coeff;
			HP_coeff = RALDARENCtrls.EQAlg.GetCoef(rarr, FS);

			int i = _algCellIdx;	//このアルゴリズムの先頭セルIdxを取得する。
			int j = 0;	//リピート数カウント時使用の初期値

			try
			{
				InitializePack(repcount);

				// j sums the repeat lengths of all cells before this algorithm's first cell, so j
				// + repcount is a flat repeat index. With i = 2 and lengths 1 and 3, j = 4, and
				// repcount 1 reads repeat 5.
				if (i > 0)	//アルゴリズムセルの先頭Idxが0以上だったら
				{
					for (int m = 0; m < i; m++)	//Idx回ループする。
					{
						j = j + _cell.UIs.RepeatLength(m); //ループ数をカウントする。
					}
				}

				// Invert holds the phase toggle and slot 13 the filter-type toggle. A slot that is
				// not UIData leaves the default.
				if (_cell.UIs.GetUIRep(j + repcount)["Invert"] is Analog.Data.UIData)
				{
					uiphase = _cell.UIs.GetUIRep(j + repcount)["Invert"] as Analog.Data.UIData;
					isPhase[1] = (bool)uiphase.Data; //位相反転ボタンUIデータを取得
				}
				if (_cell.UIs.GetUIRep(j + repcount)[13] is Analog.Data.UIData)
				{
					uifilter = _cell.UIs.GetUIRep(j + repcount)[13] as Analog.Data.UIData;
					isFilter[1] = (bool)uifilter.Data; //フィルタ形式ボタンフラグを取得
				}
				if (isPhase[1])	//トグルボタン押下時trueであれば
				{
					// Only b0, b1 and b2 are negated. a1 and a2 keep their sign.
					if (isFilter[1])
					{
						HP_coeff.B0 = -HP_coeff.B0;	//係数の符号を反転させる
						HP_coeff.B1 = -HP_coeff.B1;
						HP_coeff.B2 = -HP_coeff.B2;
					}
				}

				// Offsets run in reverse within the slot: b2 at 0, b1 at 1, b0 at 2, a2 at 3, a1
				// at 4. For repcount 1, b2 goes to 5 and a1 to 9.
				packarr[0].DoubleValue = HP_coeff.B0;
				packarr[0].mode = 1;
				packarr[0].parameterName = this.Text + "_(b0_HP)" + (repcount + 1).ToString();
				packarr[0].address = (uint)(5*repcount + 2);	
				data.b0 = packarr[0].TruncatedValue;

				packarr[1].DoubleValue = HP_coeff.B1;
				packarr[1].mode = 1;
				packarr[1].parameterName = this.Text + "_(b1_HP)" + (repcount + 1).ToString();
				packarr[1].address = (uint)(5 *repcount + 1);	
				data.b1 = packarr[1].TruncatedValue;

				packarr[2].DoubleValue = HP_coeff.B2;
				packarr[2].mode = 1;
				packarr[2].parameterName = this.Text + "_(b2_HP)" + (repcount + 1).ToString();
				packarr[2].address = (uint)(5 *repcount);	
				data.b2 = packarr[2].TruncatedValue;

				// Memory holds -a1. Negating the truncated value gives data the original sign at
				// the truncated precision.
				packarr[3].DoubleValue = -HP_coeff.A1;
				packarr[3].mode = 1;
				packarr[3].parameterName = this.Text + "_(a1_HP)" + (repcount + 1).ToString();
				packarr[3].address = (uint)(5 *repcount + 4);	
				data.a1 = -packarr[3].TruncatedValue;

				packarr[4].DoubleValue = -HP_coeff.A2;
				packarr[4].mode = 1;
				packarr[4].parameterName = this.Text + "_(a2_HP)" + (repcount + 1).ToString();
				packarr[4].address = (uint)(5 *repcount + 3);	
				data.a2 = -packarr[4].TruncatedValue;

				// All five coefficients are written together only after every one is packed.
				Dsp.Write(packarr);
			}
			catch
			{
				// Any failure while packing or writing clears the stored coefficients and
				// rethrows, so CalculateTF is skipped.
				data.a1 = 0;
				data.a2 = 0;
				data.b0 = 0;
				data.b1 = 0;
				data.b2 = 0;
				throw new System.ArgumentOutOfRangeException("", "処理可能な値ではありません");
			}
			
		CalculateTF();	//データを受け取るたびに伝達関数を算出
		}
		#endregion

		#region ICodeable メンバ

		public override ArrayList Code
		{
			get
			{
				ArrayList al=new ArrayList();
				al.Add("#define FLT_INIT_CLEAR");
				al.Add("#include \"WindBase.h\"");
				al.Add("#include \"DefMacros.h\"");
				al.Add("#include \"filter.h\"");
				al.Add("");
				al.Add("");
				// Lines guarded by RepCount != 1 appear only when there are several repeats.
				if(RepCount!=1) al.Add("");
				if(RepCount!=1) al.Add("	[" + RepCount.ToString() + "]={0};");
				al.Add("");
				al.Add("");
				if(RepCount!=1) al.Add("" + RepCount.ToString() + "" + this.Text + "");
				al.Add("");
				al.Add("PROGRAM_SEGMENT");
				al.Add("{");
				if(RepCount!=1) al.Add("");
				if(RepCount!=1) al.Add("");
				al.Add("	int i;");
				al.Add("	int* pState;");
				al.Add("	int x[10];");
				al.Add("	int y[10];");
				al.Add("");
				al.Add("");
				al.Add("");
				// The loop count is emitted as BlockSize - 1.
				al.Add("" + (this.BlockSize-1).ToString() + "" + this.Text + "");
				al.Add("");
				al.Add("");
				al.Add("");
				if(RepCount!=1) al.Add("");
				else al.Add("	{");
				al.Add(this.Text + "_in;");
				al.Add("");
				al.Add("");
				al.Add("");
				if(RepCount!=1) al.Add("	pState = pState+2");
				else al.Add("	pState = pState+2;");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				if(RepCount!=1)
				{
					al.Add("" + (-1*blockSize).ToString() + "");
					al.Add("		 }");
				}
				al.Add("}");
				al.Add(this.Text + "");
				al.Add("");
				return al;
			}
		}
		#endregion
    }
}
