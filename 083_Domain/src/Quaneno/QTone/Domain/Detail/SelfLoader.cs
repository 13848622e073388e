/*
 * Creates a separate application domain rooted at a tool directory and builds the domain API
 * object inside it. It returns a result holding either the remote instance, its lease sponsor and
 * the domain, or an error code.
 */
using System;
using System.IO;

namespace Quaneno.QTone.Domain.Detail
{
    internal class SelfLoader
    {
        public LoadResult_MP3Like Load_MP3Like(string toolDirectory)
        {
            if (string.IsNullOrEmpty(toolDirectory) || !Directory.Exists(toolDirectory))
            {
                return new LoadResult_MP3Like
                {
                    ErrorCode = LoadErrorCode.NotInstall
                };
            }

            // A directory without this assembly (the library the domain is built into) counts as
            // not installed, the same as a missing directory.
            string file = Path.Combine(toolDirectory, Path.GetFileName(typeof(SelfLoader).Assembly.Location));
            if (!File.Exists(file))
            {
                return new LoadResult_MP3Like()
                {
                    ErrorCode = LoadErrorCode.NotInstall
                };
            }

            // Assembly resolution in the new domain starts from the tool directory rather than
            // from this process's base.
            var setup = new AppDomainSetup { ApplicationBase = toolDirectory };
            var appDomain = AppDomain.CreateDomain(
                    "qtone",
                    null,
                    setup);
            // The sponsor renews the remote object's lease, so the proxy stays usable while the
            // result is held.
            var sponsor = new System.Runtime.Remoting.Lifetime.ClientSponsor();
            try
            {
                var api = appDomain.CreateInstanceFromAndUnwrap(file, "Quaneno.QTone.Domain.Detail.SelfApi_MP3Like");
                sponsor.Register((MarshalByRefObject)api);
                return new LoadResult_MP3Like
                {
                    Instance = (IDomainApi_MP3Like)api,
                    Sponsor = sponsor,
                    Domain = appDomain
                };
            }
            catch
            {
                // The domain already exists at this point, so it is returned even on failure and
                // stays available to unload.
                return new LoadResult_MP3Like
                {
                    ErrorCode = LoadErrorCode.LoadDllError,
                    Domain = appDomain
                };
            }
        }
    }
}
