/*
 * Edits the ISP options (mode, UART baud rate, SPI flash size) in a dialog and writes three option
 * statements. Each value is passed as null when it is not in effect.
 */
using Quaneno.QCode.Wpf.ViewModel.Option.ISP;
using Quaneno.QCode.Wpf.View.Option.ISP;
using Quaneno.QCode.Core.Token;
using Quaneno.Util;
using Quaneno.QCode.Core.Project;
using System.Collections.Generic;
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode.Wpf.Command
{
    internal class ISPCommand : SectionCommand
    {
        public override void Run()
        {
            var model = new ISPViewModel()
            {
                ModeList = new List<ISPMode> { ISPMode.UART, ISPMode.SPI },
                Mode = CurrentProject.Options.ISP.Mode,
                BaudRate = CurrentProject.Options.ISP.UART_Baudrate.ToString(),
                FlashSize = CurrentProject.Options.ISP.SPIFlash,
            };
            // When the chip reports an SPI flash size, the dialog is locked to that single size
            // and ignores the project's saved value.
            if (CurrentProject.CurrentChip.SPI_Flash_Size > 0)
            {
                model.FlashSize = (FlashSizeType)(int)CurrentProject.CurrentChip.SPI_Flash_Size;
                model.FlashSizeList = new List<FlashSizeType> { (FlashSizeType)(int)CurrentProject.CurrentChip.SPI_Flash_Size };
            }
            if (ShowDialog<ISPWindow>(model, true))
            {
                // Size text is produced only when BaudRateEnable is set and the size is not
                // Size_0Mbit. The enum value is shifted right by 20 bits, so a value of 8388608
                // gives 8 and the text "8Mbit".
                string size = model.BaudRateEnable && model.FlashSize != FlashSizeType.Size_0Mbit ? $"{(int)model.FlashSize >> 20}Mbit" : null;
                // UART mode is passed as null, and so is the baud rate when it is disabled. Only
                // the other modes write their description text.
                LayoutManager.ReplaceOptionStatements(
                    new VariableAssignStatementContent(Tokens_ISP.Mode, model.Mode != ISPMode.UART ? model.Mode.GetDescription() : null),
                    new VariableAssignStatementContent(Tokens_ISP.UART_Baudrate, model.BaudRateEnable ? $"{model.BaudRate}bps" : null),
                     new VariableAssignStatementContent(Tokens_ISP.SPI_Falsh_Size, size)
                );
            }

        }
    }
}
