/*
 * Reads a comma-separated grid into a FasData picture, one file line per first index and one field
 * per second index. A field that trims to "1" paints that cell red, and every other field leaves
 * the cell at its default.
 */
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Files.Project;
using Quaneno.Util;
using Quaneno.Tools;
using Quaneno.QFan.Wpf.Properties;
using System;
using System.IO;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.Files
{
    class CSVFile
    {
        public bool Open(string path, out FasData pic)
        {
            // pic is created before the existence check, so a missing file still yields an empty,
            // non-null FasData together with false.
            pic = new FasData();
            if (!File.Exists(path))
                return false;

            var lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                string[] colors = lines[i].Split(',');
                for (int j = 0; j < colors.Length; j++)
                {
                    // Spaces around the field are ignored, so " 1 " counts as lit, while "01" or
                    // "1.0" do not.
                    if (colors[j].Trim() == "1")
                        pic[i, j] = Colors.Red;
                }
            }
            return true;
        }
    }
}
