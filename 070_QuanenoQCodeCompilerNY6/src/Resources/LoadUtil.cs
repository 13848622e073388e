/*
 * Extension helpers that copy conversion results into QCode file models and turn voice conversion
 * results into converted-voice info. The LoadFrom methods fill a target only once and skip it when
 * it already carries loaded data; the action-file variant writes under a lock on the file object.
 * ToConvertedInfo dispatches on the runtime type of the result to one of three mappers. On success
 * each mapper copies sample rate, factor and interpolation and converts ROM size from words to
 * bytes; on failure it returns a bare Ok = false object.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.NY6.Infos;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
    static class LoadUtil
    {
        public static void LoadFrom(this QCodeMd3File md3, Md6ConvertResult result)
        {
            // InternalFileName is set only at the end of this method. A non-empty value therefore
            // means the md3 has already been filled from a result, and a second call leaves it
            // untouched.
            if (!String.IsNullOrEmpty(md3.InternalFileName)) //avoid load from multiple md6
                return;

            foreach (var i in result.Instruments)
                md3.AddInstrumentInfo(i);
            md3.AddDrumNumbers(result.Drums);

            foreach (var e in result.Entries)
                md3.Entries.Add(e.Label, e);

            md3.InternalFileName = result.InternalFileName;
            md3.ConvertResult = result.ConvertResult;
        }


        /// <summary>
        /// The types are tested in this order and the first match wins. Any other result type
        /// throws ArgumentException.
        /// </summary>
        public static IConvertedVoiceInfo ToConvertedInfo(this IResourceConvertResult result)
        {
            if (result is Wav2V6xConvertResult)
                return toConvertedInfo(result as Wav2V6xConvertResult);
            else if(result is NywConvertResult)
                return toConvertedInfo(result as NywConvertResult);
            else if (result is V6xConvertResult)
                return toConvertedInfo(result as V6xConvertResult);
            throw new ArgumentException("not voice result");
        }

        public static void LoadFrom(this QCodeActionFile file, IResourceConvertResult r)
        {
            // Only Vix and Vdx results are accepted; anything else throws before the file is
            // touched.
            if (!(r is VixConvertResult || r is VdxConvertResult))
                throw new ArgumentException("not VixConvertResult");

            if (r is VixConvertResult)
            {
                VixConvertResult vr = r as VixConvertResult;
                // A Vix load is skipped when the file already has both labels and internal files.
                // Otherwise the file's internal files are replaced wholesale by the result's, key
                // by key, under a lock on the file.
                if (file.Labels.Count > 0 && file.InternalFiles.Count > 0)
                    return;
                lock (file)
                {
                    file.InternalFiles.Clear();
                    foreach (var f in vr.InternalFiles)
                        file.InternalFiles[f.Key] = f.Value;
                }
            }
            else if (r is VdxConvertResult)
            {
                VdxConvertResult vr = r as VdxConvertResult;
                // A Vdx load is skipped once InternalFile is set. Otherwise the file takes the
                // result's target file name.
                if (!String.IsNullOrEmpty(file.InternalFile))
                    return;
                lock (file)
                {
                    file.InternalFile = vr.TargetFileName;
                }
            }
        }

        #region private

        private static IConvertedVoiceInfo toConvertedInfo(Wav2V6xConvertResult result)
        {
            if (result.Success)
            {
                // RomSizeInByte is the word count times two; for example, 1000 words give 2000
                // bytes.
                return new SingleTargetVoiceInfo()
                {
                    Ok = true,
                    RomSizeInByte = result.RomSizeInWord * 2,
                    SampleRate = result.SampleRate,
                    ConvertedFactor = result.Factor,
                    ConvertedFileName = result.TargetFileName,
                    Interpolation = result.Interpolation,
                };
            }
            else
            {
                return new SingleTargetVoiceInfo()
                {
                    Ok = false
                };
            }
        }

        private static IConvertedVoiceInfo toConvertedInfo(NywConvertResult result)
        {
            if (result.Success)
            {
                // With splitting on, the info carries the split parts and no single file name.
                // Without splitting, the internal file name is used as the converted file.
                if (result.EnableSplit)
                    return new MultipleTargetVoiceInfo()
                    {
                        Ok = true,
                        SampleRate = result.SampleRate,
                        ConvertedFactor = result.Factor,
                        Interpolation = result.Interpolation,
                        RomSizeInByte = result.RomSizeInWord * 2
                    }.AddSplitParts(result.SplitParts);
                else
                    return new SingleTargetVoiceInfo()
                    {
                        Ok = true,
                        ConvertedFactor = result.Factor,
                        Interpolation = result.Interpolation,
                        SampleRate = result.SampleRate,
                        RomSizeInByte = result.RomSizeInWord * 2,
                        ConvertedFileName = result.InternalFileName
                    };
            }
            else
            {
                // Even on failure the info type follows EnableSplit, so split conversions still
                // yield a multiple-target object.
                if (result.EnableSplit)
                    return new MultipleTargetVoiceInfo()
                    {
                        Ok = false
                    };
                else
                    return new SingleTargetVoiceInfo()
                    {
                        Ok = false
                    };
            }
        }

        public static IConvertedVoiceInfo toConvertedInfo(V6xConvertResult result)
        {
            if (result.Success)
            {
                // Unlike the other two mappers, this one also passes ContainsQio through.
                return new SingleTargetVoiceInfo()
                {
                    Ok = true,
                    SampleRate = result.SampleRate,
                    ConvertedFactor = result.Factor,
                    Interpolation = result.Interpolation,
                    ContainsQio = result.ContainsQio,
                    
                    RomSizeInByte = result.RomSizeInWord * 2,
                    ConvertedFileName = result.TargetFileName,
                };
            }
            else
            {
                return new SingleTargetVoiceInfo()
                {
                    Ok = false
                };
            }
        }

        #endregion
    }
}
