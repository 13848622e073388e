/*
 * Builds an HTML split report by streaming a template resource line by line into a new UTF-8 file.
 * One row-marker line is expanded into a table row for each voice or mute section, and the date,
 * source file name, sample rate and tool version are filled into their header lines. The two
 * WriteReport overloads do the same work: one takes sample rate, source path, extension and
 * product name from a ReportFormat, the other from a SplitFile plus separate arguments. Rows
 * alternate between a plain and a light-grey template and are numbered from 001. Each call
 * recreates the destination file.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Properties;
using System.Globalization;
using NywSection = Quaneno.Audio.Nyw.NywSection;

namespace Quaneno.Audio.Split
{
    internal class ReportFactory
    {
        /// <summary>
        /// Row template for odd-numbered rows; the placeholders take the padded row number, the
        /// section type, the left information text and the right information text.
        /// </summary>
        private const string HTMLITEM =
                    "<tr class=\"TableVoiceSectionRow\"><td class=\"TableCellPadding\" /><td class=\"TableVSColumnNo\">{0}</td><td class=\"TableVSColumnType\">{1}</td><td class=\"TableVSColumnInformation\">{2}</td><td class=\"TableVSColumnInformation\">{3}</td>";

        /// <summary>
        /// Same row layout as HTMLITEM with every data cell on a light-grey background, used for
        /// even-numbered rows so the table alternates shading.
        /// </summary>
        private const string HTMGRAYLITEM =
            "<tr class=\"TableVoiceSectionRow\"><td class=\"TableCellPadding\" /><td class=\"TableVSColumnNo\"; bgcolor=LightGrey>{0}</td><td class=\"TableVSColumnType\"; bgcolor=LightGrey>{1}</td><td class=\"TableVSColumnInformation\"; bgcolor=LightGrey>{2}</td><td class=\"TableVSColumnInformation\"; bgcolor=LightGrey>{3}</td>";


        /// <summary>
        /// Writes the report for sectionInfo to destinationPath, taking the sample rate, extension,
        /// source name and product name from format. Returns true after every template line has
        /// been written; exceptions from opening or writing the file propagate to the caller.
        /// </summary>
        public static bool WriteReport(SplitSectionInfo[] sectionInfo, ReportFormat format, string destinationPath)
        {
            // Null sections or a null format return false before the file is opened, so an
            // existing report at destinationPath is left untouched.
            if (sectionInfo == null || format == null)
            {
                return false;
            }

            // Splitting on CR, LF and tab with empty entries dropped yields the template's
            // non-blank pieces; a tab inside a line also splits it, so a marker is only recognized
            // if it sits in one tab-free piece.
            string[] ReportPattern = Properties.Resources.test.Split("\r\n\t".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // FileMode.Create creates the file or truncates an existing one before anything is
            // written.
            StreamWriter Sw = new StreamWriter(new FileStream(destinationPath, FileMode.Create, FileAccess.Write), Encoding.UTF8);

            // The row-marker line is never copied: it is replaced by the generated rows. Every
            // other line is copied, with *** substituted in the four recognized header lines.
            foreach (string line in ReportPattern)
            {
                //分割欄位
                if (line.Contains("<tr class=\"TableVoiceSectionRow\"><td class=\"TableCellPadding\"></td><td class=\"TableVSColumnNo\">***</td></tr>"))
                {
                    // Row numbers are padded to three digits, e.g. 7 becomes 007; numbers of 1000
                    // and above print in full.
                    int outLoopCnt = 1;
                    foreach (SplitSectionInfo info in sectionInfo)
                    {
                        // Only Voice and Mute produce rows; a section of any other type writes
                        // nothing and does not advance outLoopCnt, so numbering has no gaps.
                        switch (info.Type)
                        {
                            case NywSection.SectionType.Voice:

                                // Duration in milliseconds rounded half up: 11025 samples at 22050
                                // Hz gives 500.0 + 0.5, truncated to 500; 100 samples at 44100 Hz
                                // gives 2.27 + 0.5, truncated to 2.
                                int MsTime = (int)(((float)info.SampleCount * 1000f / (float)format.File.Format.SampleRate) + 0.5);
                                // Left cell is the section file's base name with the report
                                // extension plus the duration grouped by N0, e.g. FilePath
                                // voice01.pcm, Extension wav and 1234 ms give voice01.wav (1,234
                                // ms) where the current culture groups with commas.
                                string LeftStr = string.Format("{0}.{1} ({2} ms)", Path.GetFileNameWithoutExtension(info.FilePath), format.Extension, String.Format("{0:N0}", MsTime));
                                // Right cell is the replacement file's base name with the same
                                // report extension.
                                string RightStr = string.Format("{0}.{1}", Path.GetFileNameWithoutExtension(info.ReplacePath), format.Extension);
                                if (outLoopCnt % 2 == 0)
                                {
                                    Sw.WriteLine(string.Format(ReportFactory.HTMGRAYLITEM, outLoopCnt.ToString().PadLeft(3, '0'), info.Type.ToString(), LeftStr, RightStr));
                                }
                                else
                                {
                                    Sw.WriteLine(string.Format(ReportFactory.HTMLITEM, outLoopCnt.ToString().PadLeft(3, '0'), info.Type.ToString(), LeftStr, RightStr));
                                }
                                outLoopCnt++;
                                break;
                            case NywSection.SectionType.Mute:
                                // Mute is divided by 1000 and rounded half up before formatting,
                                // e.g. Mute 8192 gives 8.192 + 0.5, truncated to 8 and shown as
                                // 8ms; the right cell stays empty.
                                string MuteStr = string.Format("{0}ms", String.Format("{0:N0}", (int)((info.Mute / 1000.0) + 0.5)));
                                if (outLoopCnt % 2 == 0)
                                {
                                    Sw.WriteLine(string.Format(ReportFactory.HTMGRAYLITEM, outLoopCnt.ToString().PadLeft(3, '0'), info.Type.ToString(), MuteStr, string.Empty));
                                }
                                else
                                {
                                    Sw.WriteLine(string.Format(ReportFactory.HTMLITEM, outLoopCnt.ToString().PadLeft(3, '0'), info.Type.ToString(), MuteStr, string.Empty));
                                }
                                outLoopCnt++;
                                break;
                        }
                    }
                }
                else
                {                    
                    string outline = line;
                    if (line.Contains("<td CLASS =TableCell1><FONT CLASS =TextCellLabel>*Date: </FONT><FONT CLASS =TextCellItem>***</FONT></td>"))
                    {
                        // The parameterless ToString formats the timestamp with the current
                        // culture, so its layout follows the machine's settings.
                        outline = line.Replace("***", DateTime.Now.ToString());
                    }
                    else if (line.Contains("<td CLASS =TableCell1><FONT CLASS =TextCellLabel>*File Name: </FONT><FONT class=TextCellItem>***</FONT></td>"))
                    {
                        // Only the file-name part of SourcePath is shown, without its folder.
                        outline = line.Replace("***", Path.GetFileName(format.SourcePath));
                    }
                    else if (line.Contains("<td CLASS =TableCell1><FONT CLASS =TextCellLabel>*Sample Rate: </FONT><FONT CLASS =TextCellItem>***</FONT></td>"))
                    {
                        // Sample rate in kHz by float division, e.g. 22050 gives 22.05 KHz and
                        // 16000 gives 16 KHz; the decimal separator follows the current culture.
                        outline = line.Replace("***", (format.File.Format.SampleRate / 1000f) + " KHz");
                    }
                    else if (line.Contains("<td CLASS =TableCell1><FONT CLASS =TextCellLabel>*Tool Version: </FONT><FONT CLASS =TextCellItem>***</FONT></td>"))
                    {
                        outline = line.Replace("***", format.QuanenoProductName);
                    }
                    Sw.WriteLine(outline);
                }
            }
            // Close flushes the buffered UTF-8 output to the file before true is returned.
            Sw.Close();
            return true;
        }


        /// <summary>
        /// Produces the same report as the ReportFormat overload, but reads the sample rate and
        /// source path from an opened SplitFile and takes the extension and product name as
        /// arguments.
        /// </summary>
        public static bool WriteReport(SplitFile file, SplitSectionInfo[] sectionInfo, string extension, string quanenoProductName, string reportPath)
        {
            // A null file or section array returns false before reportPath is opened.
            if (sectionInfo == null || file == null)
            {
                return false;
            }

            string[] Template = Properties.Resources.test.Split("\r\n\t".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            StreamWriter Sw = new StreamWriter(new FileStream(reportPath, FileMode.Create, FileAccess.Write), Encoding.UTF8);          

            foreach (string reportLine in Template)
            {
                //分割欄位
                if (reportLine.Contains("<tr class=\"TableVoiceSectionRow\"><td class=\"TableCellPadding\"></td><td class=\"TableVSColumnNo\">***</td></tr>"))
                {
                    int outLoopCnt = 0;
                    foreach (SplitSectionInfo info in sectionInfo)
                    {
                        // The counter advances before the switch for every section, so here a
                        // section of another type still uses up a row number and leaves a gap in
                        // the numbering.
                        outLoopCnt++;
                        string leftStr, rightStr;
                        int mSec;

                        switch (info.Type)
                        {
                            case NywSection.SectionType.Voice:
                                // Same half-up millisecond rounding as the other overload:
                                // SampleCount * 1000 / SampleRate + 0.5, truncated.
                                mSec = (int)(((float)info.SampleCount * 1000f / (float)file.Format.SampleRate) + 0.5);

                                leftStr = string.Format("{0}.{1} ({2} ms)", Path.GetFileNameWithoutExtension(info.FilePath), extension, String.Format("{0:N0}", mSec));
                                // An empty ReplacePath stays empty, so the right cell is blank
                                // rather than a bare extension.
                                rightStr = info.ReplacePath == string.Empty ? info.ReplacePath : string.Format("{0}.{1}", Path.GetFileNameWithoutExtension(info.ReplacePath), extension);
                                // Odd counts use the plain row and even counts the grey row, the
                                // same alternation as the other overload.
                                if (outLoopCnt % 2 != 0)
                                {
                                    Sw.WriteLine(string.Format(ReportFactory.HTMLITEM, outLoopCnt.ToString().PadLeft(3, '0'), info.Type, leftStr, rightStr));
                                }
                                else
                                {
                                    Sw.WriteLine(string.Format(ReportFactory.HTMGRAYLITEM, outLoopCnt.ToString().PadLeft(3, '0'), info.Type, leftStr, rightStr));
                                }
                                break;
                            case NywSection.SectionType.Mute:
                                string MuteStr = string.Format("{0}ms", String.Format("{0:N0}", (int)((info.Mute / 1000.0) + 0.5)));
                                // Mute rows use the same rounding and the same odd/even shading as
                                // voice rows, with an empty right cell.
                                Sw.WriteLine(outLoopCnt % 2 == 0
                                    ? string.Format(ReportFactory.HTMGRAYLITEM, outLoopCnt.ToString().PadLeft(3, '0'), info.Type, MuteStr, string.Empty)
                                    : string.Format(ReportFactory.HTMLITEM, outLoopCnt.ToString().PadLeft(3, '0'), info.Type, MuteStr, string.Empty));
                                break;
                        }

                    }
                }
                else
                {
                    string outline = reportLine;
                    if (reportLine.Contains("<td CLASS =TableCell1><FONT CLASS =TextCellLabel>*Date: </FONT><FONT CLASS =TextCellItem>***</FONT></td>"))
                    {
                        // InvariantCulture fixes the timestamp layout to MM/dd/yyyy HH:mm:ss
                        // whatever the machine's culture.
                        outline = reportLine.Replace("***", DateTime.Now.ToString(CultureInfo.InvariantCulture));
                    }
                    else if (reportLine.Contains("<td CLASS =TableCell1><FONT CLASS =TextCellLabel>*File Name: </FONT><FONT class=TextCellItem>***</FONT></td>"))
                    {
                        // Shows the file name of the path the SplitFile was opened from.
                        outline = reportLine.Replace("***", Path.GetFileName(file.FilePath));
                    }
                    else if (reportLine.Contains("<td CLASS =TableCell1><FONT CLASS =TextCellLabel>*Sample Rate: </FONT><FONT CLASS =TextCellItem>***</FONT></td>"))
                    {
                        // file.Format is set only when SplitFile loaded a .wsk, .wav or .nyw file,
                        // so the file must be one of those types.
                        outline = reportLine.Replace("***", (file.Format.SampleRate / 1000f) + " KHz");
                    }
                    else if (reportLine.Contains("<td CLASS =TableCell1><FONT CLASS =TextCellLabel>*Tool Version: </FONT><FONT CLASS =TextCellItem>***</FONT></td>"))
                    {
                        outline = reportLine.Replace("***", quanenoProductName);
                    }
                    Sw.WriteLine(outline);
                }
            }
            // Close flushes the output before true is returned.
            Sw.Close();
            return true;
        }
    }
}
