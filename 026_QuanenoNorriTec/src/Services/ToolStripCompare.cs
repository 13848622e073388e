/*
 * Orders tool strips by screen position, upper row first and then left to right, so a list of tool
 * strips can be sorted by where they sit.
 */
using Quaneno.Core;
using Quaneno.NorriTec.Settings;
using System;
using System.Collections.Generic;
using System.Security.Policy;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Services
{
    /// <summary>
    /// 比较toolStrip位置的比较器
    /// </summary>
    internal class ToolStripCompare : IComparer<ToolStrip>
    {
        public int Compare(ToolStrip toolStrip1, ToolStrip toolStrip2)
        {
            // The same instance compares equal before any location is read.
            if (toolStrip1.Equals(toolStrip2))
            {
                return 0;
            }
            if (toolStrip1.Location.Y > toolStrip2.Location.Y)
            {
                return 1;
            }
            if (toolStrip1.Location.Y < toolStrip2.Location.Y)
            {
                return -1;
            }
            // On the same row the larger X sorts later, e.g. X 190 against X 3 returns 1.
            if (toolStrip1.Location.X > toolStrip2.Location.X)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
    }
}
