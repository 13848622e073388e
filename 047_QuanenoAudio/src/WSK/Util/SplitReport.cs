/*
 * One entry of a split result, exposed to COM through an auto-dual class interface. Voice entries
 * carry the section name and the path of the written file with MuteTime 0, and mute entries carry
 * an empty name and path with their rounded mute time. Only VoicePath can be reassigned after
 * construction.
 */
using System;
using Quaneno.Audio.Nyw;
using NywSection = Quaneno.Audio.Nyw.NywSection;

namespace Quaneno.Audio.WSK.Util
{
    /// <summary>
    /// split完後回傳的報表
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class SplitReport
    {
        public SplitReport(NywSection.SectionType type, string fileName, string Path, float Time, int SampleCount, bool isRepeat)
        {
            this.Type = type;
            this.MuteTime = Time;
            this.VoicePath = Path;
            this.SampleCount = SampleCount;
            this.IsRepeat = isRepeat;
            this.VoiceName = fileName;
        }

        public NywSection.SectionType Type { get; private set; }
        public float MuteTime { get; private set; }
        public string VoiceName { get; private set; }
        public string VoicePath { get; set; }
        public bool IsRepeat { get; private set; }
        public int SampleCount { get; private set; }
    }
}
