/*
 * Emits assembler definitions describing SPI use: whether the SPI1 port is on, its control and
 * data numbers, and a fixed read mode and idle state. It also emits 0/1 flags for SPI playback of
 * voice, action and MIDI, for volume control, for the FG, BG1 and BG2 channels, and for pause.
 * Collect reads the option and program-configuration services once and appends every definition to
 * one list in a fixed order. Each flag's value is a literal 1 or 0 expression.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    internal class SpiSnippet : INyasmDefinitionProvider, INyasmContentProvider
    {
        #region INyasmDefinitionProvider Members
        /// <summary>
        /// The list is typed as the concrete class; the property can still return it as
        /// IEnumerable&lt;INyasmDefinition&gt; because IEnumerable&lt;T&gt; is covariant. It is
        /// created with the instance, so repeated Collect calls append to it.
        /// </summary>
        private List<NyasmDefinition> defs = new List<NyasmDefinition>();
        public IEnumerable<INyasmDefinition> Definitions
        {
            get
            {
                return this.defs;
            }
        }
        #endregion

        public void Collect(IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            var config = provider.GetService<IProgramConfigService>();
            // Each of these three flags tests one configuration id and feeds one of the SPH, VIO
            // and MID playback definitions below.
            bool isactSpi = config.IsAnySet(ConfigId.SPI_ACTION);
            bool isvoiceSpi = config.IsAnySet(ConfigId.SPI_VOICE);
            bool ismidiSpi = config.IsAnySet(ConfigId.SPI_MIDI);
            // These numbers depend only on whether SPI1_PORT is set at all: 22 and 23 when it is
            // set, and 0 for both when it is not.
            int spiData = options.IsOptionSet(OptionId.SPI1_PORT) ? 22 : 0;
            int spiCtrl = options.IsOptionSet(OptionId.SPI1_PORT) ? 23 : 0;

            // spi and SPI_Count are 1 only when the option's value equals OptionSwitch.ON, which
            // is a different test from the IsOptionSet check used for the port numbers above.
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "spi",
                    Value = (OptionSwitch.ON.Equals(options.GetValue(OptionId.SPI1_PORT))
                        ? 1.AsExpression() : 0.AsExpression()),
                });
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "SPI_Count",
                    Value = (OptionSwitch.ON.Equals(options.GetValue(OptionId.SPI1_PORT))
                        ? 1.AsExpression() : 0.AsExpression()),
                });
            // Read mode and idle state are constants and do not depend on any option or
            // configuration.
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "SPI_ReadMode",
                    Value = 1.AsExpression(),
                });
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "P_SPI1_Ctrl",
                    Value = spiCtrl.AsExpression(),
                });
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "P_SPI1_Data",
                    Value = spiData.AsExpression(),
                });
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "SPI_IdleState",
                    Value = 0.AsExpression(),
                });

            // construct spi config
            #region SPIP_CFG1
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "spiplay",
                    Value = config.IsAnySet(CompositeConfigId.SPIPLAY)
                        ? 1.AsExpression() : 0.AsExpression(),
                });
            // The spiplay flag above uses the composite SPIPLAY id, which is true when IsAnySet
            // reports any of its grouped ids; the per-source flags from here on each test a single
            // id.
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "SPH_SpiPlay",
                    Value = (isvoiceSpi ? 1.AsExpression() : 0.AsExpression()),
                });
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "VIO_SpiPlay",
                    Value = (isactSpi ? 1.AsExpression() : 0.AsExpression()),
                });
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "MID_SpiPlay",
                    Value = (ismidiSpi ? 1.AsExpression() : 0.AsExpression()),
                });
            // Volume control and the FG, BG1 and BG2 flags do not depend on the SPI1 port option,
            // so they can be 1 while spi is 0.
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "SPIP_VolCtrl",
                    Value = config.IsAnySet(ConfigId.SPI_VOL)
                        ? 1.AsExpression() : 0.AsExpression(),
                });
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "fg_playspi",
                    Value = config.IsAnySet(ConfigId.SPIPLAY_FG)
                        ? 1.AsExpression() : 0.AsExpression(),
                });
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "bg1_playspi",
                    Value = config.IsAnySet(ConfigId.SPIPLAY_BG1)
                        ? 1.AsExpression() : 0.AsExpression(),
                });
            this.
                defs.
                Add(new NyasmDefinition()
                {
                    Name = "bg2_playspi",
                    Value = config.IsAnySet(ConfigId.SPIPLAY_BG2)
                        ? 1.AsExpression() : 0.AsExpression(),
                });
            // SPI_Pause closes the SPIP_CFG1 group; every definition in that group is 1 or 0,
            // taken from a single IsAnySet check.
            this.
            defs.
                Add(new NyasmDefinition()
                {
                    Name = "SPI_Pause",
                    Value = config.IsAnySet(ConfigId.SPI_PAUSE)
                        ? 1.AsExpression() : 0.AsExpression(),
                });

            #endregion SPIP_CFG1


        }
    }
}
