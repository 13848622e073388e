/*
 * Groups an AppDomain, a load error code, an IDomainApi_MP3Like instance and a ClientSponsor, with
 * no logic of its own.
 */
using System.Runtime.Remoting.Lifetime;
using System;

namespace Quaneno.SpiEncoder.Domain.Detail {
    internal class LoadResult_MP3Like {
        public AppDomain Domain;
        public LoadErrorCode ErrorCode;
        public IDomainApi_MP3Like Instance;
        public ClientSponsor Sponsor;
    }
}
