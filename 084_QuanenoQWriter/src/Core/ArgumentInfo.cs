/*
 * Holds the command-line options for a console run. Strings default to empty, Language defaults to
 * "en-US", and ShowDialog is fixed when the object is constructed.
 */
namespace Quaneno.QWriter.Core;

public class ArgumentInfo
{
	public string BinFilePath { get; set; } = string.Empty;

	public string TargetDevice { get; set; } = string.Empty;

	public string TargetChip { get; set; } = string.Empty;

	public string Language { get; set; } = "en-US";

	public string ChipType { get; set; } = string.Empty;

	public bool ShowDialog { get; }

	public ArgumentInfo(bool showDialog)
	{
		ShowDialog = showDialog;
	}
}
