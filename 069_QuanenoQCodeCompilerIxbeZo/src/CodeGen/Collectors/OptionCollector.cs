/*
 * Builds the list of named definitions that the Nyasm code generator emits for system options.
 * Collect pulls the option, program-config, voice-file, converted-result and Qfid services from
 * the provider. It then runs the fixed defaults, followed by the clock, voice output, ramp,
 * ramp-down delay, fixed-level output, random and compatibility steps. Each step appends to the
 * shared defs list, which Definitions exposes, so the definitions appear in the order the steps
 * run. Collect appends without clearing, so a second call would add every name again.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    /// <summary>
    /// オプション設定群からコード生成に必要な情報を収集します。
    /// </summary>
    internal class OptionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// カスタムオプションで使用する情報。
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        #region INyasmDefinitionProvider メンバ
        /// <summary>
        /// 情報を取得します。
        /// </summary>
        public IEnumerable<INyasmDefinition> Definitions
        {
            // Returns the backing list itself, so it reflects whatever Collect has appended so
            // far; read it after Collect.
            get { return this.defs; }
        }
        #endregion

        #region INyasmContentProvider メンバ
        /// <summary>
        /// 情報を収集します。
        /// </summary>
        /// <param name="provider">解析に利用するサービスプロバイダ。</param>
        public void Collect(IServiceProvider provider)
        {
            // All five services are resolved up front; results is only consulted by rampdndelay,
            // and only for voice files with splitting enabled.
            IOptionService options = provider.GetService<IOptionService>();
            IProgramConfigService config = provider.GetService<IProgramConfigService>();
            IVoiceFileService voices = provider.GetService<IVoiceFileService>();
            IConvertedResultService results = provider.GetService<IConvertedResultService>();
            IQfidService qfid = provider.GetService<IQfidService>();

            // Fixed defaults go in first, so they precede every option-dependent definition in the
            // output.
            fixedOptions();

            // システム設定
            this.clock(options, qfid);
            this.vo(options);

            // 再生設定
            this.ramp(options, config);
            this.rampdndelay(options, voices, results);

            // 出力設定
            this.fd(options, config);

            // その他
            this.random(options);

            // 互換性設定
            this.compatible(options, config);
        }
        #endregion


        /// <summary>
        /// 固定オプションを設定します。
        /// </summary>
        private void fixedOptions()
        {
            // AutoSleep機能 (SYS)
            this.defs.Add(new NyasmDefinition { Name = "SYS_AutoSleep", Value = CodegenHelper.AsExpression(1) });

            // 初期ボリューム設定(DEFAULT75) (SYS)
            this.defs.Add(new NyasmDefinition { Name = "D_SYS_VolInit", Value = CodegenHelper.AsExpression(15) });

            // スリープ動作時間設定(DEFAULT50) (SYS)
            this.defs.Add(new NyasmDefinition { Name = "D_SYS_SleepTime", Value = CodegenHelper.AsExpression(50) });

            // スタック領域設定(DEFAULT4) (SYS)
            this.defs.Add(new NyasmDefinition { Name = "D_SYS_StackNum", Value = CodegenHelper.AsExpression(4) });
        }

        /// <summary>
        /// クロック周波数オプションの定義を追加します。
        /// </summary>
        /// <param name="options">オプション設定。</param>
        /// <param name="qfid">Qfid 設定。</param>
        private void clock(IOptionService options, IQfidService qfid)
        {
            int systemClkInUs = options.TimebaseInUs;

            // システムクロック周波数設定(DEFAULT125) (SYS)
            int clk = 256;
            // Only a 128 timebase selects 128 here; 256, 512, 1024 and any unlisted value keep the
            // 256 default. E.g. a 512 µs timebase gives D_SYS_IntInit = 256 and D_SYS_IntUser =
            // 512.
            switch (systemClkInUs)
            {
                case 128:
                    clk = 128;
                    break;

                case 256:
                case 512:
                case 1024:
                    clk = 256;
                    break;
            }

            // QFID 設定されている場合は 128 に固定
            if (qfid.Enable)
            {
                // This runs after the switch, so an enabled Qfid overrides whatever the timebase
                // selected.
                clk = 128;
            }

            this.defs.Add(new NyasmDefinition { Name = "D_SYS_IntInit", Value = CodegenHelper.AsExpression(clk) });
            // The user interval is the raw timebase rather than clk, so the two values can differ,
            // as in the 512 example above.
            this.defs.Add(new NyasmDefinition { Name = "D_SYS_IntUser", Value = CodegenHelper.AsExpression(systemClkInUs) });
        }

        /// <summary>
        /// Rampオプションの定義を追加します。
        /// </summary>
        /// <param name="options">オプション設定。</param>
        /// <param name="config">プログラムコンフィグ設定。</param>
        private void ramp(IOptionService options, IProgramConfigService config)
        {
            bool isNY5Compatible = options.NY5Compatible;
            // true.Equals(object) yields false for a null or non-boolean value instead of
            // throwing, so an unset AUTO_RAMP counts as off.
            bool isAutoRampEnabled = true.Equals(options.GetValue(OptionId.AUTO_RAMP));
            // Unlike the line above, this is a direct cast, so the stored VOICE_OUTPUT value must
            // already be a VoiceOutput.
            VoiceOutput voiceOutput = (VoiceOutput)options.GetValue(OptionId.VOICE_OUTPUT);
            bool isSetPinAudioDac = config.IsAnySet(ConfigId.AUDIO_DAC);
            bool isSetRampPin = config.IsAnySet(ConfigId.RAMP_UP, ConfigId.RAMP_DOWN);
            // Auto ramp depends only on the output target and AUTO_RAMP, never on ramp pins:
            // AudioOut with AUTO_RAMP on gives 1, while Speaker always gives 0.
            bool sysAutoRamp = !(voiceOutput == VoiceOutput.Speaker) && isAutoRampEnabled;

			// 音声出力先がスピーカー以外では、AUTO RAMP が有効か RAMP_UP, RAMP_DOWN が設定されていれば SYS_RampApi = 有効
			// 音声出力先がスピーカーでは、オーディオDAC と RAMP_UP, RAMP_DOWN が設定されている場合のみ SYS_RampApi = 有効
			bool sysRampApi = false;
			// E.g. Speaker with AUTO_RAMP on but no AUDIO_DAC pin gives SYS_RampApi 0, whereas
			// AudioOut with AUTO_RAMP off and RAMP_UP set gives 1.
			if (voiceOutput != VoiceOutput.Speaker)
			{
				// 音声出力先がスピーカー通常出力でない場合 (外部アンプなど)
				// AUTO RAMP がオン、または RAMP_UP, RAMP_DOWN が設定されている場合に SYS_RampApi = 有効
				if (isAutoRampEnabled)
				{
					sysRampApi = true;
				}
				else if (isSetRampPin)
				{
					sysRampApi = true;
				}
			}
			else
			{
				// 音声出力先がスピーカー通常出力である場合
				if (isSetPinAudioDac && isSetRampPin)
				{
					sysRampApi = true;
				}
			}

			this.defs.Add(new NyasmDefinition { Name = "SYS_AutoRamp", Value = CodegenHelper.AsExpression(sysAutoRamp ? 1 : 0) });
            // SYS_AutoRamp is written as a numeric 0/1 expression, but SYS_RampApi uses the
            // FirmwareApi enable/disable values.
            this.defs.Add(new NyasmDefinition { Name = "SYS_RampApi", Value = sysRampApi ? FirmwareApi.Enable : FirmwareApi.Disable });
        }

        /// <summary>
        /// Ramp Down 待ち時間オプションの定義を追加します。
        /// </summary>
        /// <param name="options">オプション設定。</param>
        /// <param name="voices">ボイスファイル設定。</param>
        /// <param name="results">コード生成結果。</param>
        private void rampdndelay(IOptionService options, IVoiceFileService voices, IConvertedResultService results)
        {
            // An explicitly set option replaces the computed value entirely, and the return skips
            // the scan of split voice files.
            if (options.IsOptionSet(OptionId.RAMPDNDELAY))
            {
                // An explicitly set RAMPDNDELAY value is converted to milliseconds like the
                // computed value below, but without its margin.
                int delayInUs = (int)options.GetValue(OptionId.RAMPDNDELAY);
                this.defs.Add(new NyasmDefinition { Name = "D_SYS_RampDnDelay", Value = CodegenHelper.AsExpression((int) (delayInUs / 1000f)) });
                return;
            }

            int maxMuteTimeInUs = 0;
            // Only NYW voice files with splitting enabled can contribute muting parts; if there
            // are none, the delay stays 0 ms.
            foreach (QCodeNywFile file in voices.Items.OfType<QCodeNywFile>().Where(v => v.EnableSplit))
            {
                // Each file's converted info is looked up by its label and narrowed to the parts
                // marked as muting.
                IEnumerable<VoiceSplitPart> noVoiceParts = (results.GetVoiceInfo(file.Label) as MultipleTargetVoiceInfo).SplitParts.Where(p => p.Type == VoiceSplitPartType.Muting);
                // Any() guards Max, which throws on an empty sequence; a file with no muting parts
                // contributes 0.
                int time = noVoiceParts.Any() ? noVoiceParts.Max(t => t.MuteTimeInUs) : 0;
                if (time > maxMuteTimeInUs)
                {
                    maxMuteTimeInUs = time;
                }
            }

            // 無音区間がある場合は 16ms を加算する
            if (maxMuteTimeInUs > 0)
            {
                // E.g. if the longest mute across files is 40000 µs, adding 16000 gives 56000 µs,
                // written as 56 ms. With no mute at all the margin is not added and the value
                // stays 0.
                maxMuteTimeInUs += 16000;
            }

            // Float division followed by the int cast truncates toward zero, so 1999 µs becomes 1
            // ms.
            this.defs.Add(new NyasmDefinition { Name = "D_SYS_RampDnDelay", Value = CodegenHelper.AsExpression((int) (maxMuteTimeInUs / 1000f)) });
        }

        /// <summary>
        /// 固定ボリューム出力オプションの定義を追加します。
        /// </summary>
        /// <param name="options">オプション設定。</param>
        /// <param name="config">プログラムコンフィグ設定。</param>
        private void fd(IOptionService options, IProgramConfigService config)
        {
            // ピン設定 PWM OUT がひとつでもあれば有効
            bool sysFDOut = config.FdPins.Any();

            // Both stay 0 when FD is not set, which is the same pair as Fd.inLowLevel091; an FD
            // value that matches no case below also leaves them at 0.
            int sysFDLev = 0;
            int sysFDCfg = 0;

            // レベルを取得し値を設定する
            if (options.IsOptionSet(OptionId.FD))
            {
                // PWM OUT 設定では、デューティ50% がデフォルト値、高レベル（0x80）を設定すると Vdd/2 で、低レベル（0x00）はおよそ0V
                // デフォルトの状態に増幅率を追加設定する事で目的のレベルを出力可能にするが SYS_FDLev で増幅率を [0-4] で扱うため、
                // ベクトルを Y 方向に反転するため高レベルと低レベルが逆になっている。SYS_FDCfg で高レベル・低レベルを戻す。
                Fd level = (Fd)options.GetValue(OptionId.FD);
                // Lev picks a step from 0 to 4 and Cfg chooses the high (1) or low (0) side, so
                // the same Lev appears once per side. E.g. Lev 2 is 1.27 on the high side and 0.79
                // on the low side.
                switch (level)
                {
                    //事前に約 1.09 倍に増幅したい場合は SYS_FDLev に 0 を設定し SYS_FDCfg に 1 を設定する。
                    case Fd.inHighLevel109:
                        sysFDLev = 0;
                        sysFDCfg = 1;
                        break;

                    //事前に約 1.15 倍に増幅したい場合は SYS_FDLev に 1 を設定し SYS_FDCfg に 1 を設定する。
                    case Fd.inHighLevel115:
                        sysFDLev = 1;
                        sysFDCfg = 1;
                        break;

                    // 事前に約 1.27 倍に増幅したい場合は SYS_FDLev に 2 を設定し SYS_FDCfg に 1 を設定する。
                    case Fd.inHighLevel127:
                        sysFDLev = 2;
                        sysFDCfg = 1;
                        break;

                    // 事前に約 1.54 倍に増幅したい場合は SYS_FDLev に 3 を設定し SYS_FDCfg に 1 を設定する。
                    case Fd.inHighLevel154:
                        sysFDLev = 3;
                        sysFDCfg = 1;
                        break;

                    // 事前に約 1.93 倍に増幅したい場合は SYS_FDLev に 4 を設定し SYS_FDCfg に 1 を設定する。
                    case Fd.inHighLevel193:
                        sysFDLev = 4;
                        sysFDCfg = 1;
                        break;

                    // 事前に約 0.91 倍に増幅したい場合は SYS_FDLev に 0 を設定し SYS_FDCfg に 0 を設定する。
                    case Fd.inLowLevel091:
                        sysFDLev = 0;
                        sysFDCfg = 0;
                        break;

                    // 事前に約 0.87 倍に増幅したい場合は SYS_FDLev に 1 を設定し SYS_FDCfg に 0 を設定する。
                    case Fd.inLowLevel087:
                        sysFDLev = 1;
                        sysFDCfg = 0;
                        break;

                    // 事前に約 0.79 倍に増幅したい場合は SYS_FDLev に 2 を設定し SYS_FDCfg に 0 を設定する。
                    case Fd.inLowLevel079:
                        sysFDLev = 2;
                        sysFDCfg = 0;
                        break;

                    // 事前に約 0.65 倍に増幅したい場合は SYS_FDLev に 3 を設定し SYS_FDCfg に 0 を設定する。
                    case Fd.inLowLevel065:
                        sysFDLev = 3;
                        sysFDCfg = 0;
                        break;

                    // 事前に約 0.52倍に増幅したい場合は SYS_FDLev に 4 を設定し SYS_FDCfg に 0 を設定する。
                    case Fd.inLowLevel052:
                        sysFDLev = 4;
                        sysFDCfg = 0;
                        break;
                }
            }

            // SYS_FDOut depends only on whether any fixed-level pins exist, not on whether the FD
            // level option is set.
            this.defs.Add(new NyasmDefinition { Name = "SYS_FDOut", Value = sysFDOut ? FirmwareApi.Enable : FirmwareApi.Disable });
            this.defs.Add(new NyasmDefinition { Name = "D_SYS_FDLev", Value = CodegenHelper.AsExpression(sysFDLev) });
            this.defs.Add(new NyasmDefinition { Name = "D_SYS_FDCfg", Value = CodegenHelper.AsExpression(sysFDCfg) });

            //指定ポートについてFWビットマッチで使用するようにフラグを立てる
            var ports = new MicronPort[]
                        {
                            MicronPort.PortA,
                            MicronPort.PortB,
                            MicronPort.PortC,
                            MicronPort.PortD,
                            MicronPort.PortE,
                            MicronPort.PortF,
                            MicronPort.PortG,
                            MicronPort.PortH,
                        };

            // Every one of the eight ports gets a definition, with 0 when it has no fixed-level
            // pins, and the name comes from the enum member's name. E.g. PortB pins at feet 0 and
            // 3 give 1 | 8 = 9 as PortB_FD_En.
            foreach (var port in ports)
            {
                //FWではビット制御を行うため、該当ポートの設定ビットだけ抽出
                int fwEnable = config.FdPins.Where(o => o.Port == port).Aggregate(0, (current, pin) => current | (1 << pin.Feet));

                // ポートごとのビット設定
                this.defs.Add(new NyasmDefinition { Name = string.Format("{0}_FD_En", port), Value = CodegenHelper.AsExpression(fwEnable) });
            }
        }

        /// <summary>
        /// Randomオプションの定義を追加します。
        /// </summary>
        /// <param name="options">オプション設定。</param>
        private void random(IOptionService options)
        {
            // -1 marks the option as unset and becomes SYS_Random 0 with range 0; any other set
            // value v gives SYS_Random 1 and D_SYS_RandomRg v.
            int range = -1;
            if (options.IsOptionSet(OptionId.RANDOM))
            {
                range = (int)options.GetValue(OptionId.RANDOM);
            }

            this.defs.Add(new NyasmDefinition { Name = "SYS_Random", Value = CodegenHelper.AsExpression(range == -1 ? 0 : 1) });
            this.defs.Add(new NyasmDefinition { Name = "D_SYS_RandomRg", Value = CodegenHelper.AsExpression(range == -1 ? 0 : range) });
        }

        /// <summary>
        /// 音声出力先オプションの定義を追加します。
        /// </summary>
        /// <param name="options">オプション設定。</param>
        private void vo(IOptionService options)
        {
            // ramp reads the same VOICE_OUTPUT value separately, so both steps see the same output
            // target.
            VoiceOutput voiceOutput = (VoiceOutput)options.GetValue(OptionId.VOICE_OUTPUT);

			int audioInit;
			// Speaker maps to 1 and AudioOut to 2; AudioDac and any unlisted value share the
			// default branch and map to 3.
			switch (voiceOutput)
			{
                // スピーカー出力
                case VoiceOutput.Speaker:
                    audioInit = 1;
                    break;

				// オーディオ出力
				case VoiceOutput.AudioOut:
					audioInit = 2;
					break;

				// オーディオ DAC　出力
				default:
				case VoiceOutput.AudioDac:
					audioInit = 3;
					break;
			}

			this.defs.Add(new NyasmDefinition { Name = "D_SYS_AudInit", Value = CodegenHelper.AsExpression(audioInit) });
            // Channel init is fixed at 4 regardless of the output target.
            this.defs.Add(new NyasmDefinition { Name = "D_SYS_ChInit", Value = CodegenHelper.AsExpression(4) });
        }

        /// <summary>
        /// 互換性設定の定義を追加します。
        /// </summary>
        /// <param name="options">オプション設定。</param>
        /// <param name="config">プログラムコンフィグ設定。</param>
        private void compatible(IOptionService options, IProgramConfigService config)
        {
            // Each flag turns a boolean into the FirmwareApi enable/disable value. MIXCTRL and
            // VOICE_FREQ count as on when config.IsAnySet reports them as set.
            this.defs.Add(new NyasmDefinition { Name = "NY5_Compatible", Value = options.NY5Compatible ? FirmwareApi.Enable : FirmwareApi.Disable });
            this.defs.Add(new NyasmDefinition { Name = "SYS_MixCtrl", Value = config.IsAnySet(ConfigId.MIXCTRL) ? FirmwareApi.Enable : FirmwareApi.Disable });

            // Voicefreqオプションを使用した場合は有効
            this.defs.Add(new NyasmDefinition { Name = "VoiceFreq", Value = config.IsAnySet(ConfigId.VOICE_FREQ) ? FirmwareApi.Enable : FirmwareApi.Disable });
        }
    }
}
