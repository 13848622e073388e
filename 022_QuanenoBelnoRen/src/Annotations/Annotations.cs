/*
 * Four enums: three flag sets whose composite members are bit unions, and one plain list of
 * assertion conditions.
 */
using System;

namespace Quaneno.BelnoRen.Annotations
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// 6 is 2 plus 4, so a HasFlag test for ModifyExistingContent also matches UpdatedContent.
        /// </summary>
        UpdatedContent = 6,
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Evaluates to 7, which is Access, Assign and InstantiatedWithFixedConstructorSignature
        /// (1|2|4).
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }


    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// 3 is Itself plus Members.
        /// </summary>
        WithMembers = 3,
    }

    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

}
