/*
 * Fills the NY4 assembler template from a QFan model and builds the NY4 action and picture tables
 * with the shared encoders of AbstractKernelFactory. GenerateASM resolves the two base files and
 * each mode's kernel file through GenerateKernelFile2, which may write resource text to disk, then
 * substitutes model values into the template placeholders. GenerateASM_ActionData reports through
 * generatePic0 whether any record can refer to PICTURE_0. GeneratePIC emits that label only when
 * it is given the flag as true.
 */
namespace Quaneno.QFan.Converter.Kernel {
    using Quaneno.Core;
    using Quaneno.QFan.Converter.Properties;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// NY4 訊號產生類別。
    /// 
    /// 此類別定義了 NY4 核心檔案產生所需的各項產生方法與基礎方法。
    /// </summary>
    internal class NY4KernelFileFactory : AbstractKernelFactory {

        /// <summary>
        /// 主動作模式與核心、函式庫檔案的關係。
        /// </summary>
        protected override Dictionary<ActionMode, string> Context { get; } = new Dictionary<ActionMode, string> {
            {ActionMode.Static, "ny4_mode1output.asm" },
            {ActionMode.Twinkle, "ny4_mode2output.asm" },
            {ActionMode.CRAR, "ny4_mode4crar.asm" },
            {ActionMode.CRAS, "ny4_mode4cras.asm" },
            {ActionMode.CSAR, "ny4_mode4csar.asm" },
            {ActionMode.CSAS, "ny4_mode4csas.asm" },
            {ActionMode.MRAR, "ny4_mode4mrar.asm" },
            {ActionMode.MRAS, "ny4_mode4mras.asm" },
            {ActionMode.MSAR, "ny4_mode4msar.asm" },
            {ActionMode.MSAS, "ny4_mode4msas.asm" },
            {ActionMode.CircleStepping, "ny4_mode5output.asm" }
        };

        /// <summary>
        /// 取得 基礎檔案路徑。
        /// </summary>
        public override string[] BaseFile { get; } = new[] { "ny4p.h", "ny4_function.asm" };

        /// <summary>
        /// 初始化 NY4KernelFileFactory 的新實例。
        /// </summary>
        public NY4KernelFileFactory() {
            // The constructor overwrites all eleven initializer entries with bare names, so no
            // value keeps ".asm". GenerateKernelFile2 reads the resource under that name, and in
            // engineer mode the path under dir has no extension.
            Context[ActionMode.Static] = "ny4_mode1output";
            Context[ActionMode.Twinkle] = "ny4_mode2output";
            Context[ActionMode.CircleStepping] = "ny4_mode5output";
            Context[ActionMode.MRAS] = "ny4_mode4mras";
            Context[ActionMode.MRAR] = "ny4_mode4mrar";
            Context[ActionMode.MSAS] = "ny4_mode4msas";
            Context[ActionMode.MSAR] = "ny4_mode4msar";
            Context[ActionMode.CRAS] = "ny4_mode4cras";
            Context[ActionMode.CRAR] = "ny4_mode4crar";
            Context[ActionMode.CSAS] = "ny4_mode4csas";
            Context[ActionMode.CSAR] = "ny4_mode4csar";
        }

        public override string GenerateASM(QFanModel model, ActionModeCollection modes, string dir) {
            string result = Resources.ResourceManager.GetString("ny4_template");

            // Each base file name in the template is replaced by the path GenerateKernelFile2
            // returns, so outside engineer mode the template points at temporary files. The
            // template must contain these exact names for the replacement to take effect.
            foreach (string orgPath in this.BaseFile) {
                string path = this.GenerateKernelFile2(orgPath, dir);
                result = result.Replace(orgPath, path);
            }

            StringBuilder sb = new StringBuilder();
            // One #include line per kernel file selected from modes, in the order GetKernelFile
            // returns them.
            foreach (string kernel in this.GetKernelFile(modes)) {
                string kernelPath = this.GenerateKernelFile2(kernel, dir);
                sb.AppendLine("#include \"" + kernelPath + "\"");
            }

            StringBuilder sb2 = new StringBuilder();
            foreach (string str in ActionModeFactory.GetString(modes)) {
                sb2.AppendLine("#define " + str);
            }
            // OSC 2 becomes 7 and any other value 3. DetectPin's name is split so that "PA3" gives
            // port "PA" and pin "3". The power-on delay is written as hex without padding.
            result = result
                .Replace("{#resolution}", model.Resolution.ToString())
                .Replace("{#icbody}", model.IcBody)
                .Replace("{#powerondelay}", "0x" + model.PowerOnDelayCounter.ToString("X"))
                .Replace("{#osc}", model.OSC == 2 ? "7" : "3")
                .Replace("{#trigger_port_name}", model.DetectPin.ToString().Substring(0, 2))
                .Replace("{#trigger_pin_No}", model.DetectPin.ToString().Substring(2, 1))
                .Replace("{#Mode}", sb2.ToString())
                .Replace("{#kernelFile}", sb.ToString())
                .Replace("{#icfamily}", this.IcFamily(model.ChipSeries)) +
                "\n";

            // {#vdd} becomes 1 only for VDDType.V45, otherwise 0.
            result = result.Replace("{#vdd}", model.VDD == VDDType.V45 ? "1" : "0");
            return result;
        }

