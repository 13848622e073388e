/*
 * Static helpers for envelope points given as time/value pairs and for small integers; they share
 * no state. Two-point slope and Euclidean distance come first, then a point-to-segment distance
 * built on the distance helper, a decay-rate helper, and divisor, GCD and LCM routines.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
    internal static class MathMethod
    {
        internal static double Slope(EnvRawData point1, EnvRawData point2)
        {
            // Casting the time difference to double makes this a floating-point division.
            return (point2.EnvValue - point1.EnvValue) / (double)(point2.Time - point1.Time);
        }

        //兩點之間的線長
        internal static double LineSpace(EnvRawData point1, EnvRawData point2)
        {
            return System.Math.Sqrt((point1.Time - point2.Time) * (point1.Time - point2.Time) + (point1.EnvValue - point2.EnvValue) * (point1.EnvValue - point2.EnvValue));
        }

        internal static double PointToLine(EnvRawData startPoint, EnvRawData endPoint, EnvRawData extraPoint)
        {
            var lenghtBetStartAndEnd =
                LineSpace(startPoint, endPoint);
            var lenghtBetStartAndExtra =
                LineSpace(startPoint, extraPoint);
            var lenghtBetEndAndExtra =
                LineSpace(endPoint, extraPoint);
            // When the extra point sits on either end point, its distance is zero.
            if (lenghtBetEndAndExtra <= double.Epsilon || lenghtBetStartAndExtra <= double.Epsilon)
            {
                return 0;
            }
            // When start and end coincide, the segment is a point, so the distance is just to that
            // point.
            if (lenghtBetStartAndEnd <= double.Epsilon)
            {
                return lenghtBetStartAndExtra;
            }
            // By the law of cosines, an obtuse or right angle at the start puts the start nearest.
            if (lenghtBetEndAndExtra * lenghtBetEndAndExtra >=
                lenghtBetStartAndEnd * lenghtBetStartAndEnd + lenghtBetStartAndExtra * lenghtBetStartAndExtra)
            {
                return lenghtBetStartAndExtra;
            }
            // Same test at the end point.
            if (lenghtBetStartAndExtra * lenghtBetStartAndExtra >=
                lenghtBetStartAndEnd * lenghtBetStartAndEnd + lenghtBetEndAndExtra * lenghtBetEndAndExtra)
            {
                return lenghtBetEndAndExtra;
            }

            // Otherwise the perpendicular foot lies inside the segment, so Heron's area gives
            // height = 2·area/base; for sides 5, 3, 4: p=6, s=6, result 2.4.
            double p =
                (lenghtBetStartAndEnd + lenghtBetStartAndExtra + lenghtBetEndAndExtra) / 2;
            double s =
                System.Math.Sqrt
                (p * (p - lenghtBetStartAndEnd) * (p - lenghtBetStartAndExtra) *
                 (p - lenghtBetEndAndExtra));
            return 2 * s / lenghtBetStartAndEnd;
        }

        internal static double NonLinearSlope(double time)
        {
            // Algebraically this reduces to time/2; for example, 8 gives 4.
            var ratio =
                Math.Pow(0.0001, 1.0 / time);
            return Math.Abs(Math.Log10(100) / Math.Log10(ratio));
        }

        //計算所有因數
        internal static List<int> GetDivisor(int number)
        {
            var divisors =
                new List<int>();
            // Trial division; zero or negative input yields an empty list.
            for (var i = 1; i <= number; i++)
            {
                if (number % i == 0)
                {
                    divisors.Add(i);
                }
            }
            return divisors;
        }

        //計算最大公因數
        internal static int GCD(int num1, int num2)
        {
            var min =
                Math.Min(num1, num2);
            var max =
                Math.Max(num1, num2);
            var remainder =
                max % min;
            // Euclid's method; GCD(12,18) takes 18%12=6, then 12%6=0, giving 6.
            return remainder <= 0 ? min : GCD(min, remainder);
        }

        internal static int LCM(int num1, int num2)
        {
            // For example, 4 and 6 give 24/2 = 12.
            return num1 * num2 / GCD(num1, num2);
        }
    }
}
