using System;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter
{
    /// <summary>
    /// What one conversion works on: the project model, the source file the outputs go beside,
    /// and how it reports progress.
    /// </summary>
    public class ConvertConfig : IConvertConfig
    {
        /// <summary>
        /// Written into the built bin as the tool that made it.
        /// </summary>
        public string ToolName { get; set; }

        /// <summary>
        /// Keeps the intermediate files in a "build" folder beside the source.
        /// </summary>
        public bool EngineerMode { get; set; }

        public bool GenerateResource { get; set; }

        public string SourceFileName { get; set; }

        public QFanModel Model { get; set; }

        public IProgressHandler Progress { get; set; }
    }
}
