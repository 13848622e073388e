/*
 * Wraps a ROM writer device that only supports downloads. It offers a plain program download and
 * an SPI flash download, each sent through the device's IDownloadabledDevice interface with the
 * main window as owner. Unlike the emulator wrapper, it does no resets, holds no debugger and
 * never sets IsBusy.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Service.Debug;
using Quaneno.USBClassLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Quaneno.QCode.Wpf.Service.Device
{
    class NYRomterImplement : AbsDebugDevice, ISolsaTiaice
    {
        public NYRomterImplement(IDevice device, DeviceTypes type)
        {
            this.Device = device;

            this.DeviceType = type;
        }

        public IDevice Device { get; }

        public DeviceTypes DeviceType { get; }

        public bool SupportFamily(ChipFamily family)
        {
            return SupportList.Contains(family);
        }

        public IDeviceResult Download(DownloadOptions options)
        {
            // Returns the device result unchanged, including null, and lets exceptions propagate,
            // so callers must handle both.
            return (this.Device as IDownloadabledDevice).Download(options.BinPath, Application.Current.MainWindow);
        }

        public bool DownloadSpiFlash(DownloadOptions options)
        {
            try
            {
                // Any exception here, including a failed cast, is caught below and reported as
                // message M0047 with a false result.
                var excuseResult = (this.Device as IDownloadabledDevice).Download(options.SPIPath, Application.Current.MainWindow);

                if (excuseResult == null)
                {
                    MessageService.Show("M0041");
                    return false;
                }

                if (excuseResult.Success == false)
                {
                    MessageService.ShowDialog(excuseResult.Messages, MessageBoxButton.OK, MessageBoxImage.Error, Application.Current.MainWindow);
                    return false;
                }

                return true;

            }
            catch
            {
                MessageService.Show("M0047");
                return false;
                
            }
            
        }

        
        /// <summary>
        /// Lists four families; NYOCEAN and NY9T are left out.
        /// </summary>
        static IList<ChipFamily> SupportList { get; } = new List<ChipFamily>()
        {
            ChipFamily.NY4SE , ChipFamily.NY5 , ChipFamily.NY6  ,ChipFamily.VALRATRA,
        };
    }
}
