using System;

namespace Quaneno.Assembly.UI.Annotations;

[Flags]
public enum ImplicitUseTargetFlags
{
    /// <summary>
    /// Default means only the marked entity itself is used.
    /// </summary>
    Default = Itself,
    Itself = 1,

    /// <summary>
    ///     Members of entity marked with attribute are considered used.
    /// </summary>
    Members = 2,

    /// <summary>
    ///     Entity marked with attribute and all its members considered used.
    /// </summary>
    WithMembers = Itself | Members
}
