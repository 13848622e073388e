/*
 * Holds the label, input path and output path shared by every resource type; converters read
 * FilePath, and subclasses add their format-specific settings.
 */
namespace Miviria.ValneBex.ResourceManager.FileInformation
{
    public class ResourceFileInformation
    {
        public string Label { get; set; }
        public string FilePath { get; set; }
        public string OutputPath { get; set; }

        public ResourceFileInformation()
        {
        }

        public ResourceFileInformation(string label, string filePath, string outputPath)
        {
            Label = label;
            FilePath = filePath;
            OutputPath = outputPath;
        }
    }
}
