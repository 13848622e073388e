/*
 * Holds the result of converting voice data in two shapes that share IConvertedVoiceInfo. One
 * shape is for a conversion spread over several target files, together with its split parts. The
 * other is for a conversion that produced a single converted file.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Infos
{
	internal class MultipleTargetVoiceInfo : IConvertedVoiceInfo
	{
        public bool Ok { get; set; }
        public VoiceEncodingFactor ConvertedFactor { get; set; }
        public int RomSizeInByte { get; set; }
        public int SampleRate { get; set; }
        public bool Interpolation { get; set; }

		/// <summary>
		/// The lists are exposed as they are, not copied, so items added later also appear through
		/// TargetFiles and SplitParts.
		/// </summary>
		private List<string> targetFiles = new List<string>();
		public IEnumerable<string> TargetFiles {
			get { return targetFiles; }
		}
		/// <summary>
		/// Returns this so that several files can be added in one chained expression.
		/// </summary>
		public MultipleTargetVoiceInfo AddTargetFile( string filename ) {
			targetFiles.Add( filename );
			return this;
		}
		private List<VoiceSplitPart> parts = new List<VoiceSplitPart>();
		public IEnumerable<VoiceSplitPart> SplitParts {
			get { return parts; }
		}
		/// <summary>
		/// Appends every given part after those already held; the same return of this allows
		/// chaining.
		/// </summary>
		public MultipleTargetVoiceInfo AddSplitParts( IEnumerable<VoiceSplitPart> parts ) {
			this.parts.AddRange( parts );
			return this;
		}
	}
	internal class SingleTargetVoiceInfo : IConvertedVoiceInfo 
	{
        public bool Ok { get; set; }
        public VoiceEncodingFactor ConvertedFactor { get; set; }
        public int SampleRate { get; set; }
		public int RomSizeInByte { get; set; }
		public string ConvertedFileName { get; set; }
    }
}
