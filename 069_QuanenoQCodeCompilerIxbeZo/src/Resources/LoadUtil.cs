/*
 * Extension methods that copy converter results into compiler model objects. MIDI results go into
 * an MD3 file, Vix and Vdx results go into an action file, and voice results become
 * IConvertedVoiceInfo values. The MD3 and action loaders return early when the target already
 * holds data, so the first load is kept and later loads are ignored. The voice mappings turn
 * RomSizeInWord into bytes by doubling it.
 */
using System;
using Quaneno.QCode.Compiler.Resources.Converters;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.IxbeZo.Resources;

namespace Quaneno.QCode.Compiler.IxbeZo.Resources
{
    static class LoadUtil
    {
        #region mdb loader

        /// <summary>
        /// 将MIDI转换结果写入MD3文件中
        /// </summary>
        public static void LoadFrom(this QCodeMd3File md3, QmdConvertResult result)
        {
            // A non-empty InternalFileName marks the MD3 as already loaded, so a repeated call
            // does not add the instruments, drums and entries a second time.
            if (!string.IsNullOrEmpty(md3.InternalFileName)) return;
            foreach (var info in result.Instruments) md3.AddInstrumentInfo(info);
            md3.AddDrumNumbers(result.Drums);
            // Entries are keyed by label. QmdConverter gives the labels m0, m1 and so on, one per
            // MIDI file fact, so they differ within one result.
            foreach (var info in result.Entries) md3.Entries.Add(info.Label, info);
            md3.InternalFileName = result.InternalFileName;

            md3.ConvertResult = result.ConvertResult;
        }


        #endregion

        #region voice loader

        /// <summary>
        /// Dispatches on the runtime type of the result. Any other type, including null, falls
        /// through to the ArgumentException.
        /// </summary>
        public static IConvertedVoiceInfo ToConvertedInfo(this IResourceConvertResult result)
        {
            if (result is Wav2V5pxConvertResult) return toConvertedInfo(result as Wav2V5pxConvertResult);
            if (result is NywConvertResult) return toConvertedInfo(result as NywConvertResult);
            if (result is TelrevanConvertResult) return toConvertedInfo(result as TelrevanConvertResult);
            if (result is V5pxConvertResult) return toConvertedInfo(result as V5pxConvertResult);
            throw new ArgumentException("not voice result");
        }

        public static void LoadFrom(this QCodeActionFile file, IResourceConvertResult r)
        {
            // Only Vix and Vdx results are accepted. The Vix result fills the InternalFiles map
            // and the Vdx result fills the single InternalFile.
            if (!(r is VixConvertResult) && !(r is VdxConvertResult)) throw new ArgumentException("not VixConvertResult");

            if (r is VixConvertResult)
            {
                var convertResult = r as VixConvertResult;
                //已经有了就不转
                if (file.Labels.Count > 0 && file.InternalFiles.Count > 0) return;
                //写入动作描述文件地址
                lock (file)
                {
                    // Clearing first means no entries from an earlier partial load stay mixed in
                    // with the new ones.
                    file.InternalFiles.Clear();
                    foreach (var a in convertResult.InternalFiles)//目标地址的相对路径
                    {
                        file.InternalFiles[a.Key] = a.Value;
                    }
                }
                return;
            }
            if (r is VdxConvertResult)
            {
                var convertResult = r as VdxConvertResult;
                //写入动作描述文件地址
                if (!string.IsNullOrEmpty(file.InternalFile)) return;
                lock (file)
                {
                    file.InternalFile = convertResult.TargetFileName;//目标地址的相对路径
                }
            }
        }

        private static IConvertedVoiceInfo toConvertedInfo(Wav2V5pxConvertResult result)
        {
            // Words are two bytes each, so 1500 words gives RomSizeInByte 3000. A failed result
            // sets only Ok to false.
            if(result.Success) return new SingleTargetVoiceInfo() { Ok = true, RomSizeInByte = result.RomSizeInWord * 2, SampleRate = result.SampleRate, ConvertedFileName = result.TargetFileName };
            else return new SingleTargetVoiceInfo() { Ok = false };
        }

        private static IConvertedVoiceInfo toConvertedInfo(NywConvertResult result)
        {
            if(result.Success)
            {
                // A split result becomes a MultipleTargetVoiceInfo that carries the split parts
                // and no single converted file name. A result without split uses InternalFileName
                // as the converted file.
                if (result.EnableSplit)
                {
                    var tmp = new MultipleTargetVoiceInfo() { Ok = true, SampleRate = result.SampleRate, RomSizeInByte = result.RomSizeInWord * 2 };
                    //填入分割信息
                    tmp.AddSplitParts(result.SplitParts);
                    return tmp;
                }
                else return new SingleTargetVoiceInfo() { Ok = true, SampleRate = result.SampleRate, RomSizeInByte = result.RomSizeInWord * 2, ConvertedFileName = result.InternalFileName };
            }
            else
            {
                // On failure the info type still follows EnableSplit, so callers get the same
                // shape with Ok set to false.
                if(result.EnableSplit)
                {
                    return new MultipleTargetVoiceInfo() { Ok = false };
                }
                else return new SingleTargetVoiceInfo() { Ok = false };
            }
        }

        private static IConvertedVoiceInfo toConvertedInfo(TelrevanConvertResult result)
        {
            // Success and failure share this one shape, with Ok copied from Success. No ROM size
            // is set here.
            return new SingleTargetVoiceInfo() { Ok = result.Success, ConvertedFileName = result.TargetFileName,
                SampleRate = result.SampleRate,
                MaxMarkNumber = result.MaxMarkNumber
            };
        }

        /// <summary>
        /// Unlike the other mappings, this one also carries HasQio from the V5px header.
        /// </summary>
        public static IConvertedVoiceInfo toConvertedInfo(V5pxConvertResult result)
        {
            if (result.Success)
                return new SingleTargetVoiceInfo() { Ok = true,
                    SampleRate = result.SampleRate,
                    HasQio = result.HasQio,
                    MaxMarkNumber = result.MaxMarkNumber,
                    RomSizeInByte = result.RomSizeInWord * 2,
                    ConvertedFileName = result.TargetFileName
                };
            else return new SingleTargetVoiceInfo() { Ok = false };
        }

        #endregion

    }
}
