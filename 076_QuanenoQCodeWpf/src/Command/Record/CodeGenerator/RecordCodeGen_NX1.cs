/*
 * Builds the "Record" code section from recording settings and replaces the current one with it.
 * Callers fill the section list and the optional SBC1 and ADPCM settings, then call
 * ReplaceSection, which runs Generate and hands the result to LayoutManager. With an empty list,
 * Generate returns an empty section. Otherwise it writes the timeout, the optional tail skip, the
 * SBC1 options, the ADPCM options with their optional talkback and animal-talk groups, and finally
 * one labelled option for each record section.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command.Record.CodeGenerator
{
    using CodeGenerator = Quaneno.QCode.Refactor.CodeGenerator;

    class RecordCodeGen_NX1 
    {
        public static string SectionName => "Record";
        /// <summary>
        /// Each entry becomes one option statement named by its label, in list order.
        /// </summary>
        public List<RecordSsction> Section { get; } = new List<RecordSsction>();

        /// <summary>
        /// A value of -1 means unset; only values above -1 are written, so 0 gives "0ms".
        /// </summary>
        public int Skip_Tail { get; set; } = -1;

        /// <summary>
        /// The timeout is written with "ms" appended whenever the section list is not empty,
        /// whatever its value.
        /// </summary>
        public int KRecord_Timeout { get; set; } = -1;
        public OptionSBC1 SBC1 { get; set; }

        /// <summary>
        /// These are the short algorithm names shown in each section's comment. A section whose
        /// algorithm is not one of these three keys makes the lookup throw KeyNotFoundException.
        /// </summary>
        private Dictionary<RecordAlgorithm, string> AlgorithmCode { get; } = new Dictionary<RecordAlgorithm, string>()
        {
            { RecordAlgorithm.MS_ADPCM, "ADPCM"},
            { RecordAlgorithm.SBC_1, "SBC-1"},
            { RecordAlgorithm.KRecord, "KRecord"},
        };
       
       
        public OptionADPCM ADPCM { get;set; }

        private CodeDom.QCode.CodeSection Generate()
        {
            var record = CodeGenerator.CreateSection(SectionName);
            if (this.Section.Count > 0)
            {
                record.Statements.Add(CodeGenerator.CreateOption("KRecord_Timeout", $"{this.KRecord_Timeout}ms"));
                if(this.Skip_Tail> -1)
                    record.Statements.Add(CodeGenerator.CreateOption("Skip_Tail", $"{this.Skip_Tail}ms"));
                if (this.SBC1 != null)
                {
                    // An EQ of 2 is written as "Custom" and any other value as "TYPE" plus the
                    // number, so 1 gives "TYPE1". DRC always uses the TYPE form.
                    string sbc1_equalizer_type = this.SBC1.EQ == 2 ? "Custom" : $"TYPE{this.SBC1.EQ}";
                    record.Statements.AddRange(new CodeDom.QCode.CodeVariableAssignStatement[]
                    {
                    CodeGenerator.CreateOption("SBC1_Realtime_Erasing", this.SBC1.Realtime_Erasing),
                    CodeGenerator.CreateOption("SBC1_DRC_Type", $"TYPE{this.SBC1.DRC}"),
                    CodeGenerator.CreateOption("SBC1_EQ_Type", sbc1_equalizer_type),
                    });
                    // The sector-erase time is written only when erasing is enabled, while the
                    // realtime-erasing mode is always written.
                    if (this.SBC1.Erasing)
                    {
                        record.Statements.Add(CodeGenerator.CreateOption("SBC1_SE_Time", $"{this.SBC1.SectorEraseMaxTime}ms"));
                    }
                }

                if (this.ADPCM != null)
                {
                    // ADPCM follows the same EQ and DRC rules as SBC1, and its sample rate is
                    // written as a bare number.
                    string adpcm_equalizer_type = this.ADPCM.EQ == 2 ? "Custom" : $"TYPE{this.ADPCM.EQ}";
                    record.Statements.AddRange(new CodeDom.QCode.CodeVariableAssignStatement[]
                    {
                    CodeGenerator.CreateOption("ADPCM_Realtime_Erasing", this.ADPCM.Realtime_Erasing),
                    CodeGenerator.CreateOption("ADPCM_DRC_Type", $"TYPE{this.ADPCM.DRC}"),
                    CodeGenerator.CreateOption("ADPCM_EQ_Type", adpcm_equalizer_type),
                    CodeGenerator.CreateOption("Record_ADPCM_SR", $"{this.ADPCM.SR}"),
                    });
                    if (this.ADPCM.Erasing)
                    {
                        record.Statements.Add(CodeGenerator.CreateOption("ADPCM_SE_Time", $"{this.ADPCM.SectorEraseMaxTime}ms"));
                    }
                    // A null Talkback object counts as disabled. When enabled, the thresholds are
                    // written as bare numbers and the three times get "ms".
                    if(this.ADPCM.Talkback?.Enable ?? false)
                    {
                        record.Statements.AddRange(new CodeDom.QCode.CodeVariableAssignStatement[]
                        {
                            CodeGenerator.CreateOption(Tokens_Record.ADPCM_Talkback, "Enable"),
                            CodeGenerator.CreateOption(Tokens_Record.ADPCM_Talkback_High_Threshold, $"{this.ADPCM.Talkback.High_Threshold}"),
                            CodeGenerator.CreateOption(Tokens_Record.ADPCM_Talkback_Low_Threshold, $"{this.ADPCM.Talkback.Low_Threshold}"),
                            CodeGenerator.CreateOption(Tokens_Record.ADPCM_Talkback_Active_Time, $"{this.ADPCM.Talkback.Active_Time}ms"),
                            CodeGenerator.CreateOption(Tokens_Record.ADPCM_Talkback_Mute_Time, $"{this.ADPCM.Talkback.Mute_Time}ms"),
                            CodeGenerator.CreateOption(Tokens_Record.ADPCM_Talkback_Record_Head, $"{this.ADPCM.Talkback.Record_Head}ms"),
                        });
                    }

                    // A null AnimalTalks object counts as disabled; only the syllable limit goes
                    // with it.
                    if(this.ADPCM.AnimalTalks?.Enable ?? false)
                    {
                        record.Statements.AddRange(new CodeDom.QCode.CodeVariableAssignStatement[]
                        {
                            CodeGenerator.CreateOption(Tokens_Record.ADPCM_AnimalTalks, "Enable"),
                            CodeGenerator.CreateOption(Tokens_Record.ADPCM_AnimalTalk_Syllable, $"{this.ADPCM.AnimalTalks.MaxSyllables}"),
                        });
                    }
                    
                    
                }
                foreach (var section in this.Section)
                {
                    // The value is a bracketed description such as "[Algorithm:SBC-1,
                    // Storage:<description>, Length:10s]", where storage uses the enum's
                    // description text.
                    string comment = $"[Algorithm:{this.AlgorithmCode[section.Algorithm]}, Storage:{EnumEx.GetDescription(section.Storage)}";
                    if (section.Algorithm == RecordAlgorithm.KRecord)
                    {
                        // KRecord sections report size by integer division by 1024, so 65536 gives
                        // "64kb" and 1500 gives "1kb". Other algorithms report their length in
                        // seconds instead.
                        comment = comment+ $", Size:{section.Size / 1024}kb]";
                    }
                    else
                    {
                        comment = comment+ $", Length:{section.Length}s]";
                    }
                        
                    var statement = CodeGenerator.CreateOption(section.Label, comment);
                    record.Statements.Add(statement);
                }
            }
            return record;
        }

        public void ReplaceSection()
        {
            // Generate runs here, so the section always reflects the properties as they are at the
            // time of this call.
            LayoutManager.ReplaceSection(this.Generate());
        }
    }

    /// <summary>
    /// SBC1 settings read by Generate; -1 marks numbers that were not set.
    /// </summary>
    class OptionSBC1
    {
        public int DRC { get;  set; } = -1;

        public int EQ { get; set; } = -1;

        public bool Erasing { get; set; }

        public int SectorEraseMaxTime { get; set; } = -1;

        /// <summary>
        /// Maps Erasing to the "Enable" or "Disable" text written as the realtime-erasing option.
        /// </summary>
        public string Realtime_Erasing => this.Erasing ? "Enable" : "Disable";
    }


    /// <summary>
    /// The ADPCM counterpart of OptionSBC1, adding a sample rate and the optional talkback and
    /// animal-talk groups; either group left null is skipped.
    /// </summary>
    class OptionADPCM
    {
        public int DRC { get; set; } = -1;

        public int EQ { get; set; } = -1;

        public bool Erasing { get; set; }

        public TalkbackOption Talkback { get; set; }

        public AnimalTalksOption AnimalTalks { get; set; }


        public int SR { get; set; } = -1;

        public int SectorEraseMaxTime { get; set; } = -1;

        public string Realtime_Erasing => this.Erasing ? "Enable" : "Disable";
    }

    /// <summary>
    /// Talkback settings, written only when Enable is true.
    /// </summary>
    class TalkbackOption
    {
        public bool Enable { get; set; }

        public int High_Threshold { get; set; } = -1;

        public int Low_Threshold { get; set; } = -1;

        public int Active_Time { get; set; } = -1;

        public int Mute_Time { get; set; } = -1;

        public int Record_Head { get; set; } = -1;
    }


    /// <summary>
    /// Animal-talk settings, written only when Enable is true.
    /// </summary>
    class AnimalTalksOption
    {
        public bool Enable { get; set; }

        public int MaxSyllables { get; set; } = -1;

    }

    /// <summary>
    /// One recording area. Label names the emitted option, and a new entry defaults to OPI storage
    /// and SBC-1.
    /// </summary>
    class RecordSsction
    {
        public string Label { get; set; }

        public StorageType Storage { get;  set; } = StorageType.OPI;

        public int Length { get; set; }

        public RecordAlgorithm Algorithm { get;  set; } = RecordAlgorithm.SBC_1;

        /// <summary>
        /// Size is used only for KRecord sections, shown divided by 1024; Length in seconds is used
        /// for the other algorithms.
        /// </summary>
        public int Size { get; set; }
    }
}
