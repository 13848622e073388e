/*
 * Gives a chip series' default demo export file name and extension.
 */
namespace Quaneno.VoiceEncoder.Collection
{
	internal interface IDemoExportOption
	{
		string Extension { get; }
		string FileName { get; }
	}
}
