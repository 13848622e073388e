/*
 * Resolves which step output signal, from QIO1 to QIO20, a pin drives on a chip series, through
 * two lookup levels: series to pin map, then pin to signal. QIO1_TABLE holds the primary mapping,
 * and QIO2_TABLE holds a second mapping that only NY3DB, NY3PD and NY3LA have. The constructor
 * fills both tables once. ContainPin and GetQIO read the first table, and the _2nd methods read
 * the second. Lookups never throw: an unknown series or pin yields false or
 * StepOutputSignalType.None.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Bin.Core.Options;
    using System.Collections.Generic;

    internal class QIOSignalTable
    {
        /// <summary>
        /// Primary series-to-pin map, in which several series keys point at the same inner
        /// dictionary object, so a chip family shares one map.
        /// </summary>
        private readonly Dictionary<ChipSeries, Dictionary<PinType, StepOutputSignalType>> QIO1_TABLE = new Dictionary<ChipSeries, Dictionary<PinType, StepOutputSignalType>>();
        /// <summary>
        /// Second map, read only by ContainPin_2nd and GetQIO_2nd; a series missing here has no
        /// second signal on any pin.
        /// </summary>
        private readonly Dictionary<ChipSeries, Dictionary<PinType, StepOutputSignalType>> QIO2_TABLE = new Dictionary<ChipSeries, Dictionary<PinType, StepOutputSignalType>>();

        /// <summary>
        /// Chained assignments store one instance under several keys, so NY3AB, NY3AC and NY3AD all
        /// resolve through a single QIOSignalTable_3AB.
        /// </summary>
        public QIOSignalTable()
        {
            //for NY3A
            QIO1_TABLE[ChipSeries.NY3AB] = QIO1_TABLE[ChipSeries.NY3AC] = QIO1_TABLE[ChipSeries.NY3AD] = new QIOSignalTable_3AB();

            //for NY3B
            QIO1_TABLE[ChipSeries.NY3BB] = QIO1_TABLE[ChipSeries.NY3BC] = QIO1_TABLE[ChipSeries.NY3BD] = new QIOSignalTable_3BB();

            //for NY3C
            QIO1_TABLE[ChipSeries.NY3CB] = QIO1_TABLE[ChipSeries.NY3CC] = new QIOSignalTable_3CB();
            // These lines reuse the NY3C map by reading the entry set just above, so they must
            // stay below it; moved higher, the read would throw KeyNotFoundException.
            QIO1_TABLE[ChipSeries.NY3BD_VIRTUAL_BODY] = QIO1_TABLE[ChipSeries.NY3CB];
            QIO1_TABLE[ChipSeries.NY3PE] = QIO1_TABLE[ChipSeries.NY3CB];

            //for NY3D
            QIO1_TABLE[ChipSeries.NY3DB] = QIO1_TABLE[ChipSeries.NY3DC] = new QIOSignalTable.QIOSignalTable_3DB();

            //for NY3PD
            QIO1_TABLE[ChipSeries.NY3PD] = QIO1_TABLE[ChipSeries.NY3DB];

            //for NY3LA
            QIO1_TABLE[ChipSeries.NY3LA] = new QIOSignalTable_3LA();

            //for NY4BB
            QIO1_TABLE[ChipSeries.NY4BB] = new QIOSignalTable_4BB();

            //for Plus Models
            QIO1_TABLE[ChipSeries.IxbeZo] = new QIOSignalTable_4Plus();

            //for NY3DB 2nd
            QIO2_TABLE[ChipSeries.NY3DB] = new QIOSignalTable2nd_3DB();
            // Reads the NY3DB entry set on the line above, so NY3PD shares the same second map,
            // and the order of the two lines matters here too.
            QIO2_TABLE[ChipSeries.NY3PD] = QIO2_TABLE[ChipSeries.NY3DB];

            //for NY3LA 2nd
            QIO2_TABLE[ChipSeries.NY3LA] = new QIOSignalTable2nd_3LA();
        }

        /// <summary>
        /// True only when the series has a primary map and that map lists the pin; for example,
        /// NY3AB with Pin1 gives false because its map holds only Pin0.
        /// </summary>
        public bool ContainPin(ChipSeries series, PinType pin)
        {
            return (QIO1_TABLE.ContainsKey(series) && QIO1_TABLE[series].ContainsKey(pin));
        }

        /// <summary>
        /// Same test against the second map; NY3LA with Pin3 gives false because its second map
        /// covers only Pin1 and Pin2.
        /// </summary>
        public bool ContainPin_2nd(ChipSeries series, PinType pin)
        {
            return (QIO2_TABLE.ContainsKey(series) && QIO2_TABLE[series].ContainsKey(pin));
        }

        /// <summary>
        /// Returns None instead of throwing when the series or the pin is absent. Example: NY3PD
        /// with Pin5 reaches the shared 3DB map and yields QIO7, while NY4BB with Pin0 yields None.
        /// </summary>
        public StepOutputSignalType GetQIO(ChipSeries series, PinType pin)
        {
            if (!QIO1_TABLE.ContainsKey(series) || !QIO1_TABLE[series].ContainsKey(pin))
            {
                return StepOutputSignalType.None;
            }

            return QIO1_TABLE[series][pin];
        }

        /// <summary>
        /// Second-map counterpart of GetQIO: NY3PD with Pin1 yields QIO4, while any NY3C series
        /// yields None because it has no second map.
        /// </summary>
        public StepOutputSignalType GetQIO_2nd(ChipSeries series, PinType pin)
        {
            if (!QIO2_TABLE.ContainsKey(series) || !QIO2_TABLE[series].ContainsKey(pin))
            {
                return StepOutputSignalType.None;
            }

            return QIO2_TABLE[series][pin];
        }

        /// <summary>
        /// Pin0 drives QIO1, and this single instance serves NY3AB, NY3AC and NY3AD.
        /// </summary>
        private class QIOSignalTable_3AB : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable_3AB()
            {
                this[PinType.Pin0] = StepOutputSignalType.QIO1;
            }
        }

        /// <summary>
        /// Pin0 and Pin1 give QIO1 and QIO2, and one instance serves all three NY3B series.
        /// </summary>
        private class QIOSignalTable_3BB : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable_3BB()
            {
                this[PinType.Pin0] = StepOutputSignalType.QIO1;
                this[PinType.Pin1] = StepOutputSignalType.QIO2;
            }
        }

        /// <summary>
        /// Starts at Pin1 rather than Pin0, and serves NY3CB, NY3CC, NY3BD_VIRTUAL_BODY and NY3PE.
        /// </summary>
        private class QIOSignalTable_3CB : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable_3CB()
            {
                this[PinType.Pin1] = StepOutputSignalType.QIO1;
                this[PinType.Pin2] = StepOutputSignalType.QIO2;
            }
        }

        /// <summary>
        /// Has no Pin4, and Pin5 gives QIO7 because QIO4 belongs to Pin1 in the second map. It
        /// serves NY3DB, NY3DC and NY3PD.
        /// </summary>
        private class QIOSignalTable_3DB : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable_3DB()
            {
                this[PinType.Pin1] = StepOutputSignalType.QIO1;
                this[PinType.Pin2] = StepOutputSignalType.QIO2;
                this[PinType.Pin3] = StepOutputSignalType.QIO3;
                this[PinType.Pin5] = StepOutputSignalType.QIO7;
            }
        }

        /// <summary>
        /// Same as the 3DB map without Pin5, and used by NY3LA only.
        /// </summary>
        private class QIOSignalTable_3LA : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable_3LA()
            {
                this[PinType.Pin1] = StepOutputSignalType.QIO1;
                this[PinType.Pin2] = StepOutputSignalType.QIO2;
                this[PinType.Pin3] = StepOutputSignalType.QIO3;
            }
        }

        /// <summary>
        /// Holds the same four pin entries as the 3DB map.
        /// </summary>
        private class QIOSignalTable_3MA : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable_3MA()
            {
                this[PinType.Pin1] = StepOutputSignalType.QIO1;
                this[PinType.Pin2] = StepOutputSignalType.QIO2;
                this[PinType.Pin3] = StepOutputSignalType.QIO3;
                this[PinType.Pin5] = StepOutputSignalType.QIO7;
            }
        }

        /// <summary>
        /// Eight pins in two runs, Pin9 to Pin12 and Pin17 to Pin20, map in order to QIO1 through
        /// QIO8.
        /// </summary>
        private class QIOSignalTable_4BB : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable_4BB()
            {
                this[PinType.Pin9] = StepOutputSignalType.QIO1;
                this[PinType.Pin10] = StepOutputSignalType.QIO2;
                this[PinType.Pin11] = StepOutputSignalType.QIO3;
                this[PinType.Pin12] = StepOutputSignalType.QIO4;
                this[PinType.Pin17] = StepOutputSignalType.QIO5;
                this[PinType.Pin18] = StepOutputSignalType.QIO6;
                this[PinType.Pin19] = StepOutputSignalType.QIO7;
                this[PinType.Pin20] = StepOutputSignalType.QIO8;
            }
        }

        /// <summary>
        /// These are the NY4BB pins plus Pin25 to Pin28 and Pin33 to Pin40, for QIO1 to QIO20. This
        /// map is used for IxbeZo.
        /// </summary>
        private class QIOSignalTable_4Plus : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable_4Plus()
            {
                this[PinType.Pin9] = StepOutputSignalType.QIO1;
                this[PinType.Pin10] = StepOutputSignalType.QIO2;
                this[PinType.Pin11] = StepOutputSignalType.QIO3;
                this[PinType.Pin12] = StepOutputSignalType.QIO4;
                this[PinType.Pin17] = StepOutputSignalType.QIO5;
                this[PinType.Pin18] = StepOutputSignalType.QIO6;
                this[PinType.Pin19] = StepOutputSignalType.QIO7;
                this[PinType.Pin20] = StepOutputSignalType.QIO8;
                this[PinType.Pin25] = StepOutputSignalType.QIO9;
                this[PinType.Pin26] = StepOutputSignalType.QIO10;
                this[PinType.Pin27] = StepOutputSignalType.QIO11;
                this[PinType.Pin28] = StepOutputSignalType.QIO12;
                this[PinType.Pin33] = StepOutputSignalType.QIO13;
                this[PinType.Pin34] = StepOutputSignalType.QIO14;
                this[PinType.Pin35] = StepOutputSignalType.QIO15;
                this[PinType.Pin36] = StepOutputSignalType.QIO16;
                this[PinType.Pin37] = StepOutputSignalType.QIO17;
                this[PinType.Pin38] = StepOutputSignalType.QIO18;
                this[PinType.Pin39] = StepOutputSignalType.QIO19;
                this[PinType.Pin40] = StepOutputSignalType.QIO20;
            }
        }

        /// <summary>
        /// Gives QIO4 to QIO6 on Pin1 to Pin3, the same pins that carry QIO1 to QIO3 in the primary
        /// 3DB map.
        /// </summary>
        private class QIOSignalTable2nd_3DB : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable2nd_3DB()
            {
                this[PinType.Pin1] = StepOutputSignalType.QIO4;
                this[PinType.Pin2] = StepOutputSignalType.QIO5;
                this[PinType.Pin3] = StepOutputSignalType.QIO6;
            }
        }

        /// <summary>
        /// Second map for NY3LA: Pin1 and Pin2 give QIO4 and QIO5, and Pin3 has no entry.
        /// </summary>
        private class QIOSignalTable2nd_3LA : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable2nd_3LA()
            {
                this[PinType.Pin1] = StepOutputSignalType.QIO4;
                this[PinType.Pin2] = StepOutputSignalType.QIO5;
            }
        }

        /// <summary>
        /// Holds the same three entries as the 3DB second map.
        /// </summary>
        private class QIOSignalTable2nd_3MA : Dictionary<PinType, StepOutputSignalType>
        {
            public QIOSignalTable2nd_3MA()
            {
                this[PinType.Pin1] = StepOutputSignalType.QIO4;
                this[PinType.Pin2] = StepOutputSignalType.QIO5;
                this[PinType.Pin3] = StepOutputSignalType.QIO6;
            }
        }
    }
}
