/*
 * Runs an FDB download for a console caller. Execute stops with a console error message at the
 * first failed check: the device can't write EV data, doesn't support the bin file's chip family,
 * has no program type selected, or fails the write preview. When every check passes, it starts an
 * FdbDownloadAction with the bin file and config, sends device progress to the console and reports
 * a failed result as an error.
 */
using System;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.QWriter.Actions;

namespace Quaneno.QWriter.Core
{
    internal class FdbDownloadConsole : AbsDeviceDownloadConsole
    {
        public FdbDownloadConsole( IWriter_Device device, absBinFile binFile, WriterConfigData configData )
            : base( device, binFile, configData )
        {
        }

        public override void Execute()
        {
            var device = CurrentDevice;
            if( !device.SupportEvWriter )
            {
                ConsoleReturn.ErrorMessage( MessageTable.DEVICE_NOT_SUPPORT_OPERATION );
                return;
            }

            if( !device.SupportEvBody( CurrentBinFile.BinFile.Chip.ChipFamily ) )
            {
                ConsoleReturn.ErrorMessage( MessageTable.DeviceNotSupportIC );
                return;
            }
            if( ConfigData.DeviceAction.DeviceProgramType == DeviceProgramType.Unknown )
            {
                ConsoleReturn.ErrorMessage( MessageTable.SelectItem );
                return;
            }

            // The preview is given the registry reminder date. Any result other than Ok aborts
            // with the preview's own message, so the action below is never created.
            var writePreviewResult = device.WritePreview( CurrentBinFile, RegistryService.RemindDate );
            if( writePreviewResult.ResultType != PreviewResultType.Ok )
            {
                ConsoleReturn.ErrorMessage( writePreviewResult.Message );
                return;
            }

            FdbDownloadAction action = new FdbDownloadAction( CurrentDevice.Device ) { SetLanguage = Language, CreateThread = false };
            action.ActionStarted += FdbActionStarted;
            action.ActionEnded += FdbActionEnded;
            action.Execute( CurrentBinFile, ConfigData );
        }

        private void FdbActionStarted( Quaneno.USBClassLibrary.IDevice device )
        {
            // A new handler is added to the device each time the action starts. It passes only the
            // total progress value to the console.
            device.ProgressValueChanged += ( progress ) =>
            {
                ConsoleReturn.Progress( progress.TotalValue );
            };
        }

        private void FdbActionEnded( ActionResult actionResult )
        {
            // A successful result prints nothing here; only a failure message reaches the console.
            if( !actionResult.Success )
            {
                ConsoleReturn.ErrorMessage( actionResult.Message );
            }
        }
    }
}
