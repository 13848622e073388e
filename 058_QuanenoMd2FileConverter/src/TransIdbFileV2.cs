/*
 * Builds the general and percussion patch lists from a sound bank file while reporting progress
 * and honouring a cancellation token. Every constructor goes through the three-argument one, which
 * loads the bank first and then calls Assign; if no configure is given, a default one with an
 * uncancellable token is used. Assign parses numeric IDs, using -1 for anything else, copies
 * sample bytes into memory streams and keeps only one sample per drum.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Md2FileConverter.SoundFile;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.Md2FileConverter
{
    /// <summary>
    /// Loads a sound bank through IdbFile2 and copies its patches and drums into the IdbFileV2Format
    /// general and percussion lists.
    /// </summary>
    internal class TransIdbFileV2 : IdbFileV2Format
    {
        private readonly SoundFile.IdbFile2 idbFile;
        public TransIdbFileV2(string fileName) : this(fileName, true, null)
        {
        }

        /// <summary>
        /// The bank is read from a temporary copy of the stream, which is deleted afterwards.
        /// </summary>
        public TransIdbFileV2(Stream inputStream) : this(CopyToTempFile(inputStream), true, null)
        {
            File.Delete(idbFile.strFileName);
        }

        private static string CopyToTempFile(Stream inputStream)
        {
            // The temporary path gets the IDB file type extension, and the copy starts at the
            // stream's current position.
            string fileName = TempFileManager.RequestTempFilePath(FileType.IDB.GetFileTypeExtension());
            using (var outStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                inputStream.CopyTo(outStream);
            }
            return fileName;
        }

        public TransIdbFileV2(string fileName, bool ident, ReadTransIdbFileV2Configure configure)
        {
            if(configure == null)
            {
                // A new CancellationToken() can never be cancelled.
                configure = new ReadTransIdbFileV2Configure(new CancellationToken());
            }
            // The finally block reports 100 through this handler whether Open or Assign succeeded
            // or threw; the file load itself is mapped to 0 to 99.
            OnceProgressHandler handler = new OnceProgressHandler(configure.TotalProgress);
            try
            {
                idbFile = new SoundFile.IdbFile2();
                idbFile.Open(fileName, new RangeProgressHandler(handler, 0, 99), configure.Token);
                Assign();
            }
            finally
            {
                handler?.ProgressChange(100);
            }
        }

        private void Assign()
        {
            foreach (var item in idbFile.Patches)
            {
                // An ID that does not parse as an integer, such as "A1", becomes -1.
                if (!int.TryParse(item.ID, out var id))
                {
                    id = -1;
                }
                var patch = new IdbFileV2Patch(id, item.Name, false);
                foreach (var subPatch in item.SubPatchs)
                {
                    var patchContent = new PatchContent(subPatch.Name);
                    if (subPatch.HasADPatchData)
                    {
                        // The wave bytes are copied into a new array, and the sample covers that
                        // stream from offset 0 for Count bytes.
                        MemoryStream adPatchStream = new MemoryStream(subPatch.ADPatchInfo.Info.WaveInfo.ToArray());
                        PatchSample adPatch = new PatchSample(
                            subPatch.ADPatchInfo.FileName, adPatchStream, 0,
                            subPatch.ADPatchInfo.Info.WaveInfo.Count)
                        {
                            Factor = subPatch.ADPatchInfo.Info.Factor
                        };
                        // When a sub-patch has both AD and SR data, the SR block runs second and
                        // its pitch, rate and bit-depth values replace these; an AD base pitch of
                        // 60 and an SR base pitch of 64 leave 64.
                        patchContent.BasePitch = subPatch.ADPatchInfo.Info.BasePitch;
                        patchContent.SampleRate = subPatch.ADPatchInfo.Info.SampleRate;
                        patchContent.BitPerSample = subPatch.ADPatchInfo.Info.BitPerSample;
                        patchContent.MinPitch = subPatch.ADPatchInfo.Info.MinPitch;
                        patchContent.MaxPitch = subPatch.ADPatchInfo.Info.MaxPitch;
                        patchContent.AdPatch = adPatch;
                    }
                    if (subPatch.HasSRPatchData)
                    {
                        MemoryStream srPatchStream = new MemoryStream(subPatch.SRPatchInfo.Info.WaveInfo.ToArray());
                        PatchSample srPatch = new PatchSample(
                            subPatch.SRPatchInfo.FileName, 
                            srPatchStream, 0,
                            subPatch.SRPatchInfo.Info.WaveInfo.Count)
                        {
                            Factor = subPatch.SRPatchInfo.Info.Factor
                        };
                        patchContent.BasePitch = subPatch.SRPatchInfo.Info.BasePitch;
                        patchContent.SampleRate = subPatch.SRPatchInfo.Info.SampleRate;
                        patchContent.BitPerSample = subPatch.SRPatchInfo.Info.BitPerSample;
                        patchContent.MinPitch = subPatch.SRPatchInfo.Info.MinPitch;
                        patchContent.MaxPitch = subPatch.SRPatchInfo.Info.MaxPitch;
                        patchContent.SrPatch = srPatch;
                        // The envelope list, step, interval and envelope data come only from SR
                        // data; a sub-patch with only AD data does not set them here.
                        patchContent.EnvList = subPatch.SRPatchInfo.Info.EnvList;
                        patchContent.Step = subPatch.SRPatchInfo.Info.Step;
                        patchContent.Interval = subPatch.SRPatchInfo.Info.Interval;
                        patchContent.Envelopes.AddRange(subPatch.GetSRPatchENVData());
                    }
                    patch.SubPatches.Add(patchContent);
                }

                // Every patch is added, even one with no sub-patches.
                GeneralPatches.Add(patch);
            }
            foreach (var item in idbFile.Drums)
            {
                if (!int.TryParse(item.ID, out var id))
                {
                    id = -1;
                }
                // Only the first sample of each drum is used because of the break below; a drum
                // with no samples adds no percussion patch.
                foreach (var drum in item.PatchDatas)
                {
                    var patchContent = new PatchContent(drum.FileName)
                    {
                        BasePitch = drum.Info.BasePitch,
                        MinPitch = drum.Info.MinPitch,
                        MaxPitch = drum.Info.MaxPitch,
                        BitPerSample = drum.Info.BitPerSample,
                        SampleRate = drum.Info.SampleRate
                    };
                    // A drum sample always becomes the AD sample, with no SR sample or envelopes.
                    MemoryStream adPatchStream = new MemoryStream(drum.Info.WaveInfo.ToArray());
                    PatchSample adPatch = new PatchSample(
                        drum.FileName, adPatchStream, 0,
                        drum.Info.WaveInfo.Count)
                    {
                        Factor = drum.Info.Factor
                    };
                    patchContent.AdPatch = adPatch;
                    // The patch is labelled with the drum entry's parsed ID and name, not with the
                    // sample's file name.
                    var patch = new IdbFileV2Patch(id, item.Name, patchContent, true);
                    PercussionPatches.Add(patch);
                    break;
                }
            }
        }
    }
}
