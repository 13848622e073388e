/*
 * Holds the description of one audio split: its section type, its inclusive start and end
 * positions, its real time, ICTime, sample count, source file name and repeat flag. Type,
 * positions, time and repeat flag can only be set through a constructor. ICTime, SampleCount and
 * FileName stay writable afterwards.
 */
using Quaneno.Audio.Nyw;
using NywSection = Quaneno.Audio.Nyw.NywSection;

namespace Quaneno.Audio.WSK.Util
{
    public class SplitInformation
    {
        public SplitInformation(NywSection.SectionType type, int StartLocation, int Endlocation, double RealTime, int ICTime, int SampleCount, string FileName, bool isRepeat)
        {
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
        /// The shorter constructor leaves FileName null and IsRepeat false.
        /// </summary>
        public SplitInformation(NywSection.SectionType type, int StartLocation, int Endlocation, double RealTime, int ICTime, int SampleCount)
        {
            this.IsRepeat = false;
            this.Type = type;
            this.StartLoc = StartLocation;
            this.EndLoc = Endlocation;
            this.Time = RealTime;
            this.ICTime = ICTime;
            this.SampleCount = SampleCount;
        }

        public NywSection.SectionType Type
        {
            get;
            private set;
        }

        public int StartLoc  
        {
            get;
            private set;    
        }

        public int EndLoc
        {
            get;
            private set;
        }

        public int Length
        {
          get
          {
           // Both ends are inclusive, so StartLoc 10 and EndLoc 19 give a Length of 10, and equal
           // ends give 1.
           return this.EndLoc - this.StartLoc + 1;
          }

        }

        public double Time
        {
            get;
            private set;
        }

        public int  ICTime
        {
            get;
            set;
        }

        public int SampleCount
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        public bool IsRepeat
        {
            get;
            private set;
        }
    }
}
