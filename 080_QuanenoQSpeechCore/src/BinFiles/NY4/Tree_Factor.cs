/*
 * Maps each VoiceEncodingFactor value to its text label: the twelve numbered factors become their
 * number as a string, and PCM becomes "PCM".
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.BinFiles.NY4
{
    class Tree_Factor : Dictionary<VoiceEncodingFactor, string>
    {
        public Tree_Factor()
        {
            // Entries are set through the indexer, so a repeated key would overwrite the earlier
            // entry rather than throw.
            this[VoiceEncodingFactor.Factor1] = "1";
            this[VoiceEncodingFactor.Factor2] = "2";
            this[VoiceEncodingFactor.Factor3] = "3";
            this[VoiceEncodingFactor.Factor4] = "4";
            this[VoiceEncodingFactor.Factor5] = "5";
            this[VoiceEncodingFactor.Factor6] = "6";
            this[VoiceEncodingFactor.Factor7] = "7";
            this[VoiceEncodingFactor.Factor8] = "8";
            this[VoiceEncodingFactor.Factor9] = "9";
            this[VoiceEncodingFactor.Factor10] = "10";
            this[VoiceEncodingFactor.Factor11] = "11";
            this[VoiceEncodingFactor.Factor12] = "12";
            this[VoiceEncodingFactor.PCM] = "PCM";
        }
    }
}
