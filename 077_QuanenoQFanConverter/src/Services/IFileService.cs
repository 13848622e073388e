/*
 * Supplies the file paths a conversion uses: a working directory with settable working file names,
 * and read-only target names for bin, pack bin, HTML and SPI outputs.
 */
using System;

using Quaneno.Core;

using Quaneno.Chips.Gui;

namespace Quaneno.QFan.Converter.Services {
    interface IFileService {
        String WorkingDirectory { get; }
        /// <summary>
        /// The Working names have setters and can be reassigned, while every Target name is
        /// get-only.
        /// </summary>
        String WorkingBinFileName { get; set; }
        String WorkingPackBinFileName { get; set; }
        String WorkingSpiBinFileName { get; set; }
        String WorkingSpiRawFileName { get; set; }
        String TargetBinFileName { get; }
        String TargetPackBinFileName { get; }
        String TargetHtmlFileName { get; }
        String TargetPackHtmlFileName { get; }
        String TargetSpiDirectory { get; }
        String TargetSpiProjectFileName { get; }
        String TargetSpiBinFileName { get; }
        String TargetSpiRawFileName { get; }
        String TargetSpiHtmlFileName { get; }
    }
}
