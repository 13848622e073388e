/*
 * Single-SPI flash option command for this chip family: it fills one view model from the chip
 * type, supply voltage and saved SPI0 options, turns 3-wire and Disable support on, and after
 * confirmation writes SPI0 settings through SPIFlashCodeGenerator.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash;
using Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash.NX1EF;
using Quaneno.QCode.Wpf.View.Option.SPIFlash.NX1EF;
using Quaneno.Util;
using System.Windows;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.ViewModel.Message;
using Quaneno.QCode.Wpf.View.Message;
using Quaneno.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.SPIFlash.CodeGenerator;

namespace Quaneno.QCode.Wpf.Command.Option.SPIFlash
{
    class SPIFlashCommand_NX11FS23A : SectionCommand
    {
        public override void Run()
        {
            var vm = new SPIFlashViewModel_NX11FS23A
            {
                ID = CurrentProject.CurrentChip.ChipType,
                VDD = CurrentProject.Options.Voltage,

                SupportQuadMode = CurrentProject.CurrentChip.QuadMode,
                Support3Wire = true,
                SupportDisable = true,

                DataAccessMode = CurrentProject.Options.SPIFlash.SPI0.DataAccessMode,
                CodeAccessMode = CurrentProject.Options.SPIFlash.SPI0.CodeAccessMode,
                XIP = CurrentProject.Options.SPIFlash.SPI0.XIP,

                SectorEraseMaxTime = CurrentProject.Options.SPIFlash.SPI0.SectorEraseMaxTime,
                BlockEraseMaxTime = CurrentProject.Options.SPIFlash.SPI0.BlockEraseMaxTime
            };

            if (ShowDialog<SPIFlashWindow_NX11FS23A>(vm, true))
            {
                var gen = new SPIFlashCodeGenerator();
                gen.SPI0.DataAccessMode = vm.DataAccessMode.GetDescription();
                // The mode is always written, including its Disable description, but erase times
                // only while the mode is not Disable.
                if (vm.DataAccessMode != SPIModeOption.Disable)
                {
                    gen.SPI0.BlockEraseMaxTime = vm.BlockEraseMaxTime;
                    gen.SPI0.SectorEraseMaxTime = vm.SectorEraseMaxTime;
                }
                // XIP and code access mode need both the XIP option to be offered and the user to
                // enable it; XIP is written as its enum description, not ToString as in the NX1
                // command.
                if (vm.Enable_XIP_Option && vm.XIP_Enable)
                {
                    gen.SPI0.XIP = vm.XIP.GetDescription();
                    gen.SPI0.CodeAccessMode = vm.CodeAccessMode.GetDescription();
                }
                LayoutManager.ReplaceOptionStatements(gen.Generate());
            }
        }
    }
}
