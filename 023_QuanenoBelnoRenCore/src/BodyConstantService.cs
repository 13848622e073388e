/*
 * Keeps a fixed table of mask-ROM bodies and answers lookups on it by MaskRomId: whether an id is
 * shown, whether it is enabled, its family type, whether it uses long addresses, and which ids
 * share a group with a bin file's body. Each lookup scans the table in order and takes the first
 * entry whose id matches. When no entry matches, FirstOrDefault yields the default of the selected
 * value: false for the flags, the zero value for FamilyType and group 0 for BodyList. Order in the
 * table therefore matters only for repeated ids, where the earlier row shadows the later one.
 */
using System.Linq;
using Quaneno.Util;
using Quaneno.Core;
namespace Quaneno.BelnoRen.Core
{
    public static class BodyConstantService
    {

        internal static readonly BodyConstants[] Bodys = {
            new BodyConstants(MaskRomId.NY8A050D_70P, 0,FamilyType.Quaneno_NY8A050D,true,true),
            new BodyConstants(MaskRomId.NY8A050D_70PS, 0,FamilyType.Quaneno_NY8A050D,true,true),
            new BodyConstants(MaskRomId.NY8A050D_65P, 0,FamilyType.Quaneno_NY8A050D,false,true),



            new BodyConstants(MaskRomId.NY8A050E_70P, 0,FamilyType.Quaneno_NY8A,true,true,true),
            new BodyConstants(MaskRomId.NY8A050E_65P, 0,FamilyType.Quaneno_NY8A),
            new BodyConstants(MaskRomId.NY8A050E_90F, 0,FamilyType.Quaneno_NY8A,true,true,true),
            new BodyConstants(MaskRomId.NY8A051E_70P, 0,FamilyType.Quaneno_NY8A),
            new BodyConstants(MaskRomId.NY8A051E_70PS, 0,FamilyType.Quaneno_NY8A,true,true,true),
            new BodyConstants(MaskRomId.NY8A051E_65P, 0,FamilyType.Quaneno_NY8A),
            new BodyConstants(MaskRomId.NY8A051P_70P, 0,FamilyType.Quaneno_NY8A),
            new BodyConstants(MaskRomId.NY8A051P_70PS, 0,FamilyType.Quaneno_NY8A),
            new BodyConstants(MaskRomId.NY8A051P_65P, 0,FamilyType.Quaneno_NY8A),
            new BodyConstants(MaskRomId.NY8A051P_65PS, 0,FamilyType.Quaneno_NY8A),
            new BodyConstants(MaskRomId.NY8A051P_16F, 0,FamilyType.Quaneno_NY8A),
            new BodyConstants(MaskRomId.NY8A051P_18F, 0,FamilyType.Quaneno_NY8A),
            new BodyConstants(MaskRomId.NY8A052E_70P, 0,FamilyType.Quaneno_NY8A052E,false,true),
            new BodyConstants(MaskRomId.NY8A052E_65P, 0,FamilyType.Quaneno_NY8A,true,true,true),
            new BodyConstants(MaskRomId.NY8A052E_90F, 0,FamilyType.Quaneno_NY8A),
            new BodyConstants(MaskRomId.NY8A052E_70PS, 0,FamilyType.Quaneno_NY8A),
            new BodyConstants(MaskRomId.NY8A053E_65P, 0,FamilyType.Quaneno_NY8A053E),
            new BodyConstants(MaskRomId.NY8B061E_70P, 0,FamilyType.Quaneno_NY8B,false,true),
            new BodyConstants(MaskRomId.NY8B061E_65P, 0,FamilyType.Quaneno_NY8B,false,true),
            new BodyConstants(MaskRomId.NY8B061E_16N, 4,FamilyType.Quaneno_NY8B),
            new BodyConstants(MaskRomId.NY8B062E_16N, 4,FamilyType.Quaneno_NY8B),
            new BodyConstants(MaskRomId.NY8B061P_70P, 0,FamilyType.Quaneno_NY8A),
            new BodyConstants(MaskRomId.NY8B061P_70PS, 1,FamilyType.Quaneno_NY8B,true,true,true),
            new BodyConstants(MaskRomId.NY8B061P_65P, 1,FamilyType.Quaneno_NY8B),
            new BodyConstants(MaskRomId.NY8B061P_65PS, 1,FamilyType.Quaneno_NY8B),
            new BodyConstants(MaskRomId.NY8B061P_16P, 1,FamilyType.Quaneno_NY8B),
            new BodyConstants(MaskRomId.NY8B062P_65P, 1,FamilyType.Quaneno_NY8B),
            new BodyConstants(MaskRomId.NY8B062P_16P, 1,FamilyType.Quaneno_NY8B),
            new BodyConstants(MaskRomId.NY8B063E_70P, 2,FamilyType.Quaneno_NY8B,true,true,true),
            new BodyConstants(MaskRomId.NY8B063E_65P, 2,FamilyType.Quaneno_NY8B),
            new BodyConstants(MaskRomId.NY8B064E_70P, 3,FamilyType.Quaneno_NY8B),
            new BodyConstants(MaskRomId.NY8B064E_65P, 3,FamilyType.Quaneno_NY8B),
            new BodyConstants(MaskRomId.NY8BM061E_16N, 4,FamilyType.Quaneno_NY8BM),
            new BodyConstants(MaskRomId.NY8BM062E_16N,4,FamilyType.Quaneno_NY8BM)
        };

        /// <summary>
        /// An id counts as displayed only when its entry has Display set and Hide clear, so Hide
        /// overrides Display; an id missing from the table gives false.
        /// </summary>
        public static bool GetMaskRomDisplay(MaskRomId type)
        {
            return Bodys.Where(body => body.MaskRomId == type).Select(body => body.Display && !body.Hide).FirstOrDefault();
        }

        /// <summary>
        /// Returns the entry's Enable flag, or false for an id with no entry.
        /// </summary>
        public static bool GetMaskRomEnable(MaskRomId type)
        {
            return Bodys.Where(body => body.MaskRomId == type).Select(body => body.Enable).FirstOrDefault();
        }




        /// <summary>
        /// A null bin file selects group 0, and so does an IcBody that matches no id's description,
        /// because FirstOrDefault on the group numbers gives 0. Otherwise the body's group picks
        /// the list: an IcBody that matches the description of an entry in group 4 returns every
        /// group-4 id in table order.
        /// </summary>
        public static MaskRomId[] BodyList(IBinFile binFile)
        {
            var groupIndex = binFile == null ? 0 : Bodys.Where(body => body.MaskRomId.GetDescription() == binFile.IcBody).Select(body => body.Group).FirstOrDefault();
            return Bodys.Where(body => body.Group == groupIndex).Select(body => body.MaskRomId).ToArray();
        }


        /// <summary>
        /// An id missing from the table yields default(FamilyType), the enum's zero value, not an
        /// error.
        /// </summary>
        internal static FamilyType GetMaskRomFamilyType(MaskRomId type)
        {
            return Bodys.Where(body => body.MaskRomId == type).Select(body => body.FamilyType).FirstOrDefault();
        }
        /// <summary>
        /// Returns the entry's IsLongAddress flag, or false when the id has no entry.
        /// </summary>
        internal static bool GetMaskRomIsLongAddress(MaskRomId type)
        {
            return Bodys.Where(body => body.MaskRomId == type).Select(body => body.IsLongAddress).FirstOrDefault();
        }
    }
}
