/*
 * Supplies PlayV conversion data: the voice count, the distinct target channels from the channel
 * map, and lookups by voice index, file name and name. These return a SPI flash index, a
 * $-prefixed label or a play index. The lookups query IVoiceFileService on each call, while the
 * count and channel list are fixed at construction.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.Util;
using Quaneno.QCode;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.QcConverter;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Syntax.Transform;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class NY5ToNX1_PlayVSetting : IPlayVTransformSetting
    {
        public NY5ToNX1_PlayVSetting(IServiceProvider provider, Dictionary<int, int> channelMap)
        {
            this.provider = provider;
            var voiceService = provider.GetService<IVoiceFileService>();
            // Count is taken once here and does not follow later changes to the voice list.
            Count = voiceService.AllVoiceFile.Count();
            // Only the map's values are kept, with duplicates dropped, in enumeration order. For
            // example, values 1, 0, 1 give [1, 0].
            foreach (var channel in channelMap.Values)
            {
                if (!playVUsedChannel.Contains(channel))
                {
                    playVUsedChannel.Add(channel);
                }
            }
        }

        public int Count { get; private set; }

        /// <summary>
        /// Returns the internal list itself, so a caller's changes show up in later calls.
        /// </summary>
        public List<int> GetPlayVChannelHasUsed()
        {
            return playVUsedChannel;
        }

        public int GetSpiFlashIndexByVoiceIndex(int voiceIndex)
        {
            var resultService = provider.GetService<IConvertResultService>();

            // voiceIndex is a position in AllVoiceFile. The conversion result for that file
            // supplies the SPI index.
            IQCodeVoiceFile file = provider.GetService<IVoiceFileService>().AllVoiceFile.ElementAt(voiceIndex);
            var result = resultService.GetResult(file);
            return result.SpiIndex;
        }

        public string GetVoiceAliasFromFileName(string filename)
        {
            IVoiceFileService voiceService = provider.GetService<IVoiceFileService>();
            
            foreach (IQCodeVoiceFile voiceFile in voiceService.AllVoiceFile)
            {
                // Only the file-name part of each voice path is compared, ignoring case. The first
                // match wins, and an unmatched name is returned unchanged.
                if (Path.GetFileName(voiceFile.FileName.Text).Equals(filename, StringComparison.OrdinalIgnoreCase))
                {
                    return $"${voiceFile.Label}";
                }
            }

            return filename;
        }

        public int GetVoiceIndexByName(string voiceName)
        {
            // Every $ is stripped, so $Voice and Voice find the same entry. A return of -1 means
            // the name is not found.
            string realName = voiceName.Replace("$", "");
            IVoiceFileService voiceService = provider.GetService<IVoiceFileService>();
            if (!voiceService.Contains(realName))
            {
                return -1;
            }

            return voiceService.GetVoice(realName).RegisterPlayIndex;
        }

        private IServiceProvider provider;
        private List<int> playVUsedChannel = new List<int>();
    }    
}
