/*
 * Converts a single .vio resource into one .vdx file when it is paired with a vdx config. The
 * source is copied under a random name into a fresh resource slot and its channel labels are
 * collected. Ports are then built from the config's pin labels and handed to Ny9TActionConverter
 * in single-file mode, and the resulting bytes are written as a VdxFile. Success and failure both
 * return a VdxConvertResult that carries the labels and the slot, and the caller's progress is
 * driven to 100 either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Resources.Converters;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Action;
using System.IO;
using Quaneno.ActionConverter.Action;
using Quaneno.Signal;
using Quaneno.ActionConverter;

namespace Quaneno.QCode.Compiler.NY9T.Resources
{
    class NY9TVdxConverter : AbstractResourceConverter
    {
        protected override bool Support(Quaneno.Resources.Resource src, Quaneno.Resources.ResourceConvertConfig config)
        {
            return src is SingleVioResource &&
                    config is NY9TVdxConvertConfig;
        }

        protected override IResourceConvertResult Convert(Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            // These checks repeat the Support test and throw for any other pair before the typed
            // overload below does the work.
            if (!(src is SingleVioResource))
            {
                throw new ArgumentException("not vio source");
            }
            if (!(config is NY9TVdxConvertConfig))
            {
                throw new ArgumentException("not vdx config");
            }
            return this.Convert(src as SingleVioResource, config as NY9TVdxConvertConfig, context);
        }

        private IResourceConvertResult Convert(SingleVioResource src, NY9TVdxConvertConfig config, ConvertContext context)
        {
            var slotProvider = context.Provider.GetService<IResourceSlotProvider>();
            var resourceSlot = slotProvider.Request();
            var vioFileName = Path.Combine(resourceSlot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".vio"));
            File.Copy(src.SourceFileName, vioFileName);

            var labels = new List<QCodeActionEntry>();

            var vioInput = new VioFile();
            vioInput.Load(vioFileName);

            foreach (var entry in vioInput.Channels)
            {
                labels.Add(new QCodeActionEntry(entry.Label, entry.Name));
            }

            List<String> portLabels = new List<string>()
            {
                "A", "B", "C", "D", "E", "F"
            };

            var converter = new Ny9TActionConverter();

            var settings = new ConvertSettings();

            List<string> portNames = new List<string>();
            // Port names come from the name of each distinct Port value with its first character
            // removed. The lookup below instead takes the letter at the value's integer position
            // in portLabels, so the two must agree or the dictionary lookup throws.
            foreach (var m in config.PinLabels.Select(o => o.Item1.Port).Distinct().Select(o => o.ToString().Substring(1)))
            {
                portNames.Add(m);
            }

            Dictionary<string, Port> ports = new Dictionary<string, Port>();
            List<Port> lstPorts = new List<Port>();

            foreach (var portName in portNames)
            {
                // Each port is created with 4 as its second argument. The pin index taken from
                // Feet must fall within that port's Pins.
                var port = new Port(portName, 4);
                ports.Add(portName, port);
                lstPorts.Add(port);
            }

            foreach (var labelEntry in config.PinLabels)
            {
                var port = ports[portLabels[(int)labelEntry.Item1.Port]];
                var portIndex = string.Format("{0}", portLabels[(int)labelEntry.Item1.Port]);
                var pinIndex = labelEntry.Item1.Feet;
                var label = labelEntry.Item2;

                port.Pins[pinIndex].CorrespondingActionLabel = label;
            }

            #region convert
            // Converter progress goes through a RangeProgressHandler spanning 0 to 90 of the
            // caller's progress. The final 100 is reported directly once the result is ready.
            var convertProgress = (IProgressHandler)new NullProgressHandler();
            if (context.Progress != null)
            {
                convertProgress = new RangeProgressHandler(context.Progress, 0, 90);
            }

            settings.PortsState = new PortsState();
            settings.FrameRate = config.Resolution;
            // The config timebase is in microseconds and is divided by 1000 in float arithmetic,
            // so 125 becomes 0.125.
            settings.TimeBase = (double)(config.TimebaseInUs / 1000F);
            settings.Type = ConvertFileType.SingleFile;
            settings.Period = config.Compression;
            settings.Extension = config.EnableExtension;
            settings.OutputListFile = true;
            settings.ListFileDirectory = resourceSlot.Path;
            settings.MultiChannelListFileName = Path.ChangeExtension(vioFileName, ".vdxlst");
            settings.ProgressChange += (s, o) =>
                {
                    convertProgress.ProgressChange(o.ProgressPercentage);
                };
            foreach (var port in lstPorts)
            {
                settings.PortsState.Ports.Add(port);
            }

            var vdxOutputFileName = Path.Combine(resourceSlot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".vdx"));

            Dictionary<string, List<byte>> datas;
            // Only the Result field decides failure. The failure result keeps the labels but has
            // no TargetFileName, and progress still jumps to 100.
            if (converter.Convert(settings, new VioFile(vioFileName).Channels, out datas).Result == ConverterResults.Failed)
            {
                var r = new VdxConvertResult(resourceSlot)
                {
                    Success = false
                };

                r.AddLabels(labels);
                if (context.Progress != null)
                {
                    context.Progress.ProgressChange(100);
                }
                return r;
            }
            else
            {
                #region 生成vdx文件
                var datasFlatten = new List<byte>();

                // Byte lists from every entry are concatenated in the dictionary's enumeration
                // order, and entries whose list is null are skipped.
                foreach (var data in datas)
                {
                    if (data.Value != null)
                    {
                        datasFlatten.AddRange(data.Value);
                    }
                }
                // When no bytes were produced, a fixed four-byte sequence is written instead, so
                // the vdx file always holds data.
                if (datasFlatten.Count == 0)
                {
                    datasFlatten.AddRange(new byte[] { 0x80, 0x03, 4, 0x01 });
                }

                // The file header repeats the settings given to the converter, with double
                // division used for the timebase here.
                var vdx = new VdxFile()
                {
                    Info =
                    {
                        FrameRate = config.Resolution,
                        TimeBase = config.TimebaseInUs / 1000.0,
                        Period = config.Compression
                    }
                };
                vdx.Datas = datasFlatten.ToArray();

                SignalFileManager.Write(vdxOutputFileName, vdx);

                var finalResult = new VdxConvertResult(resourceSlot)
                {
                    TargetFileName = vdxOutputFileName,
                    Success = true
                };
                finalResult.AddLabels(labels);

                if (context.Progress != null)
                {
                    context.Progress.ProgressChange(100);
                }

                return finalResult;
                #endregion
            }
            #endregion
        }
    }
}
