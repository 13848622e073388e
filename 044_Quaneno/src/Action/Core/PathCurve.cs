/*
 * Curve through a list of dots that returns an ordinate for any abscissa. Setting the dots, by
 * constructor or through PathDots, runs GenerateCurveFormula. That either flags the curve as a
 * polyline or precomputes one weight per dot for polynomial interpolation. GetOrdinate then uses
 * whichever mode was chosen. The list is kept by reference, so editing it in place leaves the
 * weights stale until PathDots is assigned again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Action.Core
{
    /// <summary>
    /// 路徑曲線
    /// </summary>
    [Serializable]
    public class PathCurve : ICurve
    {
        List<IDot> pathDots;
        readonly List<double> coefficientWi;
        bool isLine = false;

        /// <summary>
        /// Leaves the dots null; PathDots must be assigned before GetOrdinate is called.
        /// </summary>
        public PathCurve()
        {
            coefficientWi = new List<double>(); 
        }
        /// <summary>
        /// 穿過點建立新曲線
        /// </summary>
        /// <param name="PathDots">穿過點座標</param>
        public PathCurve(List<IDot> PathDots)
        {
            coefficientWi = new List<double>();
            pathDots = PathDots;
            GenerateCurveFormula();
        }

        /// <summary>
        /// Chooses polyline mode. Two dots qualify only when the second abscissa is greater than
        /// the first; three or more qualify when any two neighbouring dots share an abscissa.
        /// </summary>
        private bool CheckLine(IList<IDot> CheckDots)
        {
            bool tmp = false;
            if (CheckDots.Count == 2)
            {
                if (CheckDots[1].Abscissa > CheckDots[0].Abscissa) tmp = true;
            }
            else if(CheckDots.Count > 2)
            {
                for (int i = 0; i < CheckDots.Count; i++)
                {
                    var t1 = CheckDots[i];

                    if (i - 1 >= 0)
                    {
                        var t0 = CheckDots[i - 1];
                        if (t1.Abscissa == t0.Abscissa)
                            tmp = true;
                    }

                    if (!tmp)
                    {
                        if (i + 1 < CheckDots.Count)
                        {

                            var t2 = CheckDots[i + 1];
                            if (t1.Abscissa == t2.Abscissa)
                                tmp = true;
                        }
                    }

                    if (tmp)
                    {
                        break;
                    }
                }
            }
            return tmp;
        }
        /// <summary>
        /// 計算曲線係數
        /// </summary>
        private void GenerateCurveFormula()
        {
            if (pathDots == null) throw new Exception("穿過點數不得為 Null");
            if (pathDots.Count < 2) throw new Exception("穿過點數至少大於或等於 2");

            // In polyline mode the weights are not recomputed, since GetOrdinate does not read
            // them there.
            if (CheckLine(pathDots))
            {
                isLine = true;
                return;
            }
            else
            {
                isLine = false;
            }

            coefficientWi.Clear();


            // Each weight is 1 over the product of (Xi - Xj) across the other dots, skipping any
            // with the same abscissa; for dots at x = 0, 1, 2 the weights are 1/2, -1 and 1/2.
            for (int i = 0; i < pathDots.Count; i++)
            {
                //計算 i 點的係數
                double Xi = pathDots[i].Abscissa;
                //自定義分母部分函數
                Func<double, double, double> fWd = ((p, n) => p * (Xi - n)); //p 係數（每一次疊加的結果）， n 每一個在點 i 以外的點 X 座標

                //i 點分母
                double iDenominator = pathDots.Where((t, j) => j != i)
                            .Where(t => Xi != t.Abscissa)
                                .Aggregate<IDot, double>(1, (current, t) => fWd(current, t.Abscissa));

                iDenominator = 1 / iDenominator;               
                coefficientWi.Add(iDenominator);
            }
        }

        public double GetOrdinate(double Abscissa)
        {            
            double ordinate = 0;

            // Polynomial mode first returns a dot's own ordinate on an exact abscissa match, which
            // also keeps the divisions below from hitting zero.
            if (!isLine)
            {
                double accumulate = 0;
                double denominator = 0;
                bool isTruePath = false;

                foreach (var dot in pathDots)
                {
                    if (Abscissa == dot.Abscissa)
                    {
                        isTruePath = true;
                        ordinate = dot.Ordinate;
                        break;
                    }
                }

                // Otherwise it evaluates sum(w / (x - xc) * yc) / sum(w / (x - xc)); with dots
                // (0,0), (1,1), (2,4) and x = 3 this gives 1.5 / (1/6) = 9, matching y = x
                // squared.
                if (!isTruePath)
                {
                    for (int c = 0; c < pathDots.Count; c++)
                    {
                        accumulate += coefficientWi[c] / (Abscissa - pathDots[c].Abscissa) * pathDots[c].Ordinate;
                    }

                    for (int c = 0; c < pathDots.Count; c++)
                    {
                        denominator += (coefficientWi[c] / (Abscissa - pathDots[c].Abscissa));
                    }

                    ordinate = accumulate / denominator;
                }
            }
            else
            {
                // Assumes ascending abscissas and stops at the first dot at or past x. An exact
                // match returns that dot's ordinate; otherwise the value is interpolated from the
                // previous dot, so (0,0) to (2,4) at x = 1 gives 2. Before the first dot, the
                // first ordinate is used; past the last dot, 0 is returned.
                for (int i = 0; i < pathDots.Count; i++)
                {
                    if (pathDots[i].Abscissa == Abscissa)
                    {
                        ordinate = pathDots[i].Ordinate;
                        break;
                    }
                    else if(pathDots[i].Abscissa > Abscissa)
                    {
                        if(i > 0 && pathDots[i].Abscissa != pathDots[i - 1].Abscissa)
                            ordinate = pathDots[i - 1].Ordinate + ((pathDots[i].Ordinate - pathDots[i - 1].Ordinate) * (Abscissa - pathDots[i - 1].Abscissa) / (pathDots[i].Abscissa - pathDots[i - 1].Abscissa));
                        else
                            ordinate = pathDots[i].Ordinate;
                        break;
                    }
                }
            
            }
            return ordinate;
        }

        public List<IDot> PathDots
        {
            get => pathDots;
            // Assigning recomputes the mode and weights, and throws for a null list or fewer than
            // two dots.
            set
            {
                pathDots = value;
                GenerateCurveFormula();
            }
        }
    }
}
