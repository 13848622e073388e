/*
 * Creates a separate application domain rooted at the tool directory and builds
 * chip-family-specific objects inside it from this same assembly, selected by type name.
 * GetBuilder and GetImportExportProject both load the domain on first use, pick a type name from
 * the chip family, and unwrap an instance created in that domain. Failures in loading or creation
 * come back as null or false rather than exceptions. GetSpiProjectPaths goes through
 * GetImportExportProject. Dispose unloads the domain, after which objects obtained from it can no
 * longer be used.
 */
using System.Collections.Generic;

namespace Mp3Like.Domain.Qcode
{
    public class QCodeDomain : Quaneno.Mp3Like.Core.Domain.IDomainApi, System.IDisposable
    {
        /// <summary>
        /// Type names relative to this class's namespace; the full name is formed as namespace +
        /// "." + name, e.g. "Mp3Like.Domain.Qcode.Build.QCodeBuild".
        /// </summary>
        private const string QCodeDefaultBuildString = "Build.QCodeBuild";
        private const string QCodeNx1BuildString = "Build.QCodeBuildNx1";

        private const string ImportExportDir = "Project";
        /// <summary>
        /// Each import/export name sits under the Project sub-namespace and is joined to this
        /// class's namespace the same way as the build names.
        /// </summary>
        private string ImportExportNy4String { get { return "Project.ImportExportNy4A"; } }
        private string ImportExportNy5String { get { return "Project.ImportExportNy5A"; } }
        private string ImportExportIxbeZoString { get { return "Project.ImportExportIxbeZo"; } }
        private string ImportExportNy6String { get { return "Project.ImportExportNy6A"; } }
        private string ImportExportNy7String { get { return "Project.ImportExportNy7A"; } }
        private string ImportExportNx1String { get { return "Project.ImportExportNx1A"; } }
        private string ImportExportNx1EFString { get { return "Project.ImportExportNx1EF"; } }

        /// <summary>
        /// Stays null until Load succeeds; the two Get methods test it to decide whether to call
        /// Load.
        /// </summary>
        private System.AppDomain Domain { get; set; }

        public string ToolDirectory { get; }

        public QCodeDomain(string toolDirectory)
        {
            ToolDirectory = toolDirectory;
        }

        /// <summary>
        /// Returns false without creating anything when ToolDirectory is null or empty, and false
        /// when any exception is thrown; each successful call creates a new domain and assigns it
        /// to Domain.
        /// </summary>
        public bool Load()
        {
            try
            {
                string toolDirPath = ToolDirectory;
                if(string.IsNullOrEmpty(toolDirPath))
                {
                    return false;
                }

                // ApplicationBase becomes the base directory the new domain probes when resolving
                // assemblies.
                System.AppDomainSetup setup = new System.AppDomainSetup()
                {
                    ApplicationBase = toolDirPath,                  //指定運行域的根目錄  
                };
                Domain = System.AppDomain.CreateDomain("qcode"
                    , null
                    , setup
                    );

                return true;
            }
            catch (System.Exception ex)
            {
                var exMesag = ex.Message;
                return false;
            }
        }

        public void Dispose()
        {
            // The null check covers a Load that never ran or failed.
            if (Domain != null)
            {
                System.AppDomain.Unload(Domain);
            }
        }
        public System.AppDomain GetDomain()
        {
            return Domain;
        }

        public Quaneno.Mp3Like.Core.Build.IBuild GetBuilder(Quaneno.Mp3Like.Core.Enums.NyChipFamily chipFamily)
        {
            try
            {
                var domain = this.Domain;
                var family = chipFamily;
                // Loads on demand; the second null check below catches a Load that returned false.
                if (domain == null)
                {
                    Load();
                    domain = this.Domain;
                }

                if (domain == null)
                {
                    return null;
                }

                // The path is that of the assembly holding this class, so the target types are
                // created from this same file but loaded into the separate domain.
                var type = typeof(QCodeDomain);
                var nameSpace = type.Namespace;
                var currentPath = GetCurrentAssemblyPath(type);

                // A null from CreatBuilder, an object that does not implement IBuild, or any
                // thrown exception all end in a null return.
                return CreatBuilder(family, domain, nameSpace, currentPath) as Quaneno.Mp3Like.Core.Build.IBuild;
            }
            catch (System.Exception ex)
            {
                var exMesag = ex.Message;
                return null;
            }
        }

