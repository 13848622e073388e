/*
 * SPI flash option command for NX1EF-class chips: it builds SPI0 and SPI1 view models from the
 * saved options and per-chip capability flags, shows the dialog, then copies only the active
 * settings into SPIFlashCodeGenerator and replaces the option statements with its output.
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
using Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash.NX1EF;
using Quaneno.QCode.Wpf.Command.SPIFlash.CodeGenerator;

namespace Quaneno.QCode.Wpf.Command.Option.SPIFlash
{
    class SPIFlashCommand_NX1EF : SectionCommand
    {
        /// <summary>
        /// Chip types listed here lose both 3-wire and the Disable choice for SPI0, and 3-wire for
        /// SPI1; every other chip type gets them.
        /// </summary>
        IList<MaskRomId> NotSupport3Wire { get; } = new List<MaskRomId> { MaskRomId.F61, MaskRomId.F62, MaskRomId.F71, MaskRomId.F83 };

        public override void Run()
        {
            // NX12FS51A comes from a pattern match that is true for chip type F51A or F52A;
            // SupportDisable follows the same list as Support3Wire.
            var vm = new SPIFlashViewModel_NX1EF()
            {
                SPI0 = new SPI0ViewModel
                {
                    NX12FS51A = CurrentProject.CurrentChip.ChipType is MaskRomId.F51A or MaskRomId.F52A,
                    SupportQuadMode = CurrentProject.CurrentChip.QuadMode,
                    Support3Wire = !NotSupport3Wire.Contains(CurrentProject.CurrentChip.ChipType),
                    SupportDisable = !NotSupport3Wire.Contains(CurrentProject.CurrentChip.ChipType),
                    PB4PB5_Power = CurrentProject.Options.SPIFlash.SPI0.PB4PB5_Power,

                    DataAccessMode = CurrentProject.Options.SPIFlash.SPI0.DataAccessMode,
                    CodeAccessMode = CurrentProject.Options.SPIFlash.SPI0.CodeAccessMode,
                    XIP = CurrentProject.Options.SPIFlash.SPI0.XIP,

                    SectorEraseMaxTime = CurrentProject.Options.SPIFlash.SPI0.SectorEraseMaxTime,
                    BlockEraseMaxTime = CurrentProject.Options.SPIFlash.SPI0.BlockEraseMaxTime
                },
                SPI1 = new SPI1ViewModel
                {
                    DataAccessMode = CurrentProject.Options.SPIFlash.SPI1.DataAccessMode,
                    Support3Wire = !NotSupport3Wire.Contains(CurrentProject.CurrentChip.ChipType),

                    SectorEraseMaxTime = CurrentProject.Options.SPIFlash.SPI1.SectorEraseMaxTime,
                    BlockEraseMaxTime = CurrentProject.Options.SPIFlash.SPI1.BlockEraseMaxTime
                }
            };

            if (!ShowDialog<SPIFlashWindow_NX1EF>(vm, true))
                return;

            var gen = new SPIFlashCodeGenerator();
            gen.SPI0.DataAccessMode = vm.SPI0.DataAccessMode.GetDescription();
            // With SPI0 set to Disable only the mode description is written, and the erase times
            // are left unset.
            if (vm.SPI0.DataAccessMode != SPIModeOption.Disable)
            {
                gen.SPI0.BlockEraseMaxTime = vm.SPI0.BlockEraseMaxTime;
                gen.SPI0.SectorEraseMaxTime = vm.SPI0.SectorEraseMaxTime;
            }
            // XIP requires both that the option is offered for SPI0 and that the user enabled it.
            if (vm.SPI0.Enable_XIP_Option && vm.SPI0.XIP_Enable)
            {
                gen.SPI0.XIP = vm.SPI0.XIP.GetDescription();
                gen.SPI0.CodeAccessMode = vm.SPI0.CodeAccessMode.GetDescription();
            }
            // PB4PB5 power is written only when the view model enables that option.
            if (vm.SPI0.Enable_PB4PB5_Power)
            {
                gen.SPI0.PB4PB5_Power = vm.SPI0.PB4PB5_Power.GetDescription();
            }

            // SPI1 is left entirely unset when its mode is Disable, so the generator receives
            // nothing for it.
            if (vm.SPI1.DataAccessMode != SPIModeOption.Disable)
            {
                gen.SPI1.DataAccessMode = vm.SPI1.DataAccessMode.GetDescription();
                gen.SPI1.BlockEraseMaxTime = vm.SPI1.BlockEraseMaxTime;
                gen.SPI1.SectorEraseMaxTime = vm.SPI1.SectorEraseMaxTime;
            }

            LayoutManager.ReplaceOptionStatements(gen.Generate());
        }
    }
}
