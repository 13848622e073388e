/*
 * Produces the Nyasm definitions that configure I2C slave support: enable and master flags,
 * SCL/SDA bit masks and port expressions, an optional slave address, and flags for I2C receive and
 * transmit paths. Collect reads the option service for mode, pins and address, and the path
 * service for RX/TX path use. Both steps append to one list returned by Definitions, with the
 * eight option definitions before the two path flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    internal class I2cCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }

        public void Collect(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var pathService = provider.GetService<IPathService>();
            options(optionService);
            paths(pathService, optionService);
        }

        private void options(IOptionService options)
        {

            // I2C counts as used only in the two slave modes, and the master flag is on only in
            // SlaveWithMaster. Any other mode disables both.
            var mode = (I2cMode)options.GetValue(OptionId.I2cMode);
            var useI2c = mode == I2cMode.SlaveWithMaster || mode == I2cMode.SlaveWithoutMaster;
            var useMaster = mode == I2cMode.SlaveWithMaster;
            var scl = 0.AsExpression();
            var sda = 0.AsExpression();
            var scl_mask = 0;
            var sda_mask = 0;
            // Both pin options must be set. If either is missing, both masks stay 0 and both port
            // values stay the expression of 0.
            if (options.IsOptionSet(OptionId.I2cSclAddr) && options.IsOptionSet(OptionId.I2cSdaAddr))
            {
                var pinscl = (PinName)options.GetValue(OptionId.I2cSclAddr);
                var pinsda = (PinName)options.GetValue(OptionId.I2cSdaAddr);
                // The port expression comes from the SCL pin's port alone. The SDA value is that
                // expression's string form with IO appended, so from the SDA pin only its Feet bit
                // is used.
                scl = pinscl.Port.AsExpression();
                sda = string.Format("{0}IO", scl).AsExpression();
                // Masks are single bits at the pin's Feet; for example, Feet 3 gives 8.
                scl_mask = (1 << pinscl.Feet);
                sda_mask = (1 << pinsda.Feet);
            }

            var addr = 0;
            var useaddr = false;
            // Without a slave address option, I2C_SlaveAddr is disabled and D_I2C_SlaveAddr is
            // written as 0.
            if (options.IsOptionSet(OptionId.I2cSlaveAddr))
            {
                addr = (int)options.GetValue(OptionId.I2cSlaveAddr);
                useaddr = true;
            }

            defs.Add(new NyasmDefinition { Name = "I2C", Value = useI2c ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "I2C_Master", Value = useMaster ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "C_I2C_Scl", Value = scl_mask.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "C_I2C_Sda", Value = sda_mask.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "P_I2C_Ctrl", Value = sda });
            defs.Add(new NyasmDefinition { Name = "P_I2C_Data", Value = scl });
            defs.Add(new NyasmDefinition { Name = "I2C_SlaveAddr", Value = useaddr ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "D_I2C_SlaveAddr", Value = addr.AsExpression() });

        }

        private void paths(IPathService paths, IOptionService options)
        {
            // Each flag is on when at least one path of that type exists, however many there are.
            var i2cRX = paths.Paths.Any(path => path.Type == PathType.I2cRX);
            var i2cTX = paths.Paths.Any(path => path.Type == PathType.I2cTX);
            defs.Add(new NyasmDefinition { Name = "QC_I2cRxUsed", Value = i2cRX ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "QC_I2cTxOkUsed", Value = i2cTX ? FirmwareApi.Enable : FirmwareApi.Disable });
        }


    }
}
