/*
 * Result record for one split entry, exposed to COM through a dual class interface. Mute entries
 * carry ICTime as MuteTime with empty names, while voice entries carry a path and a time of zero.
 */
using System;
using System.Runtime.InteropServices;
using Quaneno.Audio.Nyw;

namespace Quaneno.QSound.WSK.Util
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class SplitReport
    {
       
        public SplitReport(SectionType type, string fileName, string Path, float Time, int SampleCount, bool isRepeat )
        {
            Type = type;
            MuteTime = Time;
            VoicePath = Path;
            this.SampleCount = SampleCount;
            IsRepeat = isRepeat;
            VoiceName = fileName;
        }

        public SectionType Type { get; private set; }
        public float MuteTime { get; private set; }
        public string VoiceName { get; private set; }
        public string VoicePath { get; set; }
        public bool IsRepeat { get; private set; }
        public int SampleCount { get; private set; }
    }
}
