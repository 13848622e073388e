/*
 * Translates chip identifiers between the id enums and the two family enums this program uses, and
 * answers yes/no questions about single ids. GetNyChipFamily and GetOtpIdList hold the same
 * grouping in opposite directions: the first puts each NyOtpId under one NyChipFamily, and the
 * second lists each family's ids. So a new id has to be added to both, and to ConvertOtpId,
 * ConvertMaskRomId and GetAssignIcBody, before every lookup here knows it. Lookups chain together.
 * ConvertOtpId turns an NyOtpId into an OtpId, which then becomes either a MaskRomId-based name or
 * an Otp record from OtpManager that supplies the ROM size. The class has no fields, so any
 * instance gives the same results in any call order, and the static Is… predicates need no
 * instance at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Mp3Like.Core.Enums;

namespace Quaneno.Mp3Like.Core.Utils
{
    public class ChipUtils
    {
        /// <summary>
        /// Maps each NyChipFamily member to the ChipFamily member of the same name.
        /// NyChipFamily.Unknown and any other value (including an integer cast to the enum) fall to
        /// the discard arm and give ChipFamily.Unknown.
        /// </summary>
        public ChipFamily ConvertChipFamily(NyChipFamily family)
        {
            return family switch
            {
                NyChipFamily.Ny2A => ChipFamily.Ny2A,
                NyChipFamily.Ny3B => ChipFamily.Ny3B,
                NyChipFamily.Ny4A => ChipFamily.Ny4A,
                NyChipFamily.Ny5A => ChipFamily.Ny5A,
                NyChipFamily.IxbeZo => ChipFamily.IxbeZo,
                NyChipFamily.Ny6A => ChipFamily.Ny6A,
                NyChipFamily.Ny7A => ChipFamily.Ny7A,
                NyChipFamily.Nx1A => ChipFamily.Nx1A,
                NyChipFamily.Nx1EF => ChipFamily.Nx1EF,
                _ => ChipFamily.Unknown,
            };
        }

        /// <summary>
        /// Reverse of the overload above, with the same nine pairs, so a round trip through both
        /// returns those nine families unchanged. Everything else becomes NyChipFamily.Unknown. The
        /// overloads differ only by parameter type, so the argument's enum type decides which one
        /// runs.
        /// </summary>
        public NyChipFamily ConvertChipFamily(ChipFamily family)
        {
            return family switch
            {
                ChipFamily.Ny2A => NyChipFamily.Ny2A,
                ChipFamily.Ny3B => NyChipFamily.Ny3B,
                ChipFamily.Ny4A => NyChipFamily.Ny4A,
                ChipFamily.Ny5A => NyChipFamily.Ny5A,
                ChipFamily.IxbeZo => NyChipFamily.IxbeZo,
                ChipFamily.Ny6A => NyChipFamily.Ny6A,
                ChipFamily.Ny7A => NyChipFamily.Ny7A,
                ChipFamily.Nx1A => NyChipFamily.Nx1A,
                ChipFamily.Nx1EF => NyChipFamily.Nx1EF,
                _ => NyChipFamily.Unknown,
            };
        }

        /// <summary>
        /// Two-step lookup: first the id's NyChipFamily, then its ChipFamily twin. Example:
        /// NyOtpId.Ny5Q040A gives NyChipFamily.IxbeZo, then ChipFamily.IxbeZo.
        /// </summary>
        public ChipFamily GetChipFamily(NyOtpId nyOtpId)
        {
            // An unlisted id gives NyChipFamily.Unknown here, and the next call also turns that
            // into ChipFamily.Unknown through its discard arm, so Unknown carries through without
            // any special check.
            var nyChipFamily = GetNyChipFamily(nyOtpId);

            return ConvertChipFamily(nyChipFamily);
        }

        /// <summary>
        /// Finds the family an OTP id belongs to. An id with no arm, or an integer cast outside the
        /// listed members, gives NyChipFamily.Unknown. GetOtpIdList holds this same grouping the
        /// other way round, so moving an id to another family means editing both switches.
        /// </summary>
        public NyChipFamily GetNyChipFamily(NyOtpId otpId)
        {
            // Groups do not follow the name prefix alone. Every Ny3P id, whatever its C, E or J
            // suffix, lands in Ny3B, and the Ny5Q ids land in IxbeZo rather than Ny5A. Among the
            // Nx1 ids, those with an F after the series digits (FS, FM) go to Nx1EF, and the P, S
            // and M ones go to Nx1A. Example: Ny5P345J gives Ny5A, while Ny5Q342A gives IxbeZo.
            return otpId switch
            {
                NyOtpId.Ny2P010A => NyChipFamily.Ny2A,
                NyOtpId.Ny3P016C or
                NyOtpId.Ny3P035C or
                NyOtpId.Ny3P065C or
                NyOtpId.Ny3P087C or
                NyOtpId.Ny3P115C => NyChipFamily.Ny3B,
                NyOtpId.Ny3P013E or
                NyOtpId.Ny3P021E or 
                NyOtpId.Ny3P043E => NyChipFamily.Ny3B,
                NyOtpId.Ny3P005J or
                NyOtpId.Ny3P010J or
                NyOtpId.Ny3P016J or
                NyOtpId.Ny3P035J or
                NyOtpId.Ny3P065J or
                NyOtpId.Ny3P087J or
                NyOtpId.Ny3P115J => NyChipFamily.Ny3B,
                NyOtpId.Ny4P005J or
                NyOtpId.Ny4P018J or
                NyOtpId.Ny4P045J or
                NyOtpId.Ny4P065J or
                NyOtpId.Ny4P105J or
                NyOtpId.Ny4P165J => NyChipFamily.Ny4A,
                NyOtpId.Ny4P018C or
                NyOtpId.Ny4P045C or
                NyOtpId.Ny4P065C or
                NyOtpId.Ny4P085C or
                NyOtpId.Ny4P105C => NyChipFamily.Ny4A,
                NyOtpId.Ny5P025B or
                NyOtpId.Ny5P055B or
                NyOtpId.Ny5P085B or
                NyOtpId.Ny5P185B => NyChipFamily.Ny5A,
                NyOtpId.Ny5P345J => NyChipFamily.Ny5A,
                NyOtpId.Ny5Q019A or
                NyOtpId.Ny5Q020A or
                NyOtpId.Ny5Q026A or
                NyOtpId.Ny5Q039A or
                NyOtpId.Ny5Q040A or
                NyOtpId.Ny5Q046A or
                NyOtpId.Ny5Q060A or
                NyOtpId.Ny5Q080A or
                NyOtpId.Ny5Q092A or
                NyOtpId.Ny5Q159A or
                NyOtpId.Ny5Q160A or
                NyOtpId.Ny5Q172A or
                NyOtpId.Ny5Q342A => NyChipFamily.IxbeZo,
                NyOtpId.Ny6P025A or
                NyOtpId.Ny6P025J or
                NyOtpId.Ny6P055J or
                NyOtpId.Ny6P085J or
                NyOtpId.Ny6P185J or
                NyOtpId.Ny6P345J => NyChipFamily.Ny6A,
                NyOtpId.Ny7P021A or
                NyOtpId.Ny7P065A or
                NyOtpId.Ny7P087A or
                NyOtpId.Ny7P170A or
                NyOtpId.Ny7P345A => NyChipFamily.Ny7A,
                NyOtpId.Nx11S21A or
                NyOtpId.Nx11S22A or
                NyOtpId.Nx11M22A or
                NyOtpId.Nx11M23A or
                NyOtpId.Nx11M24A or
                NyOtpId.Nx11M25A or
                NyOtpId.Nx13M52A or
                NyOtpId.Nx13M53A or
                NyOtpId.Nx13M54A or
                NyOtpId.Nx13M55A or
                NyOtpId.Nx11P21A or
                NyOtpId.Nx11P22A or
                NyOtpId.Nx13P44A or
                NyOtpId.Nx13P64A => NyChipFamily.Nx1A,
                NyOtpId.Nx11FS2HA or
                NyOtpId.Nx11FS20A or
                NyOtpId.Nx11FS21A or
                NyOtpId.Nx11FS22B or
                NyOtpId.Nx11FS23A or
                NyOtpId.Nx13FS51A or
                NyOtpId.Nx13FS61A or
                NyOtpId.Nx13FM52A or
                NyOtpId.Nx13FM54A or
                NyOtpId.Nx13FM62A or
                NyOtpId.Nx13FM64A => NyChipFamily.Nx1EF,
                _ => NyChipFamily.Unknown,
            };
        }

        /// <summary>
        /// Name-for-name copy into OtpId, covering the same ids that GetNyChipFamily places in a
        /// family. An unlisted id gives (OtpId)(-1), a raw cast rather than a named member. Callers
        /// such as GetOtpRomsize pass that value on without checking, and a comparison with a named
        /// OtpId member will not match it unless OtpId defines -1.
        /// </summary>
        public OtpId ConvertOtpId(NyOtpId otpId)
        {
            // The arms pair members by name, not by casting the number, so the numeric values of
            // NyOtpId and OtpId need not line up for the result to be right.
            return otpId switch
            {
                NyOtpId.Ny2P010A => OtpId.Ny2P010A,
                NyOtpId.Ny3P016C => OtpId.Ny3P016C,
                NyOtpId.Ny3P035C => OtpId.Ny3P035C,
                NyOtpId.Ny3P065C => OtpId.Ny3P065C,
                NyOtpId.Ny3P087C => OtpId.Ny3P087C,
                NyOtpId.Ny3P115C => OtpId.Ny3P115C,
                NyOtpId.Ny3P013E => OtpId.Ny3P013E,
                NyOtpId.Ny3P021E => OtpId.Ny3P021E,
                NyOtpId.Ny3P043E => OtpId.Ny3P043E,
                NyOtpId.Ny3P005J => OtpId.Ny3P005J,
                NyOtpId.Ny3P010J => OtpId.Ny3P010J,
                NyOtpId.Ny3P016J => OtpId.Ny3P016J,
                NyOtpId.Ny3P035J => OtpId.Ny3P035J,
                NyOtpId.Ny3P065J => OtpId.Ny3P065J,
                NyOtpId.Ny3P087J => OtpId.Ny3P087J,
                NyOtpId.Ny3P115J => OtpId.Ny3P115J,
                NyOtpId.Ny4P005J => OtpId.Ny4P005J,
                NyOtpId.Ny4P018J => OtpId.Ny4P018J,
                NyOtpId.Ny4P045J => OtpId.Ny4P045J,
                NyOtpId.Ny4P065J => OtpId.Ny4P065J,
                NyOtpId.Ny4P105J => OtpId.Ny4P105J,
                NyOtpId.Ny4P165J => OtpId.Ny4P165J,
                NyOtpId.Ny4P018C => OtpId.Ny4P018C,
                NyOtpId.Ny4P045C => OtpId.Ny4P045C,
                NyOtpId.Ny4P065C => OtpId.Ny4P065C,
                NyOtpId.Ny4P085C => OtpId.Ny4P085C,
                NyOtpId.Ny4P105C => OtpId.Ny4P105C,
                NyOtpId.Ny5P025B => OtpId.Ny5P025B,
                NyOtpId.Ny5P055B => OtpId.Ny5P055B,
                NyOtpId.Ny5P085B => OtpId.Ny5P085B,
                NyOtpId.Ny5P185B => OtpId.Ny5P185B,
                NyOtpId.Ny5P345J => OtpId.Ny5P345J,
                NyOtpId.Ny5Q019A => OtpId.Ny5Q019A,
                NyOtpId.Ny5Q020A => OtpId.Ny5Q020A,
                NyOtpId.Ny5Q026A => OtpId.Ny5Q026A,
                NyOtpId.Ny5Q039A => OtpId.Ny5Q039A,
                NyOtpId.Ny5Q040A => OtpId.Ny5Q040A,
                NyOtpId.Ny5Q046A => OtpId.Ny5Q046A,
                NyOtpId.Ny5Q060A => OtpId.Ny5Q060A,
                NyOtpId.Ny5Q080A => OtpId.Ny5Q080A,
                NyOtpId.Ny5Q092A => OtpId.Ny5Q092A,
                NyOtpId.Ny5Q159A => OtpId.Ny5Q159A,
                NyOtpId.Ny5Q160A => OtpId.Ny5Q160A,
                NyOtpId.Ny5Q172A => OtpId.Ny5Q172A,
                NyOtpId.Ny5Q342A => OtpId.Ny5Q342A,
                NyOtpId.Ny6P025A => OtpId.Ny6P025A,
                NyOtpId.Ny6P025J => OtpId.Ny6P025J,
                NyOtpId.Ny6P055J => OtpId.Ny6P055J,
                NyOtpId.Ny6P085J => OtpId.Ny6P085J,
                NyOtpId.Ny6P185J => OtpId.Ny6P185J,
                NyOtpId.Ny6P345J => OtpId.Ny6P345J,
                NyOtpId.Ny7P021A => OtpId.Ny7P021A,
                NyOtpId.Ny7P065A => OtpId.Ny7P065A,
                NyOtpId.Ny7P087A => OtpId.Ny7P087A,
                NyOtpId.Ny7P170A => OtpId.Ny7P170A,
                NyOtpId.Ny7P345A => OtpId.Ny7P345A,
                NyOtpId.Nx11S21A => OtpId.Nx11S21A,
                NyOtpId.Nx11S22A => OtpId.Nx11S22A,
                NyOtpId.Nx11M22A => OtpId.Nx11M22A,
                NyOtpId.Nx11M23A => OtpId.Nx11M23A,
                NyOtpId.Nx11M24A => OtpId.Nx11M24A,
                NyOtpId.Nx11M25A => OtpId.Nx11M25A,
                NyOtpId.Nx13M52A => OtpId.Nx13M52A,
                NyOtpId.Nx13M53A => OtpId.Nx13M53A,
                NyOtpId.Nx13M54A => OtpId.Nx13M54A,
                NyOtpId.Nx13M55A => OtpId.Nx13M55A,
                NyOtpId.Nx11P21A => OtpId.Nx11P21A,
                NyOtpId.Nx11P22A => OtpId.Nx11P22A,
                NyOtpId.Nx13P44A => OtpId.Nx13P44A,
                NyOtpId.Nx13P64A => OtpId.Nx13P64A,
                NyOtpId.Nx11FS2HA => OtpId.Nx11FS2HA,
                NyOtpId.Nx11FS20A => OtpId.Nx11FS20A,
                NyOtpId.Nx11FS21A => OtpId.Nx11FS21A,
                NyOtpId.Nx11FS22B => OtpId.Nx11FS22B,
                NyOtpId.Nx11FS23A => OtpId.Nx11FS23A,
                NyOtpId.Nx13FS51A => OtpId.Nx13FS51A,
                NyOtpId.Nx13FS61A => OtpId.Nx13FS61A,
                NyOtpId.Nx13FM52A => OtpId.Nx13FM52A,
                NyOtpId.Nx13FM54A => OtpId.Nx13FM54A,
                NyOtpId.Nx13FM62A => OtpId.Nx13FM62A,
                NyOtpId.Nx13FM64A => OtpId.Nx13FM64A,
                _ => (OtpId)(-1)
            };
        }

        /// <summary>
        /// For every family, the returned list holds exactly the ids that GetNyChipFamily maps to
        /// that family, but in its own order. Ny3B is sorted by the number in the name and then by
        /// suffix (Ny3P005J, Ny3P010J, Ny3P013E, Ny3P016C, ...), and Nx1A lists its P ids before
        /// the S and M ones.
        /// </summary>
        public List<NyOtpId> GetOtpIdList(NyChipFamily chip)
        {
            // Each call builds a new list, so a caller may change the result without affecting
            // later calls. Unknown, and any family without an arm, gets an empty list rather than
            // null.
            return chip switch
            {
                NyChipFamily.Ny2A =>new List<NyOtpId>
                {
                    NyOtpId.Ny2P010A
                },
                NyChipFamily.Ny3B => new List<NyOtpId>
                {
                    NyOtpId.Ny3P005J,
                    NyOtpId.Ny3P010J,
                    NyOtpId.Ny3P013E,
                    NyOtpId.Ny3P016C,
                    NyOtpId.Ny3P016J,
                    NyOtpId.Ny3P021E,
                    NyOtpId.Ny3P035C,
                    NyOtpId.Ny3P035J,
                    NyOtpId.Ny3P043E,
                    NyOtpId.Ny3P065C,
                    NyOtpId.Ny3P065J,
                    NyOtpId.Ny3P087C,
                    NyOtpId.Ny3P087J,
                    NyOtpId.Ny3P115C,
                    NyOtpId.Ny3P115J
                },
                NyChipFamily.Ny4A => new List<NyOtpId>
                {
                    NyOtpId.Ny4P005J,
                    NyOtpId.Ny4P018C,
                    NyOtpId.Ny4P018J,
                    NyOtpId.Ny4P045C,
                    NyOtpId.Ny4P045J,
                    NyOtpId.Ny4P065C,
                    NyOtpId.Ny4P065J,
                    NyOtpId.Ny4P085C,
                    NyOtpId.Ny4P105C,
                    NyOtpId.Ny4P105J,
                    NyOtpId.Ny4P165J
                },
                NyChipFamily.Ny5A => new List<NyOtpId>
                {
                    NyOtpId.Ny5P025B,
                    NyOtpId.Ny5P055B,
                    NyOtpId.Ny5P085B,
                    NyOtpId.Ny5P185B,
                    NyOtpId.Ny5P345J
                },
                NyChipFamily.IxbeZo => new List<NyOtpId>
                {
                    NyOtpId.Ny5Q019A,
                    NyOtpId.Ny5Q020A,
                    NyOtpId.Ny5Q026A,
                    NyOtpId.Ny5Q039A,
                    NyOtpId.Ny5Q040A,
                    NyOtpId.Ny5Q046A,
                    NyOtpId.Ny5Q060A,
                    NyOtpId.Ny5Q080A,
                    NyOtpId.Ny5Q092A,
                    NyOtpId.Ny5Q159A,
                    NyOtpId.Ny5Q160A,
                    NyOtpId.Ny5Q172A,
                    NyOtpId.Ny5Q342A
                },
                NyChipFamily.Ny6A => new List<NyOtpId>
                {
                    NyOtpId.Ny6P025A,
                    NyOtpId.Ny6P025J,
                    NyOtpId.Ny6P055J,
                    NyOtpId.Ny6P085J,
                    NyOtpId.Ny6P185J,
                    NyOtpId.Ny6P345J
                },
                NyChipFamily.Ny7A => new List<NyOtpId>
                {
                    NyOtpId.Ny7P021A,
                    NyOtpId.Ny7P065A,
                    NyOtpId.Ny7P087A,
                    NyOtpId.Ny7P170A,
                    NyOtpId.Ny7P345A
                },
                NyChipFamily.Nx1A => new List<NyOtpId>
                {
                    NyOtpId.Nx11P21A,
                    NyOtpId.Nx11P22A,
                    NyOtpId.Nx13P44A,
                    NyOtpId.Nx13P64A,
                    NyOtpId.Nx11S21A,
                    NyOtpId.Nx11S22A,
                    NyOtpId.Nx11M22A,
                    NyOtpId.Nx11M23A,
                    NyOtpId.Nx11M24A,
                    NyOtpId.Nx11M25A,
                    NyOtpId.Nx13M52A,
                    NyOtpId.Nx13M53A,
                    NyOtpId.Nx13M54A,
                    NyOtpId.Nx13M55A,
                },
                NyChipFamily.Nx1EF => new List<NyOtpId>
                {
                    NyOtpId.Nx11FS2HA,
                    NyOtpId.Nx11FS20A,
                    NyOtpId.Nx11FS21A,
                    NyOtpId.Nx11FS22B,
                    NyOtpId.Nx11FS23A,
                    NyOtpId.Nx13FS51A,
                    NyOtpId.Nx13FS61A,
                    NyOtpId.Nx13FM52A,
                    NyOtpId.Nx13FM54A,
                    NyOtpId.Nx13FM62A,
                    NyOtpId.Nx13FM64A,
                },
                _ => new List<NyOtpId>(),
            };
        }

        /// <summary>
        /// Returns the name text for an OtpId. For the Ny3 ids (the B, C, E and J groups) the text
        /// is the OtpId member name itself. Every other listed id is first turned into a MaskRomId,
        /// and that member's name is returned. The two can differ: OtpId.Ny2P010A becomes
        /// MaskRomId.Ny2P010, so the result is "Ny2P010", while OtpId.Ny4P018C gives "Ny4P018C".
        /// The Ny3P…B ids here have no NyOtpId counterpart in ConvertOtpId, so they are reached
        /// only when a caller already holds an OtpId. Any id no arm lists, such as (OtpId)(-1) from
        /// ConvertOtpId, returns string.Empty.
        /// </summary>
        public string GetAssignIcBody(OtpId type)
        {
            return type switch
            {
                OtpId.Ny2P010A => Enum.GetName(typeof(MaskRomId), ConvertMaskRomId(type)),
                OtpId.Ny4P005J or
                OtpId.Ny4P018J or
                OtpId.Ny4P045J or
                OtpId.Ny4P065J or
                OtpId.Ny4P105J or
                OtpId.Ny4P165J => Enum.GetName(typeof(MaskRomId), ConvertMaskRomId(type)),
                OtpId.Ny4P018C or
                OtpId.Ny4P045C or
                OtpId.Ny4P065C or
                OtpId.Ny4P085C or
                OtpId.Ny4P105C => Enum.GetName(typeof(MaskRomId), ConvertMaskRomId(type)),
                OtpId.Ny3P005B or
                OtpId.Ny3P010B or
                OtpId.Ny3P016B or
                OtpId.Ny3P035B or
                OtpId.Ny3P065B or
                OtpId.Ny3P087B or
                OtpId.Ny3P115B => Enum.GetName(typeof(OtpId), type),
                OtpId.Ny3P016C or
                OtpId.Ny3P035C or
                OtpId.Ny3P065C or
                OtpId.Ny3P087C or
                OtpId.Ny3P115C => Enum.GetName(typeof(OtpId), type),
                OtpId.Ny3P013E or
                OtpId.Ny3P021E or
                OtpId.Ny3P043E => Enum.GetName(typeof(OtpId), type),
                OtpId.Ny3P005J or
                OtpId.Ny3P010J or
                OtpId.Ny3P016J or
                OtpId.Ny3P035J or
                OtpId.Ny3P065J or
                OtpId.Ny3P087J or
                OtpId.Ny3P115J => Enum.GetName(typeof(OtpId), type),
                OtpId.Ny5P025B or
                OtpId.Ny5P055B or
                OtpId.Ny5P085B or
                OtpId.Ny5P185B or
                OtpId.Ny5P345J => Enum.GetName(typeof(MaskRomId), ConvertMaskRomId(type)),
                OtpId.Ny5Q019A or
                OtpId.Ny5Q020A or
                OtpId.Ny5Q026A or
                OtpId.Ny5Q039A or
                OtpId.Ny5Q040A or
                OtpId.Ny5Q046A or
                OtpId.Ny5Q060A or
                OtpId.Ny5Q080A or
                OtpId.Ny5Q092A or
                OtpId.Ny5Q159A or
                OtpId.Ny5Q160A or
                OtpId.Ny5Q172A or
                OtpId.Ny5Q342A => Enum.GetName(typeof(MaskRomId), ConvertMaskRomId(type)),
                OtpId.Ny6P025A or
                OtpId.Ny6P025J or
                OtpId.Ny6P055J or
                OtpId.Ny6P085J or
                OtpId.Ny6P185J or
                OtpId.Ny6P345J => Enum.GetName(typeof(MaskRomId), ConvertMaskRomId(type)),
                OtpId.Ny7P021A or
                OtpId.Ny7P065A or
                OtpId.Ny7P087A or
                OtpId.Ny7P170A or
                OtpId.Ny7P345A => Enum.GetName(typeof(MaskRomId), ConvertMaskRomId(type)),
                OtpId.Nx11S21A or
                OtpId.Nx11S22A or
                OtpId.Nx11M22A or
                OtpId.Nx11M23A or
                OtpId.Nx11M24A or
                OtpId.Nx11M25A or
                OtpId.Nx13M52A or
                OtpId.Nx13M53A or
                OtpId.Nx13M54A or
                OtpId.Nx13M55A or
                OtpId.Nx11P21A or
                OtpId.Nx11P22A or
                OtpId.Nx13P44A or
                OtpId.Nx13P64A => Enum.GetName(typeof(MaskRomId), ConvertMaskRomId(type)),
                OtpId.Nx11FS2HA or
                OtpId.Nx11FS20A or
                OtpId.Nx11FS21A or
                OtpId.Nx11FS22B or
                OtpId.Nx11FS23A or
                OtpId.Nx13FS51A or
                OtpId.Nx13FS61A or
                OtpId.Nx13FM52A or
                OtpId.Nx13FM54A or
                OtpId.Nx13FM62A or
                OtpId.Nx13FM64A => Enum.GetName(typeof(MaskRomId), ConvertMaskRomId(type)),
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Name-for-name map into MaskRomId, except that OtpId.Ny2P010A maps to MaskRomId.Ny2P010
        /// without the trailing letter. No Ny3 id has an arm, so any Ny3 id gives (MaskRomId)(-1).
        /// GetAssignIcBody reads Ny3 names from OtpId instead and so never calls this method for
        /// them.
        /// </summary>
        public MaskRomId ConvertMaskRomId(OtpId type)
        {
            return type switch
            {
                OtpId.Ny2P010A => MaskRomId.Ny2P010,
                OtpId.Ny4P005J => MaskRomId.Ny4P005J,
                OtpId.Ny4P018J => MaskRomId.Ny4P018J,
                OtpId.Ny4P045J => MaskRomId.Ny4P045J,
                OtpId.Ny4P065J => MaskRomId.Ny4P065J,
                OtpId.Ny4P105J => MaskRomId.Ny4P105J,
                OtpId.Ny4P165J => MaskRomId.Ny4P165J,
                OtpId.Ny4P018C => MaskRomId.Ny4P018C,
                OtpId.Ny4P045C => MaskRomId.Ny4P045C,
                OtpId.Ny4P065C => MaskRomId.Ny4P065C,
                OtpId.Ny4P085C => MaskRomId.Ny4P085C,
                OtpId.Ny4P105C => MaskRomId.Ny4P105C,
                OtpId.Ny5P025B => MaskRomId.Ny5P025B,
                OtpId.Ny5P055B => MaskRomId.Ny5P055B,
                OtpId.Ny5P085B => MaskRomId.Ny5P085B,
                OtpId.Ny5P185B => MaskRomId.Ny5P185B,
                OtpId.Ny5P345J => MaskRomId.Ny5P345J,
                OtpId.Ny5Q019A => MaskRomId.Ny5Q019A,
                OtpId.Ny5Q020A => MaskRomId.Ny5Q020A,
                OtpId.Ny5Q026A => MaskRomId.Ny5Q026A,
                OtpId.Ny5Q039A => MaskRomId.Ny5Q039A,
                OtpId.Ny5Q040A => MaskRomId.Ny5Q040A,
                OtpId.Ny5Q046A => MaskRomId.Ny5Q046A,
                OtpId.Ny5Q060A => MaskRomId.Ny5Q060A,
                OtpId.Ny5Q080A => MaskRomId.Ny5Q080A,
                OtpId.Ny5Q092A => MaskRomId.Ny5Q092A,
                OtpId.Ny5Q159A => MaskRomId.Ny5Q159A,
                OtpId.Ny5Q160A => MaskRomId.Ny5Q160A,
                OtpId.Ny5Q172A => MaskRomId.Ny5Q172A,
                OtpId.Ny5Q342A => MaskRomId.Ny5Q342A,
                OtpId.Ny6P025A => MaskRomId.Ny6P025A,
                OtpId.Ny6P025J => MaskRomId.Ny6P025J,
                OtpId.Ny6P055J => MaskRomId.Ny6P055J,
                OtpId.Ny6P085J => MaskRomId.Ny6P085J,
                OtpId.Ny6P185J => MaskRomId.Ny6P185J,
                OtpId.Ny6P345J => MaskRomId.Ny6P345J,
                OtpId.Ny7P021A => MaskRomId.Ny7P021A,
                OtpId.Ny7P065A => MaskRomId.Ny7P065A,
                OtpId.Ny7P087A => MaskRomId.Ny7P087A,
                OtpId.Ny7P170A => MaskRomId.Ny7P170A,
                OtpId.Ny7P345A => MaskRomId.Ny7P345A,
                OtpId.Nx11S21A => MaskRomId.Nx11S21A,
                OtpId.Nx11S22A => MaskRomId.Nx11S22A,
                OtpId.Nx11M22A => MaskRomId.Nx11M22A,
                OtpId.Nx11M23A => MaskRomId.Nx11M23A,
                OtpId.Nx11M24A => MaskRomId.Nx11M24A,
                OtpId.Nx11M25A => MaskRomId.Nx11M25A,
                OtpId.Nx13M52A => MaskRomId.Nx13M52A,
                OtpId.Nx13M53A => MaskRomId.Nx13M53A,
                OtpId.Nx13M54A => MaskRomId.Nx13M54A,
                OtpId.Nx13M55A => MaskRomId.Nx13M55A,
                OtpId.Nx11P21A => MaskRomId.Nx11P21A,
                OtpId.Nx11P22A => MaskRomId.Nx11P22A,
                OtpId.Nx13P44A => MaskRomId.Nx13P44A,
                OtpId.Nx13P64A => MaskRomId.Nx13P64A,
                OtpId.Nx11FS2HA => MaskRomId.Nx11FS2HA,
                OtpId.Nx11FS20A => MaskRomId.Nx11FS20A,
                OtpId.Nx11FS21A => MaskRomId.Nx11FS21A,
                OtpId.Nx11FS22B => MaskRomId.Nx11FS22B,
                OtpId.Nx11FS23A => MaskRomId.Nx11FS23A,
                OtpId.Nx13FS51A => MaskRomId.Nx13FS51A,
                OtpId.Nx13FS61A => MaskRomId.Nx13FS61A,
                OtpId.Nx13FM52A => MaskRomId.Nx13FM52A,
                OtpId.Nx13FM54A => MaskRomId.Nx13FM54A,
                OtpId.Nx13FM62A => MaskRomId.Nx13FM62A,
                OtpId.Nx13FM64A => MaskRomId.Nx13FM64A,
                _ => (MaskRomId)(-1)
            };
        }

        /// <summary>
        /// Returns family names through ToString, so the text matches the enum member names
        /// exactly, such as "IxbeZo".
        /// </summary>
        public List<string> GetNyChipFamilyStringList()
        {
            // The order of the strings follows GetSupportNyChipFamilies, which keeps the order
            // that Enum.GetValues returns.
            return GetSupportNyChipFamilies().Select(family => family.ToString()).ToList();
        }

        /// <summary>
        /// Builds the full family-to-ids table by pairing every supported family with its
        /// GetOtpIdList result. A family that GetOtpIdList has no arm for still gets a key, holding
        /// an empty list. The dictionary and all its lists are new on each call.
        /// </summary>
        public Dictionary<NyChipFamily, List<NyOtpId>> GetTotalNyChip()
        {
            Dictionary<NyChipFamily, List<NyOtpId>> chipFamilyToOtpId = new Dictionary<NyChipFamily, List<NyOtpId>>();

            var supportNyChipFamilies = GetSupportNyChipFamilies();

            foreach (var chipFamily in supportNyChipFamilies)
            {
                // Add is used, not the indexer, so a family that appears twice in the source list
                // throws ArgumentException instead of silently overwriting the first entry.
                chipFamilyToOtpId.Add(chipFamily, GetOtpIdList(chipFamily));
            }

            return chipFamilyToOtpId;
        }

        /// <summary>
        /// Lists every NyChipFamily member except Unknown, read from the enum at run time. A new
        /// member therefore appears here, in GetNyChipFamilyStringList and in GetTotalNyChip with
        /// no edit. Until this class's switch tables gain arms for it, though, it converts to
        /// ChipFamily.Unknown and has no ids.
        /// </summary>
        public List<NyChipFamily> GetSupportNyChipFamilies()
        {
            List<NyChipFamily> list = new List<NyChipFamily>();

            // Enum.GetValues returns values sorted by their underlying number, and that order
            // becomes the order of the returned list.
            foreach (NyChipFamily family in Enum.GetValues(typeof(NyChipFamily)).Cast<NyChipFamily>())
            {
                // Unknown is what the conversion tables return for unmatched input. Leaving it out
                // keeps it from appearing as a family string or as a dictionary key.
                if (family != NyChipFamily.Unknown)
                { 
                    list.Add(family);
                }
            }

            return list;
        }

        /// <summary>
        /// Thin wrapper over the static OtpManager.GetBody. The result is handed straight back,
        /// null included; within this class, GetOtpRomsize is the caller that guards against null.
        /// </summary>
        public Quaneno.Core.Otp GetOptInfo(OtpId otpId)
        {
            return OtpManager.GetBody(otpId);
        }

        /// <summary>
        /// Chains ConvertOtpId and GetOptInfo to read the RomSizeInWord of the matching Otp record.
        /// </summary>
        public int GetOtpRomsize(NyOtpId nyOtpId)
        {
            // An id that ConvertOtpId does not know becomes (OtpId)(-1) here and is still passed
            // on to GetOptInfo.
            var otpId = ConvertOtpId(nyOtpId);

            var info = GetOptInfo(otpId);

            // When no Otp record comes back, the null-conditional access and ?? return 0 instead
            // of throwing. A record whose RomSizeInWord is itself 0 gives the same result, so 0
            // alone does not show which case happened.
            return info?.RomSizeInWord ?? 0;
        }

        /// <summary>
        /// True only for the two Nx11S ids. The P ids of Nx1A (Nx11P21A, Nx11P22A, Nx13P44A,
        /// Nx13P64A) match none of the Nx1 predicates in this class.
        /// </summary>
        public static bool IsNx1S(NyOtpId id)
        {
            switch (id)
            {
                case NyOtpId.Nx11S21A:
                case NyOtpId.Nx11S22A:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Covers both the Nx11M and the Nx13M ids, eight in all, so every id that IsNx12Mor13M
        /// accepts is accepted here too.
        /// </summary>
        public static bool IsNx1M(NyOtpId id)
        {
            switch (id)
            {
                case NyOtpId.Nx11M22A:
                case NyOtpId.Nx11M23A:
                case NyOtpId.Nx11M24A:
                case NyOtpId.Nx11M25A:
                case NyOtpId.Nx13M52A:
                case NyOtpId.Nx13M53A:
                case NyOtpId.Nx13M54A:
                case NyOtpId.Nx13M55A:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only the four Nx13FM ids. The Nx13FS51A and Nx13FS61A ids of Nx1EF match neither this
        /// predicate nor IsNx11FS.
        /// </summary>
        public static bool IsNx1EFM(NyOtpId id)
        {
            switch (id)
            {
                case NyOtpId.Nx13FM52A:
                case NyOtpId.Nx13FM54A:
                case NyOtpId.Nx13FM62A:
                case NyOtpId.Nx13FM64A:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The five Nx11FS ids, Nx11FS2HA included. Together with IsNx1EFM, it accounts for nine of
        /// the eleven Nx1EF ids.
        /// </summary>
        public static bool IsNx11FS(NyOtpId id)
        {
            switch (id)
            {
                case NyOtpId.Nx11FS2HA:
                case NyOtpId.Nx11FS20A:
                case NyOtpId.Nx11FS21A:
                case NyOtpId.Nx11FS22B:
                case NyOtpId.Nx11FS23A:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true for the four Nx13M ids only; no Nx12 id appears anywhere in this class. The
        /// switch has no default, so every other value drops out of it to the final return false.
        /// </summary>
        public static bool IsNx12Mor13M(NyOtpId ic)
        {
            switch (ic)
            {
                case NyOtpId.Nx13M52A:
                case NyOtpId.Nx13M53A:
                case NyOtpId.Nx13M54A:
                case NyOtpId.Nx13M55A:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only Ny6P025A returns true. The Ny6P…J ids of the same family return false.
        /// </summary>
        public static bool IsNy6PA(NyOtpId ic)
        {
            switch (ic)
            {
                case NyOtpId.Ny6P025A:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Among the Ny5A ids, only Ny5P345J returns true; the four Ny5P…B ids return false.
        /// </summary>
        public static bool IsNy5PjNotSupportDAC(NyOtpId ic)
        {
            switch (ic)
            {
                case NyOtpId.Ny5P345J:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Matches the same single id as IsNy6PA, so the two give the same answer for every input
        /// as written. Each has its own switch, though, so changing one leaves the other as it is.
        /// </summary>
        public static bool IsNy6PNotSupportDAC(NyOtpId ic)
        {
            switch (ic)
            {
                case NyOtpId.Ny6P025A:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Picks out the three Ny3P…E ids. GetNyChipFamily folds these into Ny3B along with the C
        /// and J ids, so the family alone cannot tell them apart and callers need this check.
        /// </summary>
        public static bool IsNy3PE(NyOtpId ic) 
        {
            switch (ic)
            {
                case NyOtpId.Ny3P013E:
                case NyOtpId.Ny3P021E:
                case NyOtpId.Ny3P043E:
                    return true;
            }
            return false;
        }
    }
}
