/*
 * Divides a sound file into Voice and Mute sections at its cue points and merges Voice sections
 * shorter than 256 samples into a neighbour. It then names the Voice sections and resizes the
 * file's Segment list to match the section count. Split is the entry point and runs these steps in
 * that order; naming reads and extends the file's SubFileNames list.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Nyw;
using Quaneno.QSound.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.QSound.Factory
{
    class SplitFactory
    {
        public static void Split(QSoundFile file,TrimConfigure configure)
        {
            // Without cues the whole file becomes a single section, which is never merged.
            if(file.CuePoints.Count < 1)
                file.Sections = new SectionCollection { GetSection(file, 0, file.Samples.Count, configure) };
            else
            {
                file.Sections = GetSectionCollection(file,configure);
                TrimSectionColleciton(file.Sections, configure);
            }
            SetVoiceSectionFileName(file);
            UpdateSegment(file);
        }
        private static SectionCollection GetSectionCollection(QSoundFile file,TrimConfigure configure)
        {
            SectionCollection colleciton = new SectionCollection();
            int start = 0;
            foreach(var item in file.GetCueSortArray())
            {
                // Cues at the current start or past the last sample are skipped.
                if(item.Position != start && item.Position < file.Samples.Count)
                {
                    // The +1 makes each section include its cue sample, which the next section
                    // also starts on, so neighbours share one boundary sample. Example: cues at
                    // 1000 and 3000 in 5000 samples give sections at 0 (1001 long), 1000 (2001
                    // long) and 3000 (2000 long).
                    var length = item.Position - start + 1;
                    if (length > 0 && length < file.Samples.Count)
                    {
                        colleciton.Add(GetSection(file, start, length, configure));
                        start = item.Position;
                    }
                }   
            }
            // No tail section is added when the last cue sits on or next to the final sample.
            if (start < file.Samples.Count - 1)
            {
                var length = file.Samples.Count - start;
                colleciton.Add(GetSection(file, start, length, configure));
            }
            return colleciton;
        }

        private static void TrimSectionColleciton(SectionCollection colleciton,TrimConfigure configure)
        {
            // Walks backwards so that removing a neighbour does not skip any entries. Voice
            // sections shorter than 256 samples absorb the previous section, or the next one if
            // there is none; the -1 removes the doubled shared boundary sample.
            for(int i = colleciton.Count-1; i >=0; i--)
            {
                if(colleciton[i].SectionType == SectionType.Voice && colleciton[i].Length < 256)
                {
                    if(i - 1 > -1)
                    {
                        colleciton[i].SampleOffset = colleciton[i - 1].SampleOffset;
                        colleciton[i].Length = colleciton[i].Length +colleciton[i-1].Length-1;
                        colleciton.RemoveAt(i - 1);
                    }
                    else if(i + 1 < colleciton.Count)
                    {
                        colleciton[i].Length = colleciton[i].Length + colleciton[i + 1].Length -1;
                        colleciton.RemoveAt(i + 1);
                        // Together with the loop's decrement, this keeps i at 0, so the merged
                        // section is checked again and keeps absorbing following sections while it
                        // is still under 256 samples.
                        i++;
                    }
                }
            }
        }

        private static Section GetSection(QSoundFile file, int index, int length,TrimConfigure configure)
        {
            short[] samples = file.Samples.GetRange(index, length).ToArray();
            // A section counts as Mute only when it meets the minimum length and every sample is
            // under the volume threshold.
            if (configure.IsMatch(samples, file.Format.SampleRate, file.Format.BitsPerSample))
                return new Section(index, length) { SectionType = SectionType.Mute };
            return new Section(index, length) { SectionType = SectionType.Voice };
        }

        private static void UpdateSegment(QSoundFile file)
        {
            // Segment holds section indexes. Entries pointing past the last section are dropped
            // first, then missing indexes are appended up to the count, and any excess is cut from
            // the end. Example: 3 sections with [0,1,2,3,4] gives [0,1,2]; 5 sections with [0,1]
            // gives [0,1,2,3,4].
            if(file.Segment.Count > file.Sections.Count)
            {
                for(int i = file.Segment.Count-1;i >= 0; i--)
                {
                    if (file.Segment[i] >= file.Sections.Count)
                        file.Segment.RemoveAt(i);
                }
            }

            if(file.Sections.Count > file.Segment.Count)
            {
                for(int i = 0; i < file.Sections.Count; i++)
                {
                    if (i >= file.Segment.Count)
                        file.Segment.Add(i);
                }
            }
            if(file.Sections.Count < file.Segment.Count)
            {
                while(file.Segment.Count > file.Sections.Count)
                    file.Segment.RemoveAt(file.Segment.Count - 1);
            }
        }

        /// <summary>
        /// 將sectionName與子檔名稱連接起來
        /// </summary>
        private static void SetVoiceSectionFileName(QSoundFile file)
        {
            String filename = Path.GetFileNameWithoutExtension(file.FilePath);
            int count = 0;
            // Voice sections take the stored sub-file names in order. Once those run out, names
            // are built from the file name and the 1-based Voice count, then stored. Example:
            // a.wav with one stored name and three Voice sections yields the stored name, a_Sub2
            // and a_Sub3.
            foreach (var section in file.Sections.Where(section => section.SectionType == SectionType.Voice))
            {
                if(count < file.SubFileNames.Count)
                {
                    section.SectionName = file.SubFileNames[count];
                    count++;
                    continue;
                }
                count++;
                section.SectionName = String.Format("{0}_Sub{1}", filename, count);
                file.SubFileNames.Add(section.SectionName);
            }
        }
    }
}
