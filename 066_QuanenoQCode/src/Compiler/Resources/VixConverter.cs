/*
 * Converts a .vio action file into one .vix signal file per channel. The source is copied into a
 * slot from IResourceSlotProvider and the channel labels and names are read from it. NY4Converter
 * then produces a byte list for each channel name. Each list is written next to the working copy
 * and registered on a VixConvertResult, which owns the slot and deletes it on disposal.
 */
using Quaneno.ActionConverter;
using Quaneno.ActionConverter.Action;
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;
using Quaneno.Signal;
using Quaneno.Signal.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Compiler.Resources
{
    #region converter

    class VixConverter : AbstractResourceConverter
    {
        protected override bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config)
        {
            return (src is SingleVioResource) && (config is VixConvertConfig);
        }

        protected override IResourceConvertResult Convert(Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            if (!(src is SingleVioResource))
            {
                throw new ArgumentException("not .vio file");
            }
            if (!(config is VixConvertConfig))
            {
                throw new ArgumentException("not .vix config");
            }

            return Convert(src as SingleVioResource, config as VixConvertConfig, context);
        }

        IResourceConvertResult Convert(SingleVioResource src, VixConvertConfig config, ConvertContext context)
        {
            var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            var wdir = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".vio"));
            File.Copy(src.SourceFileName, wdir);
            context.Progress?.ProgressChange(5);


            var labels = new List<QCodeActionEntry>();

            var vio = new Quaneno.Action.VioFile();
            vio.Load(wdir);
            foreach (var e in vio.Channels)
            {
                labels.Add(new QCodeActionEntry(e.Label, e.Name));
            }

            IProgressHandler convProg = new NullProgressHandler();
            if (context.Progress != null)
            {
                // Converter progress is mapped through a RangeProgressHandler given 1 and 70,
                // leaving the rest for writing files.
                convProg = new RangeProgressHandler(context.Progress, 1, 70);
            }

            NY4Converter nyconv = new NY4Converter();
            ConvertSettings settings = new ConvertSettings();

            settings.FrameRate = config.Resolution;
            // The timebase is divided by 1000, for example 2500 becomes 2.5.
            settings.TimeBase = config.Timebase / 1000.0;
            settings.Period = config.Compression;
            settings.OutputListFile = true;
            settings.ListFileDirectory = slot.Path;
            settings.Extension = false;
            settings.Type = ConvertFileType.None;
            settings.ProgressChange += (sender, p) => { convProg.ProgressChange(p.ProgressPercentage); };


            Dictionary<string, List<byte>> result = null;
            // Unlike the .vdx path, this converts the already loaded vio.Channels. A failed result
            // keeps the slot, so its disposal still removes the working copy.
            if (nyconv.Convert(settings, vio.Channels, out result).Result == ConverterResults.Fail)
            {
                context.Progress?.ProgressChange(100);
                return new VixConvertResult(slot) { Success = false };
            }

            // write signal file
            var success = new VixConvertResult(slot) { Success = true };

            // Splits the last 30 percent among the channels; integer division leaves a remainder,
            // so progress may stop short of 100 until the final call, and zero channels leaves it
            // at 70 until then.
            int delta = labels.Count == 0 ? 0 : 30 / labels.Count;
            int progress = 70;
            foreach (var label in labels)
            {
                // The label goes between the base name and the extension, so working copy x.vio
                // and label L1 give x.L1.vix; a repeated label writes to the same file.
                var outfilename = Path.ChangeExtension(wdir, "." + label.Label + ".vix");
                var data = new VixFile();
                // result must hold a list under every channel Name, or this lookup throws
                // KeyNotFoundException.
                data.Datas = result[label.Name].ToArray();
                SignalFileManager.Write(outfilename, data);
                success.AddEntry(label, outfilename);
                context.Progress?.ProgressChange(progress + delta);
                progress += delta;
            }

            context.Progress?.ProgressChange(100);
            return success;
        }
    }

    #endregion
}
