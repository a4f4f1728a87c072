/*
 * Builds on a 32-bit fixed-point array package so that each 64-bit value takes two base slots: the
 * even slot carries the double and the odd slot stays zero. The setter also writes each value into
 * values as 8 big-endian bytes.
 */
namespace Analog.BaseLib.IC
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Text;

    public class FixInt64ArrayPackage : FixInt32ArrayPackage
    {
        private int _fractbits;
        private int _numWords;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FixInt64ArrayPackage(object sender, object chip, string parameterName, int intWidth, int fracWidth, int numWord) : base(sender, chip, parameterName, 8, 0x18, numWord * 2)
        {
            // Count of 64-bit values; the base is given twice as many slots.
            this._numWords = numWord;
            this._fractbits = fracWidth;
        }

        public double[] DoubleValues
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                double[] array = new double[this._numWords];
                double[] doubleValues = base.DoubleValues;
                for (int i = 0; i < this._numWords; i++)
                {
                    array[i] = doubleValues[2 * i];
                }
                return array;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                double[] numArray = value;
                double[] numArray2 = new double[2 * this._numWords];
                for (int j = 0; j < this._numWords; j++)
                {
                    numArray2[2 * j] = numArray[j];
                    numArray2[(2 * j) + 1] = 0.0;
                }
                base.DoubleValues = numArray2;
                for (int i = 0; i < this._numWords; i++)
                {
                    // Scaled by 2^fracWidth and truncated to long: with fracWidth 24, 1.5 gives
                    // 0x1800000, stored as 00 00 00 00 01 80 00 00. This runs after the base
                    // setter, so these bytes are what values holds last; value needs at least
                    // numWord entries.
                    double num3 = value[i] * Math.Pow(2.0, (double)this._fractbits);
                    byte[] bytes = BitConverter.GetBytes((long)num3);
                    for (int k = 0; k < 8; k++)
                    {
                        this.values[(i * 8) + k] = bytes[7 - k];
                    }
                }
            }
        }
    }
}
