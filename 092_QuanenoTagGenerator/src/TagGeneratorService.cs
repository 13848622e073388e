/*
 * Copies tag .bin files embedded in the assembly into an output folder and writes an .htm beside
 * each one, and can also copy a schematic image. TagCollection picks which resources are copied.
 * Group 0 goes straight into Location, and any other group id goes into a Location\GroupN
 * subfolder. The overloads that take pid and vid first copy each bin to a temp file, then pass it
 * to BinFileManager.BinFilePVIDChange, which writes the prefixed target. Every Generator overload
 * first deletes earlier outputs that match its own name pattern.
 */
using System.IO;
using Quaneno.Bin;
using Quaneno.Bin.Html;
using Quaneno.TagGenerator.Utils;

namespace Quaneno.TagGenerator
{
    public class TagGeneratorService
    {
		public TagGeneratorService(string dir)
		{
			Location = dir;
		}

		public string Location { get; set; }

		/// <summary>
		/// Static, so the tag list is read from the resources once and shared by all instances.
		/// </summary>
		private static TagCollection Collection { get; } = new TagCollection();

		public void Generator(ushort pid, ushort vid,int count)
		{
			// The ids are formatted as unpadded uppercase hex, so vid 4660 and pid 1 give the
			// pattern 0x1234_0x1_Tag?-?_v??.bin.
			NYFile.DeleteFile(Location, string.Format("0x{0:X}_0x{1:X}_Tag?-?_v??.bin", vid, pid), string.Format("0x{0:X}_0x{1:X}_Tag?-?_v??.htm", vid, pid));
			var tags = Collection.GetTags(0);
			var i = 0;
			foreach (var tag in tags)
			{
				// Only the first count tags of the group are written, and a count of zero or less
				// writes nothing.
				if (i >= count) break;
				i++;
				// The temp file holds the plain resource copy and is deleted once the prefixed
				// target has been written from it.
				var path = Path.GetTempFileName();
				GeneratorTagBin(tag.Path, path);
				var target = Path.Combine(Location, string.Format("0x{0:X}_0x{1:X}_{2}", vid, pid, tag.FileName));
				BinFileManager.BinFilePVIDChange(path, target, pid, vid);
				File.Delete(path);
				var source = Path.ChangeExtension(target, ".htm");
				// The .htm sits beside the target with the same base name and is generated only
				// after the target exists.
				HtmlManager.GenerateHtml(target, source, null);
			}
		}

		public void Generator(int count)
		{
			NYFile.DeleteFile(Location, "Tag?-?_v??.bin", "Tag?-?_v??.htm");
			var tags = Collection.GetTags(0);
			var i = 0;
			foreach (var tag in tags)
			{
				if (i >= count) break;
				i++;
				var target = Path.Combine(Location, tag.FileName);
				GeneratorTagBin(tag.Path, target);
				var source = Path.ChangeExtension(target, ".htm");
				HtmlManager.GenerateHtml(target, source, null);
			}
		}

		public void Generator(ushort pid, ushort vid, int id, int count)
		{
			// An id with no group in the collection returns without deleting or creating anything.
			if (!Collection.ContainID(id)) return;
			// The group folder for id 2 is Location\Group2. Old outputs are cleared only if it
			// already exists, because NYFile needs an existing directory.
			var parent = Location + "\\Group" + id;
			if (Directory.Exists(parent))
				NYFile.DeleteFile(parent, string.Format("0x{0:X}_0x{1:X}_Tag?-?_v??.bin", vid, pid), string.Format("0x{0:X}_0x{1:X}_Tag?-?_v??.htm", vid, pid));
			else
				Directory.CreateDirectory(parent);
			var tags = Collection.GetTags(id);
			var i = 0;
			foreach (var tag in tags)
			{
				if (i >= count) break;
				i++;
				var path = Path.GetTempFileName();
				GeneratorFile(tag.Path, path);
				var target = Path.Combine(parent, string.Format("0x{0:X}_0x{1:X}_{2}", vid, pid, tag.FileName));
				BinFileManager.BinFilePVIDChange(path, target, pid, vid);
				File.Delete(path);
				var source = Path.ChangeExtension(target, ".htm");
				HtmlManager.GenerateHtml(target, source, null);
			}
		}

		public void Generator(int id, int count)
		{
			if (!Collection.ContainID(id)) return;
			var parent = Location + "\\Group" + id;
			if (Directory.Exists(parent))
				NYFile.DeleteFile(parent, "Tag?-?_v??.bin", "Tag?-?_v??.htm");
			else
				Directory.CreateDirectory(parent);
			var tags = Collection.GetTags(id);
			var i = 0;
			foreach (var tag in tags)
			{
				if (i >= count) break;
				i++;
				var target = Path.Combine(parent, tag.FileName);
				GeneratorFile(tag.Path, target);
				var source = Path.ChangeExtension(target, ".htm");
				HtmlManager.GenerateHtml(target, source, null);
			}
		}

		private static void GeneratorFile(string path, string target)
		{
			var stream = typeof(TagGeneratorService).Assembly.GetManifestResourceStream(path);
			using (var file = File.Create(target))
			{
				stream.Seek(0, SeekOrigin.Begin);
				stream.CopyTo(file);
			}
		}

		private void GeneratorTagBin(string path, string target)
		{
			var stream = typeof(TagGeneratorService).Assembly.GetManifestResourceStream(path);
			using (var file = File.Create(target))
			{
				stream.Seek(0, SeekOrigin.Begin);
				stream.CopyTo(file);
			}
		}

		public void GreneratorSchematic(ushort pid, ushort vid, bool IsTagOnly)
		{
			// With vid 4660, pid 1 and IsTagOnly true, this gives 0x1234_0x1_Tag_Schematic_ID.jpg.
			var name = string.Format("0x{0:X}_0x{1:X}_{2}.jpg", vid, pid, GetSchematicName(IsTagOnly));
			NYFile.DeleteFile(Location, name);
			GetSchematic(Path.Combine(Location, name), IsTagOnly);
		}

		public void GreneratorSchematic(bool IsTagOnly)
		{
			var name = GetSchematicName(IsTagOnly) + ".jpg";
			NYFile.DeleteFile(Location, name);
			GetSchematic(Path.Combine(Location, name), IsTagOnly);
		}

		private static string GetSchematicName(bool isTagOnly)
		{
			return isTagOnly ? "Tag_Schematic_ID" : "Tag_Schematic_Input";
		}

		private static void GetSchematic(string target, bool IsTagOnly)
		{
			var resource = IsTagOnly ? "Quaneno.TagGenerator.Resources.Schematic.Tag_Schematic_ID.jpg" : "Quaneno.TagGenerator.Resources.Schematic.Tag_Schematic_Input.jpg";
			var stream = typeof(TagGeneratorService).Assembly.GetManifestResourceStream(resource);
			using (var file = File.Create(target))
			{
				stream.Seek(0, SeekOrigin.Begin);
				stream.CopyTo(file);
			}
		}
    }
}