        public override string GenerateASM_ActionData(QFanModel model, ActionModeCollection modes, out bool generatePic0) {
            generatePic0 = false;

            StringBuilder actionList = new StringBuilder();

            // The table is aligned and preceded by one zero word before the Action_Table label,
            // the same layout GeneratePIC uses for pictures.
            actionList.AppendLine("orgalign $,0xFF");
            actionList.AppendLine("dw 0");
            actionList.AppendLine("Action_Table:");

            foreach (SubActionCollection sentence in model.ActionTable) {
                foreach (Action action in sentence) {
                    // PICTURE_0 is needed when any record can point at it: a delay, any rotation
                    // action, or any action in a sentence whose first action is flowing.
                    if (action is DelayAction || action is RotationAction || (sentence[0] as Action) is FlowingAction) {
                        generatePic0 = true;
                    }
                    // Only the last action of the last sentence gets isLast, which sets the 0x100
                    // end flag in its mode word.
                    bool last = action == sentence[sentence.Count - 1] && sentence == model.ActionTable[model.ActionTable.Count - 1];
                    actionList.AppendLine(this.ConvertActionString(model, action, modes, last, sentence));
                    actionList.AppendLine();
                }
            }
            return actionList.ToString();
        }

        /// <summary>
        /// 產生 Picture 。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="generatePic0">是否要產生 Picture 0 。</param>
        /// <returns>產生的 Picture 字串。</returns>
        public override string GeneratePIC(QFanModel model, bool generatePic0) {
            StringBuilder pictureList = new StringBuilder();

            pictureList.AppendLine("orgalign $,0xFF");
            pictureList.AppendLine("dw 0");

            if (generatePic0) {
                pictureList.AppendLine("PICTURE_0:");

                // PICTURE_0 is packed from a new MonoPicture built from the model, through the
                // same column encoder as the model's pictures.
                int[] words = this.convertPictureWords(model, new MonoPicture(model));

                // Words are printed 16 per dw line as unpadded hex, with commas except after the
                // final word of a line or of the picture. Resolution 128 with 3 bytes per column
                // gives 384 words in 24 lines; 385 words would add a 25th line holding one word.
                int wordsPerLine = 16;
                int lines = words.Length / wordsPerLine;
                if (words.Length % wordsPerLine > 0) {
                    lines++;
                }

                for (int line = 0; line < lines; line++) {
                    pictureList.Append("dw ");
                    for (int word = 0; word < wordsPerLine; word++) {
                        int value = line * wordsPerLine + word;
                        if (value >= words.Length) {
                            break;
                        }
                        pictureList.Append("0x" + words[value].ToString("X"));
                        if (word < wordsPerLine - 1 && value < words.Length - 1) {
                            pictureList.Append(", ");
                        }
                    }
                    pictureList.Append("\n");
                }
                pictureList.AppendLine();
            }
            // Each model picture gets a PICTURE_<Id> label, the names the cover and pattern
            // expressions refer to.
            foreach (IPicture picture in model.Pictures) {
                pictureList.AppendLine("PICTURE_" + picture.Id.ToString() + ":");

                int[] words = this.convertPictureWords(model, picture);
                int wordsPerLine = 16;
                int lines = words.Length / wordsPerLine;
                if (words.Length % wordsPerLine > 0) {
                    lines++;
                }
                int lastWord = words.Length - 1;
                
                for (int line = 0; line < lines; line++) {
                    pictureList.Append("dw ");
                    for (int word = 0; word < wordsPerLine; word++) {
                        int value = line * wordsPerLine + word;
                        if (value >= words.Length) {
                            break;
                        }
                        pictureList.Append("0x" + words[value].ToString("X"));
                        if (word < wordsPerLine - 1 && value < lastWord) {
                            pictureList.Append(", ");
                        }
                    }
                    pictureList.Append("\n");
                }
                pictureList.AppendLine();
            }

            return pictureList.ToString();
        }
    }
}
