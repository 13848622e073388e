/*
 * Holds every mask ROM, loaded once by MaskRomLoader in the static constructor, and serves lookups
 * over that array. The GetBodies overloads filter by family, series or both, and leave out IDs
 * listed in futureList. They also call ResetMaskOptions on each body they return, and those bodies
 * are the shared instances. GetBody finds one ROM by id or by name and returns a clone when the
 * ROM implements ICloneable, otherwise the shared instance after resetting its options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.Core
{
    public static class MaskRomManager
    {
        private static readonly object lockObj;

        private static readonly IMaskRom[] masks;

        private static readonly UnknownMaskRom unknownMicron;

        private static readonly List<MaskRomId> futureList;

        static MaskRomManager()
        {
            lockObj = new object();
            unknownMicron = new UnknownMaskRom();
            futureList = new List<MaskRomId>();

            lock (lockObj)
            {
                if (masks == null)
                {
                    masks = MaskRomLoader.Load();
                }
            }
        }

        /// <summary>
        /// With no families given, this returns the internal array itself, with no futureList
        /// filtering and no options reset.
        /// </summary>
        public static IMaskRom[] GetBodies(params ChipFamily[] families)
        {
            if (families.Length == 0)
            {
                return masks;
            }

            return Array.FindAll(masks, body =>
                {
                    // ResetMaskOptions runs inside the match predicate, so every body that matches
                    // is reset in place as it is selected.
                    if (families
                        .Any(f => body.Family == f 
                            && futureList.Contains(body.Id) == false))
                    {
                        body.ResetMaskOptions();
                        return true;
                    }
                    return false;
                });
        }

        public static IMaskRom[] GetBodies(ChipFamily family)
        {
            return Array.FindAll(masks, body =>
                {
                    if (body.Family == family
                        && futureList.Contains(body.Id) == false)
                    {
                        body.ResetMaskOptions();
                        return true;
                    }
                    return false;
                });
        }

        public static IMaskRom[] GetBodies(params ChipSeries[] series)
        {
            return Array.FindAll(masks, body =>
            {
                if (series
                    .Any(s => body.Series == s
                        && futureList.Contains(body.Id) == false))
                {
                    body.ResetMaskOptions();
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// The bodies of the family whose series is among the given ones; with no series given,
        /// every body of the family. futureList IDs are excluded.
        /// </summary>
        public static IMaskRom[] GetBodies(ChipFamily family, params ChipSeries[] series)
        {
            return Array.FindAll(GetBodies(family), body => series.Length == 0 || series.Contains(body.Series));
        }

        /// <summary>
        /// Returns null when no ROM has this id, whereas the name lookup returns unknownMicron. A
        /// cloned body is returned without ResetMaskOptions being called on it.
        /// </summary>
        public static IMaskRom GetBody(MaskRomId id)
        {
            var body = Array.Find(masks, mask =>
            {
                if (mask.Id == id)
                {
                    return true;
                }
                return false;
            });

            var cloneableBody = body as ICloneable;
            if (cloneableBody != null)
            {
                return (IMaskRom)cloneableBody.Clone();
            }

            if (body != null)
            {
                body.ResetMaskOptions();
            }

            return body;
        }

        public static IMaskRom GetBody(string name)
        {
            var body = Array.Find(masks, mask => 
            {
                // Matches the id's description or its enum name, ignoring case; the first match in
                // array order wins.
                return String.Compare(mask.Id.GetDescription(), name, StringComparison.OrdinalIgnoreCase) == 0
                    || String.Compare(mask.Id.ToString(), name, StringComparison.OrdinalIgnoreCase) == 0;
            });

            if (body == null)
            {
                return unknownMicron;
            }

            var cloneableBody = body as ICloneable;
            if (cloneableBody != null)
            {
                return (IMaskRom)cloneableBody.Clone();
            }

            body.ResetMaskOptions();
            return body;
        }
    }
}
