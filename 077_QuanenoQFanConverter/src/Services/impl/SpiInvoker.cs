/*
 * Forwards SPI project operations to a DomainApi instance that every SpiInvoker shares through
 * static fields. Each constructor call checks the installed SPI encoder version. It creates and
 * loads a new DomainApi when none exists or the version changed, disposing the old one.
 * BuildProject keeps the build's error text in LastErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.SpiEncoder.Domain;
using Quaneno.Tools;

namespace Quaneno.QFan.Converter.Services.impl
{
    internal class SpiInvoker : ISpiInvoker
    {
        private static DomainApi _domain;
        private static ProductVersion _spiVersion;

        public SpiInvoker()
        {
            refreshDomainApi();
        }

        public string LastErrorMessage { get; private set; }

        public IEnumerable<ToolFunction> GetSupportFunctions()
        {
            return _domain.GetSupportFunction();
        }

        public bool GenerateEmptyProjectFile(string spiProjectFileName, ChipFamily family)
        {
            return _domain.GenerateEmptyProjectFile(spiProjectFileName, family);
        }

        public bool AddUserDefineSection(string spiProjectFileName, IEnumerable<string> sectionFileNames, int alignment)
        {
            return _domain.AddUserDefinedSection(spiProjectFileName, sectionFileNames.ToList(), alignment);
        }

        public bool BuildProject(string spiProjectFileName, string targetBinFileName, IProgressHandler progress)
        {
            // LastErrorMessage is overwritten on every build, successful ones included.
            OperationResult_Second result = _domain.Build(spiProjectFileName, targetBinFileName, progress);
            LastErrorMessage = result.ErrorMessage;
            return result.Success;
        }

        private void refreshDomainApi()
        {
            IToolInfo tool = ToolInfoManager.GetInfo(ToolId.SpiEncoder);
            if (_domain == null)
            {
                _domain = new DomainApi();
                _domain.Load(null);
                _spiVersion = tool.Version;
                return;
            }
            if (_spiVersion.CompareTo(tool.Version, true) != 0)
            {
                _domain?.Dispose();
                _domain = new DomainApi();
                _domain.Load(null);
                _spiVersion = tool.Version;
            }
        }
    }
}
