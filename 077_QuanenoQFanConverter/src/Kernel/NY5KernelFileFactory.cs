/*
 * Generates the NY5 assembly sources for a fan model. GenerateASM loads the ny5_template resource
 * and passes it by reference through a chain of helpers, each of which swaps its own placeholders
 * for generated text; the RX builder is chosen by RX_Bit. GenerateASM_ActionData writes the
 * power-on table and one labelled table per sentence. Its generatePic0 output should be passed to
 * GeneratePIC, which then writes PICTURE_0 ahead of the model's pictures. Tree_PinNumber turns a
 * pin's digit into the one-hot mask used for the RX pin.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Tools;

namespace Quaneno.QFan.Converter.Kernel
{
    class NY5KernelFileFactory : AbstractKernelFactory
    {
        /// <summary>
        /// String.Replace returns a new string, so each helper takes the template by ref; that is
        /// how its changes reach this method.
        /// </summary>
        public override String GenerateASM(QFanModel model, ActionModeCollection modes, String path)
        {
            String Template = Quaneno.QFan.Converter.Properties.Resources.ny5_template;
            GenerateASM_IO(model, ref Template);
            GenerateASM_Option(model, modes, path, ref Template);
            GenerateASM_RX_Define(model, ref Template);
            GenerateASM_RX_CODE(model, ref Template);

            // Only widths 4, 8 and 12 have builders. Each one fills {#RX_FUNCTION} and {#RX_HIGH},
            // and both become empty when RX is disabled.
            if (model.RX_Bit == 4)
                GenerateASM_RX_4BIT(model, ref Template);
            if (model.RX_Bit == 8)
                GenerateASM_RX_8BIT(model, ref Template);
            if (model.RX_Bit == 12)
                GenerateASM_RX_12BIT(model, ref Template);

            return Template;
        }

        public override String GenerateASM_ActionData(QFanModel model, ActionModeCollection modes, out Boolean generatePic0)
        {
            // This flag starts false and is set as soon as any step calls for the blank picture.
            // The caller hands it on to GeneratePIC.
            generatePic0 = false;
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("orgalign $,0xFF");
            builder.AppendLine("dw 0");

            builder.AppendLine(LABEL_POWER_ON_PLAY_TABLE + ":");
            // The Action_Table label is written in every case. Its steps and END block are written
            // only when power-on play is enabled and PowerOnPlayTable is a valid index.
            if (model.EnabledPowerOnPlayTable && model.PowerOnPlayTable >= 0 && model.PowerOnPlayTable < model.ActionTable.Count)
            {
                for (int j = 0; j < model.ActionTable[model.PowerOnPlayTable].Count; j++)
                {
                    builder.AppendLine(String.Format(LABEL_POWER_ON_PLAY_TABLE + "_Step{0}:", j + 1));
                    Action action = model.ActionTable[model.PowerOnPlayTable][j];
                    // A delay or rotation step, or a table whose first step is a flowing action,
                    // sets generatePic0. That makes GeneratePIC emit PICTURE_0.
                    if (action is DelayAction || action is RotationAction || model.ActionTable[model.PowerOnPlayTable][0] is FlowingAction)
                        generatePic0 = true;

                    // Only the last step gets loop = true. ConvertActionString also receives the
                    // whole table.
                    Boolean loop = j == model.ActionTable[model.PowerOnPlayTable].Count - 1;

                    builder.AppendLine(ConvertActionString(model, action, modes, loop, model.ActionTable[model.PowerOnPlayTable]));
                    builder.AppendLine();
                }
                // The END block comes after the steps. Its endStep argument names the last step
                // label, for example Action_Table_Step3 for a table of three steps.
                builder.AppendLine(GenerateENDAction(LABEL_POWER_ON_PLAY_TABLE,
                String.Format(LABEL_POWER_ON_PLAY_TABLE + "_Step{0}", model.ActionTable[model.PowerOnPlayTable].Count),
                model.ActionTable[model.PowerOnPlayTable].Loop));
            }
            
            // Sentence labels are numbered from 1 in ActionTable order. This matches the LOAD_FILE
            // SentenceN targets that GenerateASM_RX_CODE writes for codes 1 and up. Every sentence
            // is written here, but the RX code reaches only the first MaxSentenceCount of them.
            Int32 index = 1;
            foreach (SubActionCollection sentence in model.ActionTable)
            {
                builder.AppendLine(String.Format(LABEL_SENTENCE_TABLE + "{0}:", index));
                for (int j = 0; j < sentence.Count; j++)
                {
                    builder.AppendLine(String.Format(LABEL_SENTENCE_TABLE + "{0}_Step{1}:", index, j + 1));
                    Action action = sentence[j];
                    if (action is DelayAction || action is RotationAction || sentence[0] is FlowingAction)
                        generatePic0 = true;

                    Boolean loop = j == sentence.Count - 1;

                    builder.AppendLine(ConvertActionString(model, action, modes, loop, sentence));
                    builder.AppendLine();
                }
                builder.AppendLine(GenerateENDAction(String.Format(LABEL_SENTENCE_TABLE + "{0}", index),
                    String.Format(LABEL_SENTENCE_TABLE + "{0}_Step{1}", index , sentence.Count), sentence.Loop));
                index++;
            }
            return builder.ToString();
        }

        public override String GeneratePIC(QFanModel model, Boolean generatePic0)
        {
            StringBuilder builder = new StringBuilder();

            // The picture data opens with the same two lines as the action data.
            builder.AppendLine("orgalign $,0xFF");
            builder.AppendLine("dw 0");

            if (generatePic0)
            {
                builder.AppendLine("PICTURE_0:");
                // PICTURE_0 is built from a MonoPicture made from the model. It is written in the
                // same 16-words-per-row format as the other pictures.
                IPicture empty = new MonoPicture(model);
                int[] picturedata = convertPictureWords(model, empty);
                int MaxWords = 16;
                // Lines is the word count divided by 16, rounded up. For example, 40 words give 40
                // / 16 = 2, plus 1 for the remainder of 8, so the rows hold 16, 16 and 8 words.
                int Lines = picturedata.Length / MaxWords;
                if (picturedata.Length % MaxWords > 0)
                    Lines++;
                for (int j = 0; j < Lines; j++)
                {
                    builder.Append("dw ");
                    for (int k = 0; k < MaxWords; k++)
                    {
                        int pos = j * MaxWords + k;
                        if (pos >= picturedata.Length)
                            break;
                        // Values are written as uppercase hex without leading zeros; for example,
                        // 255 becomes 0xFF.
                        builder.Append("0x" + picturedata[pos].ToString("X"));
                        // The row is not padded; a short last row ends at its last value.
                        if (k < MaxWords - 1 && pos < picturedata.Length - 1)
                            builder.Append(", ");
                    }
                    builder.Append("\n");
                }
                builder.AppendLine();
            }

            // The pictures are written in collection order, each under the label PICTURE_<Id>.
            foreach (IPicture picture in model.Pictures)
            {
                builder.AppendLine("PICTURE_" + picture.Id.ToString() + ":");
                int[] picturedata = convertPictureWords(model, picture);
                int MaxWords = 16;
                int Lines = picturedata.Length / MaxWords;
                if (picturedata.Length % MaxWords > 0)
                    Lines++;
                for (int j = 0; j < Lines; j++)
                {
                    builder.Append("dw ");
                    for (int k = 0; k < MaxWords; k++)
                    {
                        int pos = j * MaxWords + k;
                        if (pos >= picturedata.Length)
                            break;
                        builder.Append("0x" + picturedata[pos].ToString("X"));
                        // A comma follows every value except the 16th value of a row and the very
                        // last value.
                        if (k < MaxWords - 1 && pos < picturedata.Length - 1)
                            builder.Append(", ");
                    }
                    builder.Append("\n");
                }
                builder.AppendLine();
            }

            return builder.ToString();
        }

        #region Generate ASM

        private void GenerateASM_IO(QFanModel model, ref String template)
        {
            // Every PinId value, P_Fill_Space_0 included, has its placeholder (such as {PA3})
            // replaced. A pin that is neither the detect pin nor the RX pin gets the default
            // value.
            foreach (PinId pin in Enum.GetValues(typeof(PinId)))
            {
                String value = "0X0042";
                if (pin == model.DetectPin)
                    value = "0X0046";
                if(model.RX_Enabled)
                {
                    // This check comes after the detect-pin check. So if RX is enabled and one pin
                    // serves both roles, the RX value wins.
                    if (pin == model.RXPin)
                        value = "0X0044";
                }
                template = template.Replace("{" + pin.ToString() + "}", value);
            }
        }

        private void GenerateASM_Option(QFanModel model, ActionModeCollection modes, String dir, ref String template)
        {
            // The base file names appear literally in the template. Each one is replaced by what
            // GenerateKernelFile2 returns for the target directory.
            foreach (String s in BaseFile)
            {
                String search_file = GenerateKernelFile2(s, dir);
                template = template.Replace(s, search_file);
            }

            StringBuilder asmfile = new StringBuilder();
            // Each kernel file chosen for the modes becomes one #include line, inserted at
            // {#kernelFile}.
            foreach (String s in GetKernelFile(modes))
            {
                String search_file = GenerateKernelFile2(s, dir);
                asmfile.AppendLine("#include \"" + search_file + "\"");
            }

            #region Generate Mode
            StringBuilder mode = new StringBuilder();
            // Each mode string becomes one #define line, inserted at {#Mode}.
            foreach (String s in ActionModeFactory.GetString(modes))
            {
                mode.AppendLine("#define " + s);
            }
            #endregion
            // A delay of 0 or 500 ms adds the short power-on-delay define. Any other value just
            // removes the placeholder.
            if (model.PowerOnDelayInMs == 0 || model.PowerOnDelayInMs == 500)
                template = template.Replace("{#PowerOnDelay}", "#define Short_POD_Function");
            else
                template = template.Replace("{#PowerOnDelay}", String.Empty);
            // -1 adds the power-on-play disable define. Any other value leaves the define out.
            template = template.Replace("{#PowerOnPlay}", model.PowerOnPlayTable == -1 ? "#define POP_Disable_Function" : String.Empty);
            // The user assembly is included only when External_Path names an existing file.
            // File.Exists returns false for a null or empty path, so in that case both
            // placeholders are cleared.
            if (File.Exists(model.External_Path))
                template = template.Replace("{#UserPowerOn}", "#define    D_USR_PowerOn").Replace("{#includeUserASM}", "#include \"" + model.External_Path + "\"");
            else
                template = template.Replace("{#UserPowerOn}", String.Empty).Replace("{#includeUserASM}", String.Empty);
            // The counter is written as uppercase hex; for example, 250 becomes 0xFA. This
            // placeholder differs from {#PowerOnDelay} only in case. Replace is case-sensitive, so
            // the two never clash.
            template = template.Replace("{#powerondelay}", String.Format("0x{0}", model.PowerOnDelayCounter.ToString("X")));
            // An OSC value of 2 writes 7. Every other value writes 3.
            template = template.Replace("{#osc}", model.OSC == 2 ? "7" : "3");
            // The pin name is split into a port and a digit: PB3 gives PB and 3. Only one
            // character is taken for the digit.
            template = template.Replace("{#trigger_port_name}", model.DetectPin.ToString().Substring(0, 2));
            template = template.Replace("{#trigger_pin_No}", model.DetectPin.ToString().Substring(2, 1));
            template = template.Replace("{#Mode}", mode.ToString());
            template = template.Replace("{#kernelFile}", asmfile.ToString());
            template = template.Replace("{#icbody}", model.IcBody);
            template = template.Replace("{#icfamily}", IcFamily(model.ChipSeries));
            template = template.Replace("{#vdd}", model.VDD == VDDType.V45 ? "1" : "0");
            // A newline is appended to the template after the last replacement.
            template = template.Replace("{#resolution}", model.Resolution.ToString()) + "\n";
            
        }

        private void GenerateASM_RX_Define(QFanModel model, ref String template)
        {
            // When RX is disabled, all four RX placeholders become empty.
            template = template.Replace("{#RX_Enabled}", model.RX_Enabled ? "#define Rx_Function" : String.Empty);
            template = template.Replace("{#RX_Port}", model.RX_Enabled ? String.Format("RX_Port   EQU   {0}", model.RXPin.ToString().Substring(0,2)) : String.Empty);
            Tree_PinNumber pinnumberTree = new Tree_PinNumber();
            // The pin digit picks a mask from Tree_PinNumber; for example, PA2 gives b'0100'. The
            // lookup runs only when RX is enabled. Only digits 0 to 3 have entries, and any other
            // digit makes the indexer throw KeyNotFoundException.
            template = template.Replace("{#RX_Pin}", model.RX_Enabled ? String.Format("RX_Pin    EQU   b'{0}'", pinnumberTree[int.Parse(model.RXPin.ToString().Substring(2, 1))]) : String.Empty);
            template = template.Replace("{#RX_BIT}", model.RX_Enabled ? String.Format("RX_BIT    EQU   {0}", model.RX_Bit.ToString()): String.Empty);
        }

        private void GenerateASM_RX_CODE(QFanModel model, ref String template)
        {
            // The codes run from 0 up to the capped sentence count. For example, 3 sentences with
            // a cap of 16 give count_sentence = 4, so the labels are RX_CODE0 to RX_CODE3.
            Int32 count_sentence = model.ActionTable.Count > model.MaxSentenceCount ? model.MaxSentenceCount : model.ActionTable.Count;
            count_sentence = count_sentence + 1; 

            StringBuilder rx_code = new StringBuilder();
            if (model.RX_Enabled)
            {
                rx_code.AppendLine(";-----------------------------------------------------------------------------");
                rx_code.AppendLine(";RX CODE");
                rx_code.AppendLine(";-----------------------------------------------------------------------------");
                for (int i = 0; i < count_sentence; i++) {
                    rx_code.AppendLine(String.Format("@@RX_CODE{0}:", i));
                    // Code 0 jumps to the turn-off routine. Code i loads Sentence i and then jumps
                    // to the RX reset.
                    if (i == 0) {
                        rx_code.AppendLine("   XJMP2    @@Turn_Off");
                    } else {
                        rx_code.AppendLine(String.Format("   LOAD_FILE   Sentence{0}", i));
                        rx_code.AppendLine("   XJMP2    @@RX_Reset");                
                    }
                }
            }
            template = template.Replace("{#RX_CODE}", rx_code.ToString());
        }

        private void GenerateASM_RX_4BIT(QFanModel model, ref String template)
        {
            // The 4-bit form has no second level of dispatch, so {#RX_HIGH} is cleared.
            template = template.Replace("{#RX_HIGH}", String.Empty);

            StringBuilder rx_ok = new StringBuilder();
            if (model.RX_Enabled)
            {
                Int32 count_sentence = model.ActionTable.Count > model.MaxSentenceCount ? model.MaxSentenceCount : model.ActionTable.Count;
                count_sentence = count_sentence + 1;
                rx_ok.AppendLine(";-----------------------------------------------------------------------------");
                rx_ok.AppendLine(";RX OK");
                rx_ok.AppendLine(";-----------------------------------------------------------------------------");
                rx_ok.AppendLine("@@RX_OK:");
                rx_ok.AppendLine("   OUTPUT_TURNOFF\t\t\t\t   ;Turn Off Output");
                rx_ok.AppendLine("   MVMA    RX_DataL0");
                // There is one comparison per code against RX_DataL0, written in hex. For example,
                // three sentences give 0x0 to 0x3, each jumping to its RX_CODE label.
                for (int i = 0; i < count_sentence; i++)
                    rx_ok.AppendLine(String.Format("   XCAJE2    0x{0},@@RX_CODE{1}", i.ToString("X"), i));

                rx_ok.AppendLine();
                rx_ok.AppendLine("   XJMP2 @@choose_Mode");
            }
            template = template.Replace("{#RX_FUNCTION}", rx_ok.ToString());

        }

        private void GenerateASM_RX_8BIT(QFanModel model, ref String template)
        {
            Int32 count_sentence = model.ActionTable.Count > model.MaxSentenceCount ? model.MaxSentenceCount : model.ActionTable.Count;
            count_sentence = count_sentence + 1;
            // The codes are grouped 16 to a block, so the block count is the number of codes
            // divided by 16, rounded up. For example, 20 sentences give 21 codes and 2 blocks:
            // block 0 holds codes 0 to 15, and block 1 holds codes 16 to 20, compared as 0x0 to
            // 0x4.
            count_sentence = count_sentence/16 + (count_sentence%16>0 ? 1: 0);

            StringBuilder rx_high = new StringBuilder();
            if (model.RX_Enabled)
            {
                rx_high.AppendLine(";-----------------------------------------------------------------------------");
                rx_high.AppendLine(";RX Low 0~15");
                rx_high.AppendLine(";-----------------------------------------------------------------------------");
                for (int i = 0; i < count_sentence; i++)
                {
                    rx_high.AppendLine(String.Format("@@RX_Low{0}:", i));
                    rx_high.AppendLine("   MVMA   RX_DataL0");
                    // Blocks compare the low nibble (j % 16). The upper bound here is the capped
                    // sentence count.
                    for (int j = i * 16; j < (i + 1) * 16 && j <= Math.Min(model.ActionTable.Count, model.MaxSentenceCount); j++)
                        rx_high.AppendLine(String.Format("   XCAJE2    0x{0},@@RX_CODE{1}", (j % 16).ToString("X"), j));
                    rx_high.AppendLine("   XJMP2     @@Choose_Mode");
                }
            }
            template = template.Replace("{#RX_HIGH}", rx_high.ToString());

            StringBuilder rx_ok = new StringBuilder();
            if (model.RX_Enabled)
            {
                rx_ok.AppendLine(";-----------------------------------------------------------------------------");
                rx_ok.AppendLine(";RX OK");
                rx_ok.AppendLine(";-----------------------------------------------------------------------------");
                rx_ok.AppendLine("@@RX_OK:");
                rx_ok.AppendLine("   OUTPUT_TURNOFF\t\t\t\t   ;Turn Off Output");
                // The top level compares RX_DataL1 with each block index and jumps to that block,
                // which then matches on RX_DataL0.
                rx_ok.AppendLine("   MVMA    RX_DataL1");
                for (int i = 0; i < count_sentence; i++)
                    rx_ok.AppendLine(String.Format("   XCAJE2    0x{0},@@RX_LOW{1}", i.ToString("X"), i));

                rx_ok.AppendLine();
                rx_ok.AppendLine("   XJMP2 @@choose_Mode");
            }
            template = template.Replace("{#RX_FUNCTION}", rx_ok.ToString());

        }

        private void GenerateASM_RX_12BIT(QFanModel model, ref String template)
        {
            Int32 count_sentence = model.ActionTable.Count > model.MaxSentenceCount ? model.MaxSentenceCount : model.ActionTable.Count;
            count_sentence = count_sentence + 1;
            // count_sentence becomes the number of 16-code low blocks, and count_sentence2 the
            // number of 16-block high groups. For example, 300 sentences with a cap of at least
            // 300 give 301 codes, 19 low blocks and 2 high groups.
            count_sentence = count_sentence / 16 + (count_sentence % 16 > 0 ? 1 : 0);
            Int32 count_sentence2 = count_sentence/16 + (count_sentence%16 > 0 ? 1: 0);

            StringBuilder rx_low = new StringBuilder();
            if (model.RX_Enabled)
            {
                rx_low.AppendLine(";-----------------------------------------------------------------------------");
                rx_low.AppendLine(";RX Low 0~255");
                rx_low.AppendLine(";-----------------------------------------------------------------------------");
                // The low blocks match RX_DataL0 in the same way as in the 8-bit form.
                for (int i = 0; i < count_sentence; i++)
                {
                    rx_low.AppendLine(String.Format("@@RX_LOW{0}:", i));
                    rx_low.AppendLine("   MVMA   RX_DataL0");
                    for (int j = i * 16; j < (i + 1) * 16 && j <= Math.Min(model.ActionTable.Count, model.MaxSentenceCount); j++)
                        rx_low.AppendLine(String.Format("   XCAJE2    0x{0},@@RX_CODE{1}", (j % 16).ToString("X"), j));
                    rx_low.AppendLine("   XJMP2     @@Choose_Mode");
                }

                rx_low.AppendLine();
                rx_low.AppendLine();
                rx_low.AppendLine();

                rx_low.AppendLine(";-----------------------------------------------------------------------------");
                rx_low.AppendLine(";RX High 0~15");
                rx_low.AppendLine(";-----------------------------------------------------------------------------");
                for (int i = 0; i < count_sentence2; i++)
                {
                    rx_low.AppendLine(String.Format("@@RX_High{0}:", i));
                    rx_low.AppendLine("   MVMA   RX_DataL1");
                    // High group i compares the low nibble of each block index with RX_DataL1 and
                    // jumps to that block. In the example above, group 0 covers blocks 0 to 15 and
                    // group 1 covers blocks 16 to 18.
                    for (int j = i * 16; j < (i + 1) * 16 && j < count_sentence; j++)
                        rx_low.AppendLine(String.Format("   XCAJE2    0x{0},@@RX_LOW{1}", (j % 16).ToString("X"), j));
                    rx_low.AppendLine("   XJMP2     @@Choose_Mode");
                }
            }

            template = template.Replace("{#RX_HIGH}", rx_low.ToString());

            StringBuilder rx_ok = new StringBuilder();
            if (model.RX_Enabled)
            {
                rx_ok.AppendLine(";-----------------------------------------------------------------------------");
                rx_ok.AppendLine(";RX OK");
                rx_ok.AppendLine(";-----------------------------------------------------------------------------");
                rx_ok.AppendLine("@@RX_OK:");
                rx_ok.AppendLine("   OUTPUT_TURNOFF\t\t\t\t   ;Turn Off Output");
                // The top level compares RX_DataH0 with the group index.
                rx_ok.AppendLine("   MVMA    RX_DataH0");
                for (int i = 0; i < count_sentence2; i++)
                    rx_ok.AppendLine(String.Format("   XCAJE2    0x{0},@@RX_HIGH{1}", i.ToString("X"), i));

                rx_ok.AppendLine();
                rx_ok.AppendLine("   XJMP2 @@choose_Mode");
            }
            template = template.Replace("{#RX_FUNCTION}", rx_ok.ToString());

        }

        #endregion

        #region Private Utility 

        /// <summary>
        /// These are the label prefixes shared by the step tables and the END blocks. The Sentence
        /// prefix also matches the LOAD_FILE targets in the RX code.
        /// </summary>
        private static String LABEL_POWER_ON_PLAY_TABLE { get { return "Action_Table"; } }
        private static String LABEL_SENTENCE_TABLE { get { return "Sentence"; } }

        /// <summary>
        /// Writes a table's END label and a 16-word row. When looping, the row is an address
        /// expression of the table's own label plus 14 zero words. Otherwise it is 0x3FF, then an
        /// address expression of endStep, then 13 zero words.
        /// </summary>
        private String GenerateENDAction(String actionName, String endStep, Boolean loop)
        {
            StringBuilder builder = new StringBuilder();
            if (loop)
            {
                builder.AppendLine(String.Format("{0}_END:", actionName));
                builder.AppendLine(String.Format("dw ((mid0({0})<<4)+low1({0})), (((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", actionName));
                builder.AppendLine("dw 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000");
            }
            else
            {
                builder.AppendLine(String.Format("{0}_END:", actionName));
                builder.AppendLine("dw 0x3FF, " + String.Format("((mid0({0})<<4)+low1({0})), (((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", endStep));
                builder.AppendLine("dw 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000");
            }
            builder.AppendLine();
            return builder.ToString();
        }
        #endregion

        /// <summary>
        /// Maps each action mode to its NY5 kernel file. ActionMode.Unknow has no entry.
        /// </summary>
        protected override Dictionary<ActionMode,String> Context {get;} =
            new Dictionary<ActionMode,String>
            {
                {ActionMode.Static,"ny5_mode1output.asm"},
                {ActionMode.Twinkle,"ny5_mode2output.asm"},
                {ActionMode.CR,"ny5_mode4cr.asm"},
                {ActionMode.CRAR,"ny5_mode4crar.asm"},
                {ActionMode.CRAS,"ny5_mode4cras.asm"},
                {ActionMode.CSAR,"ny5_mode4csar.asm"},
                {ActionMode.CSAS,"ny5_mode4csas.asm"},
                {ActionMode.MR,"ny5_mode4mr.asm"},
                {ActionMode.MRAR,"ny5_mode4mrar.asm"},
                {ActionMode.MRAS,"ny5_mode4mras.asm"},
                {ActionMode.MSAR,"ny5_mode4msar.asm"},
                {ActionMode.MSAS,"ny5_mode4msas.asm"},
                {ActionMode.CircleStepping,"ny5_mode5output.asm"}
            };
        /// <summary>
        /// These are the names that GenerateASM_Option looks for in the template and replaces with
        /// generated file paths.
        /// </summary>
        public override String[] BaseFile { get; } = { 
            "ny5.h" ,"ny5_function.asm", "ny5_rx_counter.asm" };
    }

    /// <summary>
    /// Maps a pin digit from 0 to 3 to a four-character binary mask with only that bit set. For
    /// example, 3 gives 1000.
    /// </summary>
    class Tree_PinNumber : Dictionary<Int32, String> 
    {
        public Tree_PinNumber()
        {
            this[0] = "0001";
            this[1] = "0010";
            this[2] = "0100";
            this[3] = "1000";
        }
    }
}
