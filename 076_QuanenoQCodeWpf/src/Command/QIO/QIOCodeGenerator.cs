/*
 * Turns QIO settings into a "QIO" code section. Callers fill the pin table, the PWM pin list and
 * the frame rates, then call Generate, which adds one option statement for each setting that has a
 * value. The options come in a fixed order: PWM pins, frame rate, PB rate, PD rate, then the
 * table.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command.QIO
{
    class QIOCodeGenerator
    {
        public Dictionary<IoPin, int> QioTable { get; set; } = new Dictionary<IoPin, int>();

        public IList<IoPin> PwmPins { get; set; } = new List<IoPin>();

        public string SectionName => "QIO";

        /// <summary>
        /// A frame rate is written only when it is greater than zero, so the default of 0 leaves
        /// that option out.
        /// </summary>
        public int PWM_FrameRate { get; set; }

        public int PB_PWM_FrameRate { get; set; }

        public int PD_PWM_FrameRate { get; set; }

        /// <summary>
        /// Each pair becomes "&lt;pin&gt;:Q&lt;n&gt;" and the pairs are joined by ", ". The
        /// trailing separator is trimmed and brackets are added, so two pins mapped to 1 and 5 give
        /// "[p1:Q1, p2:Q5]". Pairs appear in the dictionary's enumeration order.
        /// </summary>
        protected string Generate_QIO_Table()
        {
            string qioEntries = string.Empty;
            foreach (var pair in this.QioTable)
            {
                qioEntries += $"{pair.Key.ToString("F")}:Q{pair.Value}, ";
            }
            return "[" + qioEntries.Trim(new char[] { ',', ' ' }) + "]";
        }

        protected string Generate_PwmPins()
        {
            string pinNames = string.Empty;
            foreach (var pin in this.PwmPins)
            {
                pinNames += pin.ToString("F") + ", ";
            }
            // Trimming removes the final ", "; an empty list would give an empty string, but
            // Generate never calls this for an empty list.
            return pinNames.Trim(new char[] { ',', ' ' });
        }

        public CodeDom.QCode.CodeSection Generate()
        {
            var qio = CodeGenerator.CreateSection(SectionName);

            if (this.PwmPins.Count > 0)
            {
                var option2 = CodeGenerator.CreateOption(Tokens_QIO.PWM_PIN, this.Generate_PwmPins());
                qio.Statements.Add(option2);
            }

            if (this.PWM_FrameRate > 0)
            {
                var option3 = CodeGenerator.CreateOption(Tokens_QIO.PWM_FRAME_RATE, $"{this.PWM_FrameRate}");
                qio.Statements.Add(option3);
            }

            if (this.PB_PWM_FrameRate > 0)
            {
                // The rate is divided by 1000 as a float and followed by KHz, so 32000 becomes
                // "32KHz".
                var option4 = CodeGenerator.CreateOption(Tokens_QIO.PB_PWM_FRAME_RATE, $"{this.PB_PWM_FrameRate / 1000f}KHz");
                qio.Statements.Add(option4);
            }

            if(this.PD_PWM_FrameRate > 0)
            {
                var option5 = CodeGenerator.CreateOption(Tokens_QIO.PD_PWM_FRAME_RATE, $"{this.PD_PWM_FrameRate / 1000f}KHz");
                qio.Statements.Add(option5);
            }

            // The table option is added only when the table is not empty.
            if (this.QioTable.Count > 0)
            {
                var option1 = CodeGenerator.CreateOption(Tokens_QIO.TABLE, this.Generate_QIO_Table());
                qio.Statements.Add(option1);
            }
            return qio;
        }
    }
}
