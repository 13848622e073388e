namespace Quaneno.Core
{
    /// <summary>
    /// Implicit values run from 0 to 3, and there is no unknown member.
    /// </summary>
    public enum ProductReleaseType
    {
        Release,
        Debug,
        Beta,
        Alpha,
        // Other names the callers use for the same four kinds.
        Official = Release,
        OfficialRelease = Release,
        Formal = Release,
        General = Release,
        BetaRelease = Beta,
        AlphaRelease = Alpha,

        // Names the tools use: one that respells or restates a member above shares its value.
        CommercialData = 4,
        SamplingData = 5
    }
}
