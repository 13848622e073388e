/*
 * NX1 SPI flash option command: it seeds SPI0 and SPI1 view models from the saved SPI flash
 * options and the current chip's capabilities, shows the dialog, and on confirmation copies the
 * chosen values into an SPIFlashCodeGenerator whose output replaces the option statements. Several
 * SPI0 and SPI1 fields reach the generator only when their feature is enabled in the view model.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash;
using Quaneno.QCode.Wpf.View.Option.SPIFlash;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.ViewModel.Message;
using Quaneno.QCode.Wpf.View.Message;
using Quaneno.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash.NX1;
using Quaneno.QCode.Wpf.Command.SPIFlash.CodeGenerator;

namespace Quaneno.QCode.Wpf.Command.Option.SPIFlash
{
    class SPIFlashCommand_NX1 : SectionCommand
    {
        /// <summary>
        /// Chip types on this list get Enable_Keep_VDD false, so Keep_VDD is forced to true before
        /// the dialog and VDD_Keep_When_Sleep is never set on the generator.
        /// </summary>
        List<MaskRomId> AlwaysEnableSPI0 { get; } = new List<MaskRomId> {
            MaskRomId.F0,
            MaskRomId.F6,
            MaskRomId.F26
        };

        public override void Run()
        {
            var vm = new SPIFlashViewModel_NX1
            {
                EnabledSuccess = CurrentProject.Options.SPIFlash.HasSuccessPin,
                ExternalFlash = CurrentProject.CurrentChip.Supports(HardwareFunction.ExternalFlash),
                SPI0 = new SPI0ViewModel(CurrentProject.CurrentChip.QuadMode)
                {
                    DataAccessMode = CurrentProject.Options.SPIFlash.SPI0.DataAccessMode,
                    CodeAccessMode = CurrentProject.Options.SPIFlash.SPI0.CodeAccessMode,
                    XIP = CurrentProject.Options.SPIFlash.SPI0.XIP,
                    NotMCP = !CurrentProject.CurrentChip.MCP,

                    SupportPB4PB5 = PinManager.EnablePB4PB5,
                    Enable_Keep_VDD = !AlwaysEnableSPI0.Contains(CurrentProject.CurrentChip.ChipType),
                    Keep_VDD = CurrentProject.Options.SPIFlash.SPI0.Keep_VDD,

                    SectorEraseMaxTime = CurrentProject.Options.SPIFlash.SPI0.SectorEraseMaxTime,
                    BlockEraseMaxTime = CurrentProject.Options.SPIFlash.SPI0.BlockEraseMaxTime
                },
                SPI1 = new SPI1ViewModel
                {
                    Enabled = CurrentProject.CurrentChip.Supports(HardwareFunction.SPI1),
                    DataAccessMode = CurrentProject.Options.SPIFlash.SPI1.DataAccessMode,
                    SectorEraseMaxTime = CurrentProject.Options.SPIFlash.SPI1.SectorEraseMaxTime,
                    BlockEraseMaxTime = CurrentProject.Options.SPIFlash.SPI1.BlockEraseMaxTime
                }
            };

            // Runs after the initializer, so the saved Keep_VDD value is overridden for chips in
            // AlwaysEnableSPI0.
            if (!vm.SPI0.Enable_Keep_VDD)
            {
                vm.SPI0.Keep_VDD = true;
            }

            if (!ShowDialog<SPIFlashWindow_NX1>(vm, true))
                return;

            var gen = new SPIFlashCodeGenerator();
            // SPI0 mode and both erase times are always copied, even when the mode is Disable,
            // unlike the NX1EF and NX11FS23A commands.
            gen.SPI0.DataAccessMode = vm.SPI0.DataAccessMode.GetDescription();
            gen.SPI0.BlockEraseMaxTime = vm.SPI0.BlockEraseMaxTime;
            gen.SPI0.SectorEraseMaxTime = vm.SPI0.SectorEraseMaxTime;
            // XIP uses ToString here; XIP and code access mode stay unset on the generator when
            // XIP is not enabled.
            if (vm.SPI0.XIP_Enable)
            {
                gen.SPI0.XIP = vm.SPI0.XIP.ToString();
                gen.SPI0.CodeAccessMode = vm.SPI0.CodeAccessMode.GetDescription();
            }
            // Gated by EnablePB4PB5; the written value follows SupportPB4PB5, which was seeded
            // from the pin manager's EnablePB4PB5.
            if (vm.SPI0.EnablePB4PB5)
            {
                gen.SPI0.ReleasePB4PB5 = vm.SPI0.SupportPB4PB5 ? "Enable" : "Disable";
            }
            // This branch requires Keep_VDD true, so the conditional inside always yields
            // "Enable"; with Keep_VDD off nothing is written.
            if (vm.SPI0.Enable_Keep_VDD && vm.SPI0.Keep_VDD)
            {
                gen.SPI0.VDD_Keep_When_Sleep = vm.SPI0.Keep_VDD ? "Enable" : "Disable";
            }

            // SPI1 values are written only when the chip supports SPI1 and its mode is not
            // Disable.
            if (vm.SPI1.Enabled && vm.SPI1.DataAccessMode != SPIModeOption.Disable)
            {
                gen.SPI1.DataAccessMode = vm.SPI1.DataAccessMode.GetDescription();
                gen.SPI1.SectorEraseMaxTime = vm.SPI1.SectorEraseMaxTime;
                gen.SPI1.BlockEraseMaxTime = vm.SPI1.BlockEraseMaxTime;
            }

            LayoutManager.ReplaceOptionStatements(gen.Generate());
        }
    }
}
