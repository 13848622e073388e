using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.Core
{
    /// <summary>
    /// Looks up the OTP bodies loaded once from the otp resource. Bodies are handed out as
    /// copies, so callers may change them. An id with several revisions has one body per
    /// revision; the one marked latest (or else the highest revision) stands for the id.
    /// Bodies of one group share a group key; virtual bodies exist only for debugging.
    /// </summary>
    public static class OtpManager
    {
        /// <summary>
        /// The id that stands for "no body".
        /// </summary>
        public const OtpId OTP_NULL = OtpId.UNKNOWN;

        private static readonly Otp[] otps = OtpLoader.Load();

        /// <summary>
        /// The latest body of the id, or the unknown body.
        /// </summary>
        public static Otp GetBody(OtpId id)
        {
            return GetLatestBody(id);
        }

        /// <summary>
        /// The body of the id in the given revision, or the unknown body.
        /// </summary>
        public static Otp GetBody(OtpId id, ChipRevision revision)
        {
            var body = otps.FirstOrDefault(otp => otp.Id == id && otp.Revision == revision);
            return (body ?? Otp.UNKNOWN).Clone();
        }

        /// <summary>
        /// The body of a raw id and revision as a writer's option table holds them, or the
        /// unknown body.
        /// </summary>
        public static Otp GetBody(int id, int revision)
        {
            return GetBody((OtpId)id, (ChipRevision)revision);
        }

        /// <summary>
        /// The body of a raw id and revision that also has the given command id and whose id or
        /// id description matches the name, ignoring case; a command id of 0xFF and a null name
        /// match any body. Otherwise the unknown body.
        /// </summary>
        public static Otp GetBody(int id, int revision, int commandId, string name)
        {
            var body = otps.FirstOrDefault(otp => otp.Id == (OtpId)id && otp.Revision == (ChipRevision)revision
                && (commandId == 0xFF || otp.CommandId == commandId)
                && (name == null
                    || string.Compare(otp.Id.GetDescription(), name, StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(otp.Id.ToString(), name, StringComparison.OrdinalIgnoreCase) == 0));
            return (body ?? Otp.UNKNOWN).Clone();
        }

        /// <summary>
        /// The latest body whose id or id description matches the name, ignoring case, or the
        /// unknown body.
        /// </summary>
        public static Otp GetBody(string name)
        {
            var body = otps.FirstOrDefault(otp =>
                string.Compare(otp.Id.GetDescription(), name, StringComparison.OrdinalIgnoreCase) == 0
                || string.Compare(otp.Id.ToString(), name, StringComparison.OrdinalIgnoreCase) == 0);
            return body == null ? Otp.UNKNOWN.Clone() : GetLatestBody(body.Id);
        }

        /// <summary>
        /// The body marked latest for the id, else its highest revision, or the unknown body.
        /// </summary>
        public static Otp GetLatestBody(OtpId id)
        {
            var bodies = otps.Where(otp => otp.Id == id).ToList();
            var body = bodies.FirstOrDefault(otp => otp.IsLatest) ?? bodies.OrderByDescending(otp => otp.Revision).FirstOrDefault();
            return (body ?? Otp.UNKNOWN).Clone();
        }

        /// <summary>
        /// Every revision of the given ids.
        /// </summary>
        public static Otp[] GetBodies(params OtpId[] ids)
        {
            return otps.Where(otp => ids.Contains(otp.Id)).Select(otp => otp.Clone()).ToArray();
        }

        /// <summary>
        /// The latest body of every id of the given families, without the virtual ones.
        /// </summary>
        public static Otp[] GetBodies(params ChipFamily[] families)
        {
            return otps.Where(otp => families.Contains(otp.Family) && !otp.IsVirtual)
                       .Select(otp => otp.Id).Distinct()
                       .Select(GetLatestBody).ToArray();
        }

        /// <summary>
        /// The latest body of every id that is not virtual.
        /// </summary>
        public static Otp[] GetAllSupportBodies()
        {
            return otps.Where(otp => !otp.IsVirtual).Select(otp => otp.Id).Distinct().Select(GetLatestBody).ToArray();
        }

        /// <summary>
        /// The ids of the real (not virtual) bodies in the group of the id, the id itself always
        /// among them.
        /// </summary>
        public static List<OtpId> GetRealSameGroup(OtpId id)
        {
            return GetGroupEx(id, false);
        }

        /// <summary>
        /// The ids of the bodies in the group of the id, the id itself always among them; virtual
        /// bodies count only in debug mode.
        /// </summary>
        public static List<OtpId> GetGroupEx(OtpId id, bool debugMode = false)
        {
            var groupKeys = otps.Where(otp => otp.Id == id && !string.IsNullOrEmpty(otp.GroupKey))
                                .Select(otp => otp.GroupKey).Distinct().ToList();
            var group = otps.Where(otp => groupKeys.Contains(otp.GroupKey) && (debugMode || !otp.IsVirtual))
                            .Select(otp => otp.Id).ToList();
            group.Insert(0, id);
            return group.Distinct().ToList();
        }
    }
}
