/*
 * Read-only settings for a conversion: tool name, mode flags, source file name, the model and a
 * progress handler.
 */
using System;
using Quaneno.Core;
using Quaneno.Chips.Gui;

namespace Quaneno.QFan.Converter.Services {
    interface IConvertConfig {
        String ToolName { get; }
        Boolean EngineerMode { get; }
        Boolean GenerateResource { get; }
        String SourceFileName { get; }
        QFanModel Model { get; }
        IProgressHandler Progress { get; }
    }
}
