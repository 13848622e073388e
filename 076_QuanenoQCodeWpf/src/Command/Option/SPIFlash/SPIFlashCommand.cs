/*
 * Generic SPI flash option command: it finds the ports of SPI pins tagged with SPI index 1 or 2,
 * shows them with the count of SPI pins, and after confirmation writes SPI1 and SPI2 assignments
 * by the active count left in the dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.Option;
using Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash;
using Quaneno.QCode.Wpf.View.Option.SPIFlash;
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode.Wpf.Command.Option.SPIFlash
{
	class SPIFlashCommand : SectionCommand
	{
        public override void Run()
        {
            IList<IoPin> spiPins = CurrentProject.IoPinManager.GetPins(IOPinUsedType.SPI);

            SPIFlashViewModel vm = new SPIFlashViewModel(CurrentProject.IoPinManager);

            foreach (var item in spiPins)
            {
                // The pin's properties come back through the out dictionary; the SPI index key is
                // checked before the cast, and the cast expects a boxed int.
                CurrentProject.IoPinManager.GetPin(item, out Dictionary<string, object> dicProperties);

                if(dicProperties.ContainsKey(Quaneno.QCode.Core.IoDirectTokens.SPI_INDEX))
                {
                    // A later pin with the same index overwrites an earlier port; indexes other
                    // than 1 and 2 are ignored.
                    if ((int)dicProperties[Quaneno.QCode.Core.IoDirectTokens.SPI_INDEX] == 1)
                    {
                        vm.Spi1Port = item.Port;
                    }

                    if ((int)dicProperties[Quaneno.QCode.Core.IoDirectTokens.SPI_INDEX] == 2)
                    {
                        vm.Spi2Port = item.Port;
                    }
                }
            }

            vm.ActiveSpiCount = spiPins.Count;

            if (!ShowDialog<SPIFlashWindow>(vm, true))
                return;

            var valsSpi = new List<VariableAssignStatementContent>();

            // For a count outside 0 to 2 no case matches, and an empty array is passed to
            // ReplaceOptionStatements.
            switch (vm.ActiveSpiCount)
            {
                // With zero active, both names get a null value and a false flag; with one, only
                // SPI2 does; with two, both carry their port text.
                case 0:
                    valsSpi.AddRange(new[]{
                        new VariableAssignStatementContent("SPI1", null, false),
                        new VariableAssignStatementContent("SPI2", null, false)
                    });
                    break;
                case 1:
                    valsSpi.AddRange(new[]{
                        new VariableAssignStatementContent("SPI1", vm.Spi1Port.ToString()),
                        new VariableAssignStatementContent("SPI2", null, false)
                    });
                    break;
                case 2:
                    valsSpi.AddRange(new[]{
                        new VariableAssignStatementContent("SPI1", vm.Spi1Port.ToString()),
                        new VariableAssignStatementContent("SPI2", vm.Spi2Port.ToString())
                    });
                    break;
            }

			LayoutManager.ReplaceOptionStatements(valsSpi.ToArray());
		}
    }
}
