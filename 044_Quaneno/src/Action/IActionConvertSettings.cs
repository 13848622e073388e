/*
 * Conversion settings: a time base, and whether and where a list file is written.
 */
namespace Quaneno.Action
{
    public interface IActionConvertSettings
    {
        double TimeBase { get; set; }
        bool OutputListFile { get; set; }
        string ListFilePath { get; set; }
    }
}
