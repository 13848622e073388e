/*
 * Converts a single .vio resource into one .vix file per channel when it is paired with a vix
 * config. It copies the source into a fresh resource slot, collects the channel labels and runs
 * Ny9TActionConverter in each-pin-file mode. It then writes each channel's bytes beside the copied
 * .vio and records each label and file in a VixConvertResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.Action;
using Quaneno.ActionConverter.Action;
using System.IO;
using Quaneno.Signal;
using Quaneno.QCode.Compiler.Model;
using Quaneno.ActionConverter;

namespace Quaneno.QCode.Compiler.NY9T.Resources
{
    class NY9TVixConverter : AbstractResourceConverter
    {
        protected override bool Support(Quaneno.Resources.Resource src, Quaneno.Resources.ResourceConvertConfig config)
        {
            return src is SingleVioResource &&
                    config is NY9TVixConvertConfig;
        }

        protected override IResourceConvertResult Convert(Quaneno.Resources.Resource src, Quaneno.Resources.ResourceConvertConfig config, ConvertContext context)
        {
            if (!(src is SingleVioResource))
            {
                throw new ArgumentException("not .vio file");
            }
            if (!(config is NY9TVixConvertConfig))
            {
                throw new ArgumentException("not .vix config");
            }

            return this.Convert(src as SingleVioResource, config as NY9TVixConvertConfig, context);
        }

        private IResourceConvertResult Convert(SingleVioResource src, NY9TVixConvertConfig config, ConvertContext context)
        {
            var slotProvider = context.Provider.GetService<IResourceSlotProvider>();
            var resourceSlot = slotProvider.Request();
            var vioFileName = Path.Combine(resourceSlot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".vio"));
            File.Copy(src.SourceFileName, vioFileName);

            if (context.Progress != null)
            {
                context.Progress.ProgressChange(0);
            }

            var labels = new List<QCodeActionEntry>();

            var vioInput = new VioFile();
            vioInput.Load(vioFileName);

            foreach (var entry in vioInput.Channels)
            {
                labels.Add(new QCodeActionEntry(entry.Label, entry.Name));
            }

            if (context.Progress != null)
            {
                context.Progress.ProgressChange(10);
            }

            var settings = new ConvertSettings();

            var convProgress = (IProgressHandler)(new NullProgressHandler());
            if (context.Progress != null)
            {
                // Progress reads 0 at the start and 10 after the labels are read. During
                // conversion it runs from 10 to 40 through RangeProgressHandler, then climbs from
                // 50 while files are written, and ends at 100.
                convProgress = new RangeProgressHandler(context.Progress, 10, 40);
            }

            var converter = new Ny9TActionConverter();
            settings.FrameRate = config.Resolution;
            // Timebase is divided by 1000 to give the converter's TimeBase, so 250 becomes 0.25.
            settings.TimeBase = config.Timebase / 1000.0;
            settings.Period = config.Compression;
            settings.OutputListFile = true;
            settings.ListFileDirectory = resourceSlot.Path;
            settings.Extension = config.EnableExtension;
            settings.Type = ConvertFileType.EachPinFile;

            settings.ProgressChange += (sender, o) =>
                {
                    convProgress.ProgressChange(o.ProgressPercentage);
                };
            Dictionary<string, List<byte>> datas = null;
            // On failure the result has no entries or labels, and the caller's progress is set
            // straight to 100.
            if (converter.Convert(settings, vioInput.Channels, out datas).Result == ConverterResults.Failed)
            {
                if (context.Progress != null)
                {
                    context.Progress.ProgressChange(100);
                }

                return new VixConvertResult(resourceSlot)
                {
                    Success = false
                };
            }

            // Success starts false and is set true only after the loop has written and recorded
            // every file.
            var finalResult = new VixConvertResult(resourceSlot)
            {
                Success = false,
            };


            // Integer division spreads 50 percentage points over the files. For example, 3 labels
            // give 16 each, so the reports are 66, 82 and 98 before the final 100.
            int eachFileRatio = 50 / labels.Count;
            int startPostProcess = 50;
            foreach (var label in labels)
            {
                // ChangeExtension swaps .vio for .{Label}.vix, so abc.vio with label L1 becomes
                // abc.L1.vix in the same slot directory.
                var vixFileName = Path.ChangeExtension(vioFileName, String.Format(".{0}.vix", label.Label));

                // Converter output is looked up by channel name, not by label, so every channel
                // name must be a key in datas.
                var vixFile = new VixFile()
                {
                    Datas = datas[label.Name].ToArray()
                };
                SignalFileManager.Write(vixFileName, vixFile);
                if (context.Progress != null)
                {
                    context.Progress.ProgressChange(startPostProcess + eachFileRatio);
                }
                startPostProcess += eachFileRatio;

                finalResult.AddEntry(label, vixFileName);
            }
            finalResult.Success = true;

            if (context.Progress != null)
            {
                context.Progress.ProgressChange(100);
            }

            return finalResult;
        }
    }
}