        public Quaneno.Mp3Like.Core.Project.IImportExportFile GetImportExportProject(Quaneno.Mp3Like.Core.Enums.NyChipFamily chipFamily)
        {
            try
            {
                var domain = this.Domain;
                var family = chipFamily;
                if (domain == null)
                {
                    Load();
                    domain = this.Domain;
                }

                if (domain == null)
                {
                    return null;
                }

                var type = typeof(QCodeDomain);
                var nameSpace = type.Namespace;
                var currentPath = GetCurrentAssemblyPath(type);

                // Same flow as GetBuilder, with the import/export type table instead of the
                // builder table.
                return CreateImportExportFile(family, domain, nameSpace, currentPath) as Quaneno.Mp3Like.Core.Project.IImportExportFile;
            }
            catch (System.Exception ex)
            {
                var exMesag = ex.Message;
                return null;
            }
        }

        private object CreatBuilder(Quaneno.Mp3Like.Core.Enums.NyChipFamily chipFamily, System.AppDomain domain, string nameSpace, string currentPath)
        {
            object builder = null;
            // Ny4A through Ny7A share one build type; only Nx1A and Nx1EF use the Nx1 builder. Any
            // other family gets no builder.
            switch (chipFamily)
            {
                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.Ny4A:
                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.Ny5A:
                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.IxbeZo:
                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.Ny6A:
                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.Ny7A:
                    // CreateInstanceFromAndUnwrap loads the assembly at currentPath into the
                    // target domain, runs the type's parameterless constructor there and returns
                    // the unwrapped object to this domain.
                    builder = domain.CreateInstanceFromAndUnwrap(currentPath, nameSpace + "." + QCodeDefaultBuildString);
                    break;
                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.Nx1A:
                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.Nx1EF:
                    builder = domain.CreateInstanceFromAndUnwrap(currentPath, nameSpace + "." + QCodeNx1BuildString);
                    break;
                default:
                    builder = null;
                    break;
            }
            return builder;
        }

        private object CreateImportExportFile(Quaneno.Mp3Like.Core.Enums.NyChipFamily chipFamily, System.AppDomain domain, string nameSpace, string currentPath)
        {
            object file = null;
            // Unlike builders, each family maps to its own import/export type; Nx1A and Nx1EF
            // differ here even though they share a builder.
            switch (chipFamily)
            {
                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.Ny4A:
                    file = domain.CreateInstanceFromAndUnwrap(currentPath, nameSpace + "." + ImportExportNy4String);
                    break;

                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.Ny5A:
                    file = domain.CreateInstanceFromAndUnwrap(currentPath, nameSpace + "." + ImportExportNy5String);
                    break;

                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.IxbeZo:
                    file = domain.CreateInstanceFromAndUnwrap(currentPath, nameSpace + "." + ImportExportIxbeZoString);
                    break;

                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.Ny6A:
                    file = domain.CreateInstanceFromAndUnwrap(currentPath, nameSpace + "." + ImportExportNy6String);
                    break;

                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.Ny7A:
                    file = domain.CreateInstanceFromAndUnwrap(currentPath, nameSpace + "." + ImportExportNy7String);
                    break;

                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.Nx1A:
                    file = domain.CreateInstanceFromAndUnwrap(currentPath, nameSpace + "." + ImportExportNx1String);
                    break;

                case Quaneno.Mp3Like.Core.Enums.NyChipFamily.Nx1EF:
                    file = domain.CreateInstanceFromAndUnwrap(currentPath, nameSpace + "." + ImportExportNx1EFString); break;

                default:
                    file = null;
                    break;
            }
            return file;
        }

        private static string GetCurrentAssemblyPath(System.Type type)
        {
            return new System.Uri(System.Reflection.Assembly.GetAssembly(type).CodeBase).LocalPath;  //"file:///"開頭               
        }

        /// <summary>
        /// Returns null when the family has no import/export type, when creation fails, or when the
        /// created object is not an AbstractImportExportQc; otherwise the paths come from that
        /// object's GetSpiProjectPathList for qcPath.
        /// </summary>
        public List<string> GetSpiProjectPaths(string qcPath, Quaneno.Mp3Like.Core.Enums.NyChipFamily chipFamily)
        {
            try
            {
                var project = GetImportExportProject(chipFamily);
                var qcFile = project as Project.AbstractImportExportQc;
                return qcFile?.GetSpiProjectPathList(qcPath);
            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }
}
