/*
 * Shares one action file's parsed channels, frame rate and time base among the sections that point
 * at it. It also tracks the file's path, size and last write time.
 */
using Quaneno.Action.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Core;

public class ActionSource
{
    public List<IChannel> ActionChannels
    {
        get;
        private set;
    } = [];

    internal ActionSource(Rules.RulesTable ruleTable)
    {
        // The path option receives this instance and the rule table. The change hook below keeps
        // LastWriteTime in step with the file on disk.
        Path = new(string.Empty, true, ItemType.ActionSectionPath, this, ruleTable);

        Path.ValueChanged += Path_ValueChanged;
    }


    public RuleOption_ActionSource<string> Path { get; }
    public bool IsVirtualPath { get; set; }

    internal void ModifyActionSourceData(List<IChannel> actionLabel, double frameRate, double timeBase)
    {
        ActionChannels = actionLabel;
        FrameRate = frameRate;
        TimeBase = timeBase;
    }

    public DateTime LastWriteTime { get; internal set; }

    /// <summary>
    /// Sets the time first, then swaps the channel list and timing values in one step.
    /// </summary>
    internal void Reload(DateTime lastWriterTime, List<IChannel> actionLabel, double frameRate, double timeBase)
    {
        LastWriteTime = lastWriterTime;
        ModifyActionSourceData(actionLabel, frameRate, timeBase);
    }


    private void Path_ValueChanged(string? oldValue, string? newValue)
    {
        // Virtual paths and missing files leave LastWriteTime unchanged.
        if (!IsVirtualPath && System.IO.File.Exists(newValue))
        {
            LastWriteTime = System.IO.File.GetLastWriteTime(newValue);
        }

    }

    public long FileSize { get; internal set; }
    public double FrameRate { get; private set; }
    public double TimeBase { get; private set; }

    public void ChangeRuleTable(Rules.RulesTable ruleTable)
    {
        Path.ChangeRuleTable(ruleTable);
    }

}
