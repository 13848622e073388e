/*
 * Writes an instrument table as assembler-style text through a formatter that sits on one output
 * stream, which is opened when the visitor is constructed. VisitInstrumentTable fixes the section
 * order: the instrument address list, the patch tables for each instrument, the frequency tables,
 * then the env, tail and head sections. The per-element Visit methods print labels and data words
 * for each part. The env, tail and head visitors also export side files under Inst_Lib through the
 * same stream provider and print an include line for each. The three name dictionaries are shared
 * state that keeps side-file names unique within one table walk.
 */
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.Util;

using System;
using System.Collections.Generic;
using System.Linq;

using IOPath = System.IO.Path;

namespace Quaneno.Md2FileConverter
{
    internal class InstrumentTableVisitor : IDisposable
    {
        private readonly IOutputStreamProvider _outputStreamProvider;

        private const string instFolderName = "Inst_Lib";

        /// <summary>
        /// Names already used for env, tail and head side files. Only the keys matter, since every
        /// value is an empty string; each section checks only its own dictionary.
        /// </summary>
        private readonly Dictionary<string, string> envFileNameTable = new Dictionary<string, string>();

        private readonly Dictionary<string, string> tailFileNameTable = new Dictionary<string, string>();

        private readonly Dictionary<string, string> headFileNameTable = new Dictionary<string, string>();

        public InstrumentTableVisitor(IOutputStreamProvider outputStreamProvider, string fileName)
        {
            _outputStreamProvider = outputStreamProvider;
            // The stream is handed to the formatter, and Dispose disposes the formatter.
            var stream = outputStreamProvider.Open(fileName);
            this.Formatter = new Md2InstrumentTableOutputFormatter(stream);
        }

        public Md2InstrumentTableOutputFormatter Formatter { get; private set; }

        public void VisitInstrumentTable(InstrumentTable instTable)
        {
            // Clearing first makes name de-duplication apply per table, so reusing this visitor
            // for a second table does not carry suffixes over.
            this.envFileNameTable.Clear();
            this.tailFileNameTable.Clear();
            this.headFileNameTable.Clear();

            // The address list is aligned to 256 and starts under the @@instrument_table label.
            // Each instrument's entry is visited after a blank line.
            this.Formatter.PrintOrgalign(256);
            this.Formatter.PrintLabel("@@instrument_table");

            foreach (var instrument in instTable.Instruments)
            {
                this.Formatter.PrintNewLine();
                instrument.Accept(this);
            }
            this.Formatter.PrintNewLine();

            this.Formatter.PrintOrgalign(256);
            // Second pass over the same instruments: a comment with id and name, the instrument
            // label, then every patch table, each followed by a newline.
            foreach (var instrument in instTable.Instruments)
            {
                this.Formatter.PrintLineCommment(string.Format("{0} {1}", instrument.Id, instrument.Name));
                this.Formatter.PrintLabel(this.Formatter.InstrumentName(instrument.Index));
                foreach (var patchTable in instrument.PatchTables)
                {
                    patchTable.Accept(this);
                    this.Formatter.PrintNewLine();
                }
            }

            this.Formatter.PrintOrgalign(16);
            // A drum frequency table is written first, under its own label, but only when it
            // exists and is not empty. The regular frequency tables follow.
            if (instTable.FreqTables.DrumFreqTable != null && !instTable.FreqTables.DrumFreqTable.IsEmpty)
            {
                instTable.FreqTables.DrumFreqTable.Accept(this);
                this.Formatter.PrintNewLine();
            }
            foreach (var freqTable in instTable.FreqTables)
            {
                freqTable.Accept(this);
                this.Formatter.PrintNewLine();
            }

            this.Formatter.PrintSeparator("Env File");
            this.Formatter.PrintOrgalign(256);
            foreach (var envTable in instTable.EnvTables)
            {
                envTable.Accept(this);
                this.Formatter.PrintNewLine();
            }

            this.Formatter.PrintSeparator("Tail File");
            this.Formatter.PrintOrgalign(256);
            foreach (var tailTable in instTable.TailTables)
            {
                tailTable.Accept(this);
                this.Formatter.PrintNewLine();
            }

            this.Formatter.PrintSeparator("Head File");
            foreach (var headTable in instTable.HeadTables)
            {
                // Unlike the env and tail sections, each head table gets its own alignment
                // directive rather than one for the whole section.
                this.Formatter.PrintOrgalign(15);
                headTable.Accept(this);
                this.Formatter.PrintNewLine();
            }
        }


        public void VisitInstrument(InstrumentTable.Instrument instrument)
        {
            this.Formatter.PrintLineCommment($"{instrument.Id}", instrument.Name ?? "");

            var instName = this.Formatter.InstrumentName(instrument.Index);
            this.Formatter.PrintSeparator(instName);
            this.Formatter.PrintInstrumentTableAddress(instName);
        }

