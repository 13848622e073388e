/*
 * Two helpers. One expands an envelope given as corner points into one byte per position by
 * straight-line interpolation. The other turns a wave ROM size and a compression setting into a
 * scaled, halved size.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Quaneno.Md2FileConverter.SoundFile
{
    internal class CommonFunction
    {
        /// <summary>
        /// Needs at least one node, with nodes in rising X order, and X values are truncated to int
        /// positions. Example: nodes (0,0) and (4,8) give slope 2 and offset 0, so the result is 0,
        /// 2, 4, 6, 8. A single node yields just its Y.
        /// </summary>
        public List<byte> GetEnvarray(List<PointF> envnodelist)
        {
            var y = new List<byte>();
            for (var s = 1; s < envnodelist.Count; s++)
            {
                var linear_k = (envnodelist[s].Y - envnodelist[s - 1].Y) / (envnodelist[s].X - envnodelist[s - 1].X);
                var linear_b = envnodelist[s].Y - (linear_k * envnodelist[s].X);
                var m = (int)envnodelist[s - 1].X;
                var n = (int)envnodelist[s].X;
                // Each segment adds its left node's level and then the points strictly between its
                // nodes. The last node's level is added once after the loop, so a node shared by
                // two segments is not repeated.
                y.Add((byte)envnodelist[s - 1].Y);
                for (var i = m + 1; i < n; i++)
                {
                    var value = (byte)((int)(linear_k * i) + linear_b);
                    y.Add(value);
                }
            }

            y.Add((byte)envnodelist[envnodelist.Count - 1].Y);
            return y;
        }


        #region 统计波表大小
        /// <summary>
        /// Compress 0 and any value outside 0 to 12 both give WaveRomsize / 2. Example: 3000 with
        /// Compress 1 gives 3000 * 100 / 150 / 2 = 1000, and with Compress 0 it gives 1500. Each
        /// integer division truncates.
        /// </summary>
        public int CountFactorRomsize(int WaveRomsize, int Compress)
        {
            int RomSize_factor;
            var CompressionFactor = 0;
            switch (Compress)
            {
                case 0:
                    CompressionFactor = 100;
                    break;
                case 1:
                    CompressionFactor = 150;
                    break;
                case 2:
                    CompressionFactor = 151;
                    break;
                case 3:
                    CompressionFactor = 152;
                    break;
                case 4:
                    CompressionFactor = 170;
                    break;
                case 5:
                    CompressionFactor = 171;
                    break;
                case 6:
                    CompressionFactor = 172;
                    break;
                case 7:
                    CompressionFactor = 220;
                    break;
                case 8:
                    CompressionFactor = 221;
                    break;
                case 9:
                    CompressionFactor = 222;
                    break;
                case 10:
                    CompressionFactor = 238;
                    break;
                case 11:
                    CompressionFactor = 239;
                    break;
                case 12:
                    CompressionFactor = 240;
                    break;

            }
            if (CompressionFactor == 0)
            {
                RomSize_factor = WaveRomsize / 2;
            }
            else
            {
                RomSize_factor = WaveRomsize * 100 / CompressionFactor / 2;

            }
            return RomSize_factor;
        }
        #endregion
    }
}
