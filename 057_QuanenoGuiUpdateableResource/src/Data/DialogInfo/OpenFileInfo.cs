/*
 * Open-file dialog settings. Single selection and directory restore are the defaults, and Filter
 * starts null.
 */
namespace Quaneno.Gui.UpdateableResource.Data.DialogInfo;

public class OpenFileInfo
{
    public string Title { get; set; } = string.Empty;
    public string Filter { get; set; } = null!;

    public bool MultiSelect { get; set; } = false;

    public bool RestoreDirectory { get; set; } = true;
}
