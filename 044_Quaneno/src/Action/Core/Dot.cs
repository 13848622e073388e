/*
 * Serializable pair of double coordinates, abscissa and ordinate, usable as a point of a
 * PathCurve; the parameterless constructor leaves both at 0.
 */
using System;

namespace Quaneno.Action.Core
{
    [Serializable]
    public class Dot : IDot
    {
        double abscissa;
        double ordinate;

        public Dot()
        {
        }
        public Dot(double Abscissa, double Ordinate)
        {
            abscissa = Abscissa;
            ordinate = Ordinate;
        }

        /// <summary>
        /// 橫坐標
        /// </summary>
        public double Abscissa
        {
            get => abscissa;
            set => abscissa = value;
        }

        /// <summary>
        /// 縱坐標
        /// </summary>
        public double Ordinate
        {
            get => ordinate;
            set => ordinate = value;
        }
    }
}
