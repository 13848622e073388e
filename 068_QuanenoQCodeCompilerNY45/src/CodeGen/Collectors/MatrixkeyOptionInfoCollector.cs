/*
 * Turns the chip options and IO pin info into two Nyasm definitions for matrix key timing, which
 * callers read through Definitions. Collect must run before Definitions is read. It adds nothing
 * for chip group B2 and writes zero for both values when there are no matrix pins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class MatrixkeyOptionInfoCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider)
        {
            var optionSvc = provider.GetService<IOptionService>();

            var ioinfo = provider.GetService< INY45IoInfo>();

            // Returning here leaves Definitions empty for B2 chips.
            if (optionSvc.ChipGroup == ChipGroup.B2)
            {
                return;
            }


            defs.Add(new NyasmDefinition()
            {
                Name = "D_MKEY_GapTime",
                Value = ioinfo.MatrixPins.Any() ?  new NyasmNumberExpression((int)optionSvc.GetValue(OptionId.InterKeyDelay), 16, 4): new NyasmNumberExpression(0, 16, 4)
            });

            defs.Add(new NyasmDefinition()
            {
                Name = "D_MKEY_ScanDelay",
                Value = ioinfo.MatrixPins.Any() ?  new NyasmNumberExpression(convertScanDelay((MatrixScanDelay) optionSvc.GetValue(OptionId.MatrixScanDelay)),16,4) : new NyasmNumberExpression(0,16,4)
            });
        }

        /// <summary>
        /// Maps the four scan delay settings to codes 0–3 in rising delay order, e.g.
        /// TwelvePointFiveMs gives 2. Any other value throws, which stops Collect after
        /// D_MKEY_GapTime has already been added.
        /// </summary>
        private int convertScanDelay(MatrixScanDelay delay)
        {
            switch (delay)
            {
                case MatrixScanDelay.ThreePointSevenFiveMs:
                    return 0;
                case MatrixScanDelay.SixPointFiveMs:
                    return 1;
                case MatrixScanDelay.TwelvePointFiveMs:
                    return 2;
                case MatrixScanDelay.TwentyFiveMs:
                    return 3;
                default:
                    throw new ArgumentException("unknown MatrixScanDelay value");
            }
        }


        /// <summary>
        /// Filled only by Collect and never cleared, so a second Collect call appends duplicate
        /// definitions.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
    }
}
