/*
 * Interpolates a curve through a list of nodes and returns Y for any X. With all X values
 * distinct, GenerateCurveFormula precomputes barycentric Lagrange weights and
 * CalculateCurveFormula evaluates the polynomial through every node. If any X repeats, isLine
 * switches GetY to piecewise linear interpolation in list order. The list constructor and the
 * PathNodes setter rebuild the weights, so PathNodes must be set before GetY is called.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.Action.Gui.GammaAdjustComponent
{
    /// <summary>
    /// 計算插值曲線公式
    /// </summary>
    public class CurveFormula
    {
        private List<IDrawNode> pathNodes;
        /// <summary>
        /// Barycentric weight per node, in node order: 1 over the product of (x_i - x_k) across
        /// every other node k.
        /// </summary>
        private readonly List<Double> coefficientWi = new List<Double>();
        private List<Double> coefficientWi2 = new List<Double>();

        private bool isLine = false;

        /// <summary>
        /// 曲線公式
        /// </summary>
        public CurveFormula()
        {

        }
        /// <summary>
        /// 曲線公式
        /// </summary>
        /// <param name="PathNodes">點座標</param>
        public CurveFormula(List<IDrawNode> PathNodes)
        {
            pathNodes = PathNodes;
            GenerateCurveFormula();
        }
        private bool CheckPathNodes(List<IDrawNode> CheckNodes)
        {
            var tempPoints = CheckNodes.Select(v => (double)v.X).ToList();
            return tempPoints.Select(tempDouble => CheckNodes.Count(checkNode => tempDouble == checkNode.X)).All(ct => ct < 2);
        }


        /// <summary>
        /// 產生曲線
        /// </summary>
        private void GenerateCurveFormula()
        {
            if (pathNodes == null)
                throw new Exception("點數不得為 Null");
            if (pathNodes.Count < 2)
                throw new Exception("點數至少大於或等於 2");
            // A repeated X would divide a weight by zero, so such lists switch to linear mode
            // instead.
            if (!CheckPathNodes(pathNodes))
            {
                isLine = true;
                return;
            }
            isLine = false;
            coefficientWi.Clear();
            // Example with nodes (0,0), (1,1), (2,4): w0 = 1/((0-1)(0-2)) = 0.5, w1 =
            // 1/((1-0)(1-2)) = -1, w2 = 1/((2-0)(2-1)) = 0.5.
            for (var i = 0; i < pathNodes.Count; i++)
            {
                var xt = pathNodes[i].X;
                double result = 1;
                for (var k = 0; k < pathNodes.Count; k++)
                {
                    if (k == i) continue;
                    if (xt != pathNodes[k].X)
                        result = (xt - pathNodes[k].X) * result;
                }
                result = 1 / result;
                coefficientWi.Add(result);
            }
        }
        /// <summary>
        /// 計算曲線公式
        /// </summary>
        private double CalculateCurveFormula(double X)
        {
            double result;
            double tempX1 = 0;
            double tempX2 = 0;
            double tempY = 0;
            bool hasEqualNode = false;

            // An X equal to a node's X would make X - node.X zero in the sums below, so that
            // node's own Y is returned.
            foreach (var node in pathNodes)
            {
                if (X != node.X) continue;
                hasEqualNode = true;
                tempY = node.Y;
                break;
            }
            if (hasEqualNode) return tempY;

            for (var i = 0; i < pathNodes.Count; i++)
            {
                tempX1 = tempX1 + coefficientWi[i] / (X - pathNodes[i].X) * pathNodes[i].Y;
            }
            for (var i = 0; i < pathNodes.Count; i++)
            {
                tempX2 = tempX2 + coefficientWi[i] / (X - pathNodes[i].X);
            }
            // Second barycentric form, sum(w_i·y_i/(X-x_i)) over sum(w_i/(X-x_i)). With the
            // weights above and X = 3, the terms w_i/(X-x_i) are 1/6, -1/2 and 1/2, giving 1.5 /
            // (1/6) = 9.
            result = (tempX1 / tempX2);

            return result;

        }
        /// <summary>
        /// 取得 Y 值
        /// </summary>
        public double GetY(double X)
        {
            // Linear mode expects nodes in ascending X and stops at the first node whose X equals
            // or exceeds X. Example with (0,0), (2,4): X = 1 gives 0 + (4-0)·(1-0)/(2-0) = 2. Past
            // the last node's X the result stays 0.
            if (isLine)
            {
                double result = 0;
                for (var i = 0; i < pathNodes.Count; i++)
                {
                    if (pathNodes[i].X == X)
                    {
                        result = pathNodes[i].Y;
                        break;
                    }
                    // When the first node's X is already above X, i is 0 and the first node's Y
                    // is returned.
                    if (pathNodes[i].X > X)
                    {
                        // Neighbours sharing an X would divide by zero, so the later node's Y is
                        // used.
                        if (i > 0 && pathNodes[i].X != pathNodes[i - 1].X)
                            result = pathNodes[i - 1].Y + (pathNodes[i].Y - pathNodes[i - 1].Y) * (X - pathNodes[i - 1].X) / (pathNodes[i].X - pathNodes[i - 1].X);
                        else
                            result = pathNodes[i].Y;
                        break;
                    }
                }
                return result;
            }
            return CalculateCurveFormula(X);
        }
        /// <summary>
        /// 整串路徑點
        /// </summary>
        public List<IDrawNode> PathNodes
        {
            get { return pathNodes; }
            set
            {
                pathNodes = value;
                GenerateCurveFormula();
            }
        }
    }
}
