/*
 * Assembles the chain of syntax-transform rules used to convert a QCode program for the IxbeZo
 * target. A private instance is built from the service provider, and then Create registers rules
 * on one SyntaxTransformerFactory. It starts with a fixed chain of option, voice-command, section
 * and formatting rules. The append* helpers then add rules for pins, paths, unsupported commands,
 * action files, initial IO levels, output steps, file references and command arguments. Each
 * helper asks the provider for its own services when it runs, and the transformer is built only
 * after every rule has been added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax.Transform;
using Quaneno.QCode.Compiler.NY45.QcConverter.ToIxbeZo;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.Service;
using System.IO;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.QcConverter.Resources;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.QcConverter {
  internal class NY5ToIxbeZoTransformerFactory {
    private IUniqueQCodePathService uniquePath;
    private ISymbolBitWidthService symbols;
    private IServiceProvider provider;
    private NY5ToIxbeZoTransformerFactory(IServiceProvider provider) {
      this. provider = provider;
      this.uniquePath = new UniquePathService(provider);
      this.symbols = new SymbolBitWidthService(provider);
    }

    /// <summary>
    /// This is the only way in, because the constructor is private. Callers get the finished
    /// transformer and never see the factory instance.
    /// </summary>
    public static ISyntaxTransformer Create(IServiceProvider provider) {
      var factory = new NY5ToIxbeZoTransformerFactory(provider);
      return factory.Create();
    }

    private ISyntaxTransformer Create() {
      var symbols = provider.GetService<ISymbolService>();
      var wavemarkSetting = new WavemarkSetting();
      var config = provider.GetService<IQcConvertConfig>();

      var factory = new Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory();
      // The section-remove rule gets the set of supported sections from config.TargetBody, so
      // which sections survive depends on the conversion target in the config.
      factory.AddOptionTransformRule(provider.GetService<IOptionTransformSetting>())
             .AddOldVoiceCommandTransformRule()
             .AddSectionRemoveRule(new SectionSupportSetting(config.TargetBody))
             .AddSectionSentenceToMacroRule()
             .AddPrettyFormatRule(80);

      // The helpers register their rules in exactly the order of these calls, after the chained
      // rules above.
      appendPinRules(factory, provider);
      appendPathRule(factory, provider);
      appendRemoveNotSupportCommandRules(factory, provider);
      appendActionFileRule(factory, provider);
      appendIoInitLowRule(factory, provider);
      appendOutputStepRule(factory, provider);
      appendFileReplaceRule(factory, provider, config);
      appendCommandRule(factory, provider);
      return factory.CreateTransformer();
    }

    private static void appendPinRules(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory,
                                       IServiceProvider provider) {
      var outputInitHigh = new List<PinName>();
      var io = provider.GetService<INY45IoInfo>();
      // Only pins whose input mode is OutputStateVIO or InputStateVIO are collected, by name. This
      // list is handed to the input-resistor global-to-pin setting further down.
      outputInitHigh.AddRange(
            io.DirectInputPins.Where(o => o.InputMode == PinInputMode.OutputStateVIO || o.InputMode == PinInputMode.InputStateVIO)
                .Select(o => o.Name));

      var ns = provider.GetService<IOptionService>();
      var remapping = provider.GetService<IPinRemappingService>();
      var ioSetting = new InputStateRemappingSetting(io);
      var outSetting = new OutputStateRemappingSetting(io);
      var tempRegister = provider.GetService<ITemporaryRegisterService>();
      // The IO-setting rule always uses a new NY5ToGpioIoSetting. After it come two IO-statement
      // rules: one takes the VIO pin list and the other takes the pin remapping service.
      factory.AddIoSettingTransformRule(createIoSetting(provider))
             .AddIoStatementTransformRule(new IoInputResistorGlobalToPinTransformSetting(outputInitHigh))
             .AddIoStatementTransformRule(new IoRemoveNonMappingPinSetting(remapping));
    }

    private static void appendPathRule(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory, IServiceProvider provider) {
        var settings = provider.GetService<IRemovePathSetting>();
        factory.AddRemovePathTransformRule(settings);
    }

    /// <summary>
    /// Unlike a plain pass of every pin, this keeps only the pins for which the IO info returns
    /// non-null statement nodes for that pin's option statement type. Pins without such nodes never
    /// reach the initial-IO rule.
    /// </summary>
    private static void appendIoInitLowRule(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory, IServiceProvider provider) {
      var io = provider.GetService<INY45IoInfo>();

      var pins = new List<Pin>();
      foreach (var pin in io.Pins) {
        if (io.GetStatementNodes(convertStmtType(pin.Name)) != null) {
          pins.Add(pin);
        }
      }
      factory.AddIoInitialTransformRule(pins);
    }

    private static void appendRemoveNotSupportCommandRules(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory,
        IServiceProvider provider) {
      var settings = provider.GetService<IRemoveCmdSetting>();
      factory.AddRemoveCmdTransformRule(settings);
    }

    private static void appendActionFileRule(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory, IServiceProvider provider) {
      var config = provider.GetService<IQcConvertConfig>();
      var program = provider.GetService<QCodeProgramOld>();
      var convertResultService = provider.GetService<IConvertResultService>();
      // Replacement paths are made relative to the folder that holds the target file, so the
      // converted script refers to them from its own location.
      var projDir = Path.GetDirectoryName(config.TargetFileName);

      // Keys are lower-cased original names, so two action files whose names differ only in case
      // share one entry, and the last one enumerated wins.
      var dic = new SortedDictionary<string, string>();
      foreach (var kv in program.ActionFiles) {
        var old = kv.Value.FileName;
        var niewResult = convertResultService.GetResult(kv.Value);
        // An action file whose conversion produced no target file name gets no entry, so
        // references to it are left as they are.
        if (niewResult.TargetFileName != null) {
          dic[old.ToLower()] = Quaneno.Util.PathUtils.MakeRelativePath(niewResult.TargetFileName, projDir);
        }
      }
      factory.AddReplaceActionFileRule(dic);
    }

    private static void appendOutputStepRule(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory,
                                             IServiceProvider provider) {
      // This filter keeps pins in OutputStateQIO or OutputStateVIO mode. Where and Select are
      // deferred LINQ queries, so the pin list is evaluated when the rule enumerates it, not here.
      IEnumerable<Pin> outputStatePins = provider.GetService<INY45IoInfo>().DirectInputPins
                      .Where(pin => pin.InputMode == PinInputMode.OutputStateQIO
                                 || pin.InputMode == PinInputMode.OutputStateVIO);

      var converter = new NY5ToIxbeZoSymbolResolver(provider.GetService<ISymbolService>());
      factory.AddOutputStepRule(outputStatePins.Select(pin => pin.Name), converter);
    }

    private static void appendFileReplaceRule(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory,
                                              IServiceProvider provider, IQcConvertConfig config) {
      var convertResultService = provider.GetService<IConvertResultService>();
      var vioService = provider.GetService<IVoiceFileService>();
      var mdb = provider.GetService<IMdbService>();
      // This map is made relative to the target file's folder, like the action-file map, since it
      // is written into the target script.
      var projDir = Path.GetDirectoryName(config.TargetFileName);

      // Keys here are the voice file names exactly as written, not lower-cased as in the
      // action-file map. Each voice file's converted target becomes its relative replacement.
      var dic = new Dictionary<string, string>();
      foreach (var vio in vioService.AllVoiceFile) {
        var vioResult = convertResultService.GetResult(vio);
        dic[vio.FileName.Text] = Quaneno.Util.PathUtils.MakeRelativePath(vioResult.TargetFileName, projDir);
      }

      // An entry for the MDB file is added only when one exists. If a voice file has the same name
      // key, the MDB entry overwrites it.
      if (mdb.HasMdb) {
        var mdbResult = convertResultService.GetResult(mdb.Md3);
        dic[mdb.Md3.FileName] = Quaneno.Util.PathUtils.MakeRelativePath(mdbResult.TargetFileName, projDir);
      }

      factory.AddFileReplaceRule(dic);
    }

    private void appendCommandRule(Quaneno.QCode.Syntax.Transform.SyntaxTransformerFactory factory, IServiceProvider provider) {
      // Argument changes come from a fixed NY5ToIxbeZoModifyCmdArgSetting instance.
      factory.AddModifyCmdArgRule(new NY5ToIxbeZoModifyCmdArgSetting());
    }

    private static IIoSettingTransformSetting createIoSetting(IServiceProvider provider) {
      return new NY5ToGpioIoSetting();

    }

    private static NY45IoStatementType convertStmtType(PinName name) {
      // This table maps each port to the option statement type of its pin 0, and it is rebuilt on
      // every call.
      var dic = new Dictionary<Quaneno.Core.MicronPort, NY45IoStatementType>() {
        { Quaneno.Core.MicronPort.A, NY45IoStatementType.IO_PA0_OPTION } ,
        { Quaneno.Core.MicronPort.B, NY45IoStatementType.IO_PB0_OPTION } ,
        { Quaneno.Core.MicronPort.C, NY45IoStatementType.IO_PC0_OPTION } ,
        { Quaneno.Core.MicronPort.D, NY45IoStatementType.IO_PD0_OPTION } ,
        { Quaneno.Core.MicronPort.E, NY45IoStatementType.IO_PE0_OPTION } ,
        { Quaneno.Core.MicronPort.F, NY45IoStatementType.IO_PF0_OPTION } ,
        { Quaneno.Core.MicronPort.G, NY45IoStatementType.IO_PG0_OPTION } ,
        { Quaneno.Core.MicronPort.H, NY45IoStatementType.IO_PH0_OPTION } ,
      };
      // Example: port B with Feet 3 gives IO_PB0_OPTION + 3. This relies on each port's option
      // members being consecutive in the enum. A port outside A–H makes the dictionary indexer
      // throw KeyNotFoundException.
      return (NY45IoStatementType)(dic[name.Port] + name.Feet);
    }
  }
}
