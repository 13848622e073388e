/*
 * Writes an HTML report from a template resource. The template is split on CR, LF and tab into
 * non-empty pieces, and each piece is written on its own UTF-8 line to target, which is created or
 * overwritten. Pieces holding known marker cells get their *** replaced with the date, source file
 * name, sample rate or tool version. A section-row marker is expanded into numbered rows.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Split;
using Quaneno.QSound.Collection;
using Quaneno.QSound.Core;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Util;
using System;
using System.IO;
using System.Windows.Forms;
using SectionType = Quaneno.Audio.Nyw.NywSection.SectionType;

namespace Quaneno.QSound.Factory
{
    internal class ReportFactory
    {

        public static bool WriteReport(SplitSectionInfo[] sectionInfo, IRawAudioSource file, String target, String extension = "nyw")
        {
            // Returns false before creating any file when either input is null; otherwise returns
            // true once all lines are written.
            if (sectionInfo == null || file == null)
                return false;
            StreamWriter writer;
            var list = Properties.Resources.test.Split("\r\n\t".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            writer = new StreamWriter(new System.IO.FileStream(target, FileMode.Create, FileAccess.Write), System.Text.Encoding.UTF8);
            foreach(var item in list)
            {
                // This marker row is replaced by one row per Voice or Mute section; sections of
                // any other type produce no row and take no number.
                if (item.Contains("<tr class=\"TableVoiceSectionRow\"><td class=\"TableCellPadding\"></td><td class=\"TableVSColumnNo\">***</td></tr>"))
                {
                    // Rows are numbered from 001 with three-digit padding, and every even-numbered
                    // row uses the grey template.
                    int sno = 1;
                    foreach(var info in sectionInfo)
                    {
                        if(info.Type == SectionType.Voice)
                        {
                            string temp1 = System.IO.Path.GetFileNameWithoutExtension(info.FilePath) + extension;
                            // The third column shows the replacement name when one is set, else
                            // the section's own name; the fourth always shows the section's own
                            // name, both with the extension string appended directly.
                            string temp2 = String.IsNullOrWhiteSpace(info.ReplacePath) ? temp1 : System.IO.Path.GetFileNameWithoutExtension(info.ReplacePath) + extension;
                            writer.WriteLine((sno % 2 == 0 ? HTMGRAYLITEM : HTMLITEM), sno.ToString().PadLeft(3, '0'), info.Type.ToString(), temp2, temp1);
                            sno++;
                        }
                        else if(info.Type == SectionType.Mute)
                        {
                            // Integer division runs before the 0.5 is added, so 2600 gives 2 +
                            // 0.5, cast to 2, shown as 2ms; the N0 result has no placeholders, so
                            // it passes through the outer Format unchanged.
                            string temp1 = String.Format(String.Format("{0:N0}", (int)(info.Mute / 1000L + 0.5)), (int)(info.Mute / 1000L + 0.5)) +"ms";
                            string temp2 = String.IsNullOrWhiteSpace(info.ReplacePath) ? temp1 : System.IO.Path.GetFileNameWithoutExtension(info.ReplacePath) + extension;
                            writer.WriteLine((sno % 2 == 0 ? HTMGRAYLITEM : HTMLITEM), sno.ToString().PadLeft(3, '0'), info.Type.ToString(), temp2, temp1);
                            sno++;
                        }
                    }
                }
                else
                {
                    string temp = item;
                    if (item.Contains("<td CLASS =TableCell1><FONT CLASS =TextCellLabel>*Date: </FONT><FONT CLASS =TextCellItem>***</FONT></td>"))
                        temp = item.Replace("***", DateTime.Now.ToString());
                    else if (item.Contains("<td CLASS =TableCell1><FONT CLASS =TextCellLabel>*File Name: </FONT><FONT class=TextCellItem>***</FONT></td>"))
                        temp = item.Replace("***", System.IO.Path.GetFileName(file.FilePath));
                    else if (item.Contains("<td CLASS =TableCell1><FONT CLASS =TextCellLabel>*Sample Rate: </FONT><FONT CLASS =TextCellItem>***</FONT></td>"))
                        temp = item.Replace("***",(file.Format.SamplesPerSecond/1000f).ToString()+" KHz");
                    else if (item.Contains("<td CLASS =TableCell1><FONT CLASS =TextCellLabel>*Tool Version: </FONT><FONT CLASS =TextCellItem>***</FONT></td>"))
                        temp = item.Replace("***", "Q-Sound 2.20");
                    writer.WriteLine(temp);
                }

            }
            writer.Close();
            return true;
        }


        /// <summary>
        /// Row template with placeholders for number, type and the two information columns;
        /// HTMGRAYLITEM is the same row with light grey cells.
        /// </summary>
        private const string HTMLITEM = "<tr class=\"TableVoiceSectionRow\"><td class=\"TableCellPadding\" /><td class=\"TableVSColumnNo\">{0}</td><td class=\"TableVSColumnType\">{1}</td><td class=\"TableVSColumnInformation\">{2}</td><td class=\"TableVSColumnInformation\">{3}</td>";

        private const string HTMGRAYLITEM = "<tr class=\"TableVoiceSectionRow\"><td class=\"TableCellPadding\" /><td class=\"TableVSColumnNo\"; bgcolor=LightGrey>{0}</td><td class=\"TableVSColumnType\"; bgcolor=LightGrey>{1}</td><td class=\"TableVSColumnInformation\"; bgcolor=LightGrey>{2}</td><td class=\"TableVSColumnInformation\"; bgcolor=LightGrey>{3}</td>";

    }
}
