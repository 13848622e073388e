/*
 * Carries the outcome of loading the MP3-like domain API: the application domain and remoting
 * sponsor to release later, the loaded instance, and an error code.
 */
using System;
using System.Security.Permissions;
using Quaneno.QTone.Core;
using Quaneno.QTone.Domain;
using System.Runtime.Remoting;
using Quaneno.QTone.Domain.Detail;
using Quaneno.Core;

namespace Quaneno.QTone.Domain.Detail
{
    internal class LoadResult_MP3Like
    {
        public AppDomain Domain;
        public System.Runtime.Remoting.Lifetime.ClientSponsor Sponsor;
        public IDomainApi_MP3Like Instance;
        public LoadErrorCode ErrorCode;
        public LoadResult_MP3Like()
        {
            Domain = null;
            Sponsor = null;
            Instance = null;
            // Starts as Success; a failure code has to be set explicitly.
            ErrorCode = LoadErrorCode.Success;
        }
    }
}
