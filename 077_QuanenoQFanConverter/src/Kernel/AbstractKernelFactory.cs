/*
 * Turns a QFan model into assembler text for the kernel build. Subclasses produce the main source,
 * the action table and the picture tables, and this base supplies the shared encoders they call.
 * ConvertActionString packs each action into four dw lines from these parts: a mode word, a time
 * value, a flash speed with its shift count, and picture-label expressions chosen by action type
 * and by the action's neighbours in its sentence. convertPictureWords packs each picture column
 * into bytes grouped by port, using the same pin-to-bit order that getActionLedSwitch applies to
 * stepping masks. CalcFlashSpeed leaves its chosen period in CalculateCircleTime, and
 * GenerateKernelFile2 writes kernel resources to disk depending on Engineer and GenerateResource.
 */
namespace Quaneno.QFan.Converter.Kernel {
    using Quaneno.Core;
    using Quaneno.QFan.Converter.Properties;
    using Quaneno.Tools;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Action = Quaneno.QFan.Converter.Action;

    /// <summary>
    /// 核心檔案產生器抽象類別。
    /// 
    /// 此類別定義了核心檔案產生所需的各項產生方法與基礎方法。
    /// </summary>
    internal abstract class AbstractKernelFactory : IKernelFactory {

        #region 公開的成員 (Public Fields)

        /// <summary>
        /// <see cref="CBFile"/> 屬性。
        /// </summary>
        private string cbFile = string.Empty;

        /// <summary>
        /// 初始化 <see cref="AbstractKernelFactory"/> 的新實例。
        /// </summary>
        protected AbstractKernelFactory() { }

        /// <summary>
        /// 取得 主迴圈的核心檔。
        /// </summary>
        public string CBFile {
            get {
                return this.cbFile;
            }
            protected set {
                this.cbFile = value;
            }
        }

        /// <summary>
        /// 取得 基礎標頭檔。
        /// </summary>
        public abstract string[] BaseFile {
            get;
        }

        /// <summary>
        /// 產生 ASM 原始碼。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="modes">動作模式。</param>
        /// <param name="path">產生檔所在路徑。</param>
        /// <returns>產生的 ASM 原始碼。</returns>
        public abstract string GenerateASM(QFanModel model, ActionModeCollection modes, string path);

        /// <summary>
        /// 產生動作資料。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="modes">動作模式。</param>
        /// <param name="generatePic0">輸出時，需要產生 PICTURE 0 的旗號。</param>
        /// <returns>產生的動作資料。</returns>
        public abstract string GenerateASM_ActionData(QFanModel model, ActionModeCollection modes, out bool generatePic0);

        /// <summary>
        /// 產生 Picture 。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="generatePic0">是否要產生 Picture 0 。</param>
        /// <returns>產生的 Picture 字串。</returns>
        public abstract string GeneratePIC(QFanModel model, bool generatePic0);

        #endregion 公開的成員 (Public Fields)

        #region 保護的成員 (Proctected Fields)

        /// <summary>
        /// 取得 動作模式與核心檔案及函式庫的關係。
        /// </summary>
        protected abstract Dictionary<ActionMode, string> Context {
            get;
        }

        /// <summary>
        /// Maps each pin from PA0 through PF3 to a bit index 0 to 23 in port order.
        /// convertPictureWords uses index % 8 as the bit within a byte, while the port pair (A/B,
        /// C/D, E/F) picks the byte. So PC2 maps to 10 and sets bit 2, value 4, in the second byte
        /// of its column.
        /// </summary>
        protected Dictionary<PinId, int> OutputPaternFromat { get; } = new Dictionary<PinId, int> {
            { PinId.PA0, 0 },
            { PinId.PA1, 1 },
            { PinId.PA2, 2 },
            { PinId.PA3, 3 },
            { PinId.PB0, 4 },
            { PinId.PB1, 5 },
            { PinId.PB2, 6 },
            { PinId.PB3, 7 },
            { PinId.PC0, 8 },
            { PinId.PC1, 9 },
            { PinId.PC2, 10 },
            { PinId.PC3, 11 },
            { PinId.PD0, 12 },
            { PinId.PD1, 13 },
            { PinId.PD2, 14 },
            { PinId.PD3, 15 },
            { PinId.PE0, 16 },
            { PinId.PE1, 17 },
            { PinId.PE2, 18 },
            { PinId.PE3, 19 },
            { PinId.PF0, 20 },
            { PinId.PF1, 21 },
            { PinId.PF2, 22 },
            { PinId.PF3, 23 },
        };

