// Stand-in for the host's Analog.ComplexN: ComplexArr, a complex frequency response sampled on a
// grid of normalised angular frequencies (WArr, radians per sample). Arithmetic is element-wise.
using System;

namespace Analog.ComplexN
{
    [Serializable]
    public class ComplexArr
    {
        /// <summary>The grid: normalised angular frequencies (2*pi*f/FS).</summary>
        public double[] WArr = new double[0];
        public double[] Re = new double[0];
        public double[] Im = new double[0];

        public ComplexArr()
        {
        }

        /// <summary>0 at every frequency of the grid (an empty sum to add responses to).</summary>
        public ComplexArr(double[] w)
        {
            WArr = (double[])w.Clone();
            Re = new double[w.Length];
            Im = new double[w.Length];
        }

        /// <summary>z^power = e^(j*w*power) at every frequency of the grid (power -1 is one sample of delay, 0 gives 1).</summary>
        public ComplexArr(double[] w, double power)
        {
            WArr = (double[])w.Clone();
            Re = new double[w.Length];
            Im = new double[w.Length];
            for (int i = 0; i < w.Length; i++)
            {
                Re[i] = Math.Cos(w[i] * power);
                Im[i] = Math.Sin(w[i] * power);
            }
        }

        public int Length => WArr.Length;

        /// <summary>|H| at each frequency.</summary>
        public double[] Magnitude
        {
            get
            {
                double[] m = new double[Length];
                for (int i = 0; i < m.Length; i++) m[i] = Math.Sqrt(Re[i] * Re[i] + Im[i] * Im[i]);
                return m;
            }
        }

        private static ComplexArr Same(ComplexArr a)
        {
            ComplexArr r = new ComplexArr();
            r.WArr = a.WArr;
            r.Re = new double[a.Length];
            r.Im = new double[a.Length];
            return r;
        }

        /// <summary>
        /// The response of one biquad on the grid of z1 (z^-1) and z2 (z^-2):
        /// (b0 + b1 z^-1 + b2 z^-2) / (1 + a1 z^-1 + a2 z^-2).
        /// </summary>
        public ComplexArr Polinomial(double a1, double a2, double b0, double b1, double b2, ComplexArr z1, ComplexArr z2)
        {
            ComplexArr num = b0 + b1 * z1 + b2 * z2;
            ComplexArr den = 1.0 + a1 * z1 + a2 * z2;
            return num / den;
        }

        public static ComplexArr operator +(ComplexArr a, ComplexArr b)
        {
            ComplexArr r = Same(a);
            for (int i = 0; i < r.Length; i++) { r.Re[i] = a.Re[i] + b.Re[i]; r.Im[i] = a.Im[i] + b.Im[i]; }
            return r;
        }

        public static ComplexArr operator +(double d, ComplexArr a)
        {
            ComplexArr r = Same(a);
            for (int i = 0; i < r.Length; i++) { r.Re[i] = d + a.Re[i]; r.Im[i] = a.Im[i]; }
            return r;
        }

        public static ComplexArr operator -(ComplexArr a, ComplexArr b) => a + (-1.0 * b);

        public static ComplexArr operator -(double d, ComplexArr a) => d + (-1.0 * a);

        public static ComplexArr operator *(ComplexArr a, ComplexArr b)
        {
            ComplexArr r = Same(a);
            for (int i = 0; i < r.Length; i++)
            {
                r.Re[i] = a.Re[i] * b.Re[i] - a.Im[i] * b.Im[i];
                r.Im[i] = a.Re[i] * b.Im[i] + a.Im[i] * b.Re[i];
            }
            return r;
        }

        public static ComplexArr operator *(double d, ComplexArr a)
        {
            ComplexArr r = Same(a);
            for (int i = 0; i < r.Length; i++) { r.Re[i] = d * a.Re[i]; r.Im[i] = d * a.Im[i]; }
            return r;
        }

        public static ComplexArr operator *(ComplexArr a, double d) => d * a;

        public static ComplexArr operator /(ComplexArr a, double d) => (1.0 / d) * a;

        public static ComplexArr operator /(ComplexArr a, ComplexArr b)
        {
            ComplexArr r = Same(a);
            for (int i = 0; i < r.Length; i++)
            {
                double den = b.Re[i] * b.Re[i] + b.Im[i] * b.Im[i];
                r.Re[i] = (a.Re[i] * b.Re[i] + a.Im[i] * b.Im[i]) / den;
                r.Im[i] = (a.Im[i] * b.Re[i] - a.Re[i] * b.Im[i]) / den;
            }
            return r;
        }
    }
}
