/*
 * Describes a file-backed section: path option, name, audio type, write time, length, encoding
 * flag and Wait.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QTone.Core
{
    internal interface IFileSection
    {
        RuleOption_Section<String> Path { get; } 
        String FileName { get; }
        FileType AudioType { get; }
        DateTime LastWriteTime { get; }
        int FileLength { get; }
        bool IsEncodeing { get;}
        void Wait();
    }
}
