/*
 * Reads the major, minor and revision numbers from a DLL's QuanenoProductVersionAttribute without
 * loading that DLL into the calling AppDomain. ReadVersion creates a temporary AppDomain and
 * builds a second ReadVersionWorker inside it. It copies DllPath across, runs ReadVersionInternal
 * there, copies the three numbers back, then unloads the domain. ReadVersionInternal loads the DLL
 * reflection-only and scans its attribute data.
 */
namespace Quaneno.SpiEncoder.Domain.Detail
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// 讀取版本號使用
    /// </summary>
    internal class ReadVersionWorker : MarshalByRefObject, IReadVersionWorker
    {
        public string DllPath { get; set; }

        public ReadVersionWorker(string dll_path)
        {
            DllPath = dll_path;
        }

        /// <summary>
        /// CreateInstanceAndUnwrap in ReadVersion builds the remote worker through this
        /// parameterless constructor, which is why ReadVersion sets DllPath on it afterwards.
        /// </summary>
        public ReadVersionWorker()
        {
        }

        public int Major { get; set; }
        public int Minor { get; set; }
        public int SvnRevision { get; set; }

        public void ReadVersion()
        {
            var domain_read_version = AppDomain.CreateDomain("read_version");
            var worker = (IReadVersionWorker)domain_read_version.CreateInstanceAndUnwrap("Quaneno.SpiEncoder.Domain","Quaneno.SpiEncoder.Domain.Detail.ReadVersionWorker");
            worker.DllPath = DllPath;
            worker.ReadVersionInternal();
            Major = worker.Major;
            Minor = worker.Minor;
            SvnRevision = worker.SvnRevision;
            // Unloading the temporary domain also unloads the DLL that was loaded reflection-only
            // inside it.
            AppDomain.Unload(domain_read_version);
        }

        public void ReadVersionInternal()
        {
            AssemblyResolver resolver = new AssemblyResolver(Path.GetDirectoryName(DllPath));
            // Reflection-only loads need this event to find dependencies; the handler, rooted at
            // the DLL's own folder, is attached only for this load and removed at the end.
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += resolver.ReflectionOnlyAssemblyResolve;

            foreach (CustomAttributeData d in Assembly.ReflectionOnlyLoadFrom(this.DllPath).GetCustomAttributesData())
            {
                // Only a four-argument QuanenoProductVersionAttribute is read; without one, the
                // values stay 0.
                if (d.Constructor.DeclaringType.Name.Equals("QuanenoProductVersionAttribute") && d.ConstructorArguments.Count == 4)
                {
                    string majorText = (string)d.ConstructorArguments[0].Value;
                    string minorText = (string)d.ConstructorArguments[1].Value;
                    string buildText = (string)d.ConstructorArguments[2].Value;
                    string svnText = (string)d.ConstructorArguments[3].Value;

                    // The arguments are read as strings, so each is parsed; a non-numeric string
                    // makes int.Parse throw.
                    Major = int.Parse(majorText);
                    Minor = int.Parse(minorText);
                    SvnRevision = int.Parse(svnText);
                    break;
                }
            }

            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= resolver.ReflectionOnlyAssemblyResolve;
        }
    }
}
