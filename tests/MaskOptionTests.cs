using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Core;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The mask option windows of 053. WPF does not run here: the parts of the windows' view models
    /// that name no WPF type run as the windows run them.
    /// </summary>
    public class MaskOptionTests
    {
        const string Part = "053_QuanenoChipsGuiMaskOptionWindows/src/";

        static string Root([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));

        [Fact]
        public void EveryLvrLevelOfTheNy8EditorsTablesBuilds()
        {
            // HwOptionNy8ViewModelBase's static constructor builds these tables before any NY8
            // editor opens; the view model names WPF types, so its entries are built here as it
            // builds them.
            var source = File.ReadAllText(Path.Combine(Root(), Part + "HWOptionsNY8/ViewModel/HwOptionNy8ViewModelBase.StaticTables.cs"));
            var entries = Regex.Matches(source, @"new LvrConfig\(LvrVoltage\.(\w+), new bool\[\] \{([^}]*)\}, (true|false)\)").Cast<Match>().ToList();
            Assert.NotEmpty(entries);
            foreach (var entry in entries)
            {
                var level = (LvrVoltage)Enum.Parse(typeof(LvrVoltage), entry.Groups[1].Value);
                var table = entry.Groups[2].Value.Split(',').Select(flag => bool.Parse(flag.Trim())).ToArray();
                Assert.Equal(level, new LvrConfig(level, table, bool.Parse(entry.Groups[3].Value)).DefaultLvr);
            }

            // LvrIrcTable51K at F_131072: 4.8 V by default, which the warning scale lacks.
            var high = new LvrConfig(LvrVoltage.V_4_8, new[] { false, false, false, false, false, false, false, false, true, true, false }, false);
            Assert.Equal(LvrVoltage.NA, high.WarningLvr);
        }

        [Fact]
        public void IspPanelSelectsTheFixedFlashSizeOfEachMaskItIsGiven()
        {
            // HwOptionNx1ViewModel.Load hands each loaded body to the panel: here one whose mask
            // fixes a 16 Mb SPI flash, then one whose mask fixes 8 Mb.
            var panel = new IspOptionViewModel();
            panel.TargetMaskRom = Mask(16);
            panel.TargetMaskRom = Mask(8);

            Assert.Equal("8 Mb", panel.SpiFlashSizes[panel.SelectedSpiFlashSizeIndex]);
            Assert.False(panel.CanSelectSpiFlashSize);
        }

        static Nx1MaskRom Mask(ulong megabits)
        {
            var body = (Nx1MaskRom)FormatterServices.GetUninitializedObject(typeof(Nx1MaskRom));
            typeof(MicronMaskRomBase).GetProperty(nameof(MicronMaskRomBase.SpiFlashRomSize)).SetValue(body, megabits * 1024 * 1024);
            return body;
        }
    }
}
