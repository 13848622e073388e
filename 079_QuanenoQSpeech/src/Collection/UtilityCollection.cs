using System.Collections.Generic;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;

namespace Quaneno.QSpeech.Collection
{
    /// <summary>
    /// The conversion that copies a read project into the window's project, by series. The series
    /// share them as they share the core's rule tables (NY3AE with NY3AB, NY3AD with NY3AC, NY3BC
    /// and NY3BD with NY3BB, NY3CC with NY3CB, NY3DC with NY3DB; NY4AB with NY4BB).
    /// </summary>
    internal class UtilityCollection : Dictionary<ChipSeries, IProjectUtility>
    {
        internal UtilityCollection()
        {
            this[ChipSeries.NY3AB] = this[ChipSeries.NY3AE] = this[ChipSeries.NY3AE1] = new NY3ABProjectUtility();
            this[ChipSeries.NY3AC] = this[ChipSeries.NY3AD] = this[ChipSeries.NY3AD1] = new NY3ACProjectUtility();
            this[ChipSeries.NY3BB] = this[ChipSeries.NY3BC] = this[ChipSeries.NY3BD] = new NY3BBProjectUtility();
            this[ChipSeries.NY3CB] = this[ChipSeries.NY3CC] = new NY3CBProjectUtility();
            this[ChipSeries.NY3PE] = new NY3PEProjectUtility();
            this[ChipSeries.NY3DB] = this[ChipSeries.NY3DC] = new NY3DBProjectUtility();
            this[ChipSeries.NY3WA] = new NY3WAProjectUtility();
            this[ChipSeries.NY3PD] = new NY3PDProjectUtility();
            this[ChipSeries.NY3LA] = new NY3LAProjectUtility();
            this[ChipSeries.NY4AB] = this[ChipSeries.NY4BB] = new NY4BBProjectUtility();
            this[ChipSeries.IxbeZo] = new NY4PlusProjectUtility();
        }
    }
}
