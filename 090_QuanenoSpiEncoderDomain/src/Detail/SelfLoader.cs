/*
 * Loads the encoder back end into its own AppDomain and hands the caller remote proxies to it.
 * Load takes the caller's directory, or asks GetInstalledDir for the installed tool's directory
 * when given null. It then creates a shadow-copying domain whose cache is a fresh temp directory,
 * instantiates SelfApi inside it, and keeps the proxy's lease alive with a ClientSponsor.
 * Load_MP3Like does the same for SelfApi_MP3Like, without shadow copying. After a domain is
 * created, the result carries that domain even on failure, so the caller can unload it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Lifetime;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Domain.Detail
{
    class SelfLoader
    {
        /// <summary>
        /// The encoder back end is built into the library assembly that holds this loader.
        /// </summary>
        private static readonly string dll_name = Path.GetFileName(typeof(SelfLoader).Assembly.Location);
        /// <summary>
        /// Full type name resolved inside the new domain; CreateInstanceFromAndUnwrap throws if the
        /// assembly at assembly_path has no such type.
        /// </summary>
        private const string implement_class_name = "Quaneno.SpiEncoder.Domain.Detail.SelfApi";

        /// <summary>
        /// A null assembly_dir means "use the installed tool". A non-null directory is not checked
        /// here, so a missing DLL only shows up as LoadDllError from the catch below.
        /// </summary>
        public LoadResult Load(string assembly_dir)
        {
            if (assembly_dir == null)
            {
                // Returns before any domain or temp directory is created, so this failure result
                // holds only the error code.
                LoadErrorCode result = GetInstalledDir(out assembly_dir);
                if (result != LoadErrorCode.Success)
                {
                    return new LoadResult() { ErrorCode = result };
                }
            }

            string assembly_path = Path.Combine(assembly_dir, dll_name);

            // Holds the shadow copies for the new domain; on success its ownership passes to the
            // result as ShadowCopyDir, and on failure it is disposed below.
            TempDir temp_dir = new TempDir("spienc-", null);
            // ShadowCopyFiles takes the string "true"; with it the domain loads copies placed
            // under CachePath, so the original files in assembly_dir are not loaded in place.
            AppDomainSetup setup = new AppDomainSetup()
            {
                ApplicationName = "SPI_Encoder",
                CachePath = temp_dir.WorkDir,
                ApplicationBase = assembly_dir,
                ShadowCopyFiles = "true",
            };
            AppDomain domain = AppDomain.CreateDomain("spi_encoder", null, setup);

            // The sponsor renews the remote object's lifetime lease; without it the object in the
            // other domain could be released once its lease expires while the proxy is still in
            // use.
            ClientSponsor sponsor = new ClientSponsor();
            try
            {
                // Loads the assembly from the given path inside the new domain, creates the
                // instance there and returns a proxy to it in this domain.
                object the_instance = domain.CreateInstanceFromAndUnwrap(
                    assembly_path,
                    implement_class_name);
                // This cast throws if the instance is not a MarshalByRefObject; the exception is
                // caught below and reported as LoadDllError.
                sponsor.Register((MarshalByRefObject)the_instance);

                // Each "as" gives null for a level the instance does not implement. Every level
                // inherits all lower ones, so the non-null fields always form a run from Instance
                // upward, and the highest non-null field shows which calls are available.
                return new LoadResult()
                {
                    Sponsor = sponsor,
                    Domain = domain,
                    ShadowCopyDir = temp_dir,
                    Instance = the_instance as IDomainApiLevel6,
                    Instance7 = the_instance as IDomainApiLevel7_2,
                    Instance8 = the_instance as IDomainApiLevel8,
                    Instance9 = the_instance as IDomainApiLevel9,
                    Instance10 = the_instance as IDomainApiLevel10,
                    Instance11 = the_instance as IDomainApiLevel11,
                    Instance12 = the_instance as IDomainApiLevel12,
                    Instance13 = the_instance as IDomainApiLevel13,
                    Instance14 = the_instance as IDomainApiLevel14,
                    Instance15 = the_instance as IDomainApiLevel15,
                    Instance16 = the_instance as IDomainApiLevel16_2,
                    Instance17 = the_instance as IDomainApiLevel17,
                    Instance18 = the_instance as IDomainApiLevel18,
                    Instance19 = the_instance as IDomainApiLevel19,
                    Instance20 = the_instance as IDomainApiLevel20,
                    Instance21 = the_instance as IDomainApiLevel21,
                    Instance22 = the_instance as IDomainApiLevel22_2,
                    Instance23 = the_instance as IDomainApiLevel23,
                    Instance24 = the_instance as IDomainApiLevel24,
                    Instance25 = the_instance as IDomainApiLevel25,
                    Instance26 = the_instance as IDomainApiLevel26,
                    Instance27 = the_instance as IDomainApiLevel27,
                    Instance28 = the_instance as IDomainApiLevel28,
                    Instance29 = the_instance as IDomainApiLevel29,
                    Instance30 = the_instance as IDomainApiLevel30,
                };
            }
            catch (Exception exception)
            {
                // Only the temp directory is released here; the domain is returned in the result
                // for the caller to deal with.
                temp_dir.Dispose();
                Trace.TraceError("{0}: Load from {1} with exception,", "SelfLoader", assembly_dir);
                Trace.TraceError(exception.Message);
                Trace.TraceError(exception.StackTrace);
                return new LoadResult()
                {
                    ErrorCode = LoadErrorCode.LoadDllError,
                    Domain = domain,
                };
            }
        }

        /// <summary>
        /// Checks in order: tool info found, else NotInstall; version not below 1.10, else
        /// VersonTooOld; DLL present in InstallDir, else VersonTooOld as well. An installed tool
        /// lacking the DLL is therefore reported the same way as an old version.
        /// </summary>
        private static LoadErrorCode GetInstalledDir(out string assembly_dir)
        {
            // Set first because an out parameter must be assigned on every return path; every
            // failure path leaves it null.
            assembly_dir = null;

            IToolInfo tool_info;
            bool ok = ToolInfoManager.TryGetInfo(ToolId.SPI_Encoder, out tool_info);
            if (!ok)
            {
                return LoadErrorCode.NotInstall;
            }
            if (tool_info.Version.CompareTo(1, 10) < 0)
            {
                return LoadErrorCode.VersonTooOld;
            }
            if (!File.Exists(Path.Combine(tool_info.InstallDir, dll_name)))
            {
                return LoadErrorCode.VersonTooOld;
            }

            assembly_dir = tool_info.InstallDir;
            return LoadErrorCode.Success;
        }

        /// <summary>
        /// Unlike Load, this checks the directory and the DLL up front, and it has no
        /// installed-tool fallback. An empty or missing directory, or a missing DLL, gives
        /// NotInstall before any domain is created.
        /// </summary>
        public LoadResult_MP3Like Load_MP3Like(string toolDirectory)
        {
            if (string.IsNullOrEmpty(toolDirectory) || !Directory.Exists(toolDirectory))
            {
                return new LoadResult_MP3Like() { ErrorCode = LoadErrorCode.NotInstall };
            }
            string assemblyPath = Path.Combine(toolDirectory, dll_name);
            if (!File.Exists(assemblyPath))
            {
                return new LoadResult_MP3Like() { ErrorCode = LoadErrorCode.NotInstall };
            }

            // Only ApplicationBase is set: there is no shadow copying and no temp directory, so
            // the domain loads the DLL straight from toolDirectory.
            AppDomainSetup setup = new AppDomainSetup()
            {
                ApplicationBase = toolDirectory,
            };
            AppDomain domain = AppDomain.CreateDomain("spi_encoder", null, setup);

            ClientSponsor sponsor = new ClientSponsor();
            try
            {
                object third = domain.CreateInstanceFromAndUnwrap(
                   assemblyPath,
                    "Quaneno.SpiEncoder.Domain.Detail.SelfApi_MP3Like");
                sponsor.Register((MarshalByRefObject)third);

                // A direct cast, so an instance without IDomainApi_MP3Like throws and lands in the
                // catch as LoadDllError, not as a null Instance.
                return new LoadResult_MP3Like() { Instance = (IDomainApi_MP3Like)third, Sponsor = sponsor, Domain = domain };
            }
            catch
            {
                return new LoadResult_MP3Like()
                {
                    ErrorCode = LoadErrorCode.LoadDllError,
                    Domain = domain,
                };
            }
        }
    }
}