        public void VisitPatchTable(InstrumentTable.PatchTable patchTable)
        {
            bool isLast = patchTable.Index < patchTable.Owner.PatchTables.Count - 1;
            ADSRMode adsrMode = patchTable.ADSRMode;

            this.Formatter.PrintLineCommment(patchTable.Name);
            this.Formatter.PrintLabel(this.Formatter.PatchTableName(patchTable.Owner.Index, patchTable.Index));
            this.Formatter.PrintDwPitchRange(patchTable.PitchRange, isLast, adsrMode, patchTable.Owner.IsPercussion);
            this.Formatter.PrintDwFreqTableAddress(patchTable.FreqTable);
            this.Formatter.PrintDwEnvAndTailTableAddress(this.Formatter.EnvTqableName(patchTable.EnvTable.Index), this.Formatter.TailTableName(patchTable.TailTable.Index));
            this.Formatter.PrintDwHeadTableAddress(this.Formatter.HeadTableName(patchTable.HeadTable.Index));
            // Seven zero data words follow the head-table address in every patch table entry.
            for (int i = 0; i < 7; i++)
                this.Formatter.PrintDwData(0);
            this.Formatter.PrintSeparator();
        }

        public void VisitFreqTable(InstrumentTable.FreqTable freqTable)
        {
            if (freqTable is InstrumentTable.DrumFreqTable)
                this.Formatter.PrintLabel(this.Formatter.PercussionFreqTableName());
            else
                this.Formatter.PrintLabel(this.Formatter.FreqTableName(freqTable.Index));

            // The field names are joined with no separator into a single header comment. An empty
            // FieldNames list gives an empty comment.
            this.Formatter.PrintLineCommment(1, InstrumentTable.FreqTable.FieldNames.Aggregate(string.Empty, (current, fieldName) => current + fieldName));
            this.Formatter.PrintFreqTable(freqTable);
        }

        public void VisitEnvTable(InstrumentTable.EnvTable envTable)
        {
            this.Formatter.PrintLabel(this.Formatter.EnvTqableName(envTable.Index));

            // The label is always printed, so patch tables can refer to it. The side file and its
            // include are written only when the content has an SR patch.
            if (!envTable.PatchContentPair.PatchContent.HasSrPatch)
                return;

            var name = envTable.Name;
            // Appends "_1" until the name is free. For example, with "Bass" and "Bass_1" already
            // used, a third "Bass" becomes "Bass_1_1".
            while (this.envFileNameTable.ContainsKey(name))
                name += "_1";

            // filePath is the relative Inst_Lib path used to write the file through the provider.
            // filename is rebased onto \Inst_Lib for the include directive.
            var filename = IOPath.ChangeExtension(name, FileType.SR.GetFileTypeExtension());
            var filePath = IOPath.Combine(instFolderName, filename);
            filename = IOPath.Combine(@"\Inst_Lib", filename);

            envTable.Export(this._outputStreamProvider, filePath);
            this.Formatter.PrintIncludeFile(filename);

            this.envFileNameTable.Add(name, string.Empty);
        }

        public void VisitHeadTable(InstrumentTable.HeadTable headTable)
        {
            this.Formatter.PrintLabel(this.Formatter.HeadTableName(headTable.Index));

            if (!headTable.PatchContentPair.PatchContent.HasAdPatch)
                return;

            var name = headTable.Name;
            while (this.headFileNameTable.ContainsKey(name))
                name += "_1";

            // The head file type depends on the content: an SR patch present means ADSR, which is
            // written with the AD extension; otherwise it is written with the CD extension.
            var adsrMode = headTable.PatchContentPair.PatchContent.HasSrPatch ? ADSRMode.ADSR : ADSRMode.AD;
            var filename = IOPath.ChangeExtension(name, (adsrMode == ADSRMode.ADSR ? FileType.AD : FileType.CD).GetFileTypeExtension());
            var filePath = IOPath.Combine(instFolderName, filename);
            filename = IOPath.Combine(@"\Inst_Lib", filename);

            headTable.Export(this._outputStreamProvider, filePath);
            this.Formatter.PrintIncludeDataFile(filename);

            this.headFileNameTable.Add(name, string.Empty);
        }

        public void VisitTailTable(InstrumentTable.TailTable tailTable)
        {
            this.Formatter.PrintLabel(this.Formatter.TailTableName(tailTable.Index));

            // Like the env section, tail side files are produced only when an SR patch exists. The
            // label is still printed either way.
            if (!tailTable.PatchContentPair.PatchContent.HasSrPatch)
                return;

            var name = tailTable.Name;
            while (this.tailFileNameTable.ContainsKey(name))
                name += "_1";

            var filename = IOPath.ChangeExtension(name, FileType.DR.GetFileTypeExtension());
            var filePath = IOPath.Combine(instFolderName, filename);
            filename = IOPath.Combine(@"\Inst_Lib", filename);

            tailTable.Export(this._outputStreamProvider, filePath);
            this.Formatter.PrintIncludeDataFile(filename);

            this.tailFileNameTable.Add(name, string.Empty);
        }

        public void Dispose()
        {
            // Setting Formatter to null makes a second Dispose call do nothing.
            this.Formatter?.Dispose();
            this.Formatter = null;
        }
    }
}
