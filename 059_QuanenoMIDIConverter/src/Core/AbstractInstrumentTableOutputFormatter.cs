/*
 * Writes assembler-style instrument table text to a stream through one StreamWriter that every
 * Print method shares. The output covers comments, labels, `dw` data words, `orgalign` directives
 * and `#include`/`#includata` lines. Label names come from the naming helpers, so the same index
 * always yields the same label text. Comment text always goes through Comment, which adds the "; "
 * prefix and comma-joins the parts. Dispose flushes and closes the writer, and it must be called
 * before the output is complete.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;
using System.IO;

namespace Quaneno.MIDIConverter.Core
{
  internal abstract class AbstractInstrumentTableOutputFormatter
  {
    /// <summary>
    /// Created in the constructor and set to null by Dispose; any Print call after Dispose throws
    /// on the null writer.
    /// </summary>
    protected StreamWriter StreamWriter;

    protected AbstractQMidiConfig Config { get; }

    protected AbstractInstrumentTableOutputFormatter(Stream outStream, AbstractQMidiConfig config)
    {
      this.Config = config;
      this.StreamWriter = new StreamWriter(outStream);
    }

    public void PrintNewLine(bool isArray = false) => this.StreamWriter.WriteLine();

    /// <summary>
    /// Builds a run of 60 '=' characters and appends the comma-joined texts; PrintSeparator("A",
    /// "B") writes "; " plus 60 '=' plus "A, B".
    /// </summary>
    public void PrintSeparator(params string[] texts)
    {
      string separator = string.Empty;
      for (int index = 0; index < 60; ++index)
        separator += "=";
      this.PrintLineCommment(separator + string.Join(", ", texts));
    }

    public void PrintOrgalign(int address)
    {
      this.StreamWriter.WriteLine(string.Format("orgalign $, 0x{0:X}", (object) address));
    }

    public void PrintOrgalign(string address) => this.StreamWriter.WriteLine("orgalign $, " + address);

    public void PrintLineCommment(params string[] comments)
    {
      this.StreamWriter.WriteLine(this.Comment(comments));
    }

    /// <summary>
    /// Inserts offset spaces after the "; " prefix, so offset 2 with "x" writes ";   x"; zero or a
    /// negative offset adds no padding.
    /// </summary>
    public void PrintLineCommment(int offset, string comment)
    {
      string padding = string.Empty;
      for (int index = 0; index < offset; ++index)
        padding += " ";
      this.StreamWriter.WriteLine(this.Comment(padding + comment));
    }

    public void PrintLabel(string labelName)
    {
      this.StreamWriter.WriteLine(labelName + ":");
    }

    /// <summary>
    /// Formats as uppercase hex with at least three digits (10 gives "dw 0x00A"). Two tabs separate
    /// the value from the comment only when comments are given, so a bare data word has no trailing
    /// whitespace.
    /// </summary>
    public void PrintDwData(int data, params string[] comments)
    {
      string line = string.Format("dw 0x{0:X3}", (object) data);
      if (comments.Length != 0)
        line += "\t\t";
      this.StreamWriter.WriteLine(line + this.Comment(comments));
    }

    public void PrintDwData(string address, params string[] comments)
    {
      string line = "dw " + address;
      if (comments.Length != 0)
        line += "\t\t";
      this.StreamWriter.WriteLine(line + this.Comment(comments));
    }

    /// <summary>
    /// The base version writes nothing; only an override produces output.
    /// </summary>
    public virtual void PrintNop(int times)
    {
    }

    public virtual void PrintIncludeFile(string fileName, string subPatchWaveName)
    {
      this.StreamWriter.Write("#include \"" + fileName + "\"");
      this.StreamWriter.Write("  ;" + subPatchWaveName);
      this.StreamWriter.WriteLine("");
    }

    /// <summary>
    /// Picks the tail or head encode mode of the sub-patch depending on isTail, then writes it and
    /// the sub-patch's wave mode as a trailing comment.
    /// </summary>
    public virtual void PrintIncludeDataFile(string fileName, bool isTail, SubPatchDataBase subPatch)
    {
      VoiceEncodingAlgorithm encodingAlgorithm = isTail ? subPatch.TailAudioSourceEncodeMode : subPatch.HeadAudioSourceEncodeMode;
      SourceWaveMode usedWaveMode = subPatch.UsedWaveMode;
      this.StreamWriter.Write("#includata \"{0}\"", (object) fileName);
      this.StreamWriter.Write("  ;" + encodingAlgorithm.ToString() + " EnvelopeMode :" + usedWaveMode.ToString());
      this.StreamWriter.WriteLine("");
    }

    /// <summary>
    /// Returns an empty string for no texts, which lets callers append the result unconditionally.
    /// </summary>
    protected string Comment(params string[] texts) => texts.Length != 0 ? "; " + string.Join(", ", texts) : string.Empty;

    protected int Pitch(int pitch) => Services.GetMappingPitch(pitch);

    /// <summary>
    /// Whole octaves of the pitch minus one when positive: pitch 30 gives 30/12 = 2, then 1; pitch
    /// 11 gives 0 and stays 0.
    /// </summary>
    private int Octave(int pitch)
    {
      int octave = pitch / 12;
      if (octave > 0)
        --octave;
      return octave;
    }

    public virtual string InstrumentName(int index, bool isPercussion)
    {
      // Pads the index to three digits, so index 5 gives "L_Inst005", or "L_Drum005" for
      // percussion.
      return !isPercussion ? string.Format("L_Inst{0:D3}", (object) index) : string.Format("L_Drum{0:D3}", (object) index);
    }

    public virtual string PatchTableName(int instrumentIndex, int index, bool isPercussion)
    {
      if (!isPercussion)
        return string.Format("L_Inst{0:D3}_{1:D2}", (object) instrumentIndex, (object) index);
      return string.Format("L_Drum{0:D3}_{1:D2}", (object) instrumentIndex, (object) index);
    }

    public virtual string FreqTableName(int index) => string.Format("L_ph_table{0:D2}", (object) index);

    public string PercussionFreqTableName() => "L_ph_table_Drum";

    public string PercussionFreqTableNameWithIndex(int index)
    {
      return string.Format("L_ph_table_Drum{0:D2}", (object) index);
    }

    public string EnvTqableName(int index) => string.Format("L_env_table{0:D2}", (object) index);

    public string TailTableName(int index) => string.Format("L_tail_table{0:D2}", (object) index);

    public string HeadTableName(int index) => string.Format("L_head_table{0:D2}", (object) index);

    /// <summary>
    /// Nulls the writer after closing it, so a second call returns at the null check instead of
    /// closing twice; closing the StreamWriter also closes the wrapped stream.
    /// </summary>
    public void Dispose()
    {
      if (this.StreamWriter == null)
        return;
      this.StreamWriter.Flush();
      this.StreamWriter.Close();
      this.StreamWriter = (StreamWriter) null;
    }
  }
}
