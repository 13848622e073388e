/*
 * Requires every build config to give its chip family, as a read-only value.
 */
namespace Quaneno.Bin.UpdateableResource.Build.Config
{
    using Quaneno.Core;

    public interface IBuildConfig
    {
        #region Property

        ChipFamily ChipFamily { get; }

        #endregion Property
    }
}
