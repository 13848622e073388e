/*
 * Converts an Md6 source into assembly output and metadata. Execute takes a fresh resource slot,
 * writes MIDI config data into it, and runs the MIDI converter through an OutputProvider that
 * records each file opened. It then locates the generated asm file, rewrites its include lines to
 * slot-based paths, and collects instruments, drums and per-file entries into an Md6ConvertResult.
 * Progress is 0–80 during conversion, 90 after the rewrite and 100 at the end, and every error
 * return reports 100 with its messages.
 */
using System;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.MIDIConverter.Core;
using System.Collections.Generic;
using Quaneno.MIDIConverter;
using Quaneno.QCode.Compiler.Service;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.Model;
using System.Text;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
	class Md6Converter : AbstractResourceConverter
	{
		#region implemented abstract members of AbstractResourceConverter

		/// <summary>
		/// Only an Md6Source with an Md6ConvertConfig is accepted, so the as-casts in Convert never
		/// yield null for supported input.
		/// </summary>
		protected override bool Support (Quaneno.Resources.Resource src, ResourceConvertConfig config)
		{
			return src is Md6Source && config is Md6ConvertConfig;
		}

		protected override IResourceConvertResult Convert (Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context)
		{
			return Execute (src as Md6Source, config as Md6ConvertConfig, context);
		}
		#endregion

		IResourceConvertResult Execute(Md6Source src, Md6ConvertConfig config, ConvertContext context)
		{
			var compConf = context.Provider.GetService<ICompileConfig> ();
			// Each call requests a new slot, and every generated file is written under slot.Path.
			ResourceSlot slot = context.Provider.GetService<IResourceSlotProvider> ().Request ();
			IMidiConvertFullResult flam = null;
			var list = new List<string>();
			try{
				var conf2 = new Quaneno.MIDIConverter.FileOutputStreamProvider (slot.Path);
				MidiConfigService.GenerateMidiConfigData (conf2, 
					MaskRomManager.GetBody((MaskRomId)(24576|0x20)),
					0,
					true,
					true,
					false,
					SpiAccessMode.Common,
					MidiFormatVersion.V2);
				
				// A second stream provider on the same slot path, wrapped so that the names of the
				// files the converter opens are kept in op1.RequestFiles.
				var op1 = new OutputProvider (new Quaneno.MIDIConverter.FileOutputStreamProvider (slot.Path));
				var conf = new QCodeMidiConfig (conf2.FilePath, src.SourceFileName, op1, 
					false, true, config.OnSpi);

				// Converter percentages go through a RangeProgressHandler bounded by 0 and 80;
				// when the caller gives no progress handler, they are discarded.
				IProgressHandler convProg = new NullProgressHandler ();

				if (context.Progress != null) {
					convProg = new Quaneno.Core.RangeProgressHandler (context.Progress, 0, 80);
				}

				conf.ProgressChange += (sender, p) => {
					convProg.ProgressChange(p.ProgressPercentage);
				};
				flam = MIDIConverterManager.Convert (conf);

				foreach (var i in op1.RequestFiles) {
					var c = Path.Combine (slot.Path, i);
					list.Add (c);
				}

				// On a failed conversion, the messages are printed and returned as the result's
				// error list, and nothing below runs.
				if (!(flam as IMidiConvertResult).IsConvertOK) {
					foreach (var i in (flam as IMidiConvertResult).Message) {
						System.Console.WriteLine (i.Description);
					}
					var result = new Md6ConvertResult(slot, 
						(flam as IMidiConvertResult).Message.Select(o=>o.Description));
					if (context.Progress != null) {
						context.Progress.ProgressChange (100);
					}
					return result;
				}



			}catch(System.Exception e){
				if (context.Progress != null) {
					context.Progress.ProgressChange (100);
				}
				return new Md6ConvertResult(slot, new string[]{e.Message});
			}
			string internalFileName = string.Empty;
			// Takes the last output path ending in the first exported asm file name. If nothing
			// matches, the name stays empty and reading it below fails, which is returned as an error.
			if(flam.Exported.AsmFileNames.Count > 0){
				foreach (var i in list) {
					if (i.EndsWith (flam.Exported.AsmFileNames [0])) {
						internalFileName = i;
					}
				}
			}

			var resResult = new Md6ConvertResult (slot, null);
			resResult.InternalFileName = internalFileName;
			resResult.ConvertResult = flam;


			// Matches a whole #include or #includata line, ignoring case, with the quoted path in
			// FILE and an optional trailing ; comment. For example, '  #INCLUDE "a.asm" ; x' gives
			// CMD "#INCLUDE" and FILE "a.asm".
			Regex reg = new Regex("^[ \\t]*(?<CMD>(#include)|(#includata))[ \\t]*\\\"(?<FILE>[^\\\"]*)\\\"[ \\t]*(;.*)?$", RegexOptions.IgnoreCase);

			List<string> ll = new List<string>();
			IEnumerable<string> lines;
			try{
				lines = File.ReadAllLines(resResult.InternalFileName);
			}catch(System.Exception e){
				if (context.Progress != null) {
					context.Progress.ProgressChange (100);
				}
				return new Md6ConvertResult(slot, new string[]{e.Message});
			}
			foreach (var i in lines) {
				var iv = reg.Match(i);
				if (iv.Success) {
					// If FILE is rooted, it replaces slot.Path in Path.Combine. A path under
					// BuildingDirectory is cut to a relative path, and one separator is dropped:
					// with BuildingDirectory /b, slot /b/s1 and FILE x.asm, the result is
					// s1/x.asm.
					var f = Path.Combine(slot.Path, iv.Groups["FILE"].Value);
					if (Path.IsPathRooted (f) && f.StartsWith (compConf.BuildingDirectory)) {
						f = f.Substring (compConf.BuildingDirectory.Length + 1);
					}
					var cmd = iv.Groups["CMD"].Value;
					// The line is rebuilt with the command in lower case and any trailing comment
					// dropped; lines that don't match are copied unchanged.
					if (string.Compare ("#include", cmd, true) == 0) {
						ll.Add("#include \"" + f + "\"");
					} else if (string.Compare ("#includata", cmd, true) == 0) {
						ll.Add("#includata \"" + f + "\"");
					}
				} else {
					ll.Add (i);
				}
			}

			// Overwrites the asm file in place using the system default encoding.
			File.WriteAllLines (resResult.InternalFileName, ll, Encoding.Default);

			if (context.Progress != null) {
				context.Progress.ProgressChange (90);
			}
			foreach (var i in flam.ConvertedMidiInfo.InstrumentDict) {
				var d = new PatchInfo ();
				// Order is the count before this add, so instruments are numbered 0, 1, 2 in
				// dictionary enumeration order.
				d.Order = resResult.Instruments.Count ();
				d.GmIndex = i.Key;
				d.SetMaxPitch (i.Value.MaxPitchString);
				d.SetMinPitch (i.Value.MinPitchString);
				resResult.AddInstrument (d);
			}

			resResult.AddDrums (flam.ConvertedMidiInfo.DrumNumberList);

			foreach (var i in flam.MxFileFacts.Select((Value, Index) => new { Value, Index })) {
				var r = i.Value;
				string eValue = r.Name;
				string sValue = r.Name;
				// A name without .mid gets .mid for the entry and .m6x for the file lookup, and
				// then one leading underscore is removed from the entry name only. For example,
				// "_song" gives the entry "song.mid" and looks for "_song.m6x".
				if (!r.Name.EndsWith (".mid", StringComparison.OrdinalIgnoreCase)) {
					eValue += ".mid";
					sValue += ".m6x";
				}
				if (eValue.StartsWith ("_")) {
					eValue = eValue.Substring (1);
				}
				// Entry ids are m0, m1 and so on, by position in MxFileFacts. InternalFileName is
				// the last recorded output whose file name equals sValue ignoring case, and it
				// stays unset when none matches.
				var cc = new QCodeMd3FileEntry (string.Format ("m{0}", i.Index), eValue);
				foreach (var j in list) {
					if (string.Compare(Path.GetFileName(j), sValue, true) == 0) {
						cc.InternalFileName = j;
					}
				}
				resResult.AddEntry (cc);
			}
			if (context.Progress != null) {
				context.Progress.ProgressChange (100);
			}
			return resResult;
		}

		/// <summary>
		/// Records each requested name, duplicates included, before it forwards Open to the wrapped
		/// provider.
		/// </summary>
		class OutputProvider : Quaneno.Core.IOutputStreamProvider
		{
			private readonly Quaneno.Core.IOutputStreamProvider _target;
			public readonly List<string> RequestFiles = new List<string>();
			public OutputProvider(Quaneno.Core.IOutputStreamProvider target)
			{
				this._target = target;
			}
			
			public Stream Open(string fileName)
			{
				this.RequestFiles.Add(fileName);
				return _target.Open(fileName);
			}
		}
	}
}
