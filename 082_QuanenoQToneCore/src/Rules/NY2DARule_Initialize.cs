/*
 * Resets a project to its default state by clearing info and chip, deriving the ROM size from the
 * reset chip, and writing default system options, envelopes and patches. It then configures pin B,
 * reinitialises the voice, mute and MIDI sections and the sentences, and finally totals ROM usage.
 * Most defaults come from the public constants, while a few values are written inline in Excuse.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>当系统参数初始化时所需要的规则处理</summary>
    internal class NY2DARule_Initialize : IRule
    {
        /// <summary>Standby状态</summary>
        public const SwitchType POWER_ON_PLAY = SwitchType.On;
        /// <summary>ALAM/SNOOZE状态</summary>
        public const SwitchType ALAM_SNOOZE = SwitchType.On;
        /// <summary>On/OFF</summary>
        public const SwitchType TOGGLEO_ON_OFF = SwitchType.On;
        /// <summary>On/OFF KEY</summary>
        public const PinType TOGGLEO_ON_OFF_KEY = PinType.B;
        /// <summary>边沿循环播放状态</summary>
        public const SwitchType EDGE_LOOP = SwitchType.On;
        /// <summary>工作电压</summary>
        public const VoltageType VDD = VoltageType.VDD3_0;
        /// <summary>上电循环播放功能开关</summary>
        public const SwitchType POWER_ON_LOOP = SwitchType.On;
        /// <summary>选音功能开关</summary>
        public const SwitchType VOICE_SELECT = SwitchType.On;
        /// <summary>1  循环设置</summary>
        public const SwitchType LOOP_ON_OFF = SwitchType.On;
        /// <summary>0  叠音/顺序</summary>
        public const SwitchType LEVEL_SEQUENTIAL = SwitchType.On;
        /// <summary>噪音触发</summary>
        public const SwitchType NOISE_TRIGGER = SwitchType.On;
        /// <summary>内部反馈</summary>
        public const SwitchType INTERNAL_FEEDBACK = SwitchType.On;
        /// <summary>PWM触发响应模式时钟周期</summary>
        public const PWMTypes PWM = PWMTypes.Type_1;
        /// <summary>P15和P11复位键开关</summary>
        public const OKYResetSwitch PIN_RESET = OKYResetSwitch.Type_1;
        /// <summary>触发功能</summary>
        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.Type_1;
        /// <summary>EL</summary>
        public const PinTriggerMode1 PIN_EL = PinTriggerMode1.Type_1;
        /// <summary>UH</summary>
        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.Type_0;
        /// <summary>RI</summary>
        public const PinTriggerMode3 PIN_RI = PinTriggerMode3.Type_0;
        /// <summary>去抖动周期类型</summary>
        public const DebounceType PIN_DEBOUNCE = DebounceType.Type_1;
        /// <summary>输入检测方式</summary>
        public const PinInputType PIN_INPUT_TYPE = PinInputType.Type_3;
        /// <summary>输出类型</summary>
        public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.Type_1;
        /// <summary>方向</summary>
        public const PinIoModeType PIN_IO = PinIoModeType.Output;
        /// <summary>驱动模式</summary>
        public const ConnectType PIN_CONNECT_TYPE = ConnectType.Type_1;
        /// <summary>内敛回路</summary>
        public const PinType INTERNAL_FEEDBACK_KEY = PinType.B;
        /// <summary>编码模式</summary>
        public const ChannelModeType CHANNEL= ChannelModeType.Channel_2;
        /// <summary>掉电保存功能</summary>
        public const SwitchType LVR = SwitchType.Off;
        /// <summary>初始化所使用的规则（通常使用用于配置页）</summary>
        /// <value>获取 初始化所使用的规则（通常使用用于配置页）.</value>
        protected QToneProject Project {get;}

        /// <summary>
        /// Holds the project so Excuse can reset it. Unlike the value-change rules, this rule
        /// implements IRule directly and carries no old or new value.
        /// </summary>
        public NY2DARule_Initialize(QToneProject project)
        {
            Project = project;
        }

        #region V IRule

        /// <summary>执行该Rule注解所说明的工作内容</summary>
        public void Excuse()
        {
            // Chip.Initialization runs before the ROM lookup, so RomSize matches the chip value
            // after reset rather than the one selected before.
            Project.Info.Initialize();
            Project.Chip.Initialization();
            Project.Chip.RomSize = NY2DARule.ROMS.GetROMSize(Project.Chip.Value);
            #region System Option t >
            // System options are written only when the project option is an NY2Option; otherwise
            // this block is skipped and the rest of the reset still runs.
            var option = Project.Option as NY2Option;
            if (option != null)
            {
                /// Standby状态
                option.PowerOnPlay.Value = POWER_ON_PLAY;
                // Each option is set as a value plus an Enabled flag. In this block, PowerOnLoop
                // and the internal feedback key are the ones set to false.
                option.PowerOnPlay.Enabled = true;
                /// 工作电压
                option.VDD.Value = VDD;
                option.VDD.Enabled = true;
                /// 上电循环播放功能开关
                option.PowerOnLoop.Value = POWER_ON_LOOP;
                option.PowerOnLoop.Enabled = false;
                /// 内部反馈
                option.InternalFeedback.Value = INTERNAL_FEEDBACK;
                option.InternalFeedback.Enabled = true;
                /// 内部反馈开关
                option.InternalFeedback.Key.Value = INTERNAL_FEEDBACK_KEY;
                option.InternalFeedback.Key.Enabled = false;
                ///0  叠音/顺序
                option.LevelSequential.Value = LEVEL_SEQUENTIAL;
                option.LevelSequential.Enabled = true;
                ///音点使用音色参数
                option.Tone2EnvelopeAsTone1.Value = SwitchType.On;
                option.Tone2EnvelopeAsTone1.Enabled = true;
                ///音点编码为音色内容
                option.Tone2PatchAsTone1.Value = SwitchType.On;
                option.Tone2PatchAsTone1.Enabled = true;
                /// 编码模式
                option.Channel.Value = CHANNEL;
                /// PWM
                option.PWM.Value = PWMTypes.Type_0;
            }
            #endregion
            #region 包络设置
            ///  包络设置
            Project.Tone1Envelope.LoadDefault();
            Project.Tone2Envelope.LoadDefault();
            #endregion
            #region 音色设置
            ///  音色设置
            Project.Tone1Patch.PatchSetting.Value = Quaneno.Core.PatchSettingType.Length2_Duty2__or__Length3_Duty1;
            Project.Tone1Patch.PatchSetting.Enabled = true;
            Project.Tone1Patch.Reset();
            Project.Tone2Patch.PatchSetting.Value = Quaneno.Core.PatchSettingType.Length2_Duty2__or__Length3_Duty1;
            Project.Tone2Patch.PatchSetting.Enabled = true;
            Project.Tone2Patch.Reset();
            #endregion
            #region Pin 设置
            /// Pin 设置
            if (Project.Pins.ContainsKey(PinType.B))
            {
                var pin = Project.Pins[PinType.B] as NY2Pin;
                if (pin != null)
                {
                    // 所有pin的初始化
                    pin.IO.Value = PIN_IO;
                    pin.IO.Enabled = true;
                    pin.InputOption.TriggerMode.EL.Value = PIN_EL;
                    pin.InputOption.TriggerMode.EL.Enabled = true;
                    pin.InputOption.TriggerMode.UH.Value = PIN_UH;
                    pin.InputOption.TriggerMode.UH.Enabled = true;
                    pin.InputOption.TriggerMode.RI.Value = PIN_RI;
                    pin.InputOption.TriggerMode.RI.Enabled = true;
                    pin.InputOption.Debounce.Value = PIN_DEBOUNCE;
                    pin.InputOption.Debounce.Enabled = true;
                    pin.InputOption.InputType.Value = PIN_INPUT_TYPE;
                    pin.InputOption.InputType.Enabled = true;
                    // Output type and connect type are set with their Enabled flags cleared,
                    // unlike the input settings above.
                    pin.OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
                    pin.OutputOption.OutputType.Enabled = false;
                    pin.OutputOption.ConnectType.Value = PIN_CONNECT_TYPE;
                    pin.OutputOption.ConnectType.Enabled = false;
                }
            }
            #endregion
            /// 初始化所有样本类型数据
            Project.VoiceSection.Initialize();
            /// 初始化静音项目
            Project.MuteSection.Initialize();
            /// 初始化midi项目
            Project.MidiSection.Initialize();

            /// 鸣叫声配置
            Project.MuteSection.Enabled = false;
            // The Main sentence table is enabled before Sentences.Initialize runs, and MuteSection
            // is disabled as a whole just above.
            Project.Sentences[StepTableType.Main].Enabled = true;
            Project.Sentences.Initialize();
            // Total ROM is computed last so it reflects the chip, ROM size and all sections reset
            // above.
            Project.CaculateTotalRomSize();
        }
        #endregion
    }
}
