/*
 * Splits a WSK file into per-section WAV files and returns a report of voice and mute entries. The
 * constructor reads cues, data and segments once and closes the file; it swallows any failure, so
 * fields read after the failure stay null. CreateSplitInformation flattens the segments into a
 * SplitInformation list, marks repeated sections, and rounds each mute length down to whole
 * BaseTime units while carrying the remainders across mutes. Split and GetSplitSampleCount rebuild
 * that list on every call, and Split writes each distinct voice file once, reusing its path for
 * later repeats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.WSK.Core;
using Quaneno.Audio.WSK.Collection;
using Quaneno.Util;
using NywSection = Quaneno.Audio.Nyw.NywSection;

namespace Quaneno.Audio.WSK.Util
{

    public class SplitMethod
    {
        private readonly SegmentCollection segments;
        /// <summary>
        /// Rebuilt from scratch by CreateSplitInformation on every call to Split or
        /// GetSplitSampleCount.
        /// </summary>
        private List<SplitInformation> SplitReport;
        private readonly WSKFile splitFile;

        private readonly byte[] data;
        private readonly string filePath;
        /// <summary>
        /// Microseconds of mute time left over after rounding down to whole BaseTime units, carried
        /// from one mute section to the next.
        /// </summary>
        private float TrimmedCount;


        public SplitMethod(string FilePath)
        {
            // Set before the try, so BaseTime keeps its default even when loading fails.
            this.BaseTime = 8192;
            try
            {
                this.filePath = FilePath;
                this.splitFile = new WSKFile(FilePath);
                this.splitFile.ReadCue();
                this.data = this.splitFile.ReadData();
                this.segments = this.splitFile.ReadSegment();
                this.splitFile.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 每個分割的基礎時間(uSec)
        /// </summary>
        public int BaseTime { get; set; }

        /// <summary>
        /// 取得split後的取樣數
        /// </summary>
        /// <returns></returns>
        public int GetSplitSampleCount()
        {
            //沒有切段
            if (this.segments == null)
            {
                // Without segments the whole buffer counts, e.g. 88200 bytes with BlockAlign 2
                // give 44100 samples.
                return this.data.Length / this.splitFile.BlockAlign;
            }

            int count = 0;
            this.CreateSplitInformation();
            List<string> names = new List<string>();

            // Where is evaluated lazily item by item while names grows inside the loop, so a later
            // voice entry whose FileName was already counted is skipped, and each voice file's
            // samples count once.
            foreach (SplitInformation info in this.SplitReport.Where(r => r.Type == NywSection.SectionType.Voice && !names.Contains(r.FileName)))
            {
                count += info.SampleCount;
                names.Add(info.FileName);
            }

            return count;
        }

        /// <summary>
        /// 執行Split
        /// </summary>
        /// <param name="CreateTempFile">
        /// true:產生在暫存檔
        /// false:產生在原檔案所在的目錄
        /// </param>
        /// <returns>
        /// 產生的報表
        /// </returns>
        public List<SplitReport> Split(bool CreateTempFile)
        {
            List<SplitReport> report = new List<SplitReport>();

            //沒有切段
            if (this.segments == null)
            {
                // Without segments, the whole buffer is written to one temporary WAV and reported
                // as a single non-repeated voice entry named after the source file.
                string tempFilePath = TempFileManager.RequestTempFilePath("wav");
                this.splitFile.CombineDataToWave(this.data, tempFilePath);
                report.Add(new SplitReport(NywSection.SectionType.Voice, Path.GetFileName(this.filePath), tempFilePath, 0f, this.data.Length / splitFile.BlockAlign, false));
                return report;
            }
            else
            {
                this.CreateSplitInformation();
                // Maps each section file name to the path it was written to, so repeated sections
                // reuse the first file.
                var splitedVoiceSectionCache = new Dictionary<string, string>();
                foreach (SplitInformation info in this.SplitReport)
                {

                    switch (info.Type)
                    {
                        // Only the first occurrence of a file name is written, by default to
                        // <source folder>/<FileName>.wav; later occurrences only add a report
                        // entry.
                        case NywSection.SectionType.Voice:
                            //沒有寫過才要寫檔
                            if (!splitedVoiceSectionCache.ContainsKey(info.FileName))
                            {
                                //目標的檔案位址
                                string destPath = Path.GetDirectoryName(this.filePath) + Path.DirectorySeparatorChar + String.Format("{0}.wav", info.FileName);

                                //產生在暫存檔
                                if (CreateTempFile)
                                {
                                    destPath = TempFileManager.RequestTempFilePath("tmp");
                                }
                                else if (!IsInsideFolder(Path.GetDirectoryName(this.filePath), destPath))
                                {
                                    // When writing beside the source, a FileName that resolves
                                    // outside the source folder, e.g. one containing ..\, is
                                    // rejected before anything is written.
                                    throw new InvalidDataException(String.Format("Invalid section file name: {0}", info.FileName));
                                }

                                // The cache entry is added before the bytes are written; a failed
                                // write therefore propagates out of Split with the entry already
                                // added.
                                splitedVoiceSectionCache[info.FileName] = destPath;

                                //分割的Byte數
                                byte[] outBytes = new byte[info.Length * this.splitFile.BlockAlign];
                                // Copies Length * BlockAlign bytes starting at StartLoc *
                                // BlockAlign, e.g. StartLoc 1000, Length 500 and BlockAlign 2 copy
                                // 1000 bytes from byte 2000.
                                Array.Copy(this.data, info.StartLoc * this.splitFile.BlockAlign, outBytes, 0, outBytes.Length);

                                //寫檔
                                this.splitFile.CombineDataToWave(outBytes, destPath);
                            }

                            //加入報表
                            report.Add(new SplitReport(NywSection.SectionType.Voice, info.FileName, splitedVoiceSectionCache[info.FileName], 0f, info.SampleCount, info.IsRepeat));
                            break;

                        case NywSection.SectionType.Mute:
                            // Mute entries carry the rounded ICTime and the sample count but no
                            // file name or path.
                            report.Add(new SplitReport(NywSection.SectionType.Mute, String.Empty, String.Empty, info.ICTime, info.SampleCount, info.IsRepeat));
                            break;

                    }
                }
                return report;
            }
        }

        /// <summary>
        /// The appended separator stops a sibling folder from matching, e.g. C:\audio2\x.wav does
        /// not start with C:\audio\; the comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseDir = Path.GetFullPath(folder + Path.DirectorySeparatorChar);
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes the whole decoded buffer to a new temporary WAV and returns its path, or an empty
        /// string when the WSKFile could not be created.
        /// </summary>
        public string Decoder()
        {
            string tempFilePath = string.Empty;

            if (this.splitFile != null)
            {
                tempFilePath = TempFileManager.RequestTempFilePath("wav");
                this.splitFile.CombineDataToWave(this.data, tempFilePath);
            }

            return tempFilePath;
        }

        /// <summary>
        /// 依照segments建立SplitInformation
        /// </summary>
        private void CreateSplitInformation()
        {
            // The remainder is reset so that each rebuild starts with no carried time.
            TrimmedCount = 0f;
            this.SplitReport = new List<SplitInformation>();

            bool Repeat;
            for (int i = 0; i < this.segments.Count; i++)
            {
                Segment sg = this.segments[i];
                Repeat = false;

                // A segment is a repeat when it holds more than one section, or one section whose
                // name differs from the file's section at the same index; segment i is compared
                // with section i.
                if (sg.Data.Length > 1)
                {
                    Repeat = true;
                }
                else if (sg.Data.Length == 1 && sg.Data[0].FileName != this.splitFile.Sections[i].FileName)
                {
                    Repeat = true;
                }

                foreach (Section s in sg.Data)
                {
                    this.SplitReport.Add(this.GetSplitInformation(s, Repeat));
                }
            }
        }

        /// <summary>
        /// 計算譕一片段的取樣行為和平均資訊
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        private SplitInformation GetSplitInformation(Section section, bool isRepaet)
        {
            NywSection.SectionType type = NywSection.SectionType.Voice;
            if (section.Type == NywSection.SectionType.Mute)
            {
                type = NywSection.SectionType.Mute;
            }

            int start = section.Offset;
            int end = (section.Offset + section.Length) - 1;
            // Length in milliseconds, e.g. 11025 samples at 22050 Hz give 500.
            double len = (section.Length * 1000.0) / this.splitFile.SampleRate;

            long count = 0;//靜音的基礎時間數
            // Mute time in microseconds is divided into whole BaseTime units, e.g. 22050 samples
            // at 22050 Hz are 1,000,000 us, which gives 122 units of 8192 with 576 us left over.
            if (section.Type == NywSection.SectionType.Mute)
            {
                //計算靜音片段時間
                count = section.Length * 1000000L / this.splitFile.SampleRate / (long)this.BaseTime;
                // Leftovers accumulate in float; once they reach a full BaseTime one unit is added
                // and only the remainder is kept, e.g. 15 mutes leaving 576 each sum to 8640,
                // giving one extra unit with 448 carried.
                this.TrimmedCount += section.Length * 1e+06f / this.splitFile.SampleRate % this.BaseTime;//浮點數 * 1e+06
                int deff = (int)Math.Floor((double)(this.TrimmedCount / this.BaseTime));
                if (deff > 0)
                {
                    count += deff;
                    this.TrimmedCount %= this.BaseTime;
                }

                // The reported mute time is count * BaseTime, e.g. 122 units give 999,424 us.
                return new SplitInformation(type, start, end, len, (int)(count * this.BaseTime), section.Length, section.FileName, isRepaet);
            }
            else
            {
                // Voice entries keep count at 0, so their reported time is 0.
                return new SplitInformation(type, start, end, len, (int)(count * this.BaseTime), section.Length, section.FileName, isRepaet);
            }

        }
    }
}
