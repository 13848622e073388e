/*
 * Writes two embedded resources, a .bin and its .htm, into the given folder, deleting any existing
 * file of the same name first.
 */
using System.IO;

namespace Quaneno.TagGenerator
{
    public class TXBinGeneratorService
    {
        public static void GenerateBin(string location)
        {
            var file = Path.Combine(location, "530KHzGen_v01.bin");
            if (File.Exists(file)) File.Delete(file);
            // The resource is looked up in the assembly holding TagGeneratorService, so the name
            // must be embedded there.
            var stream = typeof(TagGeneratorService).Assembly.GetManifestResourceStream("Quaneno.TagGenerator.Resources.TX.530KHzGen_v01.bin");
            using (var fs = File.Create(file))
            {
                stream.Seek(0, SeekOrigin.Begin);
                stream.CopyTo(fs);
            }

            // Keeps the folder and base name of the bin, so the pair ends up as 530KHzGen_v01.bin
            // and 530KHzGen_v01.htm.
            file = Path.ChangeExtension(file, ".htm");
            if (File.Exists(file)) File.Delete(file);
            stream = typeof(TagGeneratorService).Assembly.GetManifestResourceStream("Quaneno.TagGenerator.Resources.TX.530KHzGen_v01.htm");
            using (var fs = File.Create(file))
            {
                stream.Seek(0, SeekOrigin.Begin);
                stream.CopyTo(fs);
            }
        }
    }
}
