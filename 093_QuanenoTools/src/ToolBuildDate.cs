/*
 * Fills in build and revision for official releases that carry no six-character build string,
 * matching on tool id plus major and minor numbers in a small fixed table. The table lives on a
 * lazily created single instance, and the method changes the given ProductVersion in place.
 * Versions with no matching entry receive a fixed fallback.
 */
namespace Quaneno.Tools
{
    class ToolBuildDate
    {
        static ToolBuildDate instance;
        /// <summary>
        /// Created on first access; there is no locking around the null check.
        /// </summary>
        static ToolBuildDate Instance { get { if (instance == null) instance = new ToolBuildDate(); return instance; } }

        public static void SetBuildDateViaOfficialReleaseHistory(ToolId toolid, Quaneno.Core.ProductVersion v)
        {
            if (v.ReleaseType != Core.ProductReleaseType.OfficialRelease)
            {
                return;
            }

            // A six-character build string is taken as already set, so the table is never
            // consulted for it.
            if (v.Build.Length == 6)
            {
                return;
            }

            // The first entry whose id, major and minor all match wins; for example DALSAFEN_NY8
            // 1.01 receives build "171110", revision "00".
            foreach (var entry in Instance.history_data)
            {
                if (entry.Id == toolid && entry.Major == v.MajorNumber && entry.Minor == v.MinorNumber)
                {
                    v.Build = entry.ActualBuildDate;
                    v.Revision = entry.ActualRevision;
                    break;
                }
            }

            //build date should be 6 chars
            if (v.Build.Length != 6)
            {
                // Applies both when no entry matched and when a matched entry's build string was
                // not six characters.
                v.Build = "130101";
                v.Revision = "00";
            }
        }

        /// <summary>
        /// Only DALSAFEN_NX1 and DALSAFEN_NY8 versions are listed, so other tools always get the
        /// fallback.
        /// </summary>
        MapItem[] history_data = new MapItem[]
            {
                new MapItem(ToolId.DALSAFEN_NX1, 2, 10, "161108", "00"),
                new MapItem(ToolId.DALSAFEN_NX1, 2, 20, "170508", "00"),
                new MapItem(ToolId.DALSAFEN_NX1, 3, 11, "180518", "00"),
                new MapItem(ToolId.DALSAFEN_NY8, 1, 00, "170830", "00"),
                new MapItem(ToolId.DALSAFEN_NY8, 1, 01, "171110", "00"),
                new MapItem(ToolId.DALSAFEN_NY8, 1, 02, "180223", "00"),
            };

        struct MapItem
        {
            public ToolId Id;
            public int Major;
            public int Minor;
            public string ActualBuildDate;
            public string ActualRevision;

            public MapItem(ToolId id, int major, int minor, string act_builddate, string act_revision)
            {
                this.Id = id;
                this.Major = major;
                this.Minor = minor;
                this.ActualBuildDate = act_builddate;
                this.ActualRevision = act_revision;
            }
        }
    }
}
