/*
 * Describes one entry of a split plan: an inclusive sample range, its duration in milliseconds, a
 * time rounded to the device time base, the sample count, the source name and whether the section
 * repeats.
 */
using Quaneno.Audio.Nyw;

namespace Quaneno.QSound.WSK.Util;
public class SplitInformation {
    public SplitInformation(SectionType type, int StartLocation, int Endlocation, double RealTime, int ICTime, int SampleCount, string FileName, bool isRepeat) {
        this.Type = type;
        this.StartLoc = StartLocation;
        this.EndLoc = Endlocation;
        this.Time = RealTime;
        this.ICTime = ICTime;
        this.SampleCount = SampleCount;
        this.FileName = FileName;
        this.IsRepeat = isRepeat;
    }
    /// <summary>
    /// This overload leaves FileName null and IsRepeat false.
    /// </summary>
    public SplitInformation(SectionType type, int StartLocation, int Endlocation, double RealTime, int ICTime, int SampleCount) {
        IsRepeat = false;
        this.Type = type;
        this.StartLoc = StartLocation;
        this.EndLoc = Endlocation;
        this.Time = RealTime;
        this.ICTime = ICTime;
        this.SampleCount = SampleCount;
    }

    public SectionType Type { get; private set; }

    public int StartLoc { get; }
    public int EndLoc { get; }
    /// <summary>
    /// The range is inclusive: StartLoc 100 and EndLoc 199 give 100 samples.
    /// </summary>
    public int Length { get { return this.EndLoc - this.StartLoc + 1; } }
    public double Time { get; private set; }

    public int ICTime { get; set; }

    public int SampleCount { get; set; }

    public string FileName { get; set; }

    public bool IsRepeat { get; private set; }
}
