/*
 * Save-file dialog settings: the three strings start null and RestoreDirectory starts false.
 */
namespace Quaneno.Gui.UpdateableResource.Data.DialogInfo;

public class SaveFileInfo
{
    public string Title { get; set; } = null!;

    public string Filter { get; set; } = null!;

    public string FileName { get; set; } = null!;

    public bool RestoreDirectory { get; set; }
}
