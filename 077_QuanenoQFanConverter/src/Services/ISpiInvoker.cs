/*
 * Drives an SPI project tool: lists supported functions, creates an empty project for a chip
 * family, adds aligned sections, and builds it into a bin file.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.QFan.Converter.Services {
    interface ISpiInvoker {
        String LastErrorMessage { get; }
        IEnumerable<ToolFunction> GetSupportFunctions();
        Boolean GenerateEmptyProjectFile(String spiProjectFileName, ChipFamily family);

        Boolean AddUserDefineSection(String spiProjectFileName, IEnumerable<String> sectionFileName, Int32 alignment);
        Boolean BuildProject(String spiProjectFileName, String targetBinFileName, IProgressHandler progress);

    }
}
