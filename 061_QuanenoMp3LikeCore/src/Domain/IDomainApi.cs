/*
 * Entry point that a loaded domain exposes: its AppDomain, a Load step, and per-chip-family
 * builders, import/export handlers and SPI project path lookup.
 */
using System;
using System.Collections.Generic;
using Quaneno.Mp3Like.Core.Build;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;

namespace Quaneno.Mp3Like.Core.Domain
{
    public interface IDomainApi
    {
        AppDomain GetDomain();
        IBuild GetBuilder(NyChipFamily chipFamily);
        bool Load();
        IImportExportFile GetImportExportProject(NyChipFamily chipFamily);
        List<string> GetSpiProjectPaths(string qcPath, NyChipFamily chipFamily);
    }
}
