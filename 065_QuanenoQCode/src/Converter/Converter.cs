/*
 * Converts a QCode source to another body by handing it to the plugin of the source's chip family.
 * Convert takes the source body from the file's first icbody line. It then asks that family's
 * plugin manager for a converter between source and target bodies, and returns NotSupported when
 * the family is All or no converter comes back.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Plugins;
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.Resources;

#endregion

namespace Quaneno.QCode.Converter
{
    public class QcConvertConfig : IQcConvertConfig
    {
        public string Tool { get; set; }
        public string SourceFileName { get; set; }
        public string TargetFileName { get; set; }
        public IMaskRom TargetBody { get; set; }

        public IEnumerable<Tuple<PinName, PinName>> PinRemapping { get; set; }
        public int MidiOutputSampleRate { get; set; }
        public string ExternalIdb3FileName { get; set; }
        public ResourceSession ResourceSession { get; set; }

        public List<Tuple<Type, object>> ServiceInstance { get; } = new List<Tuple<Type, object>>();

        public string Lang { get; set; }
    }

    public class QcConverter
    {
        /// <summary>
        /// \w* also matches an empty name, so a line "icbody =" still counts as the body line.
        /// </summary>
        private static Regex bodyRegex = new Regex(@"^\s*icbody\s*=\s*(?<BODY>\w*)\s*",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public QcConvertResult Convert(QcConvertConfig config)
        {
            var srcMask = findBody(config.SourceFileName);

            if (srcMask.Family != ChipFamily.All)
            {
                // GetPlugin throws for a family without a plugin, and nothing here catches it.
                var plugin = PluginController.Instance.GetPlugin(srcMask.Family);
                var manager = plugin.Manager.CreateQcConverter(srcMask, config.TargetBody);

                if (manager != null)
                {

                    return manager.Convert(config);
                }
            }

            return new QcConvertResult
            {
                Result = CompileResultCode.NotSupported
            };
        }

        private IMaskRom findBody(string filename)
        {
            // A missing file throws here, so the exception reaches the caller of Convert.
            var lines = File.ReadAllLines(filename);

            foreach (var line in lines)
            {
                var mch = bodyRegex.Match(line);
                if (!mch.Success)
                    continue;
                var bodyName = mch.Groups["BODY"].Value;

                 // The first matching line decides, whatever body name it gives; later icbody
                 // lines are ignored.
                 return MaskRomManager.GetBody(bodyName);
            }

            return MaskRomManager.GetBody("");
        }
    }
}
