/*
 * Bundles, as public fields with no logic of their own, an AppDomain, a LoadErrorCode, one
 * reference per IDomainApiLevel interface, a ClientSponsor and a TempDir.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Domain.Detail;

internal class LoadResult
{
    public AppDomain Domain;
    public LoadErrorCode ErrorCode;
    /// <summary>
    /// The level 6 reference is named plain Instance. Instance7, Instance16 and Instance22 are
    /// typed by the _2 variants of their levels.
    /// </summary>
    public IDomainApiLevel6 Instance;
    public IDomainApiLevel7_2 Instance7;
    public IDomainApiLevel8 Instance8;
    public IDomainApiLevel9 Instance9;
    public IDomainApiLevel10 Instance10;
    public IDomainApiLevel11 Instance11;
    public IDomainApiLevel12 Instance12;
    public IDomainApiLevel13 Instance13;
    public IDomainApiLevel14 Instance14;
    public IDomainApiLevel15 Instance15;
    public IDomainApiLevel16_2 Instance16;
    public IDomainApiLevel17 Instance17;
    public IDomainApiLevel18 Instance18;
    public IDomainApiLevel19 Instance19;
    public IDomainApiLevel20 Instance20;
    public IDomainApiLevel21 Instance21;
    public IDomainApiLevel22_2 Instance22;
    public IDomainApiLevel23 Instance23;
    public IDomainApiLevel24 Instance24;
    public IDomainApiLevel25 Instance25;
    public IDomainApiLevel26 Instance26;
    public IDomainApiLevel27 Instance27;
    public IDomainApiLevel28 Instance28;
    public IDomainApiLevel29 Instance29;
    public IDomainApiLevel30 Instance30;
    /// <summary>
    /// A .NET Remoting ClientSponsor renews leases only for objects registered with it.
    /// </summary>
    public ClientSponsor Sponsor;
    public TempDir ShadowCopyDir;
}
