/*
 * Extension helpers that map a QCode voice file declaration to the resource to convert and to the
 * conversion settings for it. Both methods switch on the runtime type of the declaration and throw
 * ArgumentException for types they do not handle.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;
using System;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
    static class VoiceUtils
    {
        /// <summary>
        /// Relative names are resolved through the build environment's user file lookup, while
        /// rooted names are used as they are. Wav and Telrevan both map to SingleWavResource. Any other
        /// voice type throws.
        /// </summary>
        public static Quaneno.Resources.Resource GetResource(this IQCodeVoiceFile v, BuildEnvironment env)
        {
            String name = v.FileName.Text;
            if(!System.IO.Path.IsPathRooted(name))
                name = env.FindUserFile(v.FileName.Text);

            if (v is QCodeNywFile)
                return new SingleNywResource(name);
            else if (v is QCodeVnxFile)
                return new V6xSource(name);
            else if (v is QCodeWavFile || v is QCodeTelrevanFile)
                return new SingleWavResource(name);

            throw new ArgumentException("not supported voice file");
        }

        /// <summary>
        /// Only the optional settings that are present override the config defaults; absent ones
        /// keep the config's own values.
        /// </summary>
        public static ResourceConvertConfig GetConvertConfig(this IQCodeVoiceFile v)
        {
            if (v is QCodeNywFile)
            {
                var f = v as QCodeNywFile;
                NywConvertConfig c = new NywConvertConfig() { EnableSplit = f.EnableSplit };
                if (f.Factor != null) c.Factor = f.FactorValue;
                // The declaration's Interpolation value goes into NoiseFilter, and NoiseFilterEq
                // goes into Optimizer.
                if (f.Interpolation != null) c.NoiseFilter = f.Interpolation.Value;
                if (f.NoiseFilterEq != null) c.Optimizer = f.NoiseFilterEq.Value;
                return c;
            }
            else if(v is QCodeWavFile)
            {
                var w = v as QCodeWavFile;
                Wav2V6xConvertConfig wc = new Wav2V6xConvertConfig();
                if (w.Factor != null)
                {
                    // A factor value of -1 is replaced by I256; any other value is used as given.
                    if ((int)w.FactorValue == -1) wc.Factor = Quaneno.Core.VoiceEncodingFactor.I256;
                    else wc.Factor = w.FactorValue;
                }
                if (w.Interpolation != null) wc.NoiseFilter = w.Interpolation.Value;
                if (w.NoiseFilterEq != null) wc.Optimizer = w.NoiseFilterEq.Value;
                return wc;
            }
            else if (v is QCodeTelrevanFile)
            {
                // Telrevan declarations build the same Wav2V6xConvertConfig as wav declarations,
                // with the same -1 factor rule.
                var w = v as QCodeTelrevanFile;
                Wav2V6xConvertConfig wc = new Wav2V6xConvertConfig();
                if (w.Factor != null)
                {
                    if ((int)w.FactorValue == -1) wc.Factor = Quaneno.Core.VoiceEncodingFactor.I256;
                    else wc.Factor = w.FactorValue;
                }
                if (w.Interpolation != null) wc.NoiseFilter = w.Interpolation.Value;
                if (w.NoiseFilterEq != null) wc.Optimizer = w.NoiseFilterEq.Value;
                return wc;
            }
            else if (v is QCodeVnxFile)
            {
                // Vnx input gets a default config, with no settings copied from the declaration.
                return new V6xConvertConfig();
            }
            throw new ArgumentException("not supported voice file");
        }
    }
}
