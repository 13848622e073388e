/*
 * Keeps the memory-usage panel in step with the selected chip and the latest build. When the
 * current chip changes, each section takes its size and visibility from the chip spec and its
 * usage is reset. When a build completes, the used sizes and the recommended IC and flash texts
 * are filled from the build's extra results. When the file name changes, the usage is cleared
 * again. If a build lacks a RAM or SPI flash result, that section's used size drops to zero
 * instead of keeping the previous figure.
 */
using System.Threading;
using System.Windows;

using GalaSoft.MvvmLight.CommandWpf;

using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.ViewModel.Infoamtion.ROM;

using MemoryModel = Quaneno.QCode.Wpf.ViewModel.Infoamtion.Chip.MemoryModel;
using Flash_SPI0 = Quaneno.QCode.Wpf.ViewModel.Infoamtion.Flash.InfoModel_SPI0;
using Flash_SPI1 = Quaneno.QCode.Wpf.ViewModel.Infoamtion.Flash.InfoModel_SPI1;
using Quaneno.QCode.Wpf.ViewModel.Infoamtion.Chip;

namespace Quaneno.QCode.Wpf.ViewModel
{
    public class MemoryInfoViewModel : GalaSoft.MvvmLight.ViewModelBase
    {

        public  ROMInfo      ROM { get; } = new ROMInfo();
        public  MemoryModel  RAM { get; } = new MemoryModel();
        public  MemoryModel  Flash { get; } = new MemoryModel();

        public  Flash_SPI0  SPI0 { get; } = new Flash_SPI0();
        public  Flash_SPI1  SPI1 { get; } = new Flash_SPI1();
        
        public  RecommendInfo   RecommendIC { get; } = new RecommendInfo() { Label = "Recommended IC" };
        public  RecommendInfo   RecommendFlash { get; } = new RecommendInfo() { Label = "Recommended Flash" };
        
        public MemoryInfoViewModel(FileService filer, BuildService builder)
        {
            // The constructor only wires up three inputs (chip changes, finished builds and
            // file-name changes), so the panel shows nothing until one of them fires.
            CodeBodySpecTree.CurrentChipChanged += CodeBodySpecTree_CurrentChipChanged;
            builder.BuildCompleted += Builder_BuildCompleted;
            filer.OnFileNameChanged += (e) => Clear();
        }

        private void    Builder_BuildCompleted(Compiler.IBuildingResult e)
        {
            // ROM, SPI0 and SPI1 receive their build results exactly as given, null included,
            // while RAM and Flash are null-checked here.
            ROM.SetUsed(e.GetExtraResult<Compiler.IRomUsageResult>());

            Compiler.IRamUsageBuildingResult    ramResult = e.GetExtraResult<Compiler.IRamUsageBuildingResult>();
            if(ramResult != null)
            {
                // The maximum from the build result replaces the value that Initialize took from
                // the chip spec.
                RAM.MaxSize = ramResult.MaxRamSizeInByte;
                RAM.UsedSize = ramResult.RamSizeInByte;
            }
            else    { RAM.UsedSize = 0; }

            Compiler.ISpiFlashBuildingResult    spiResult = e.GetExtraResult<Compiler.ISpiFlashBuildingResult>();
            if(spiResult != null)
            {
                Flash.MaxSize = spiResult.MaxSpiSizeInByte;
                Flash.UsedSize = spiResult.UsedSpiSizeInByte;
            }
            else    { Flash.UsedSize = 0; }

            // SPI0 receives the same SPI flash result that filled Flash above.
            SPI0.SetUsed(spiResult);
            SPI1.SetUsed(e.GetExtraResult<Compiler.ISpi1FlashBuildingResult>());

            Compiler.IRecommendedBodyResult     recommendIC = e.GetExtraResult<Compiler.IRecommendedBodyResult>();
            Compiler.IRecommendedSpiFlashResult recommendFlash = e.GetExtraResult<Compiler.IRecommendedSpiFlashResult>();
            
            // When the build gives no recommendation, the text is set to empty.
            RecommendIC.Text = (recommendIC == null) ? string.Empty : recommendIC.Body.Id.ToString();
            RecommendFlash.Text = (recommendFlash == null) ? string.Empty : recommendFlash.SPIFlash;
        }

        private void    CodeBodySpecTree_CurrentChipChanged(ChipBody e)
        {
            // When the event arrives on a thread other than the UI thread, the handler calls
            // itself again through the dispatcher and returns, so Initialize and Clear run only on
            // the UI thread.
            if(App.Current.Dispatcher.Thread != Thread.CurrentThread)
            {
                App.Current.Dispatcher.Invoke(() => { CodeBodySpecTree_CurrentChipChanged(e); });

                return;
            }
            
            // Initialize runs before Clear, so the sections are first sized for the new chip and
            // then start with zero usage.
            Initialize(e);
            Clear();
        }
        private void    Initialize(ChipBody bodySpec)
        {
            ROM.Initialize(bodySpec);

            RAM.MaxSize = bodySpec.RAMSize;
            RAM.Visible = bodySpec.Supports((QCodeFunction)16);

            // Flash is shown only when the hardware function is supported and QCode function 512
            // is not. The same 512 check decides between RecommendIC and RecommendFlash below, so
            // exactly one of the two recommendation boxes is visible.
            Flash.Visible = bodySpec.Supports((HardwareFunction)21) && bodySpec.Supports((QCodeFunction)512) == false;
            // Integer division by 8; for example, 8192 becomes 1024.
            Flash.MaxSize = (int)(bodySpec.MicronMaskRom.SpiFlashRomSize / 8);
            SPI0.Initialize(bodySpec);

            SPI1.Initialize(bodySpec);

            RecommendIC.Visible = bodySpec.Supports((QCodeFunction)512) == false;
            RecommendFlash.Visible = bodySpec.Supports((QCodeFunction)512);
        }

        /// <summary>
        /// Resets the used figures and the recommendation texts but keeps the maximum sizes and
        /// visibility set by Initialize.
        /// </summary>
        private void    Clear()
        {
            ROM.Clear();
            RAM.UsedSize = 0;
            Flash.UsedSize = 0;
            SPI0.Clear();
            SPI1.Clear();

            RecommendIC.Text = string.Empty;
            RecommendFlash.Text = string.Empty;
        }
    }
}
