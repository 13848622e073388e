/*
 * Derives NX1 output names from a sub-patch. Each file name is a fixed prefix plus the sub-patch's
 * current Name, with every character other than an ASCII letter or digit replaced by an
 * underscore, so "Piano 1" becomes Env_Piano_1. SubpatchName keeps the name given at construction.
 */
using Quaneno.Audio.Idb2;
using System.Text.RegularExpressions;

namespace Quaneno.MIDIConverter.Core;

internal class NxVariableName
{
    private const string EnvAppendText = "Env_";
    private const string PcmAppendText = "PCM_";
    private const string UlawAppendText = "ULAW_";

    internal NxVariableName(string originalSubPatchName, SubPatchDataBase reNamesubPatch)
    {
        SubpatchName = originalSubPatchName;
        _reNamesubPatch = reNamesubPatch;
    }

    internal string SubpatchName { get; }

    private readonly SubPatchDataBase _reNamesubPatch;

    /// <summary>
    /// A new Regex is built on every access.
    /// </summary>
    private static Regex _namingRuleRegex => new Regex(@"[^a-zA-Z\d]");

    internal string SourceName => _reNamesubPatch.SourceFileInfo.Name;

    internal string EnvFileName => _namingRuleRegex.Replace(EnvAppendText + _reNamesubPatch.Name, "_");

    internal string PcmFileName => _namingRuleRegex.Replace(PcmAppendText + _reNamesubPatch.Name, "_");

    internal string UlawFileName => _namingRuleRegex.Replace(UlawAppendText + _reNamesubPatch.Name, "_");
}
