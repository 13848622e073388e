using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Quaneno.Tools;

namespace Miviria.ValneBex.BuildWorker.DaldeLin
{
    /// <summary>
    /// Writes the makefile of a build into the project folder (ProjectDirectory) from the settings
    /// in MakefileInfo. Generate fails when a setting it needs is missing or the file cannot be
    /// written.
    /// </summary>
    public abstract class MakefileGenerator
    {
        private readonly Dictionary<string, object> _makefileInfo = new Dictionary<string, object>();

        public Dictionary<string, object> MakefileInfo
        {
            get { return _makefileInfo; }
        }

        public bool Generate()
        {
            try
            {
                var text = new StringBuilder();
                if (!WriteMakefile(text))
                {
                    return false;
                }
                File.WriteAllText(Path.Combine(GetString("ProjectDirectory"), "makefile"), text.ToString());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected abstract bool WriteMakefile(StringBuilder text);

        /// <summary>
        /// The setting as text; throws KeyNotFoundException when it is missing.
        /// </summary>
        protected string GetString(string key)
        {
            return (string)_makefileInfo[key];
        }
    }

    /// <summary>
    /// Makefile of the NYASM tool chain: every assembly file is assembled to an object file (.o,
    /// beside it) and the objects are linked with the config block into ProjectName.bin (with its
    /// .elf and .map) in OutputDir. The assembler and the linker are taken from the NYASM install,
    /// whose folder also holds make (MakePath).
    /// </summary>
    public class MakefileGeneratorNyAsm : MakefileGenerator
    {
        private const string LinkerExeName = "selsano.exe";
        private readonly string _assemblerPath;

        public MakefileGeneratorNyAsm()
        {
            IToolInfo nyasmInfo = ToolInfoManager.GetInfo(ToolId.NyAsm);
            if (nyasmInfo == null)
            {
                return;
            }
            MakefileInfo.Add("MakePath", nyasmInfo.InstallDir);
            _assemblerPath = nyasmInfo.ExecutableName;
        }

        protected override bool WriteMakefile(StringBuilder text)
        {
            var asmFiles = (List<string>)MakefileInfo["AsmFileList"];
            var dependencies = (Dictionary<string, List<string>>)MakefileInfo["DependencyDic"];
            string body = GetString("BodyName");
            string client = GetString("ClientName");
            string configBlock = GetString("ConfigBlock");
            string output = Path.Combine(GetString("OutputDir"), GetString("ProjectName") + ".bin");
            string linkerPath = Path.Combine(GetString("MakePath"), LinkerExeName);

            var objFiles = new List<string>();
            foreach (var asmFile in asmFiles)
            {
                objFiles.Add(Path.ChangeExtension(asmFile, ".o"));
            }

            text.AppendLine("# Written by the build worker: assembles each source and links the objects.");
            text.AppendFormat("NYASM = \"{0}\"", _assemblerPath).AppendLine();
            text.AppendFormat("SELSANO = \"{0}\"", linkerPath).AppendLine();
            text.AppendFormat("OBJS = {0}", string.Join(" ", Quote(objFiles))).AppendLine();
            text.AppendLine();
            text.AppendFormat("all: {0}", Quote(output)).AppendLine();
            text.AppendLine();
            text.AppendFormat("{0}: $(OBJS) {1}", Quote(output), Quote(configBlock)).AppendLine();
            text.AppendFormat("\t$(SELSANO) -p {0} --client \"{1}\" -c \"{2}\" -g -E -B -M -o \"{3}\" $(OBJS)", body, client, configBlock, output).AppendLine();
            for (int i = 0; i < asmFiles.Count; i++)
            {
                var prerequisites = new List<string> { asmFiles[i] };
                List<string> fileDependencies;
                if (dependencies.TryGetValue(asmFiles[i], out fileDependencies))
                {
                    prerequisites.AddRange(fileDependencies);
                }
                text.AppendLine();
                text.AppendFormat("{0}: {1}", Quote(objFiles[i]), string.Join(" ", Quote(prerequisites))).AppendLine();
                text.AppendFormat("\t$(NYASM) -p {0} --client \"{1}\" -g -l -o \"{2}\" \"{3}\"", body, client, objFiles[i], asmFiles[i]).AppendLine();
            }
            return true;
        }

        /// <summary>
        /// make splits names at spaces, so they are escaped in targets and prerequisites.
        /// </summary>
        private static string Quote(string fileName)
        {
            return fileName.Replace(" ", "\\ ");
        }

        private static IEnumerable<string> Quote(IEnumerable<string> fileNames)
        {
            foreach (var fileName in fileNames)
            {
                yield return Quote(fileName);
            }
        }
    }

    /// <summary>
    /// Makefile of the Andes gcc tool chain: each C source found beside the project is compiled to
    /// ObjPath, reporting "Building file ..." first, and the objects are linked with the linker
    /// script into TargetName.elf; "make clean" removes what the build made.
    /// </summary>
    public class MakefileGeneratorNxp : MakefileGenerator
    {
        protected override bool WriteMakefile(StringBuilder text)
        {
            text.AppendLine("# Written by the build worker: compiles the C sources and links TargetName.elf.");
            text.AppendLine("CC = nds32le-elf-gcc");
            text.AppendFormat("TARGET = {0}", GetString("TargetName")).AppendLine();
            text.AppendFormat("OBJ_PATH = {0}", GetString("ObjPath")).AppendLine();
            text.AppendFormat("LD_PATH = {0}", GetString("LdPath")).AppendLine();
            text.AppendFormat("INC_PATH = {0}", GetString("IncPath")).AppendLine();
            text.AppendFormat("LIB_PATH = {0}", GetString("LibPath")).AppendLine();
            text.AppendFormat("LIBS = {0}", GetString("LibFiles")).AppendLine();
            text.AppendFormat("LD_SCRIPT = {0}", GetString("LdScript")).AppendLine();
            text.AppendFormat("CFLAGS = {0}", GetString("CFlags")).AppendLine();
            text.AppendFormat("LDFLAGS = {0}", GetString("LdFlags")).AppendLine();
            text.AppendFormat("OBJS = {0}", GetString("ObjFiles")).AppendLine();
            text.AppendFormat("DEPS = {0}", GetString("DepFiles")).AppendLine();
            text.AppendFormat("REMOVE_INC_FILES = {0}", GetString("RemoveIncFiles")).AppendLine();
            text.AppendFormat("vpath %.c {0}", GetString("ProjectDirectory").Replace('\\', '/')).AppendLine();
            text.AppendLine();
            text.AppendLine("all: $(TARGET).elf");
            text.AppendLine();
            text.AppendLine("$(TARGET).elf: $(OBJS)");
            text.AppendLine("\t$(CC) -T \"$(LD_SCRIPT)\" -L\"$(LD_PATH)\" -L\"$(LIB_PATH)\" -o \"$@\" $(OBJS) $(LDFLAGS)");
            text.AppendLine();
            text.AppendLine("$(OBJ_PATH)/%.o: %.c");
            text.AppendLine("\t@echo 'Building file ... $<'");
            text.AppendLine("\t$(CC) $(CFLAGS) $(INC_PATH) -MMD -MP -MF\"$(@:%.o=%.d)\" -c -o \"$@\" \"$<\"");
            text.AppendLine();
            text.AppendLine("clean:");
            text.AppendLine("\t@echo 'Clean ...'");
            text.AppendLine("\t-rm -f $(OBJS) $(DEPS) $(TARGET).elf $(REMOVE_INC_FILES)");
            text.AppendLine();
            text.AppendLine("-include $(DEPS)");
            return true;
        }
    }
}