        protected Dictionary<string, string> KernelFiles { get; } = new Dictionary<string, string>();

        #endregion 保護的成員 (Proctected Fields)

        #region 公開的屬性 (Public Properties)

        /// <summary>
        /// 取得或設定 工程模式標記。
        /// 
        /// 如果要支援工程模式，請在此取得或設定該標記。
        /// 
        /// 系統的並不會自行專案底下子目錄，因此如果工程模式，
        /// 請將相關的引用及檔案放到專案底下。
        /// </summary>
        public bool Engineer { get; set; }

        /// <summary>
        /// 取得或設定 產出核心資源標記。
        /// 
        /// 如果需要將核心資源複制到專案底下，請在此將標記設為真。
        /// </summary>
        public bool GenerateResource { get; set; }

        /// <summary>
        /// CalcFlashSpeed assigns this only when a candidate beats the best found so far or falls
        /// within 5 ms of the target. A call where neither happens leaves the value from an earlier
        /// action in place.
        /// </summary>
        public double CalculateCircleTime { get; set; }

        #endregion 公開的屬性 (Public Properties)

        #region 保護的方法 (Protected Methods)

        /// <summary>
        /// 由給定的動作模式或取所需的核心檔或函式庫。
        /// </summary>
        /// <param name="Collection">動作模式。</param>
        /// <returns>可能的核心檔或函式庫。</returns>
        protected string[] GetKernelFile(ActionModeCollection Collection) {
            // Modes with no entry in Context are skipped, and the output follows the collection's
            // order. If the collection yields a mode twice, its file name appears twice.
            List<string> result = new List<string>();

            foreach (ActionMode mode in Collection) {
                if (this.Context.ContainsKey(mode)) {
                    result.Add(this.Context[mode]);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// 產生核心檔案。
        /// </summary>
        /// <param name="path">檔案路徑。</param>
        /// <param name="dir">核心檔案要存放的路徑。</param>
        protected string GenerateKernelFile2(string path, string dir) {
            // The name without extension is the resource key, so "ny4_function.asm" and
            // "ny4_function" read the same resource.
            string kernel = Path.GetFileNameWithoutExtension(path);

            // A relative name is placed under dir. In engineer mode this is the path returned, and
            // unless GenerateResource is set no file is written, so the file must already exist
            // there.
            if (!Path.IsPathRooted(path)) {
                path = dir + Path.DirectorySeparatorChar + path;
            }

            // Outside engineer mode the resolved path is dropped. Path.GetTempFileName creates a
            // fresh empty temp file instead, and the next step fills it from the resource.
            if (!this.Engineer) {
                path = Path.GetTempFileName();
            }

            // Writing happens on every non-engineer call, and on engineer calls only when
            // GenerateResource is set. The returned path is what callers put into the template or
            // into #include lines.
            if (this.GenerateResource || !this.Engineer) {
                File.WriteAllText(path, Resources.ResourceManager.GetString(kernel));
            }
            return path;
        }

        /// <summary>
        /// 轉換動作資訊為 ASM 字串。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="action">動作資訊。</param>
        /// <param name="modes">動作模式。</param>
        /// <param name="isLast">是否為最後一個動作。</param>
        /// <returns>轉換的結果。</returns>
        protected string ConvertActionString(QFanModel model, Action action, ActionModeCollection modes, bool isLast, SubActionCollection sentence) {
            // getActionFlashSpeed must run before getActionParam1, because it outputs countShift,
            // which the pointer shift multiplies. Time example: 1000 ms at resolution 128 gives
            // calcTimeValue 0xFE0, emitted as high byte 0x00F and low byte 0x0E0.
            int actionModeWord = this.getActionModeWord(model, action, isLast, modes);
            int actionTimeValue = calcTimeValue(action.DurationInMs, model.Resolution);
            int flashSpeed, countShift;

            flashSpeed = getActionFlashSpeed(model, action, out countShift);

            int actionCallParam1 = getActionParam1(model, action, countShift);
            int actionCallParam2 = getActionParam2(model, action);
            string pattern0 = getActionPattern0(model, action, sentence);
            string pattern1 = getActionPattern1(model, action, sentence);
            string cover0 = getActionCover0(model, action);
            string cover1 = getActionCover1(model, action);
            int reserved = getActionReserve(model, action);
            // A non-stepping action gives one record. Eleven values go on the first dw line: mode
            // word, time high and low, flash speed high and low, three fixed 0x001, shift count
            // and the two parameters. Then come pattern1 and pattern0, then cover1 and cover0,
            // then the reserve word, each as "0x" plus at least three hex digits.
            if (!(action is CircleSteppingAction)) {
                return string.Format("dw\t{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}\ndw\t{11}, {12}\ndw\t{13}, {14}\ndw\t{15}", new object[] { "0x" + actionModeWord.ToString("X03"), "0x" + ((byte)((actionTimeValue >> 8) & 0xFF)).ToString("X03"), "0x" + ((byte)((actionTimeValue) & 0xFF)).ToString("X03"), "0x" + ((byte)((flashSpeed >> 8) & 0xFF)).ToString("X03"), "0x" + ((byte)((flashSpeed) & 0xFF)).ToString("X03"), "0x001", "0x001", "0x001", "0x" + countShift.ToString("X03"), "0x" + actionCallParam1.ToString("X03"), "0x" + actionCallParam2.ToString("X03"), pattern1, pattern0, cover1, cover0, "0x" + reserved.ToString("X03") });
            } else {
                var steppingAction = action as CircleSteppingAction;
                StringBuilder colorChangingActions = new StringBuilder();
                int tmpMode = 5;
                int maskIndex = 0;
                // A stepping action emits one full record per mask, placing the mask's LED switch
                // bytes, lowest first, in the three slots that hold 0x001 for other actions. Each
                // record uses mode 5, except the final mask of the last action, which takes the
                // full mode word so the 0x100 flag appears once. With two masks on the last
                // action, the modes are 5 then 0x105.
                foreach (var mask in steppingAction.SteppingMasks) {
                    tmpMode = (maskIndex++ == steppingAction.SteppingMasks.Count - 1 && isLast) ? actionModeWord : 5;
                    int ledSwitch = getActionLedSwitch(model, mask);
                    colorChangingActions.Append(string.Format("dw\t{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}\ndw\t{11}, {12}\ndw\t{13}, {14}\ndw\t{15}", new object[] { "0x" + tmpMode.ToString("X03"), "0x" + ((byte)((actionTimeValue >> 8) & 0x0F)).ToString("X03"), "0x" + ((byte)((actionTimeValue) & 0xFF)).ToString("X03"), "0x" + ((byte)((flashSpeed >> 8) & 0xFF)).ToString("X03"), "0x" + ((byte)((flashSpeed) & 0xFF)).ToString("X03"), "0x" + ((byte)((ledSwitch) & 0xFF)).ToString("X03"), "0x" + ((byte)((ledSwitch >> 8) & 0xFF)).ToString("X03"), "0x" + ((byte)((ledSwitch >> 16) & 0xFF)).ToString("X03"), "0x" + countShift.ToString("X03"), "0x" + actionCallParam1.ToString("X03"), "0x" + actionCallParam2.ToString("X03"), pattern1, pattern0, cover1, cover0, "0x" + reserved.ToString("X03") }));
                    colorChangingActions.AppendLine();
                }
                return colorChangingActions.ToString();
            }
        }

        /// <summary>
        /// Packs a picture into model.Resolution columns of wordCount bytes each, where wordCount
        /// is ceil((pins - 1) / 8); 25 pins give 3 bytes per column. A lit dot on a PA/PB pin sets
        /// a bit in the column's first byte, PC/PD in the second and PE/PF in the third. Pins
        /// outside PA0 to PF3 set nothing.
        /// </summary>
        protected int[] convertPictureWords(QFanModel model, IPicture picture) {
            int count = model.Chip.Pins.Count - 1;
            int wordCount = count / 8;
            if (count % 8 > 0) {
                wordCount++;
            }
            int[] result = new int[model.Resolution * wordCount];
            PinId[] pinIds = (model.PinMapping as MonoPinMapping).Pins.ToArray();

            int start = 0;
            for (int res = picture.Resolution - 1, i = start; i <= res; i++) {
                for (int j = 0; j < pinIds.Length; j++) {
                    var pin = pinIds[j];
                    bool dotInFront;
                    // For a non-clockwise motor the columns are read mirrored, so output column i
                    // takes its dots from picture column res - i. At resolution 128, output column
                    // 0 comes from picture column 127.
                    if (model.MotorDirection == RotationDirection.CLOCKWISE) {
                        dotInFront = picture[i, j] == MonoPictureDot.LIGHT;
                    } else {
                        dotInFront = picture[res - i, j] == MonoPictureDot.LIGHT;
                    }
                    if (dotInFront) {
                        if (pin == PinId.PA0 || pin == PinId.PA1 || pin == PinId.PA2 || pin == PinId.PA3 || pin == PinId.PB0 || pin == PinId.PB1 || pin == PinId.PB2 || pin == PinId.PB3) {
                            result[wordCount * i] = result[wordCount * i] | ((int)1 << this.OutputPaternFromat[pin] % 8);                            
                        } else if (pin == PinId.PC0 || pin == PinId.PC1 || pin == PinId.PC2 || pin == PinId.PC3 || pin == PinId.PD0 || pin == PinId.PD1 || pin == PinId.PD2 || pin == PinId.PD3) {
                            result[wordCount * i + 1] = result[wordCount * i + 1] | ((int)1 << this.OutputPaternFromat[pin] % 8);
                        } else if (pin == PinId.PE0 || pin == PinId.PE1 || pin == PinId.PE2 || pin == PinId.PE3 || pin == PinId.PF0 || pin == PinId.PF1 || pin == PinId.PF2 || pin == PinId.PF3) {
                            result[wordCount * i + 2] = result[wordCount * i + 2] | ((int)1 << this.OutputPaternFromat[pin] % 8);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 使用 IC 家族系列。
        /// </summary>
        /// <param name="series">IC 系列。</param>
        /// <returns>IC 家族系列字串。</returns>
        protected string IcFamily(ChipSeries series) {
            // Keeps the first four characters of the series name. Only EM78P257KP gets "2"
            // appended, giving "EM782".
            return series == ChipSeries.EM78P257KP ? series.ToString().Substring(0, 4) + "2" : series.ToString().Substring(0, 4);
        }

        #endregion 保護的方法 (Proctected Methods)

        #region 私有的方法 (Private Methods)

        /// <summary>
        /// 取得動作模式字組。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="action">動作資訊。</param>
        /// <param name="isLast">是否為最後一個動作。</param>
        /// <param name="modes">動作模式。</param>
        /// <returns>動作模式字組。</returns>
        private int getActionModeWord(QFanModel model, Action action, bool isLast, ActionModeCollection modes) {
            // Bit layout of the result: 0x100 marks the table's last action, and the low nibble is
            // the kind (1 static or delay, 2 twinkle, 3 or 4 rotation, 4 flowing, 5 stepping).
            // 0x10 marks counter-motorwise direction, and 0x40 and 0x80 come from the appear
            // combination. Example: a last, counter-motorwise flowing action with
            // ROTARY_APPEARING_STATIC gives 0x100 | 0x4 | 0x10 | 0x40 = 0x154.
            int result = 0;
            if (isLast) {
                result = result | 0x100;
            }

            if (action is StaticAction || action is DelayAction) {
                result = result | 0x1;
            } else if (action is TwinkleAction) {
                result = result | 0x2;
            } else if (action is RotationAction) {
                RotationAction rotation = action as RotationAction;
                // Only RotateEffect.ROTATE gets kind 3; every other rotation effect gets kind 4,
                // the same as flowing.
                if ((action as RotationAction).Effect == RotateEffect.ROTATE) {
                    result = result | 0x3;
                } else {
                    result = result | 0x4;
                }

                if (rotation.Direction == ActionDirection.COUNTER_MOTORWISE) {
                    result = result | 0x10;
                }

                // Each candidate mode that is also in modes ORs in its bits, so having both CRAS
                // and CSAR gives 0x40 | 0x80 = 0xC0, the same as CRAR. Modes not listed in the
                // switch add nothing.
                ActionMode[] modeToChecked = ActionModeFactory.GetRotateMode(action);
                foreach (ActionMode mode in modeToChecked) {
                    if (modes.Contains(mode)) {
                        switch (mode) {
                            case ActionMode.CRAR:
                            case ActionMode.MRAR:
                            case ActionMode.CR:
                            case ActionMode.MR:
                                result = result | 0xc0;
                                break;
                            case ActionMode.CRAS:
                            case ActionMode.MRAS:
                                result = result | 0x40;
                                break;
                            case ActionMode.CSAR:
                            case ActionMode.MSAR:
                                result = result | 0x80;
                                break;
                        }
                    }
                }
            } else if (action is FlowingAction) {
                FlowingAction flowing = action as FlowingAction;
                result = result | 0x4;

                if (flowing.Direction == ActionDirection.COUNTER_MOTORWISE) {
                    result = result | 0x10;
                }

                switch (flowing.Effect) {
                    case FlowingEffect.ROTARY_APPEARING_ROTARY:
                        result = result | 0xc0;
                        break;
                    case FlowingEffect.ROTARY_APPEARING_STATIC:
                        result = result | 0x40;
                        break;
                    case FlowingEffect.STATIC_APPEARING_ROTARY:
                        result = result | 0x80;
                        break;
                }

            } else if (action is CircleSteppingAction) {
                result = result | 0x5;
            }

            return result;
        }

        /// <summary>
        /// 取得動作保留字組。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="action">動作資訊。</param>
        /// <returns>動作保留字組。</returns>
        private int getActionReserve(QFanModel model, Action action) {
            // Always 0, so each record's final dw is 0x000.
            return 0;
        }

        /// <summary>
        /// 取得動作覆蓋字組 A。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="action">動作資訊。</param>
        /// <returns>動作覆蓋字組 A。</returns>
        private string getActionCover1(QFanModel model, Action action) {
            // Only flowing and rotation actions carry a cover; every other action writes 0x000
            // here, and getActionCover0 follows the same rule.
            if (!(action is FlowingAction) && !(action is RotationAction)) {
                return "0x000";
            }

            string picture0 = string.Format("((mid0({0})<<4)+low1 ({0}))", "PICTURE_0");
            if (action is RotationAction) {
                RotateEffect effect = (action as RotationAction).Effect;
                // Disappearing rotation effects cover with PICTURE_0 instead of the action's own
                // picture. GenerateASM_ActionData therefore requests PICTURE_0 whenever any
                // rotation action is present.
                if (effect == RotateEffect.ROTATE_DISAPPEAR || effect == RotateEffect.STATIC_DISAPPEAR) {
                    return picture0;
                }
            }
            return string.Format("((mid0({0})<<4)+low1 ({0}))", "PICTURE_" + action.Picture.Id.ToString());
        }

        /// <summary>
        /// 取得動作覆蓋字組 B。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="action">動作資訊。</param>
        /// <returns>動作覆蓋字組 B。</returns>
        private string getActionCover0(QFanModel model, Action action) {
            if (!(action is FlowingAction) && !(action is RotationAction)) {
                return "0x000";
            }

            string picture0 = string.Format("(((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", "PICTURE_0");
            // On EM78PT564K the second half of a label address uses the shorter expression without
            // the masked high1 term. The same choice applies to PICTURE_0 and to the action's own
            // label.
            if (model.ChipFamily == ChipFamily.EM78PT564K) {
                picture0 = string.Format("((high0({0})<<4)+mid1({0}))", "PICTURE_0");
            }

            if (action is RotationAction) {
                RotateEffect effect = (action as RotationAction).Effect;
                if (effect == RotateEffect.ROTATE_DISAPPEAR || effect == RotateEffect.STATIC_DISAPPEAR) {
                    return picture0;
                }
            }
            if (model.ChipFamily == ChipFamily.EM78PT564K) {
                return string.Format("((high0({0})<<4)+mid1({0}))", "PICTURE_" + action.Picture.Id.ToString());
            }
            return string.Format("(((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", "PICTURE_" + action.Picture.Id.ToString());
        }

        /// <summary>
        /// 取得目標圖片指標 A。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="action">動作資訊。</param>
        /// <param name="sentence">動作陣列。</param>
        /// <returns>目標圖片指標 A。</returns>
        private string getActionPattern1(QFanModel model, Action action, SubActionCollection sentence) {
            // This method and getActionPattern0 pick the same picture and differ only in the
            // expression. Delays, appearing rotation effects, and a flowing action that starts its
            // sentence or follows a delay all point at PICTURE_0.
            string picture0 = string.Format("((mid0({0})<<4)+low1 ({0}))", "PICTURE_0");

            IPicture picture;

            if (action is DelayAction) {
                return picture0;
            }

            if (action is RotationAction) {
                RotateEffect effect = (action as RotationAction).Effect;
                if (effect == RotateEffect.ROTATE_APPEAR || effect == RotateEffect.STATIC_APPEAR) {
                    return picture0;
                }
            }

            picture = action.Picture;

            // A flowing action starts from the previous action's picture in the same sentence, so
            // reordering a sentence changes the picture a flowing step uses. IndexOf returns the
            // first match, so an action object listed twice uses the neighbour of its first
            // position.
            if (action is FlowingAction) {
                int index = sentence.IndexOf(action);
                if (index > 0) {
                    if (sentence[index - 1] is DelayAction) {
                        return picture0;
                    } else {
                        picture = sentence[index - 1].Picture;
                    }
                } else {
                    return picture0;
                }
            }

            return string.Format("((mid0({0})<<4)+low1 ({0}))", "PICTURE_" + picture.Id.ToString());
        }

        /// <summary>
        /// 取得目標圖片指標 B。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="action">動作資訊。</param>
        /// <param name="sentence">動作陣列。</param>
        /// <returns>目標圖片指標 B。</returns>
        private string getActionPattern0(QFanModel model, Action action, SubActionCollection sentence) {
            string picture0;

            if (model.ChipFamily == ChipFamily.EM78PT564K) {
                picture0 = string.Format("((high0({0})<<4)+mid1({0}))", "PICTURE_0");
            } else {
                picture0 = string.Format("(((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", "PICTURE_0");
            }

            IPicture picture;

            if (action is DelayAction) {
                return picture0;
            }

            if (action is RotationAction) {
                RotateEffect effect = (action as RotationAction).Effect;
                if (effect == RotateEffect.ROTATE_APPEAR || effect == RotateEffect.STATIC_APPEAR) {
                    return picture0;
                }
            }

            picture = action.Picture;

            if (action is FlowingAction) {
                int index = sentence.IndexOf(action);
                if (index > 0) {
                    if (sentence[index - 1] is DelayAction) {
                        return picture0;
                    } else {
                        picture = sentence[index - 1].Picture;
                    }
                } else {
                    return picture0;
                }
            }

            if (model.ChipFamily == ChipFamily.EM78PT564K) {
                return string.Format("((high0({0})<<4)+mid1({0}))", "PICTURE_" + picture.Id.ToString());
            }
            return string.Format("(((high1({0})&0x03)<<8)+(high0({0})<<4)+mid1({0}))", "PICTURE_" + picture.Id.ToString());

        }

        /// <summary>
        /// 取得動作跳躍參數 B。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="action">動作資訊。</param>
        /// <returns>動作跳躍參數 B。</returns>
        private int getActionParam2(QFanModel model, Action action) {
            return 1;
        }

        /// <summary>
        /// 取得圖片指標移位參數。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="action">動作資訊。</param>
        /// <returns>圖片指標移位參數。</returns>
        private int getActionParam1(QFanModel model, Action action, int CountShift) {
            if (action is RotationAction || action is FlowingAction) {
                // Shift count times bytes per column, ceil((pins - 1) / 8). For example, 25 pins
                // and shift 2 give 3 * 2 = 6.
                int length = (int)Math.Ceiling((double)(model.Chip.Pins.Count - 1) / 8);
                return CountShift * length;
            }
            return 0;
        }

        /// <summary>
        /// 取得動作跳躍參數 A。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="action">動作資訊。</param>
        /// <returns>動作跳躍參數 A。</returns>
        private int getActionParam0(QFanModel model, Action action) {
            if (action is RotationAction || action is FlowingAction) {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 取得 LED 開關字組。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="mask">動作遮罩。</param>
        /// <returns>LED 開關字組。</returns>
        private int getActionLedSwitch(QFanModel model, SteppingMask mask) {
            // Each pin's bit follows the same order as OutputPaternFromat, PA0 as bit 0 through
            // PF3 as bit 23, while mask.IsOn is queried by the pin's position in the mapping.
            // Example: mapping [PB1, PA0] with only position 0 on gives 0x20.
            int ledSwitch = 0;
            PinId[] pinIds = (model.PinMapping as MonoPinMapping).Pins.ToArray();

            for (int count = 0; count < pinIds.Length; count++) {
                switch (pinIds[count]) {
                    case PinId.PA0: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x01;
                            }
                            break;
                        }
                    case PinId.PA1: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x02;
                            }
                            break;
                        }
                    case PinId.PA2: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x04;
                            }
                            break;
                        }
                    case PinId.PA3: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x08;
                            }
                            break;
                        }
                    case PinId.PB0: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x10;
                            }
                            break;
                        }
                    case PinId.PB1: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x20;
                            }
                            break;
                        }
                    case PinId.PB2: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x40;
                            }
                            break;
                        }
                    case PinId.PB3: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x80;
                            }
                            break;
                        }
                    case PinId.PC0: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x100;
                            }
                            break;
                        }
                    case PinId.PC1: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x200;
                            }
                            break;
                        }
                    case PinId.PC2: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x400;
                            }
                            break;
                        }
                    case PinId.PC3: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x800;
                            }
                            break;
                        }
                    case PinId.PD0: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x1000;
                            }
                            break;
                        }
                    case PinId.PD1: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x2000;
                            }
                            break;
                        }
                    case PinId.PD2: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x4000;
                            }
                            break;
                        }
                    case PinId.PD3: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x8000;
                            }
                            break;
                        }
                    case PinId.PE0: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x10000;
                            }
                            break;
                        }
                    case PinId.PE1: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x20000;
                            }
                            break;
                        }
                    case PinId.PE2: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x40000;
                            }
                            break;
                        }
                    case PinId.PE3: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x80000;
                            }
                            break;
                        }
                    case PinId.PF0: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x100000;
                            }
                            break;
                        }
                    case PinId.PF1: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x200000;
                            }
                            break;
                        }
                    case PinId.PF2: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x400000;
                            }
                            break;
                        }
                    case PinId.PF3: {
                            if (mask.IsOn(count)) {
                                ledSwitch |= 0x800000;
                            }
                            break;
                        }
                }
            }

            return ledSwitch;
        }

        /// <summary>
        /// 取得動作陣列隔移動畫面間的時間差。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="action">動作資訊。</param>
        /// <returns>動作陣列隔移動畫面間的時間差值。</returns>
        private int getActionFlashSpeed(QFanModel model, Action action, out int ShiftCount) {
            // The result is 0x10000 minus the computed speed, so actions other than rotation,
            // flowing and twinkle get 0xFFFF with shift count 1. A 2 Hz twinkle at resolution 128
            // gives calcFlashSpeed 2000 and a result of 0xF830.
            int FY = 0x10000;

            int flashSpeed = 1;
            ShiftCount = 1;
            if (action is RotationAction || action is FlowingAction) {
                flashSpeed = this.CalcFlashSpeed(model, action, out ShiftCount);
            } else if (action is TwinkleAction) {
                flashSpeed = this.calcFlashSpeed(model, action);
            }

            return FY - flashSpeed;
        }

        /// <summary>
        /// Searches shift counts and step counts for the period closest to the action's target
        /// revolution time, returning the step count and setting ShiftCount. A candidate period in
        /// ms is (Resolution / shift + 1) / (RPM / 60) * steps * 1000, with integer division inside
        /// the parentheses.
        /// </summary>
        public int CalcFlashSpeed(QFanModel model, Action action, out int ShiftCount) {
            var deltaStep = 5;
            float turnPerSecond = model.RPM / 60F;
            // tempP1 is the candidate period at shift 1 and one step. A shorter target tries
            // shifts 1 up to Resolution / 2 - 1 with one step each; otherwise only shift 1 is
            // tried, with steps 1 through 65535.
            double tempP1 = ((model.Resolution + 1d) / turnPerSecond) * 1000d;
            double targetTime;

            if (action is RotationAction) {
                targetTime = 1d / (action as RotationAction).RoundPerSecond * 1000d;
            } else {
                targetTime = 1d / (action as FlowingAction).RoundPerSecond * 1000d;
            }
            var lastDeltaTime = targetTime;
            var lastShiftCount = 1;
            var lastDeltaStep = 1;
            int maxStepCount;
            int MaxPatternShift;
            if (targetTime < tempP1) { //判斷是否進行步數縮減
                MaxPatternShift = model.Resolution / 2;
                maxStepCount = 2;
            } else {
                MaxPatternShift = 2;
                maxStepCount = 65536;
            }
            // At RPM 1200 and resolution 128 (20 turns per second, tempP1 6450 ms), a 10000 ms
            // target keeps 2 steps (12900 ms, off by 2900) and returns 2 with shift 1. A 1000 ms
            // target tries shifts giving 6450, 3250, 2150, 1650, 1300, 1100, 950, 850 ms and so
            // on. It keeps shift 7 at 950 ms and returns 1.
            ShiftCount = 1;
            //尋找最接近需求時間的預設頻率與像素移動步數
            while (ShiftCount < MaxPatternShift) {
                for (int tempCount = 1; tempCount < maxStepCount; tempCount++) {
                    double CircleTime = ((double)(model.Resolution / ShiftCount + 1) / turnPerSecond) * tempCount * 1000d;
                    double deltaTime = targetTime - CircleTime;
                    // A candidate within 5 ms returns at once with ShiftCount still at the current
                    // shift. Otherwise a candidate is kept only if it beats the best so far, which
                    // starts as the target itself. If nothing is kept, the result is 1 step at
                    // shift 1.
                    if (Math.Abs(deltaTime) < deltaStep) {
                        CalculateCircleTime = CircleTime;
                        return tempCount;
                    } else if (Math.Abs(lastDeltaTime) > Math.Abs(deltaTime)) {
                        CalculateCircleTime = CircleTime;
                        lastDeltaTime = deltaTime;
                        lastDeltaStep = tempCount;
                        lastShiftCount = ShiftCount;
                    }
                }
                ShiftCount += 1;
            }
            ShiftCount = lastShiftCount;

            return lastDeltaStep;
        }

        /// <summary>
        /// 取得閃爍畫面速度。
        /// </summary>
        /// <param name="model">QFan 模型。</param>
        /// <param name="action">動作資訊。</param>
        /// <returns>閃爍畫面的速度值。</returns>
        private int calcFlashSpeed(QFanModel model, Action action) {
            // Example: 2 Hz gives an interval of 500 ms, returned as 1000 at resolution 256 and
            // 2000 at any other resolution.
            float TwinkleInterval = 1000f / (action as TwinkleAction).Frequency;
            if (model.Resolution == 256) { // SRAM 檔案會需再 * 2 轉換，因此此處的時間要再 / 2 * 4
                return (int)(TwinkleInterval * 4 / 2);
            } else {// SRAM 檔案會需再 * 2 轉換，因此此處的時間要再 / 2 * 8
                return (int)(TwinkleInterval * 8 / 2);
            }
        }

        /// <summary>
        /// 轉換動作時間值。
        /// </summary>
        /// <param name="p">毫秒（ms）</param>
        /// <param name="resolution">解析度</param>
        /// <returns>轉換後的動作時間值。</returns>
        private int calcTimeValue(int p, int resolution) {
            // Only resolution 256 uses 250. Example: 1000 ms gives 1000000 / 125 = 8000, then
            // 0x100000 - 8000 = 1040576, shifted right by 8 to 4064 (0xFE0). At resolution 256 the
            // divisor 250 gives 4080 (0xFF0).
            int frequency = 125;
            if(resolution == 256) {
                frequency = 250;
            }
            return (0x100000 - (p * 1000) / frequency) >> 8;
        }

        #endregion 私有的方法 (Private Methods)
    }
}
