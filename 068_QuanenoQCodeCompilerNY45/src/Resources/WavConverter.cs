/*
 * Encodes a single wav resource into v4x or v5x voice data, and the config type chooses the
 * target. The source is copied into a newly requested slot under a random name and checked with
 * VoiceEncodeManager.IsFileSupportResult. Only after that check is it encoded with settings built
 * by getConfig. A successful result names the encoder output beside the copy and the highest mark
 * number. When marks are enabled, it also names a mark table file if the encoder left one.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Action;
using Quaneno.Audio;
using Quaneno.Audio.Encode;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    using Resource = Quaneno.Resources.Resource;
    internal class WavConverter : AbstractResourceConverter
    {
        protected override IResourceConvertResult Convert(Resource s, ResourceConvertConfig c, ConvertContext context)
        {
            if(false == s is SingleWavResource)throw new ArgumentException("not wav source");
            if(false == c is Wav2V5xConvertConfig && false == c is Wav2V4xConvertConfig)throw new ArgumentException("not wav config");
            SingleWavResource src = s as SingleWavResource;

            ResourceSlot slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            string srcFileName = Path.Combine(slot.Path,Path.ChangeExtension(Path.GetRandomFileName(),".wav"));
            File.Copy(src.SourceFileName,srcFileName);
            //precheck in
            IEncodingResult precheck = null;
            // Keeps the mark setting for the table lookup after encoding.
            bool enableMark = false;
            if(c is Wav2V5xConvertConfig) 
            { 
                precheck = VoiceEncodeManager.IsFileSupportResult(new NY5FileConfig(srcFileName,false, true));
                enableMark = (c as Wav2V5xConvertConfig).EnableMarks;
            }
            else if(c is Wav2V4xConvertConfig) 
            {
                precheck = VoiceEncodeManager.IsFileSupportResult(new NY4FileConfig(srcFileName,true));
                enableMark = (c as Wav2V4xConvertConfig).EnableMarks;
            }
            // precheck stays null only if neither config type matched, which the checks above
            // already exclude; a failed precheck returns a failed result without any message.
            if(precheck != null && precheck.Code != EncodingResultCode.Success)
            {
                return new WavConvertResult(slot){Success = false};
            }
            //precheck out

            var result = VoiceEncodeManager.Encode(getConfig(c, srcFileName)) as EncodingResult;
            
            // Encoder failures, unlike precheck failures, carry a message that names the original
            // source path.
            if(result.Code != EncodingResultCode.Success)
            { 
                var provider = context.Provider.GetService<IMessageProvider>();
                return new WavConvertResult(slot){Success = false}.AddMessage(VoiceEncodeResultCodeUtil.ConvertToErrorMessage(result,provider,src.SourceFileName));
            }
            string ext = c is Wav2V4xConvertConfig ? ".v4x" : ".v5x";
            // The encoder output is expected beside the copy with the new extension; for example,
            // abc.wav becomes abc.v4x.
            string tagFile = Path.ChangeExtension(srcFileName, ext);

            // Stays 0 when the encoder reports no marks.
            int maxmarkNumber = 0;
            if(result.Info.Marks.Any()) 
            {
                maxmarkNumber = result.Info.Marks.Max(m => m.Number);
            }
            string tableFileName = string.Empty;
            if(enableMark)
            {
                // The table is looked for next to the target file; for example, abc.v4x pairs with
                // abc_qm.tbl in the same directory.
                tableFileName = Path.Combine(Path.GetDirectoryName(tagFile),Path.GetFileNameWithoutExtension(tagFile) + "_qm.tbl");
                // A missing table is reported as an empty name, not as an error.
                if(false == File.Exists(tableFileName)) tableFileName = string.Empty;
            }
            return new WavConvertResult(slot)
            { 
                SampleRate = result.Info.Format.SamplesPerSecond,
                Success = true,
                TargetFileName = tagFile,
                TableFileName = tableFileName,
                MaxMarkNumber = maxmarkNumber,
                RomSizeInWord = result.SizeInWord
            };
        }

        protected override bool Support(Resource src, ResourceConvertConfig config)
        {
            // Mirrors the type checks at the top of Convert.
            return src is SingleWavResource && (config is Wav2V5xConvertConfig || config is Wav2V4xConvertConfig);
        }

        /// <summary>
        /// Splitting is always off here: the v4x form passes the factor, frame size, noise filter,
        /// optimizer and mark setting, and the v5x form passes only the factor and mark setting.
        /// </summary>
        private IEncodingConfigure getConfig(ResourceConvertConfig config,string filename) 
        {
            if(config is Wav2V4xConvertConfig)
            {
                Wav2V4xConvertConfig wc = config as Wav2V4xConvertConfig;
                return new NY4EncodingConfigure(filename
                    ,wc.Factor
                    ,wc.FrameSize
                    ,wc.NoiseFilter
                    ,false
                    ,wc.NoiseFilter,wc.Optimizer,new QioConfigure(wc.EnableMarks,null,null,false,null,null));
            }
            else if(config is Wav2V5xConvertConfig)
            {
                Wav2V5xConvertConfig nc = config as Wav2V5xConvertConfig;
                return new NY5EncodingConfigure(filename
                    ,nc.Factor
                    ,false
                    ,null
                    ,default(System.Threading.CancellationToken)
                    ,new QioConfigure(nc.EnableMarks));
            }
            else
            {
                throw new ArgumentException("not supported wav convert config");
            }
            
        }
    }
}
