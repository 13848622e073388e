/*
 * Checks a Vixen export line by line. Each line must hold exactly three 1–3 digit numbers for
 * every LED at every resolution step, and each accepted line is counted. Only the count, the path
 * and the byte order are kept; the numbers themselves are not stored. Progress is reported from
 * the stream position.
 */
using System.IO;
using System.Text.RegularExpressions;
using Quaneno.QFan.Wpf.ViewModel.Percentage;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Model;

namespace Quaneno.QFan.Wpf.Files.CSV
{
    class VixenReader
    {
        public bool Read(string path, DataItem item, RGBType type, out VixenResult result, IPorgressInvoke progress)
        {
            result = new VixenResult() {
                RGB = type,
                 FilePath=path
            };
            if (!File.Exists(path))
            {
                result.Valid = false;
                return false;
            }
            Regex regex = new Regex(@"(\d{1,3}),?");
            int LED_Count = item.PicService.LedCount;
            int step = item.PicService.Resolution;
            using (StreamReader read = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                string temp;
                while ((temp = read.ReadLine()) != null)
                {
                    // For example, 32 LEDs at resolution 128 need 12,288 numbers on each line. One
                    // bad line marks the whole result invalid.
                    if (regex.Matches(temp).Count != LED_Count * step * 3)
                    {
                        result.Valid = false;
                        return false;
                    }
                    result.Count++;
                    if (progress != null)
                    {
                        progress.ProgressChange((int)(read.BaseStream.Position * 100 / read.BaseStream.Length));
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Valid starts true and is cleared only by a failed read. Count is the number of accepted
    /// lines.
    /// </summary>
    public class VixenResult
    {
        public string FilePath { get; set; }
        public int Count { get; set; } = 0;
        public bool Valid { get; set; } = true;
        public RGBType RGB { get; set; }
    }
}
