/*
 * Encodes a single nyw resource into v4x or v5x voice data, and the config type chooses the
 * target. Convert copies the source into a newly requested slot under a random name, builds
 * encoder settings with getConfig and runs VoiceEncodeManager.Encode. It then packs the outcome
 * into a NywConvertResult. With splitting on, the encoder's sections become an ordered list of
 * data, repeat and mute parts, and each repeat part is linked to the first data part from the same
 * source file. Encoder failures yield a failed result with a message built from the result code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Telrevan;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    using Resource = Quaneno.Resources.Resource;
    internal class NywConverter : AbstractResourceConverter
    {
        protected override IResourceConvertResult Convert(Resource s, ResourceConvertConfig c, ConvertContext context)
        {
            if(false == s is SingleNywResource)throw new ArgumentException("not nyw file");
            if(false == c is Nyw2V5xConvertConfig && false == c is Nyw2V4xConvertConfig)throw new ArgumentException("not nyw config");
            SingleNywResource src = s as SingleNywResource;
            AbstractNywConvertConfig cfg = c as AbstractNywConvertConfig;
            // A new slot is requested on every call, and its Path is the working directory for the
            // copy and for every file produced.
            ResourceSlot slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            // The random name keeps copies from clashing inside a slot; the encoder's outputs are
            // later found by changing this name's extension.
            string srcFileName = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".nyw"));
            File.Copy(src.SourceFileName, srcFileName);

            IEncodingResult result = VoiceEncodeManager.Encode(getConfig(cfg, srcFileName));

            string fileExtension = string.Empty;
            if(cfg is Nyw2V4xConvertConfig)fileExtension = ".v4x";
            else if(cfg is Nyw2V5xConvertConfig) fileExtension = ".v5x";

            if(result.Code == EncodingResultCode.Success)
            {
                var info = (result as EncodingResult).Info as NywFile;
                if(cfg.EnableSplit)
                {
                    //in split enabled
                    var plist = new List<VoiceSplitPart>();
                    // Index is the section's position in SplitSection and is used only to name the
                    // moved file; part numbers come from plist.Count instead.
                    foreach(var zitem in info.SplitSection.Select((o,index)=>new { Section = o, Index = index }))
                    {
                        //data part
                        if(zitem.Section.Type == Audio.Nyw.SectionType.Voice)
                        {
                            // A section with a ReplacePath is added with the flag set and no
                            // VoicePath, and the next loop links such repeat parts to a data part.
                            if(string.IsNullOrEmpty(zitem.Section.ReplacePath))
                            {
                                string sv5 = Path.ChangeExtension(zitem.Section.FilePath, fileExtension);
                                // Path.ChangeExtension inserts a dot, so a copy named abc.nyw with
                                // section index 2 and .v4x gives abc._2.v4x.
                                string sth = Path.Combine(slot.Path, Path.ChangeExtension(srcFileName, string.Format("_{0}{1}",zitem.Index,fileExtension)));
                                // The encoder leaves each section's output beside the section's
                                // FilePath with the target extension, and it is moved into the
                                // slot under the name built above.
                                File.Move(sv5,sth);
                                // Taking plist.Count before the add numbers the parts one after
                                // another across data, repeat and mute parts.
                                plist.Add(new VoiceSplitPart(sth,plist.Count,false) {  VoicePath = sth, VoiceSrcPath = zitem.Section.FilePath});
                            }
                            else
                            {
                                plist.Add(new VoiceSplitPart(zitem.Section.FilePath, plist.Count,true) { VoiceSrcPath = zitem.Section.FilePath});
                            }
                        }
                        else if(zitem.Section.Type == Audio.Nyw.SectionType.Mute)
                        {
                            // Mute parts carry only the section's Mute value, truncated to int.
                            plist.Add(new VoiceSplitPart((int)zitem.Section.Mute,plist.Count){
                            });
                        }
                    }
                    foreach(var part in plist)
                    {
                        if(part.Type == VoiceSplitPartType.Repeat)
                        {
                            // This uses a culture-sensitive, case-sensitive comparison of source
                            // paths; First throws InvalidOperationException if no data part
                            // matches.
                            var ne = plist.First(o=>o.Type == VoiceSplitPartType.Data && string.Compare(o.VoiceSrcPath,part.VoiceSrcPath) == 0);
                            part.Repeat = ne;
                        }
                    }
                    // Stays 0 when the encoder reports no marks.
                    int markNumber = 0;
                    if(info.Marks.Any())
                    {
                        markNumber = info.Marks.Max(m=>m.Number);
                    }
                    NywConvertResult rst = new NywConvertResult(slot)
                    {
                        EnableSplit = cfg.EnableSplit,
                        SampleRate = info.Format.SamplesPerSecond,
                        MaxMarkNumber = markNumber,
                        RomSizeInWord = (result as EncodingResult).SizeInWord,
                        Success = true
                    };
                    foreach(var entry in plist)
                    {
                        rst.AddEntry(entry);
                    }
                    return rst;
                }
                else
                {
                    // Without splitting, the result names the single encoder output, which sits
                    // beside the copy with the target extension.
                    return new NywConvertResult(slot)
                    {
                        InternalFileName = Path.ChangeExtension(srcFileName,fileExtension),
                        EnableSplit = cfg.EnableSplit,
                        SampleRate = info.Format.SamplesPerSecond,
                        RomSizeInWord = (result as EncodingResult).SizeInWord,
                        Success = true
                    };
                }
            }
            else
            {
                IMessageProvider msgprovider = context.Provider.GetService<IMessageProvider>();
                // The failed result still holds the slot, and the message cites the original
                // source path rather than the copy.
                return new NywConvertResult(slot){Success = false}.AddMessage(VoiceEncodeResultCodeUtil.ConvertToErrorMessage(result,msgprovider,src.SourceFileName));
            }
        }

        protected override bool Support(Resource src, ResourceConvertConfig config)
        {
            return src is SingleNywResource && (config is Nyw2V5xConvertConfig || config is Nyw2V4xConvertConfig);
        }

        /// <summary>
        /// The v4x path passes the factor, frame size, noise filter, split flag, optimizer and mark
        /// setting, while the v5x path passes only the factor, split flag and mark setting.
        /// </summary>
        private IEncodingConfigure getConfig(ResourceConvertConfig config,string filename)
        {
            if(config is Nyw2V4xConvertConfig)
            {
                Nyw2V4xConvertConfig wc = config as Nyw2V4xConvertConfig;
                return new NY4EncodingConfigure(filename
                                                ,wc.Factor
                                                ,wc.FrameSize
                                                ,wc.NoiseFilter
                                                ,wc.EnableSplit
                                                ,wc.NoiseFilter,wc.Optimizer,new QioConfigure(wc.EnableMarks,null,null,false,null,null));
            }
            else if(config is Nyw2V5xConvertConfig)
            {
                Nyw2V5xConvertConfig nc = config as Nyw2V5xConvertConfig;
                return new NY5EncodingConfigure(filename,nc.Factor,nc.EnableSplit,null,default(System.Threading.CancellationToken),new QioConfigure(nc.EnableMarks));
            }
            else
            {
                throw new ArgumentException("not supported wav convert config");
            }
        }
    }
}
