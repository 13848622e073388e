/*
 * Build options; only kernel generation is switched on by default.
 */
namespace Quaneno.QSpeech.Core
{
	public class QSpeechProjectBuildConfig
	{
		public bool ForcedOutputQcFile { get; set; }

		public bool OnlyBuildQcFile { get; set; }

		public bool GenerateKernel { get; set; } = true;
	}
}
