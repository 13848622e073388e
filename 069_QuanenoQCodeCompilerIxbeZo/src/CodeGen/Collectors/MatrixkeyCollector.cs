/*
 * Builds the assembler symbol definitions for the key matrix scanner from the pin mapping, options
 * and program config. Collect only calls options, which fills the defs list that Definitions
 * exposes; each call appends another full set. It emits feature flags and timing values. It also
 * emits an output and an input bit mask for each of ports PA through PH, derived from the matrix
 * pin pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    class MatrixkeyCollector: INyasmDefinitionProvider, INyasmContentProvider
    {
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get
            {
                return this.defs;
            }
        }

        public void Collect(IServiceProvider provider)
        {
            this.options(provider);
        }

        void options(IServiceProvider provider)
        {
            var ioinfo = provider.GetService<IIxbeZoIoInfo>();

            var optService = provider.GetService<IOptionService>();
            var configService = provider.GetService<IProgramConfigService>();

            // When SCK_D_EX is explicitly set it overrides SCK_D, so SCK_D only decides when
            // SCK_D_EX is left unset.
            bool isPot = OptionSwitch.On.Equals(optService.GetValue(OptionId.SCK_D));
            if(optService.IsOptionSet(OptionId.SCK_D_EX))
            {
                isPot = OptionSwitch.On.Equals(optService.GetValue(OptionId.SCK_D_EX));
            }
            // Pause support is enabled when either KEY_ON or KEY_OFF appears in the config.
            bool isPause = configService.IsAnySet(ConfigId.KEY_ON, ConfigId.KEY_OFF);
            bool isVarDb = configService.IsAnySet(ConfigId.MATRIX_DEBOUNCE);

            // Debounce time likewise comes from MATRIX_DEBOUNCE unless option D is set, which
            // takes precedence.
            int debounceTime = (int)optService.GetValue(OptionId.MATRIX_DEBOUNCE);
            if(optService.IsOptionSet(OptionId.D))
            {
                debounceTime = (int)optService.GetValue(OptionId.D);
            }
            int gapTime = (int)optService.GetValue(OptionId.GAP_TIME);
            int scanDelay = 0;

            // The delay choice is written as an ordinal 0 to 4 rather than microseconds; any value
            // outside the listed cases leaves scanDelay at 0, the same as A_30US.
            var scanDelayOpt = (MatrixScanDelay)optService.GetValue(OptionId.MATRIX_SCAN_DELAY);
            switch(scanDelayOpt)
            {
            case MatrixScanDelay.A_30US: scanDelay = 0; break;
            case MatrixScanDelay.B_50US: scanDelay = 1; break;
            case MatrixScanDelay.C_100US: scanDelay = 2; break;
            case MatrixScanDelay.D_150US: scanDelay = 3; break;
            case MatrixScanDelay.E_200US: scanDelay = 4; break;
            }

            this.defs.Add(new NyasmDefinition() { Name = "MatrixKey", Value = ioinfo.MatrixPins.Any() ? FirmwareApi.Enable : FirmwareApi.Disable });
            this.defs.Add(new NyasmDefinition() { Name = "MKEY_POT", Value = isPot ? FirmwareApi.Enable : FirmwareApi.Disable });
            this.defs.Add(new NyasmDefinition() { Name = "MKEY_GndScan", Value = ioinfo.MatrixPins.Any(o => PinUtil.IsGndScanline(o)) ? FirmwareApi.Enable : FirmwareApi.Disable });
            // Wakeup is written as enabled unconditionally, unlike the other flags.
            this.defs.Add(new NyasmDefinition() { Name = "MKEY_Wakeup", Value = FirmwareApi.Enable });
            this.defs.Add(new NyasmDefinition() { Name = "MKEY_Pause", Value = isPause ? FirmwareApi.Enable : FirmwareApi.Disable });
            this.defs.Add(new NyasmDefinition() { Name = "MKEY_VarDb", Value = isVarDb ? FirmwareApi.Enable : FirmwareApi.Disable });

            this.defs.Add(new NyasmDefinition() { Name = "D_MKEY_DbTime", Value = debounceTime.AsExpression() });
            this.defs.Add(new NyasmDefinition() { Name = "D_MKEY_GapTime", Value = gapTime.AsExpression() });
            this.defs.Add(new NyasmDefinition() { Name = "D_MKEY_ScanDelay", Value = scanDelay.AsExpression() });

            // Every one of the eight ports gets both symbols, named like PA_Mkey_Out and
            // PA_Mkey_In, with value 0 when the port has no matrix pins.
            foreach(var port in new MicronPort[] { MicronPort.PA, MicronPort.PB, MicronPort.PC, MicronPort.PD, MicronPort.PE, MicronPort.PF, MicronPort.PG, MicronPort.PH })
            {
                // The first pin of each matrix pair forms the output mask, one bit per Feet, with
                // GND entries dropped. Example: pairs starting with PA1 and PA3 give 2 | 8 = 10.
                // Repeated pins set the same bit, so duplicates do not change the mask.
                int mout = ioinfo.MatrixPins
                    .Where(o => o.Item1 != PinName.GND)
                    .Where(o => o.Item1.Port == port)
                    .Select(o => o.Item1)
                    .Aggregate(0, (o, p) => o | (1 << p.Feet));


                // The second pin of each pair forms the input mask the same way, without a GND
                // filter; pairs ending in PB0 and PB2 give 1 | 4 = 5.
                int min = ioinfo.MatrixPins
                    .Where(o => o.Item2.Port == port)
                    .Select(o => o.Item2)
                    .Aggregate(0, (o, p) => o | (1 << p.Feet));


                this.defs.Add(new NyasmDefinition()
                {
                    Name = string.Format("{0}_Mkey_Out", port),
                    Value = mout.AsExpression()
                });
                this.defs.Add(new NyasmDefinition()
                {
                    Name = string.Format("{0}_Mkey_In", port),
                    Value = min.AsExpression()
                });
            }
        }
    }
}
