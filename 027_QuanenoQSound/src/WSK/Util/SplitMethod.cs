/*
 * Loads a wave file with its cue and segment data in the constructor, builds a plan of voice and
 * mute entries from the segments, and writes each distinct voice section to its own wave file.
 * Split and GetSplitSampleCount rebuild the plan on every call. A file without segments is treated
 * as one voice section.
 */
using Quaneno.QSound.WSK.Collection;
using Quaneno.QSound.WSK.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Nyw = Quaneno.Audio.Nyw;

namespace Quaneno.QSound.WSK.Util;

public class SplitMethod {
    private readonly SegmentCollection segments;
    private List<SplitInformation> SplitReport;
    private readonly WSKFile splitFile;
    private readonly byte[] data;
    private readonly string filePath;


    private float TrimmedCount;

    /// <summary>
    /// Any failure while opening or reading is swallowed, which leaves splitFile, data or segments
    /// null; later calls then depend on which reads succeeded.
    /// </summary>
    public SplitMethod(string FilePath) {
        BaseTime = 8192;
        try {
            filePath = FilePath;
            splitFile = new WSKFile(FilePath);
            splitFile.ReadCue();
            data = splitFile.ReadData();
            segments = splitFile.ReadSegment();
            splitFile.Close();
        } catch {
        }
    }

    public int BaseTime { get; set; }

    public int GetSplitSampleCount() {
        if (segments == null) {
            // Without segments, all the data counts as one section; for example, 4000 bytes with
            // BlockAlign 2 give 2000 samples.
            return data.Length / splitFile.BlockAlign;
        }

        int result = 0;
        CreateSplitInformation();
        List<string> names = new List<string>();
        // Where is evaluated lazily, so each name added inside the loop filters later entries. A
        // voice file used several times counts once, and mute entries never count.
        foreach (SplitInformation item in this.SplitReport.Where(r => r.Type == Nyw.SectionType.Voice && !names.Contains(r.FileName))) {
            result += item.SampleCount;
            names.Add(item.FileName);
        }

        return result;
    }

    public List<SplitReport> Split(bool CreateTempFile) {
        List<SplitReport> spt = new List<SplitReport>();
        if (segments == null) {
            string tempPath = TempFileManager.RequestTempFilePath("wav");
            splitFile.CombineDataToWave(data, tempPath);
            spt.Add(new SplitReport(Nyw.SectionType.Voice, Path.GetFileName(filePath), tempPath, 0f, data.Length / splitFile.BlockAlign, false));
            return spt;
        }

        CreateSplitInformation();
        Dictionary<string, string> fileNames = new Dictionary<string, string>();
        string tmpPath;
        foreach (SplitInformation t in this.SplitReport) {
            switch (t.Type) {
                case Nyw.SectionType.Voice: {
                    if (!fileNames.ContainsKey(t.FileName)) {

                        // The first time a name appears, its samples are written either to a temp
                        // file or to name.wav next to the source. Later entries with that name
                        // reuse the same path.
                        string folder = Path.GetDirectoryName(filePath) + Path.DirectorySeparatorChar;
                        tmpPath = folder + t.FileName + ".wav";
                        if (CreateTempFile) {
                            tmpPath = TempFileManager.RequestTempFilePath("tmp");
                        } else if (!IsInsideFolder(folder, tmpPath)) {
                            throw new InvalidDataException("Invalid section file name: " + t.FileName);
                        }

                        fileNames[t.FileName] = tmpPath;
                        byte[] fileData = new byte[t.Length * splitFile.BlockAlign];

                        // Sections are measured in samples and data in bytes. For example,
                        // StartLoc 1000, Length 500 and BlockAlign 2 copy 1000 bytes starting at
                        // byte 2000.
                        Array.Copy(data, (t.StartLoc * splitFile.BlockAlign), fileData, 0, fileData.Length);
                        splitFile.CombineDataToWave(fileData, tmpPath);
                    }

                    spt.Add(new SplitReport(Nyw.SectionType.Voice, t.FileName, fileNames[t.FileName], 0f, t.SampleCount, t.IsRepeat));
                }
                break;
                case Nyw.SectionType.Mute: {
                    // Mute entries write no file; their ICTime becomes the report's time. Sections
                    // of any other type add nothing.
                    spt.Add(new SplitReport(Nyw.SectionType.Mute, string.Empty, string.Empty, t.ICTime, t.SampleCount, t.IsRepeat));
                }
                break;
            }
        }

        return spt;
    }

    private static bool IsInsideFolder(string folder, string path) {
        string root = Path.GetFullPath(folder);
        // The trailing separator stops a sibling such as /data/ab from matching the folder
        // /data/a.
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) {
            root += Path.DirectorySeparatorChar;
        }
        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    public string Decoder() {
        string strDecoderPath = string.Empty;
        if (splitFile != null) {
            strDecoderPath = TempFileManager.RequestTempFilePath("wav");
            splitFile.CombineDataToWave(data, strDecoderPath);
        }
        return strDecoderPath;
    }

    private void CreateSplitInformation() {
        TrimmedCount = 0f;
        this.SplitReport = new List<SplitInformation>();
        for (int i = 0; i < this.segments.Count; i++) {
            Segment s = this.segments[i];
            bool isRepeat = false;
            // A segment counts as repeated when it holds several sections, or when its one
            // section's name differs from the file section at the same index. Sections must
            // therefore be indexable by segment position, and every section of the segment gets
            // the same flag.
            if (s.Data.Length > 1) {
                isRepeat = true;
            } else if (s.Data.Length == 1 && s.Data[0].FileName != this.splitFile.Sections[i].FileName) {
                isRepeat = true;
            }
            foreach (Section element in s.Data) {
                this.SplitReport.Add(this.GetSplitInformation(element, isRepeat));
            }
        }
    }
    private SplitInformation GetSplitInformation(Section section, bool isRepaet) {
        Nyw.SectionType type = Nyw.SectionType.Voice;
        if (section.Type == Nyw.SectionType.Mute) {
            type = Nyw.SectionType.Mute;
        }

        int startLocation = section.Offset;
        int endLocation = section.Offset + section.Length - 1;
        double realTime = ((double)(section.Length * 1000d)) / this.splitFile.SampleRate;
        long iCTime = 0;
        if (section.Type == Nyw.SectionType.Mute) {
            // Mute length becomes whole BaseTime units of microseconds, and the remainder
            // accumulates across mutes. For example, 1000 samples at 16000 Hz is 62500 µs, which
            // is 7 units with 5156 left over. A second such mute brings the remainder to 10312,
            // which adds an eighth unit and leaves 2120.
            iCTime = ((section.Length * 1000000L) / this.splitFile.SampleRate) / BaseTime;
            TrimmedCount += ((section.Length * 1e+006f) / this.splitFile.SampleRate) % BaseTime;
            int counte = (int)(Math.Floor(TrimmedCount / BaseTime));
            if (counte > 0) {
                iCTime += counte;
                TrimmedCount %= BaseTime;
            }

            return new SplitInformation(type, startLocation, endLocation, realTime, (int)iCTime * BaseTime, section.Length, section.FileName, isRepaet);
        }

        return new SplitInformation(type, startLocation, endLocation, realTime, (int)iCTime * BaseTime, section.Length, section.FileName, isRepaet);
    }
}
