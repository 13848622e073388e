/*
 * Builds a fixed lookup from each chip series to the array of IC body models in that series. The
 * constructor fills it once, and callers then read it like any dictionary. It has 23 series keys,
 * and each key gets its own newly created array. Membership comes only from these hand-written
 * lists and is not worked out from the model names, so adding or moving a model means editing the
 * list here.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Collection
{
    /// <summary>
    /// Derives from Dictionary, so callers use the standard indexer, ContainsKey and enumeration; a
    /// series the constructor never sets has no key, and reading it through the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    class ChipSeriesCollection : System.Collections.Generic.Dictionary<ChipSeries, ICBody[]>
    {
        public ChipSeriesCollection()
        {
            // Entries are set through the indexer, which replaces an existing key instead of
            // throwing, so a series repeated later in this list would silently overwrite its
            // earlier array.
            this[ChipSeries.NY3AB] = new ICBody[] { ICBody.NY3A003B, ICBody.NY3A006B, ICBody.NY3A009B, ICBody.NY3A012B };
            this[ChipSeries.NY3AC] = new ICBody[] { ICBody.NY3A003C, ICBody.NY3A006C };
            this[ChipSeries.NY3AD] = new ICBody[] { ICBody.NY3A003D, ICBody.NY3A006D };
            this[ChipSeries.NY3AD1] = new ICBody[] { ICBody.NY3A003D1, ICBody.NY3A006D1 };
            this[ChipSeries.NY3AE] = new ICBody[] { ICBody.NY3A003E, ICBody.NY3A006E, ICBody.NY3A009E, ICBody.NY3A012E };
            this[ChipSeries.NY3AE1] = new ICBody[] { ICBody.NY3A006E1 };
            this[ChipSeries.NY3BB] = new ICBody[] { ICBody.NY3B003B, ICBody.NY3B007B, ICBody.NY3B010B
                , ICBody.NY3B014B, ICBody.NY3B017B, ICBody.NY3B021B, };
            this[ChipSeries.NY3BC] = new ICBody[] { ICBody.NY3B003C, ICBody.NY3B010C, ICBody.NY3B014C,
                ICBody.NY3B017C,ICBody.NY3B021C };
            this[ChipSeries.NY3BD] = new ICBody[] { ICBody.NY3B007D };
            // NY3BD_VIRTUAL_BODY is a separate key from NY3BD with its own models, so looking up
            // NY3BD returns only NY3B007D and not NY3B016D or NY3B021D.
            this[ChipSeries.NY3BD_VIRTUAL_BODY] = new ICBody[] { ICBody.NY3B016D, ICBody.NY3B021D, };
            this[ChipSeries.NY3CB] = new ICBody[] { ICBody.NY3C003B, ICBody.NY3C005B, ICBody.NY3C007B, ICBody.NY3C010B, ICBody.NY3C016B, ICBody.NY3C021B, 
                ICBody.NY3C027B, ICBody.NY3C035B, ICBody.NY3C043B, ICBody.NY3C054B, ICBody.NY3C065B };
            this[ChipSeries.NY3CC] = new ICBody[] { ICBody.NY3C003C, ICBody.NY3C005C, ICBody.NY3C007C, ICBody.NY3C010C, ICBody.NY3C016C, ICBody.NY3C021C, 
                ICBody.NY3C027C, ICBody.NY3C035C, ICBody.NY3C043C, ICBody.NY3C054C, ICBody.NY3C065C };
            this[ChipSeries.NY3DB] = new ICBody[] { ICBody.NY3D005B, ICBody.NY3D010B, ICBody.NY3D016B, ICBody.NY3D021B, ICBody.NY3D032B, ICBody.NY3D043B, ICBody.NY3D054B,
                ICBody.NY3D065B, ICBody.NY3D076B, ICBody.NY3D087B, ICBody.NY3D100B, ICBody.NY3D115B  };
            this[ChipSeries.NY3DC] = new ICBody[] { ICBody.NY3D005C, ICBody.NY3D010C, ICBody.NY3D016C, ICBody.NY3D021C, ICBody.NY3D032C, ICBody.NY3D043C, ICBody.NY3D054C,
                ICBody.NY3D065C, ICBody.NY3D076C, ICBody.NY3D087C, ICBody.NY3D100C, ICBody.NY3D115C  };
            this[ChipSeries.NY3LA] = new ICBody[] { ICBody.NY3L003A, ICBody.NY3L006A, ICBody.NY3L009A, ICBody.NY3L012A };
            this[ChipSeries.NY3PB] = new ICBody[] { ICBody.NY3P005B, ICBody.NY3P010B, ICBody.NY3P016B, ICBody.NY3P035B, ICBody.NY3P065B, ICBody.NY3P087B,
                ICBody.NY3P115B };
            this[ChipSeries.NY3PJ] = new ICBody[] { ICBody.NY3P005J, ICBody.NY3P010J, ICBody.NY3P016J, ICBody.NY3P035J, ICBody.NY3P065J, ICBody.NY3P087J,
                ICBody.NY3P115J };
            this[ChipSeries.NY3PC] = new ICBody[] { ICBody.NY3P016C, ICBody.NY3P035C, ICBody.NY3P065C, ICBody.NY3P087C, ICBody.NY3P115C };
            this[ChipSeries.NY3PD] = new ICBody[] { ICBody.NY3P010D, ICBody.NY3P016D, ICBody.NY3P035D };
            this[ChipSeries.NY3PE] = new ICBody[] { ICBody.NY3P007E, ICBody.NY3P013E, ICBody.NY3P021E, ICBody.NY3P043E, ICBody.NY3P086E };
            this[ChipSeries.NY4AB] = new ICBody[] { ICBody.NY4A003B, ICBody.NY4A005B, ICBody.NY4A008B, ICBody.NY4A011B, };
            // Besides the models ending in B, this list also holds NY4B018C, NY4B038C and
            // NY4B058C, so the letter at the end of a model name does not decide which series
            // array holds it.
            this[ChipSeries.NY4BB] = new ICBody[] { ICBody.NY4B003B, ICBody.NY4B005B, ICBody.NY4B008B, ICBody.NY4B011B, ICBody.NY4B018B, ICBody.NY4B025B,ICBody.NY4B035B
            ,ICBody.NY4B045B, ICBody.NY4B055B, ICBody.NY4B065B, ICBody.NY4B075B, ICBody.NY4B085B, ICBody.NY4B095B, ICBody.NY4B105B, ICBody.NY4B115B, ICBody.NY4B125B
            ,ICBody.NY4B145B,ICBody.NY4B165B,ICBody.NY4B018C,ICBody.NY4B038C,ICBody.NY4B058C};
            // Has to match the ICBody list in OptionTree_IxbeZo.
            this[ChipSeries.IxbeZo] = new ICBody[] { ICBody.NY5Q019A, ICBody.NY5Q020A, ICBody.NY5Q026A, ICBody.NY5Q039A
                                                   ,ICBody.NY5Q040A, ICBody.NY5Q046A, ICBody.NY5Q060A, ICBody.NY5Q079A
                                                   ,ICBody.NY5Q080A, ICBody.NY5Q092A, ICBody.NY5Q159A, ICBody.NY5Q160A
                                                   ,ICBody.NY5Q172A, ICBody.NY5Q342A };
        }

    }
}
