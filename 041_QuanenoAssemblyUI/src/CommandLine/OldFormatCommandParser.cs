/*
 * Turns old-style command-line arguments into settings on a Project. The constructor builds a
 * lookup from each OptionKey's lowercased Description text to that key. Parse then joins the
 * arguments back into one text per "/option", because a file name with spaces arrives split across
 * several arguments. ReadOption pulls a name and an optional "=value" out of each text, and
 * ProcessOption applies the result to the project. Source files named with "/o" are only collected
 * at first; after every argument has been read they are sorted with .asm files first and then
 * added to the project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using Quaneno.Assembly.UI.Core;
using Quaneno.Util;

namespace Quaneno.Assembly.UI.CommandLine;

internal class OldFormatCommandParser
{
    private readonly string[] _args;
    private readonly Project _project;
    private readonly Dictionary<string, OptionKey> _optionTypeMap;

    /// <summary>
    /// Matches "/name = value". The name starts with a letter and may go on with letters, digits,
    /// '_' or '-'. The value group takes the rest of the text, spaces included, so "/o=my file.asm"
    /// gives name "o" and value "my file.asm".
    /// </summary>
    private readonly Regex equalRegex = new Regex(@"/([a-zA-Z][a-zA-Z0-9_\-]*)[ \t]*=[ \t]*(.+)");
    /// <summary>
    /// Tried only when the "=" form failed; it captures the bare option name, which is then used
    /// with an empty value.
    /// </summary>
    private readonly Regex simpleRegex = new Regex(@"/([a-zA-Z][a-zA-Z0-9_\-]*)");

    /// <summary>
    /// Source files from "/o" options wait here until the end of Parse, so they can be reordered
    /// before the project sees them.
    /// </summary>
    private readonly List<string> _fileList = new List<string>();

    public OldFormatCommandParser(string[] args, Project project)
    {
        _args = args;
        _project = project;

        // Keys are the lowercased Description strings, and ProcessOption lowercases the name
        // before looking it up, so "/B" and "/b" both reach BinaryFileOutput.
        _optionTypeMap = new Dictionary<string, OptionKey>();
        // Looping over the values as int works because OptionKey has the default int underlying
        // type.
        foreach (int v in Enum.GetValues(typeof(OptionKey)))
        {
            var k = (OptionKey) v;
            var s = EnumEx.GetDescription(k);
            s = s.ToLower();
            _optionTypeMap[s] = k;
        }
    }

    #region Parse Command Line

    /// <summary>
    ///     因為舊版格式無法區分檔名空白，所以全部連在一起
    ///     直到遇到 /option 的時候再進行分析。
    /// </summary>
    public void Parse()
    {
        // Holds the option text gathered so far; it is flushed to ReadOption each time a new "/"
        // argument starts.
        var prevText = "";
        foreach (var option in _args)
        {
            if (option.StartsWith("/"))
            {
                // 為相容性考量，/option=value可以沒有空白
                ReadOption(prevText);
                prevText = option;
            }
            else
            {
                // A non-option argument is joined with one space, so the arguments "/o=C:\My" and
                // "Files\a.asm" rebuild "/o=C:\My Files\a.asm".
                prevText += " " + option;
            }
        }

        // The last option is never followed by another "/" argument, so it has to be flushed here.
        ReadOption(prevText);

        ////為了讓EX檔的順序透過Cmd安裝時可以正確，把cmd的檔案順序整理了一下
        _fileList.Sort(new SourceCompare());

        // Files reach the project only here, after all arguments are read and the list has been
        // sorted with SourceCompare.
        foreach (var file in _fileList)
            _project.AddFile(file);
    }

    /// <summary>
    /// Returns at once on empty text, which is the case for the first flush before any option. The
    /// "=" form is tried before the bare form, and text that matches neither is dropped.
    /// </summary>
    private void ReadOption(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;

        var match = equalRegex.Match(text);
        if (match.Success)
        {
            ProcessOption(match.Groups[1].Value, match.Groups[2].Value);
            return;
        }

        match = simpleRegex.Match(text);
        if (match.Success)
            ProcessOption(match.Groups[1].Value, "");
    }

    /// <summary>
    /// Names not found in the map are ignored without error. Known keys that have no case below
    /// (for example Bin, BinChunk, CaseSensitive, FullList) are accepted but change nothing.
    /// </summary>
    private void ProcessOption(string key, string value)
    {
        key = key.ToLower();
        if (!_optionTypeMap.TryGetValue(key, out var optionKey))
            return;

        // 當需要額外處理時，都寫在這
        switch (optionKey)
        {
            case OptionKey.UnlockRsvMem:
                _project.Data.UnlockRsvMem = true;
                break;
            case OptionKey.NoCfgBlk:
                _project.Data.NoCfgBlk = true;
                break;
            case OptionKey.Define:
                ParsePreDefine(value);
                break;
            // Three different option names, "/bypass", "/hide" and "/mini", all set the same
            // Bypass flag.
            case OptionKey.Bypass:
            case OptionKey.Hide:
            case OptionKey.Mini:
                _project.Data.Bypass = true;
                break;
            case OptionKey.NoHtml:
                _project.Data.CheckList = false;
                break;
            case OptionKey.Tool:
                _project.Data.Client = value;
                break;
            case OptionKey.Host:
                _project.Data.ToolName = value;
                break;
            // The value is split into a name and a folder, so "out\prog.bin" gives OutputFilename
            // "prog" and OutputDir "out". ForceFileName is set as well.
            case OptionKey.BinaryFileOutput:
                _project.Data.OutputFilename = Path.GetFileNameWithoutExtension(value);
                _project.Data.OutputDir = Path.GetDirectoryName(value);
                _project.Data.ForceFileName = true;
                break;
            case OptionKey.ConfigBlockFile:
                _project.SetCbFile(value);
                break;
            case OptionKey.ConfigBlockPredefine:
                _project.Data.CbPredefine = true;
                break;
            // This entry is only queued; Parse adds it to the project after sorting.
            case OptionKey.SourceFile:
                _fileList.Add(value);
                break;
            case OptionKey.IcBody:
                _project.SetBody(value);
                break;
            case OptionKey.ScriptOption:
                _project.Data.LinkScriptFile = value;
                break;
            // GetBoolValue maps only the exact words "true" and "enable" to true, so any other
            // value switches the checksum off.
            case OptionKey.ProgChecksum:
                _project.Data.ProgramChecksum = GetBoolValue(value);
                break;
            case OptionKey.CodeChecksum:
                _project.Data.CodeChecksum = GetBoolValue(value);
                break;
            // IncDir, DisableWarning and LibFile may be given more than once, and each occurrence
            // adds one more entry.
            case OptionKey.IncDir:
                _project.Data.IncDir.Add(value);
                break;
            case OptionKey.PackageTestMode:
                _project.Data.PackageTestMode = true;
                break;
            case OptionKey.DebugInfoFormat:
                _project.Data.DebugInfoFormat = GetIntValue(value);
                break;
            case OptionKey.FpgaEnable:
                _project.Data.FpgaFile = true;
                break;
            // A value that is not a number adds warning 0.
            case OptionKey.DisableWarning:
                _project.Data.DisableWarning.Add(GetIntValue(value));
                break;
            case OptionKey.Language:
                _project.Data.GuiLanguage = value;
                break;
            case OptionKey.IxbeZo_OptimizeMPG:
                _project.Data.IxbeZo_OptimizeMPG = true;
                break;
            case OptionKey.LibFile:
                _project.Data.LicenseFile.Add(value);
                break;
        }
    }

    /// <summary>
    /// Reads "NAME" or "NAME:VALUE". "FOO" gives FOO=1, "FOO:5" gives 5, and "FOO:x" falls back to
    /// 1. Any segments after the second are ignored, and a bare "/i" adds an empty name with value
    /// 1.
    /// </summary>
    private void ParsePreDefine(string text)
    {
        var element = text.Split(':');
        if (element.Length == 0)
            return;

        if (element.Length == 1)
        {
            _project.Data.ExternDefinition.Add(element[0], 1);
            return;
        }

        if (!int.TryParse(element[1], out var val))
            val = 1;
        _project.Data.ExternDefinition.Add(element[0], val);
    }

    /// <summary>
    /// Returns 0 for empty or non-numeric text, so "/dbgfmt=x" sets format 0.
    /// </summary>
    private int GetIntValue(string text)
    {
        if (int.TryParse(text, out var value))
            return value;
        return 0;
    }

    /// <summary>
    /// The match is exact and case-sensitive. "TRUE", "yes" or an empty value all give false.
    /// </summary>
    private bool GetBoolValue(string text)
    {
        if (text == "true")
            return true;
        if (text == "enable")
            return true;
        if (text == "false")
            return false;
        if (text == "disable")
            return false;
        return false;
    }

    #endregion

    #region source file sort

    /// <summary>
    /// Puts files ending in ".asm" (the extension is compared without regard to case) before all
    /// others. Two files of the same kind compare as equal.
    /// </summary>
    private class SourceCompare : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            var isAsm0 = x.EndsWith(".asm", StringComparison.OrdinalIgnoreCase);
            var isAsm1 = y.EndsWith(".asm", StringComparison.OrdinalIgnoreCase);
            if (isAsm0 && !isAsm1)
                return -1;
            if (!isAsm0 && isAsm1)
                return 1;
            return 0;
        }
    }

    #endregion

    #region command enum

    /// <summary>
    /// Each Description is the option name as typed after "/" on the command line, for example "o"
    /// for a source file and "i" for a define.
    /// </summary>
    private enum OptionKey
    {
        [Description("b")]
        BinaryFileOutput,

        [Description("bin")]
        Bin,

        [Description("binchunk")]
        BinChunk,

        [Description("bypass")]
        Bypass,

        [Description("c")]
        CaseSensitive,

        [Description("codechecksum")]
        CodeChecksum,

        [Description("d")]
        CodeNumber,

        [Description("f")]
        ConfigBlockFile,

        [Description("cb-def")]
        ConfigBlockPredefine,

        [Description("fpga")]
        FpgaEnable,

        [Description("fulllist")]
        FullList,

        [Description("hide")]
        Hide,

        [Description("host")]
        Host,

        [Description("i")]
        Define,

        [Description("incdir")]
        IncDir,

        [Description("mini")]
        Mini,

        [Description("nocfgblk")]
        NoCfgBlk,

        [Description("nohtml")]
        NoHtml,

        [Description("o")]
        SourceFile,

        [Description("p")]
        IcBody,

        [Description("progchecksum")]
        ProgChecksum,

        [Description("script")]
        ScriptOption,

        [Description("t")]
        CheckListOption,

        [Description("tool")]
        Tool,

        [Description("unlockresvmem")]
        UnlockRsvMem,

        [Description("pkgtstmd")]
        PackageTestMode,

        [Description("dbgfmt")]
        DebugInfoFormat,

        [Description("w-no")]
        DisableWarning,

        [Description("lang")]
        Language,

        [Description("mpg-5d")]
        IxbeZo_OptimizeMPG,

        [Description("lib-file")]
        LibFile
    }

    #endregion
}
