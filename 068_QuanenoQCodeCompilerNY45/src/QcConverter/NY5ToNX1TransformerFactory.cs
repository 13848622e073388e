/*
 * Assembles the syntax transformer used to convert a QCode program for the NX1 target. Create
 * first registers a long fixed chain covering options, comments, register increments,
 * multiplication, symbol port expansion, output-state VIO removal, variable definitions, section
 * clearing and removal, and formatting. The append* helpers then add rules for pins, repeats,
 * MIDI, wave marks, voice play, unsupported commands, SPI, paths, Fd, action files, initial IO and
 * inserted steps. Several helpers add rules only under certain program settings, options or
 * converted results, so the final rule set varies from program to program. The WavemarkSetting
 * filled by appendWaveMarkRule is the same object that appendPlayVRules later passes to the QIO
 * play rule.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Syntax.Transform;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.QcConverter.Resources;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.States;

namespace Quaneno.QCode.Compiler.NY45.QcConverter {
  internal class NY5ToNX1TransformerFactory {
    /// <summary>
    /// These two services are built once in the constructor from the same provider. The instance
    /// helpers use them for the repeat, MIDI and voice-play rules, and Create uses the symbol
    /// widths for the register, special and multiply rules.
    /// </summary>
    private IUniqueQCodePathService uniquePath;
    private ISymbolBitWidthService symbols;
    private IServiceProvider provider;
    private NY5ToNX1TransformerFactory(IServiceProvider provider) {
      this. provider = provider;
      this.uniquePath = new UniquePathService(provider);
      this.symbols = new SymbolBitWidthService(provider);
    }

    public static ISyntaxTransformer Create(IServiceProvider provider) {
      var factory = new NY5ToNX1TransformerFactory(provider);
      return factory.Create();
    }

    private ISyntaxTransformer Create() {
      // Port expansion works against the symbol service, wrapped in this setting.
      var setting1 = new SymbolPortExpandSetting(provider.GetService<ISymbolService>());
      var wavemarkSetting = new WavemarkSetting();
      var config = provider.GetService<IQcConvertConfig>();

      var factory = new Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory();
      // In this chain the contents of the GLOBAL_LABEL and GLOBAL_VARIABLE sections are cleared.
      // Section support is then filtered by config.TargetBody.
      factory.AddOptionTransformRule(provider.GetService<IOptionTransformSetting>())
        .AddCommentTransformRule(new CommentSetting())
        .AddRegisterIncTransformRule(symbols)
        .AddNY5ToNX1SpecialRule(symbols)
        .AddMultiplyTransformRule(symbols)
        .AddOldVoiceCommandTransformRule()
        .AddSymbolPortExpandTransformRule(setting1)
        .AddOutputStateRemoveVioRule(new NY5ToNX1PinBusyLowSetting(provider))
        .AddVariableDefineTransformRule()
        .AddRemoveSectionContentTransformRule(SectionId.GLOBAL_LABEL, SectionId.GLOBAL_VARIABLE)
        .AddSectionRemoveRule(new SectionSupportSetting(config.TargetBody))
        .AddSectionSentenceToMacroRule()
        .AddPrettyFormatRule(80);
      appendPinRules(factory, provider);
      appendRepeatRules(factory, provider);
      appendPlayMRules(factory, provider);
      // This call must run before appendPlayVRules, because it fills wavemarkSetting, which the
      // QIO play rule then receives.
      appendWaveMarkRule(factory, wavemarkSetting, provider);
      appendPlayVRules(factory, wavemarkSetting, provider);
      appendRemoveNotSupportCommandRules(factory, provider);
      appendSpiTransformRules(factory, provider);
      appendPathRule(factory, provider);
      appendFdRule(factory, provider);
      appendActionFileRule(factory, provider);
      appendIoInitLowRule(factory, provider);
      appendPathStepRule(factory);
      return factory.CreateTransformer();
    }

    private static void appendWaveMarkRule(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory,
        WavemarkSetting wavemarkSetting, IServiceProvider provider) {
      var waveMarkNames = new List<string>();
      var actionMarkNames = new List<string>();
      var waveMarkService = provider.GetService<IWavMarkService>();
      var actionMarkService = provider.GetService<IActionMarkService>();
      var config = provider.GetService<IProgramConfig>();
      var voiceService = provider.GetService<IVoiceFileService>();

      var convertQio = provider.GetService<IConvertQioService>();
      // Wave marks become action marks only when QIO has to be turned into VIO. In that case the
      // setting is enabled only if at least one wave mark exists.
      if (convertQio.NeedConvertQioToVio(provider)) {
        wavemarkSetting.Enabled = waveMarkService.Items.Any();

        foreach (var mark in waveMarkService.Items) {
          waveMarkNames.Add(mark.Name);
          foreach (var path in mark.Paths) {
            // Paths flagged IsNoPath are not added to the wave-mark setting. Their mark's name is
            // still listed.
            if (path.IsNoPath == false) {
              wavemarkSetting.AddPath(path.Name);
            }
          }
        }

        // The explicit element type casts each state, so an item that is not a
        // QCodeActionMarkState throws InvalidCastException.
        foreach (QCodeActionMarkState action in actionMarkService.States) {
          actionMarkNames.Add(action.Name);
        }

        factory.AddWaveMarkToActionMarkRule(wavemarkSetting, waveMarkNames, actionMarkNames);
      } else {
        // Without the QIO conversion, the WaveMark section's contents are removed, but only when
        // there are wave marks to remove.
        if (waveMarkService.Items.Any()) {
          factory.AddRemoveSectionContentTransformRule(SectionId.WaveMark);
        }
      }
    }

    private static void appendRemoveNotSupportCommandRules(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory,
        IServiceProvider provider) {
      var settings = provider.GetService<IRemoveCmdSetting>();
      factory.AddRemoveCmdTransformRule(settings);
    }

    private void appendPlayVRules(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory, IWavemarkSetting wavemarkSetting, IServiceProvider provider) {
      var convertQio = provider.GetService<IConvertQioService>();
      bool useQio = convertQio.NeedConvertQioToVio(provider);

      // The PlayV speed argument is stripped whether or not QIO is used.
      factory.AddRemoveCmdArgTransformRule(new RemoveCmdArgPlayV_Speed());
      var config = provider.GetService<IProgramConfig>();
      var localMapping = new Dictionary<int, int>();
      // Used channels 0–3 are renumbered densely in order. For example, if only Ch1 and Ch3 are
      // used, the map is {1→0, 3→1}, and unused channels get no entry. The same map feeds both the
      // PlayV setting and the channel-remapping rule at the end.
      var index = 0;
      if (config.Ch0Used) localMapping[0] = index++;
      if (config.Ch1Used) localMapping[1] = index++;
      if (config.Ch2Used) localMapping[2] = index++;
      if (config.Ch3Used) localMapping[3] = index++;
      var setting2 = new NY5ToNX1_PlayVSetting(provider, localMapping);
      var pinLow = new NY5ToNX1PinBusyLowSetting(provider);
      var qioSetting = new NY5ToNX1_QioSetting(provider);
      // The QIO path also takes the wave-mark setting, the busy-low pin setting, the unique paths
      // and the pin remapping. The plain PlayV rule needs only the QIO setting, the PlayV setting
      // and the symbol widths.
      if (useQio) {
        var remapping = provider.GetService<IPinRemappingService>();
        factory.AddPlayQioTransformRule(qioSetting, setting2,
                wavemarkSetting, pinLow, symbols, uniquePath, remapping);
      } else {
        factory.AddPlayVTransformRule(qioSetting, setting2, symbols);
      }

      factory.AddPlayVChannelRemappingRule(localMapping);
      factory.AddBackgroundExpandTransformRule();
    }

    private static void appendPinRules(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory,
                                       IServiceProvider provider) {
      var outputInitHigh = new List<PinName>();
      var io = provider.GetService<INY45IoInfo>();
      outputInitHigh.AddRange(
            io.DirectInputPins.Where(o => o.InputMode == PinInputMode.OutputStateVIO || o.InputMode == PinInputMode.InputStateVIO)
                .Select(o => o.Name));

      var ns = provider.GetService<IOptionService>();
      var remapping = provider.GetService<IPinRemappingService>();
      var ioSetting = new InputStateRemappingSetting(io);
      var outSetting = new OutputStateRemappingSetting(io);
      var tempRegister = provider.GetService<ITemporaryRegisterService>();
      // A pin-remapping rule sits between the IO-setting rule and the IO-statement rules. It uses
      // the input- and output-state remapping settings and the temporary register service.
      factory.AddIoSettingTransformRule(createIoSetting(provider))
             .AddPinRemappingRule(remapping, ioSetting, outSetting, tempRegister)
             .AddIoStatementTransformRule(new IoInputResistorGlobalToPinTransformSetting(outputInitHigh))
             .AddIoStatementTransformRule(new IoRemoveNonMappingPinSetting(remapping));
    }

    private void appendPlayMRules(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory, IServiceProvider provider) {
      // One MIDI setting instance is shared by all three PlayM and MIDI channel rules.
      var setting3 = new NY5ToNX1MidiTransformSetting(provider);
      factory.AddPlayMToSpiPlayTransform2Rule(setting3, symbols)
             .AddPlayMAppendChannelTransformRule(setting3)
             .AddMidiChannelRule(setting3);
    }

    private void appendRepeatRules(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory, IServiceProvider provider) {
      var config = provider.GetService<IProgramConfig>();

      // Repeat expansion is added only when the foreground or either background has a loop.
      if (config.hasFgLoop
        || config.hasBg1Loop
        || config.hasBg2Loop) {
        factory.AddRepeatExpandTransformRule(uniquePath);
      }

    }

    private static void appendSpiTransformRules(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory, IServiceProvider provider) {
      var convertResultService = provider.GetService<IConvertResultService>();
      var config = provider.GetService<IQcConvertConfig>();
      // The SPI project path is made relative to the target file's folder before the emptiness
      // check. The SPI rule is registered only when the SPI result is not empty.
      var spiFile = Quaneno.Util.PathUtils.MakeRelativePath(convertResultService.SpiProjectFileName, Path.GetDirectoryName(config.TargetFileName));
      if (convertResultService.IsSpiEmpty == false) {
        factory.AddSpiFlashTransformRule(spiFile);
      }
    }

    private static void appendPathRule(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory, IServiceProvider provider) {
      var settings = provider.GetService<IRemovePathSetting>();
      factory.AddRemovePathTransformRule(settings);
    }
    private static void appendFdRule(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory, IServiceProvider provider) {
      var optionService = provider.GetService<IOptionService>();
      // Nothing is added when the Fd option is unset.
      if (optionService.IsOptionSet(OptionId.Fd) == false) return;
      var fd = (Fd)optionService.GetValue(OptionId.Fd);

      // None and Normal register the rule with false, and Fd1 and Fd2 register it with true. Any
      // other Fd value adds no rule.
      switch (fd) {
      case Fd.None:
      case Fd.Normal: {
          factory.AddOutputStateRemoveFdRule(false);
          break;
        }
      case Fd.Fd1:
      case Fd.Fd2: {
          factory.AddOutputStateRemoveFdRule(true);
          break;
        }
      }
    }

    private static void appendIoInitLowRule(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory, IServiceProvider provider) {
      var io = provider.GetService<INY45IoInfo>();

      // Every pin is passed here, with no filtering by statement nodes.
      factory.AddIoInitialTransformRule(io.Pins);
    }

    private static void appendActionFileRule(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory, IServiceProvider provider) {
      var config = provider.GetService<IQcConvertConfig>();
      var program = provider.GetService<QCodeProgramOld>();
      var convertResultService = provider.GetService<IConvertResultService>();
      var projDir = Path.GetDirectoryName(config.TargetFileName);

      // Keys are lower-cased original names, and action files with no converted target name are
      // skipped. A later case-variant duplicate overwrites an earlier one.
      var dic = new SortedDictionary<string, string>();
      foreach (var kv in program.ActionFiles) {
        var old = kv.Value.FileName;
        var niewResult = convertResultService.GetResult(kv.Value);
        if (niewResult.TargetFileName != null) {
          dic[old.ToLower()] = Quaneno.Util.PathUtils.MakeRelativePath(niewResult.TargetFileName, projDir);
        }
      }
      factory.AddReplaceActionFileRule(dic);
    }

    private static void appendPathStepRule(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory) {
      // This inserts a MixCtrl step with four equal 25% values under "PowerOn" in the INITIAL
      // section.
      var setting = new AddStepSetting()
        .AddInsert(SectionId.INITIAL, "PowerOn", "MixCtrl(25%, 25%, 25%, 25%)");
      factory.AddInsertStepRule(setting);
    }

    private static IIoSettingTransformSetting createIoSetting(IServiceProvider provider) {
      return new NY5ToGpioIoSetting();
    }
  }
}
