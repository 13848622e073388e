/*
 * Provides geometry and integer helpers for envelope points. The geometry helpers give the slope
 * and length of the line between two points and the distance from a point to a segment. The
 * integer helpers give divisors, greatest common divisor and least common multiple.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Idb2
{
    public static class MathMethod
    {
        public static double Slope(EnvRawData point1, EnvRawData point2)
        {
            // Points with equal times give an infinite or NaN slope, since this is double
            // division.
            return (double)(point2.EnvValue - point1.EnvValue) / (double)(point2.Time - point1.Time);
        }

        public static double LineSpace(EnvRawData point1, EnvRawData point2)
        {
            return Math.Sqrt((point1.Time - point2.Time) * (point1.Time - point2.Time)
                                     + (point1.EnvValue - point2.EnvValue) * (point1.EnvValue - point2.EnvValue));
        }

        /// <summary>
        /// 計算某一點到一線段上的距離
        /// </summary>
        public static double PointToLine(EnvRawData startPoint, EnvRawData endPoint, EnvRawData extraPoint)
        {
            var a = LineSpace(startPoint, endPoint);
            var b = LineSpace(startPoint, extraPoint);
            var c = LineSpace(endPoint, extraPoint);

            // A point on either endpoint is at distance 0, and a zero-length segment gives the
            // distance to its start.
            if ((c <= 0.000001) || (b <= 0.000001)) return 0;
            if (a <= 0.000001) return b;
            // An obtuse angle at the start makes the start the nearest point, and likewise for the
            // end; otherwise Heron's area gives the height. For segment (0,0)-(4,0) and point
            // (2,3): a=4, b=c≈3.606, area 6, distance 3.
            if (c * c >= a * a + b * b) return b;
            if (b * b >= a * a + c * c) return c;

            var p = (a + b + c) / 2;    // 半周長
            var s = Math.Sqrt(p * (p - a) * (p - b) * (p - c));  // 海倫公式求面積
            return 2 * s / a;       //返回點到線的距離（利用三角形面積公式求高）
        }

        /// <summary>
        /// 取得某個整數數字的因數
        /// </summary>
        /// <param name="num">指定一個正整數</param>
        /// <returns>因數的集合</returns>
        public static List<int> GetDivisor(int num)
        {
            var list = new List<int>();
            // Trial division from 1 to num, so a num of zero or below gives an empty list.
            for (int i = 1; i <= num; ++i)
            {
                if ((num % i) == 0)
                    list.Add(i);
            }

            return list;
        }

        public static int GCD(int num1, int num2)
        {
            int a = 0;
            int b = 0;

            // Both arguments must be nonzero, because the smaller one becomes the divisor.
            // GCD(12,18) computes 18%12=6, then 12%6=0, giving 6.
            a = Math.Min(num1, num2);       // 取最小的作為除數
            b = Math.Max(num1, num2) % a;   // 被除數求餘數

            if (b <= 0) return a;

            return GCD(a, b);               // 輾轉相除法遞迴
        }

        public static int LCM(int num1, int num2)
        {
            // LCM(4,6) is 24/2, giving 12.
            return num1 * num2 / GCD(num1, num2);
        }
    }
}
