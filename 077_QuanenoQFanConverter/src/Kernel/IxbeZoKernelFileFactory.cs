/*
 * Turns a fan model into IxbeZo assembly text in three parts. GenerateASM fills the resource
 * template and writes the .cb chip configuration, GenerateASM_ActionData emits the action tables,
 * and GeneratePIC emits the picture words. GenerateASM_ActionData reports through generatePic0
 * whether any sentence needs PICTURE_0, and GeneratePIC takes the same flag and emits that block
 * only when it is true. Sentence labels are numbered from 1 in the action data, and the RX
 * dispatch code reaches them by that number through LOAD_FILE Sentence{n}. The template is filled
 * by plain text replacement of {#...} placeholders and of base file names, with each step taking
 * the template by ref.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.Chips.Gui.Microns;

namespace Quaneno.QFan.Converter.Kernel
{
    /// <summary>
    /// Builds the IxbeZo assembly source by filling placeholders in the "ixbezo_template"
    /// resource. It also writes the chip configuration (.cb) file as a side effect of GenerateASM.
    /// </summary>
    class IxbeZoKernelFileFactory : AbstractKernelFactory
    {
        /// <summary>
        /// Maps each action mode to the kernel module file that GetKernelFile can select for
        /// inclusion. Modes with no entry here have no IxbeZo kernel module.
        /// </summary>
        protected override Dictionary<ActionMode, string> Context { get; }
            = new Dictionary<ActionMode, string>(){
                { ActionMode.Static,            "IxbeZo_Model1_Output.mod" },
                { ActionMode.Twinkle,           "IxbeZo_Model2_Output.mod" },
                { ActionMode.CR,                "IxbeZo_Model4cr.mod"},
                { ActionMode.CRAR,              "IxbeZo_Model4crar.mod"},
                { ActionMode.CRAS,              "IxbeZo_Model4cras.mod"},
                { ActionMode.CSAR,              "IxbeZo_Model4csar.mod"},
                { ActionMode.CSAS,              "IxbeZo_Model4csas.mod"},
                { ActionMode.MR,                "IxbeZo_Model4mr.mod"},
                { ActionMode.MRAR,              "IxbeZo_Model4mrar.mod"},
                { ActionMode.MRAS,              "IxbeZo_Model4mras.mod"},
                { ActionMode.MSAR,              "IxbeZo_Model4msar.mod"},
                { ActionMode.MSAS,              "IxbeZo_Model4msas.mod"},
                { ActionMode.CircleStepping,    "IxbeZo_Model5_output.mod"},
            };
        /// <summary>
        /// Names of shared source files. GenerateASM_Option finds each name as literal text in the
        /// template and replaces it with the path that GenerateKernelFile2 returns for it.
        /// </summary>
        public override string[] BaseFile { get; }
             = new string[]{
                    "IxbeZo.h", 
                    "IxbeZo_Function.m",
                    "IxbeZo_RX_Counter.mod"
               };

        /// <summary>
        /// Label that opens the action data block; when power-on play is enabled and its index is
        /// valid, that sentence's steps are also emitted under this label.
        /// </summary>
        private string LABEL_POWER_ON_PLAY_TABLE { get; } = "Action_Table";

        /// <summary>
        /// Prefix for the per-sentence labels Sentence1, Sentence2 and so on, which the RX_CODE
        /// entries load by number.
        /// </summary>
        private string LABEL_SENTENCE_TABLE { get; } = "Sentence";

        /// <summary>
        /// Steps run on one template string in this order: options and includes, RX defines,
        /// RX_CODE entries, then the dispatch code for the configured bit width. When RX_Bit is
        /// none of 4, 8 or 12, no dispatch step runs and {#RX_HIGH} and {#RX_FUNCTION} stay in the
        /// returned text. The .cb file is written last.
        /// </summary>
        public override string GenerateASM(QFanModel model, ActionModeCollection modes, string path)
        {
            string template = Properties.Resources.ResourceManager.GetString("ixbezo_template");

            GenerateASM_Option(model, modes, path, ref template);
            GenerateASM_RX_Define(model, ref template);
            GenerateASM_RX_CODE(model, ref template);

            // The 4-bit scheme has a single compare table, so its method also clears {#RX_HIGH}.
            if (model.RX_Bit == 4)
            {
                GenerateASM_RX_4BIT(model, ref template);
            }

            if (model.RX_Bit == 8)
            {
                GenerateASM_RX_8BIT(model, ref template);
            }

            if (model.RX_Bit == 12)
            {
                GenerateASM_RX_12BIT(model, ref template);
            }
            GenerateCBFile(model, path);
            return template;
        }

        /// <summary>
        /// Emits the 0xDFF-aligned action data: an optional copy of the power-on sentence under
        /// Action_Table, then every sentence in ActionTable as Sentence1..SentenceN. Each step is
        /// labelled _Step1.._StepN and each sentence is closed by a 16-word END record from
        /// GenerateENDAction. generatePic0 becomes true once any sentence holds a DelayAction or
        /// RotationAction or starts with a FlowingAction.
        /// </summary>
        public override string GenerateASM_ActionData(QFanModel model, ActionModeCollection modes, out bool generatePic0)
        {
            generatePic0 = false;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("orgalign $,0xDFF");
            sb.AppendLine("dw 0");
            sb.AppendLine(LABEL_POWER_ON_PLAY_TABLE + ":");
            // Starts at 1 so that RX_CODE0 stays free for the turn-off entry.
            int POP_Counter = 1;
            // The power-on copy is written only when it is enabled and the index lies inside
            // ActionTable; otherwise Action_Table is followed directly by Sentence1.
            if (model.EnabledPowerOnPlayTable && model.PowerOnPlayTable >= 0 && model.PowerOnPlayTable < model.ActionTable.Count)
            {
                for (int i = 0; i < model.ActionTable[model.PowerOnPlayTable].Count; i++)
                {
                    sb.AppendLine(string.Format("{0}_Step{1}:", LABEL_POWER_ON_PLAY_TABLE, i + 1));
                    Action action = model.ActionTable[model.PowerOnPlayTable][i];
                    // The FlowingAction test checks the sentence's first step, not the current
                    // one, so a sentence that starts with a flowing action sets the flag on every
                    // iteration.
                    if ((action is DelayAction) || (action is RotationAction) || (model.ActionTable[model.PowerOnPlayTable][0] is FlowingAction))
                    {
                        generatePic0 = true;
                    }
                    bool isLatest = (i == model.ActionTable[model.PowerOnPlayTable].Count - 1); // is latest action
                    // ConvertActionString receives the step, whether it is the sentence's final
                    // step, and the full sentence it belongs to.
                    sb.AppendLine(this.ConvertActionString(model, action, modes, isLatest, model.ActionTable[model.PowerOnPlayTable]));
                    sb.AppendLine();
                }

                // The END record either loops back to Action_Table or points at
                // Action_Table_Step{Count}, depending on the sentence's Loop flag.
                sb.AppendLine(this.GenerateENDAction(LABEL_POWER_ON_PLAY_TABLE, string.Format("{0}_Step{1}", LABEL_POWER_ON_PLAY_TABLE, model.ActionTable[model.PowerOnPlayTable].Count), model.ActionTable[model.PowerOnPlayTable].Loop));
            }

            // Every sentence is emitted here, including the one already copied under Action_Table.
            foreach (SubActionCollection subCollection in model.ActionTable)
            {
                sb.AppendLine(string.Format("{0}{1}:", LABEL_SENTENCE_TABLE, POP_Counter));
                for (int i = 0; i < subCollection.Count; i++)
                {
                    sb.AppendLine(string.Format("{0}{1}_Step{2}:", LABEL_SENTENCE_TABLE, POP_Counter, i + 1));
                    Action action = subCollection[i];
                    if ((action is DelayAction) || (action is RotationAction) || (subCollection[0] is FlowingAction))
                    {
                        generatePic0 = true;
                    }
                    bool isLatest = (i == subCollection.Count - 1); // is latest action
                    sb.AppendLine(this.ConvertActionString(model, action, modes, isLatest, subCollection));
                    sb.AppendLine();
                }

                // Example: a third sentence with 4 steps and Loop false gets Sentence3_END, which
                // points at Sentence3_Step4.
                sb.AppendLine(this.GenerateENDAction(String.Format("{0}{1}", LABEL_SENTENCE_TABLE, POP_Counter), String.Format("{0}{1}_Step{2}", LABEL_SENTENCE_TABLE, POP_Counter, subCollection.Count), subCollection.Loop));
                POP_Counter++;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Sets pull-high on the detect pin and clears it on every other pin, copies supply voltage
        /// and clock into the chip options, then has MaskOptionWindowManager write the
        /// configuration to CBFile. The chip object in the model is changed in place.
        /// </summary>
        private void GenerateCBFile(QFanModel model, string Directory)
        {
            // DetectPort_Inital_High 設定哪一個 Pin 是 P/G
            string pg = model.DetectPin.ToString();
            foreach (IxbeZoMicronPin pin in model.Chip.Pins)
            {
                // Port and Feet are joined and compared with DetectPin's text, so for a detect pin
                // shown as PB2 only the pin with port PB and feet 2 is pulled high.
                if (String.Format("{0}{1}", pin.Port, pin.Feet) == pg)
                {
                    pin.PullHigh = OptionSwitch.ON;
                }
                else
                {
                    pin.PullHigh = OptionSwitch.OFF;
                }
            }

            // The cast assumes the chip is an IxbeZoMaskRom. Any other chip makes mr null, and
            // the next line throws.
            IxbeZoMaskRom mr = model.Chip as IxbeZoMaskRom;

            // Any VDD other than V45 maps to 3.0 V, and any OSC other than 2 maps to 1 MHz.
            mr.VddVoltage = model.VDD == VDDType.V45 ? VddVoltage.V4_5 : VddVoltage.V3_0;
            mr.SystemClock = model.OSC == 2 ? SystemClock.MHz2 : SystemClock.MHz1;

            // The fixed name is not rooted, so in engineer mode the file lands in the given
            // directory.
            CBFile = "IxbeZoConfig.cb";
            if (!Path.IsPathRooted(CBFile))
            {
                CBFile = Directory + Path.DirectorySeparatorChar + CBFile;
            }

            // Outside engineer mode the file goes to a temporary path with a .cb extension, and
            // CBFile reports that path.
            if (!Engineer)
            {
                CBFile = Path.ChangeExtension(Path.GetTempFileName(), ".cb");
            }
            MaskOptionWindowManager.CreateConfigureFile(CBFile, model.Chip);
        }

        /// <summary>
        /// Fills every option placeholder except the RX ones. The base files are generated first
        /// and their names replaced by paths. Each kernel module that GetKernelFile chooses for the
        /// active modes is then generated and #included, and each string from
        /// ActionModeFactory.GetString becomes a #define.
        /// </summary>
        private void GenerateASM_Option(QFanModel model, ActionModeCollection modes, string dir, ref string template)
        {
            foreach (string baseFile in this.BaseFile)
            {
                string source = GenerateKernelFile2(baseFile, dir);

                template = template.Replace(baseFile, source);
            }


            // default 500 ms
            if (model.PowerOnDelayInMs == 0 || model.PowerOnDelayInMs == 500)
            {
                // Reached for 0 as well as for the 500 ms default; any other delay removes the
                // placeholder.
                template = template.Replace("{#PowerOnDelay}", "#define Short_POD_Function");
            }
            else
            {
                template = template.Replace("{#PowerOnDelay}", string.Empty);
            }

            // Only -1 defines POP_Disable_Function; GenerateASM_ActionData checks the index range
            // separately before it writes Action_Table steps.
            if (model.PowerOnPlayTable == -1)
            {
                template = template.Replace("{#PowerOnPlay}", "#define POP_Disable_Function");
            }
            else
            {
                template = template.Replace("{#PowerOnPlay}", string.Empty);
            }

            // The user assembly is included by its path exactly as given, and only when that file
            // exists at generation time; otherwise both placeholders are removed.
            if (File.Exists(model.External_Path))
            {
                template = template.Replace("{#UserPowerOn}", "#define    D_USR_PowerOn")
                    .Replace("{#includeUserASM}", "#include \"" + model.External_Path + "\"");
            }
            else
            {
                template = template.Replace("{#UserPowerOn}", string.Empty)
                    .Replace("{#includeUserASM}", string.Empty);
            }

            // Kernel file
            StringBuilder sbKernelFile = new StringBuilder();
            foreach (string temp in GetKernelFile(modes))
            {
                string tempString = GenerateKernelFile2(temp, dir);
                sbKernelFile.AppendLine("#include \"" + tempString + "\"");
            }
            // Mode define
            StringBuilder sbMode = new StringBuilder();
            foreach (string str in ActionModeFactory.GetString(modes))
            {
                sbMode.AppendLine("#define " + str);
            }



            // DetectPin's text is split into a two-character port and a one-digit pin, so PB2
            // gives PB and 2, and a text shorter than three characters throws. The power-on delay
            // counter is written as unpadded hex, so 20 becomes 0x14. A newline is appended after
            // all replacements.
            template = template.Replace("{#resolution}", model.Resolution.ToString())
                                        .Replace("{#icbody}", model.IcBody)
                                        .Replace("{#powerondelay}", "0x" + (model.PowerOnDelayCounter).ToString("X"))
                                        .Replace("{#trigger_port_name}", model.DetectPin.ToString().Substring(0, 2))
                                        .Replace("{#trigger_pin_No}", model.DetectPin.ToString().Substring(2, 1))
                                        .Replace("{#Mode}", sbMode.ToString())
                                        .Replace("{#kernelFile}", sbKernelFile.ToString())
                                        .Replace("{#icfamily}", GetFamily(model.ChipID)) + "\n";
        }

        /// <summary>
        /// Maps the chip ID to the family name written into {#icfamily}. Two IDs give the 16 IO
        /// family and one gives 32 IO; every other ID falls back to 8 IO.
        /// </summary>
        private string GetFamily(Quaneno.Core.MaskRomId id)
        {
            switch (id)
            {
                case MaskRomId.Profile_NY5P163F:
                case MaskRomId.Profile_NY5P163SA:
                    return "IxbeZo_16IO";
                case MaskRomId.Profile_NY5P323F:
                    return "IxbeZo_32IO";
                default:
                    return "IxbeZo_8IO";

            }
        }

        /// <summary>
        /// When RX is disabled, all four RX placeholders are replaced with empty text.
        /// </summary>
        private void GenerateASM_RX_Define(QFanModel model, ref string template)
        {
            // #define Rx_Function
            // RX_Port, RX_Pin, RX_BIT
            // @@RX_4BIT	@@RX_8BIT	@@RX_12BIT


            // RX function
            template = template.Replace("{#RX_Enabled}", !model.RX_Enabled ? string.Empty : "#define Rx_Function");

            // RX port
            template = template.Replace("{#RX_Port}", !model.RX_Enabled ? string.Empty : string.Format("RX_Port   EQU   {0}", model.RXPin.ToString().Substring(0, 2)));

            // RX pin
            Tree_PinNumber tree = new Tree_PinNumber();
            // The pin digit is the third character of RXPin's text, parsed as an int and used to
            // index Tree_PinNumber; the value returned is written between b' and '.
            template = template.Replace("{#RX_Pin}", !model.RX_Enabled ? string.Empty : string.Format("RX_Pin    EQU   b'{0}'", tree[int.Parse(model.RXPin.ToString().Substring(2, 1))]));

            // RX bit
            template = template.Replace("{#RX_BIT}", !model.RX_Enabled ? string.Empty : String.Format("RX_BIT    EQU   {0}", model.RX_Bit));

        }

        /// <summary>
        /// Writes one entry label for each sentence plus entry 0. RX_CODE0 jumps to turn-off, and
        /// RX_CODEn loads Sentencen and then jumps to the RX reset. The count is capped by
        /// MaxSentenceCount, so 20 sentences with a cap of 16 give entries 0 to 16.
        /// </summary>
        private void GenerateASM_RX_CODE(QFanModel model, ref string template)
        {
            int num = (model.ActionTable.Count() > model.MaxSentenceCount ? model.MaxSentenceCount : model.ActionTable.Count());
            num++; //需要增加一個 return off 的 lable
            StringBuilder sb = new StringBuilder();

            if (model.RX_Enabled)
            {
                sb.AppendLine(";-----------------------------------------------------------------------------");
                sb.AppendLine(";RX CODE");
                sb.AppendLine(";-----------------------------------------------------------------------------");
                for (int inx = 0; inx < num; inx++)
                {
                    sb.AppendLine(string.Format("@@RX_CODE{0}:", inx));
                    if (inx == 0)
                    {
                        sb.AppendLine("   JMP    @@Turn_Off");
                    }
                    else
                    {
                        sb.AppendLine(string.Format ("   LOAD_FILE   Sentence{0}", inx));
                        sb.AppendLine("   JMP    @@RX_Reset");
                    }
                }
            }

            template = template.Replace("{#RX_CODE}", sb.ToString());
        }

        private void GenerateASM_RX_4BIT(QFanModel model, ref string template)
        {
            template = template.Replace("{#RX_HIGH}", string.Empty);

            int num = (model.ActionTable.Count() > model.MaxSentenceCount ? model.MaxSentenceCount : model.ActionTable.Count());
            num++; //需要增加一個 return off 的 lable

            StringBuilder sb = new StringBuilder();

            if (model.RX_Enabled)
            {
                sb.AppendLine(";-----------------------------------------------------------------------------");
                sb.AppendLine(";RX OK");
                sb.AppendLine(";-----------------------------------------------------------------------------");
                sb.AppendLine("@@RX_OK:");
                sb.AppendLine("   OUTPUT_TURNOFF				   ;Turn Off Output");
                sb.AppendLine("   MVMA    RX_DataL0");
                for (int inx = 0; inx < num; inx++)
                {
                    sb.AppendLine(string.Format("   JAEL    0x{0},@@RX_CODE{1}", inx.ToString("X"), inx));
                }

                sb.AppendLine();
                sb.AppendLine("   JMP @@choose_Mode");
            }

            template = template.Replace("{#RX_FUNCTION}", sb.ToString());
        }

        private void GenerateASM_RX_8BIT(QFanModel model, ref string template)
        {
            int num = (model.ActionTable.Count() > model.MaxSentenceCount ? model.MaxSentenceCount : model.ActionTable.Count());
            num++; //需要增加一個 return off 的 lable
            num = num / 16 + (num % 16 > 0 ? 1 : 0);

            StringBuilder sb = new StringBuilder();

            if (model.RX_Enabled)
            {
                sb.AppendLine(";-----------------------------------------------------------------------------");
                sb.AppendLine(";RX Low 0~15");
                sb.AppendLine(";-----------------------------------------------------------------------------");
                for (int outerIndex = 0; outerIndex < num; outerIndex++)
                {
                    sb.AppendLine(string.Format("@@RX_Low{0}:", outerIndex));
                    sb.AppendLine("   MVMA   RX_DataL0");
                    // This bound uses the capped count, so only generated RX_CODE labels are
                    // targeted.
                    for (int index = outerIndex * 16; index < (outerIndex + 1) * 16 && index <= Math.Min(model.ActionTable.Count, model.MaxSentenceCount); index++)
                    {
                        sb.AppendLine(String.Format("   JAEL    0x{0},@@RX_CODE{1}", (index % 16).ToString("X"), index));
                    }
                    sb.AppendLine("   JMP     @@Choose_Mode");
                }

            }

            // In this mode the group code fills {#RX_HIGH} and the top-level dispatch fills
            // {#RX_FUNCTION}.
            template = template.Replace("{#RX_HIGH}", sb.ToString());

            sb = new StringBuilder();

            if (model.RX_Enabled)
            {
                sb.AppendLine(";-----------------------------------------------------------------------------");
                sb.AppendLine(";RX OK");
                sb.AppendLine(";-----------------------------------------------------------------------------");
                sb.AppendLine("@@RX_OK:");
                sb.AppendLine("   OUTPUT_TURNOFF				   ;Turn Off Output");
                sb.AppendLine("   MVMA    RX_DataL1");
                for (int inx = 0; inx < num; inx++)
                {
                    sb.AppendLine(string.Format("   JAEL    0x{0},@@RX_LOW{1}", inx.ToString("X"), inx));
                }

                sb.AppendLine();
                sb.AppendLine("   JMP @@choose_Mode");
            }

            template = template.Replace("{#RX_FUNCTION}", sb.ToString());
        }

        private void GenerateASM_RX_12BIT(QFanModel model, ref string template)
        {
            int num = (model.ActionTable.Count() > model.MaxSentenceCount ? model.MaxSentenceCount : model.ActionTable.Count());
            num++; //需要增加一個 return off 的 lable
            num = num / 16 + (num % 16 > 0 ? 1 : 0);
            
            int NUM_L1 = num / 16 + (num % 16 > 0 ? 1 : 0);

            StringBuilder sb = new StringBuilder();

            if (model.RX_Enabled)
            {
                sb.AppendLine(";-----------------------------------------------------------------------------");
                sb.AppendLine(";RX Low 0~255");
                sb.AppendLine(";-----------------------------------------------------------------------------");
                for (int outerIndex = 0; outerIndex < num; outerIndex++)
                {
                    sb.AppendLine(string.Format("@@RX_LOW{0}:", outerIndex));
                    sb.AppendLine("   MVMA   RX_DataL0");
                    for (int index = outerIndex * 16; index < (outerIndex + 1) * 16 && index <= Math.Min(model.ActionTable.Count, model.MaxSentenceCount); index++)
                    {
                        sb.AppendLine(string.Format("   JAEL    0x{0},@@RX_CODE{1}", (index % 16).ToString("X"), index));
                    }
                    sb.AppendLine("   JMP     @@Choose_Mode");
                }

                sb.AppendLine();
                sb.AppendLine();
                sb.AppendLine();

                sb.AppendLine(";-----------------------------------------------------------------------------");
                sb.AppendLine(";RX High 0~15");
                sb.AppendLine(";-----------------------------------------------------------------------------");
                for (int outerIndex = 0; outerIndex < NUM_L1; outerIndex++)
                {
                    sb.AppendLine(string.Format("@@RX_High{0}:", outerIndex));
                    sb.AppendLine("   MVMA   RX_DataL1");
                    // This bound stops before num, the low-group count, rather than at a sentence
                    // index.
                    for (int index = outerIndex * 16; index < (outerIndex + 1) * 16 && index < num; index++)
                    {
                        sb.AppendLine(string.Format("   JAEL    0x{0},@@RX_LOW{1}", (index % 16).ToString("X"), index));
                    }
                    sb.AppendLine("   JMP     @@Choose_Mode");
                }

            }

            template = template.Replace("{#RX_HIGH}", sb.ToString());

            sb = new StringBuilder();

            if (model.RX_Enabled)
            {
                sb.AppendLine(";-----------------------------------------------------------------------------");
                sb.AppendLine(";RX OK");
                sb.AppendLine(";-----------------------------------------------------------------------------");
                sb.AppendLine("@@RX_OK:");
                sb.AppendLine("   OUTPUT_TURNOFF				   ;Turn Off Output");
                sb.AppendLine("   MVMA    RX_DataH0");
                for (int NUM_H1 = 0; NUM_H1 < NUM_L1; NUM_H1++)
                {
                    sb.AppendLine(string.Format("   JAEL    0x{0},@@RX_HIGH{1}", NUM_H1.ToString("X"), NUM_H1));
                }

                sb.AppendLine();
                sb.AppendLine("   JMP @@choose_Mode");
            }

            template = template.Replace("{#RX_FUNCTION}", sb.ToString());
        }

        /// <summary>
        /// Builds a 16-word END record. A looping sentence stores the address of its own start
        /// label, split over two words by the mid0/low1/high1/high0/mid1 macros, followed by 14
        /// zero words. A non-looping sentence stores 0x3FF, then its last step's address in the
        /// same form, then 13 zero words.
        /// </summary>
        private string GenerateENDAction(string actionName, string endStep, bool loop)
        {
            StringBuilder sb = new StringBuilder();
            if (loop)
            {
                // Time high, action low, mid,  |  mid
                sb.AppendLine(actionName + "_END:");
                sb.AppendLine(String.Format("dw ((mid0({0})<<4)+low1({0})), (((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", actionName));
                sb.AppendLine("dw 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000");
            }
            else
            {
                sb.AppendLine(actionName + "_END:");
                sb.AppendLine("dw 0x3FF, " + String.Format("((mid0({0})<<4)+low1({0})), (((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", endStep));
                sb.AppendLine("dw 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000");
            }

            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// Emits picture words after a 0xEFF alignment and one zero word. PICTURE_0, built from a
        /// MonoPicture of the model, comes first and only when generatePic0 is set; then comes one
        /// PICTURE_{Id} block per model picture, all converted by convertPictureWords.
        /// </summary>
        public override string GeneratePIC(QFanModel model, bool generatePic0)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("orgalign $,0xEFF");
            sb.AppendLine("dw 0");

            if (generatePic0)
            {
                sb.AppendLine("PICTURE_0:");
                int[] p = convertPictureWords(model, new MonoPicture(model));
                int counter = 16;
                // Data is written as 16 words per dw line. The last line is partial and ends at
                // its last value.
                int times = (p.Length / counter);
                if (p.Length % counter > 0)
                {
                    times++;
                }

                for (int i = 0; i < times; i++)
                {
                    sb.Append("dw ");
                    for (int j = 0; j < counter; j++)
                    {
                        int index = i * counter + j;
                        if (index >= p.Length)
                        {
                            break;
                        }

                        // Values are unpadded hex, so 5 appears as 0x5.
                        sb.Append("0x" + p[index].ToString("X"));
                        if (j < counter - 1 && index < p.Length - 1)
                        {
                            sb.Append(", ");
                        }
                    }
                    sb.Append("\n");
                }

                sb.AppendLine();
            }

            foreach (var picture in model.Pictures)
            {
                sb.AppendLine("PICTURE_" + picture.Id.ToString() + ":");
                int[] p = convertPictureWords(model, picture);
                int counter = 16;
                // Uses the same 16-per-line chunking as PICTURE_0, so 37 words give dw lines of
                // 16, 16 and 5 values. An empty array leaves only the label and a blank line.
                int times = (p.Length / counter);
                if (p.Length % counter > 0)
                {
                    times++;
                }

                for (int i = 0; i < times; i++)
                {
                    sb.Append("dw ");
                    for (int j = 0; j < counter; j++)
                    {
                        int index = i * counter + j;
                        if (index >= p.Length)
                        {
                            break;
                        }

                        sb.Append("0x" + p[index].ToString("X"));
                        if (j < counter - 1 && index < p.Length - 1)
                        {
                            sb.Append(", ");
                        }
                    }
                    sb.Append("\n");
                }

                sb.AppendLine();
            }

            return sb.ToString();
        }
    }
}
