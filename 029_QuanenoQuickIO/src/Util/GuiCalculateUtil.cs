/*
 * Static WPF drawing helpers with no shared state: two curve resamplers that turn a few control
 * points into a dense polyline, and conversions among RGB, HSL and HSV colours. The Bezier path
 * treats all points as one high-degree curve, while the cubic path fits a piecewise spline and
 * samples it at unit X steps. Both resamplers return a new PointCollection. The colour methods use
 * different input scales, so a value from one cannot always be fed straight into another.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Linq;

namespace Quaneno.Quick_IO.Util
{
    internal static class GuiCalculateUtil
    {
        #region Behaviour Method
        internal static PointCollection SynthesizeBezierPoint(PointCollection pointCollection)
        {
            var newCollection = new PointCollection();
            var coll = new PointCollection();
            // Interior points are added twice so each one weighs double in the curve. For n inputs
            // (n of two or more) the list has 2n-2 points, an even count. Example:
            // (0,0),(10,10),(20,0) becomes four points and so a cubic curve.
            for (int i = 0; i < pointCollection.Count; i++)
            {
                coll.Add(pointCollection[i]);
                if ((i != 0) && (i != pointCollection.Count - 1))
                    coll.Add(pointCollection[i]);
            }
            // Empty input fails here on coll[0]. startPos is a rising X threshold: a sample is
            // kept only when its X exceeds it, and each kept sample raises it by one, so output X
            // keeps moving forward.
            int startPos = (int)coll[0].X;
            double[] cp = new double[coll.Count];
            // Binomial coefficients of degree Count-1, filled from both ends because they are
            // symmetric; for four points cp becomes 1, 3, 3, 1.
            for (int i = 0; i < coll.Count / 2; i++)
            {
                cp[i] = Combination(coll.Count - 1, i);
                cp[coll.Count - 1 - i] = cp[i];
            }
            int step = 370;

            // Samples t = i/370 for i from 1 to 369, so the exact end points at t=0 and t=1 are
            // never emitted.
            for (int i = 1; i < step; i++)
            {
                double tempu = (double)i / (double)step;
                double sum = 0;
                // Bernstein-weighted sum of the X coordinates at t; the matching Y sum is only
                // computed once the sample passes the threshold.
                double posTest = coll.Select((t, j) => t.X * cp[j] * Math.Pow(tempu, j) * Math.Pow(1 - tempu, coll.Count - 1 - j)).Sum();
                if (posTest > startPos)
                {
                    sum += coll.Select((t, j) => t.Y * cp[j] * Math.Pow(tempu, j) * Math.Pow(1 - tempu, coll.Count - 1 - j)).Sum();
                    // Negative coordinates are clamped to zero.
                    newCollection.Add(new System.Windows.Point(posTest < 0 ? 0 : posTest, sum < 0 ? 0 : sum));
                    startPos += 1;
                }
            }
            return newCollection;
        }

        /// <summary>
        /// Factorials are doubles, so the result is approximate for large n.
        /// </summary>
        private static double Combination(int n, int i) => Factorial(n) / Factorial(i) / Factorial(n - i);

        private static double Factorial(int n) => n <= 1 ? 1 : Factorial(n - 1) * n;

        internal static PointCollection SynthesizeCubicPoint(PointCollection pointCollection)
        {
            // Two or fewer points return the same collection instance unchanged.
            if (pointCollection.Count <= 2) return pointCollection;

            PointCollection newCollection = new PointCollection();

            // h holds interval widths. f, u and r hold the diagonal, sub-diagonal and
            // super-diagonal of the interior system. d is first the right-hand side and later the
            // quadratic coefficients. w and a hold the linear and cubic coefficients of each
            // segment. X values must strictly increase, since h is used as a divisor.
            int l = pointCollection.Count;
            double[] w = new double[l];
            double[] d = new double[l];
            double[] a = new double[l];
            double[] h = new double[l];
            double[] u = new double[l];
            double[] r = new double[l];
            double[] f = new double[l];

            for (int i = 0; i < l - 1; i++)
            {
                h[i] = pointCollection[i + 1].X - pointCollection[i].X;
            }

            for (int i = 0; i < l - 3; i++)
            {
                u[i] = r[i] = h[i + 1];
            }

            for (int i = 0; i < l - 2; i++)
            {
                f[i] = 2 * (h[i] + h[i + 1]);
                // Right-hand side: three times the change in slope across interior knot i+1.
                d[i] = 3 / h[i + 1] * (pointCollection[i + 2].Y - pointCollection[i + 1].Y) - 3 / h[i] * (pointCollection[i + 1].Y - pointCollection[i].Y);
            }

            // The end conditions are folded into the first and last rows, so only the l-2 interior
            // unknowns are solved. Together with the extrapolation after the solve, this gives the
            // not-a-knot end condition.
            f[0] += h[0] + h[0] * h[0] / h[1];
            f[l - 3] += h[l - 2] + h[l - 2] * h[l - 2] / h[l - 3];
            r[0] -= h[0] * h[0] / h[1];
            // With three points there is a single interior row, already adjusted at both ends
            // through f[0], and u has no entry to change.
            if (l - 4 >= 0)
            {
                u[l - 4] -= h[l - 2] * h[l - 2] / h[l - 3];
            }

            // Solves in place; the interior coefficients end up in d[0] to d[l-3].
            Tridiagonal(l - 2, u, f, r, d);

            // Shifts the solution up one slot so d[i] lines up with knot i, freeing d[0] for the
            // left end.
            for (int i = l - 3; i >= 0; i--)
            {
                d[i + 1] = d[i];
            }

            // End coefficients are extrapolated linearly from the two nearest interior ones.
            d[0] = (1 + h[0] / h[1]) * d[1] - h[0] / h[1] * d[2];
            d[l - 1] = (1 + h[l - 2] / h[l - 3]) * d[l - 2] - h[l - 2] / h[l - 3] * d[l - 3];

            for (int i = 0; i < l - 1; i++)
            {
                // From neighbouring quadratic coefficients: a is the cubic term and w the slope at
                // each segment's left knot.
                a[i] = (d[i + 1] - d[i]) / (3 * h[i]);
                w[i] = (pointCollection[i + 1].Y - pointCollection[i].Y) / h[i] - h[i] * (d[i + 1] + 2 * d[i]) / 3;
            }

            // Samples at the first X and then at each unit step while below the last X rounded up.
            // For X from 0.5 to 10 that gives 0.5, 1.5 and so on up to 9.5, so the last knot
            // itself is not emitted.
            int epoints = Convert.ToInt32(Math.Ceiling(pointCollection[pointCollection.Count - 1].X));
            for (double i = pointCollection[0].X; i < epoints; ++i)
            {
                int index = 1;
                bool intervalFound = false;
                // Finds the first knot beyond x. index stops at l-1, so an x past the last
                // interior knot uses the final segment.
                while (!intervalFound && index < l - 1)
                {
                    if (i < pointCollection[index].X) intervalFound = true;
                    else index++;
                }
                // Horner evaluation of y0 + t*w + t^2*d + t^3*a, with t the offset from the
                // segment's left knot.
                double xf = pointCollection[index - 1].Y + (i - pointCollection[index - 1].X) * (w[index - 1] + (i - pointCollection[index - 1].X) * (d[index - 1] + (i - pointCollection[index - 1].X) * a[index - 1]));

                newCollection.Add(new Point(i, xf));
            }
            return newCollection;
        }

        /// <summary>
        /// Thomas algorithm for a tridiagonal system with c below, a on and b above the diagonal.
        /// It overwrites a and b and leaves the solution in r. There is no pivoting, so every
        /// reduced diagonal entry must stay nonzero.
        /// </summary>
        private static void Tridiagonal(int n, double[] c, double[] a, double[] b, double[] r)
        {
            // Forward elimination: b becomes the normalised super-diagonal and a the reduced
            // diagonal.
            for (int i = 0; i < n - 1; i++)
            {
                b[i] /= a[i];
                a[i + 1] -= c[i] * b[i];
            }

            r[0] /= a[0];
            for (int i = 1; i < n; i++)
            {
                r[i] = (r[i] - c[i - 1] * r[i - 1]) / a[i];
            }

            // Back substitution from the second-last row upward.
            for (int i = n - 2; i >= 0; i--)
            {
                r[i] -= r[i + 1] * b[i];
            }
        }

        /// <summary>
        /// Takes h, s and l in 0..1. v is the largest channel and m the smallest, and the sextant
        /// of h picks which channel is v, which is m and which ramps between them. Example: h=0,
        /// s=1, l=0.5 gives v=1, m=0, sextant 0 and the colour (255,0,0).
        /// </summary>
        internal static System.Windows.Media.Color HSLToRGB(double h, double s, double l)
        {
            double _r = l, _g = l, _b = l;
            double v = (l <= 0.5) ? (l * (1.0 + s)) : (l + s - l * s);
            // When l is zero, v is zero and all channels keep l, giving black.
            if (v > 0)
            {
                double m = l + l - v;
                double cs = (v - m) / v;
                h *= 6;
                int sextant = (int)h;
                double f = h - sextant;
                double cf = v * cs * f;
                double mid1 = m + cf;
                double mid2 = v - cf;
                switch (sextant)
                {
                    case 0:
                        _r = v;
                        _g = mid1;
                        _b = m;
                        break;
                    case 1:
                        _r = mid2;
                        _g = v;
                        _b = m;
                        break;
                    case 2:
                        _r = m;
                        _g = v;
                        _b = mid1;
                        break;
                    case 3:
                        _r = m;
                        _g = mid2;
                        _b = v;
                        break;
                    case 4:
                        _r = mid1;
                        _g = m;
                        _b = v;
                        break;
                    case 5:
                        _r = v;
                        _g = m;
                        _b = mid2;
                        break;
                }
            }
            // Channels are scaled to 0..255 with midpoint rounding away from zero; Convert.ToByte
            // throws if a channel falls outside that range.
            return System.Windows.Media.Color.FromRgb(Convert.ToByte(Math.Round((_r * 255.0), MidpointRounding.AwayFromZero)), Convert.ToByte(Math.Round((_g * 255.0), MidpointRounding.AwayFromZero)), Convert.ToByte(Math.Round((_b * 255.0), MidpointRounding.AwayFromZero)));
        }

        /// <summary>
        /// Returns HSL packed into the R, G and B fields of a colour, not an RGB colour. Hue is
        /// scaled to 0..239 and saturation and lightness to 0..240, with alpha left at 0. Pure red
        /// (255,0,0) gives 0, 240 and 120.
        /// </summary>
        internal static System.Windows.Media.Color RGBToHSL(byte r, byte g, byte b)
        {
            var color = System.Drawing.Color.FromArgb(r, g, b);
            return new System.Windows.Media.Color { R = Convert.ToByte(Math.Round(color.GetHue() / 360.0 * 239.0, MidpointRounding.AwayFromZero)), G = Convert.ToByte(Math.Round(color.GetSaturation() * 240.0, MidpointRounding.AwayFromZero)), B = Convert.ToByte(Math.Round(color.GetBrightness() * 240.0, MidpointRounding.AwayFromZero)) };
        }

        /// <summary>
        /// Here h is a fraction of a full turn, not degrees: it is multiplied by 360 and wrapped
        /// into [0,360). Example: h=0.5, s=1, v=1 gives 180 degrees, which is sector 3 with f=0,
        /// and the colour (0,255,255).
        /// </summary>
        internal static System.Windows.Media.Color HSVToRGB(double h, double s, double v)
        {
            double _h = h * 360;

            while (_h < 0) { _h += 360; };
            while (_h >= 360) { _h -= 360; };

            double r, g, b;

            if (v <= 0) { r = g = b = 0; }
            else
            {
                // pv, qv and tv are the minimum, falling and rising channel values for the
                // 60-degree sector i.
                double hf = _h / 60.0;
                int i = (int)Math.Floor(hf);
                double f = hf - i;
                double pv = v * (1 - s);
                double qv = v * (1 - s * f);
                double tv = v * (1 - s * (1 - f));

                switch (i)
                {
                    // 红色最大，绿色递增，蓝色最小 
                    case 0:
                        r = v;
                        g = tv;
                        b = pv;
                        break;

                    // 绿色最大，红色递减，蓝色最小 
                    case 1:
                        r = qv;
                        g = v;
                        b = pv;
                        break;

                    case 2:
                        r = pv;
                        g = v;
                        b = tv;
                        break;

                    // 蓝色最大，绿色递减，红色最小  
                    case 3:
                        r = pv;
                        g = qv;
                        b = v;
                        break;

                    case 4:
                        r = tv;
                        g = pv;
                        b = v;
                        break;

                    case 5:
                        r = v;
                        g = pv;
                        b = qv;
                        break;

                    // H is exactly 360. Rollover to 0.  
                    case 6:
                        r = v;
                        g = tv;
                        b = pv;
                        break;
                    case -1:
                        r = v;
                        g = pv;
                        b = qv;
                        break;

                    // The color is not defined, we should throw an error  
                    default:
                        g = b = r = v; // Just pretend its black/white  
                        break;
                }
            }
            return System.Windows.Media.Color.FromRgb(Convert.ToByte(Math.Round((r * 255.0), MidpointRounding.AwayFromZero)), Convert.ToByte(Math.Round((g * 255.0), MidpointRounding.AwayFromZero)), Convert.ToByte(Math.Round((b * 255.0), MidpointRounding.AwayFromZero)));
        }

        /// <summary>
        /// Unlike the input of HSVToRGB, hue comes out in degrees 0..360 from System.Drawing, while
        /// saturation and value follow the HSV definition. Example: (200,100,0) gives saturation 1
        /// and value 200/255, about 0.78.
        /// </summary>
        public static void ColorToHSV(System.Drawing.Color color, out double hue, out double saturation, out double value)
        {
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));

            hue = color.GetHue();
            // Black has max 0 and gets saturation 0 instead of a division by zero.
            saturation = (max == 0) ? 0 : 1d - (1d * min / max);
            value = max / 255d;
        }
        #endregion
    }
}
