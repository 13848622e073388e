/*
 * Builds the rows of a key matrix. From a combination enum, a pin collection and a switch mode it
 * creates one MatrixScanLine per row pin and fills each one with MatrixKey cells. Each cell's
 * range comes from that pin's matrix range table, and IsModeTwo picks the second table. Any
 * exception, such as a missing pin entry, returns the collection created as the fallback.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Gui;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Quaneno.QTone.Core
{
    internal class MatrixCombinationToItemsSourceConverter : IMultiValueConverters
    {
        /// <summary>
        /// When true, ranges come from MatrixRange_2nd, and any switch mode other than
        /// SwitchType.None leaves the grid with no rows and no columns.
        /// </summary>
        internal bool IsModeTwo { get; set; }

        public MatrixCombinationToItemsSourceConverter()
            : base(3, new ObservableCollection<List<RuleOption_SentenceRange<int>>>())
        {
            IsModeTwo = false;
        }

        public override object Convert(Object[] values, Type targetType,
            Object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;

                PinsCollection pins = values[1] as PinsCollection;
                if (!values[0].GetType().IsEnum || pins == null || !values[2].GetType().IsEnum) return DefaultValue;
                MatrixCombinationType mct = (MatrixCombinationType)values[0];
                SwitchType mode = (SwitchType)values[2];

                ObservableCollection<MatrixScanLine> matrixScanLines =
                    new ObservableCollection<MatrixScanLine>();

                // Example: Row23Col18 gives 3 rows (Matrix_Row, Unknown, Matrix_Col1) and 3
                // columns (Empty, Matrix_Col3, Matrix_Col4), so 9 keys. An unlisted combination
                // gives none.
                int rows = 0;
                switch (mct)
                {
                    case MatrixCombinationType.Row27Col13:
                    case MatrixCombinationType.Row27Col14: rows = 2; break;
                    case MatrixCombinationType.Row23Col17:
                    case MatrixCombinationType.Row23Col18: rows = 3; break;
                    case MatrixCombinationType.Row17Col23:
                    case MatrixCombinationType.Row17Col24: rows = 4; break;
                }
                if (IsModeTwo && mode != SwitchType.None) rows = 0;

                // Rows take pin types in this order, so two rows use Matrix_Row and Unknown and
                // four rows add Matrix_Col1 and Matrix_Col2.
                PinType[] rowTypes = new[] { PinType.Matrix_Row, PinType.Unknown,
                    PinType.Matrix_Col1, PinType.Matrix_Col2 };
                for (int index = 0; index < rows; index++)
                {
                    // A pin type whose numeric value is 0 is labelled OKY1; every other pin type
                    // uses its description text.
                    matrixScanLines.Add(new MatrixScanLine(rowTypes[index],
                        (int)rowTypes[index] == 0 ? "OKY1" : rowTypes[index].GetDescription()));
                }

                int columns = 0;
                switch (mct)
                {
                    case MatrixCombinationType.Row27Col13:
                    case MatrixCombinationType.Row23Col17:
                    case MatrixCombinationType.Row17Col23: columns = 2; break;
                    case MatrixCombinationType.Row27Col14:
                    case MatrixCombinationType.Row23Col18:
                    case MatrixCombinationType.Row17Col24: columns = 3; break;
                }
                if (IsModeTwo && mode != SwitchType.None) columns = 0;

                // The pin types double as range keys, and column 0 uses Empty.
                PinType[] columnTypes = new[] { PinType.Empty, PinType.Matrix_Col3, PinType.Matrix_Col4 };
                foreach (var item in matrixScanLines)
                {
                    for (int index = 0; index < columns; index++)
                    {
                        // The first MatrixKey argument is true only for the Empty column on a
                        // Matrix_Row or Unknown line. The range is read by row pin, then by column
                        // pin type, and a missing entry throws into the catch.
                        item.MatrixKeys.Add(new MatrixKey(columnTypes[index] == PinType.Empty &&
                            ((int)item.PinType == (int)PinType.Matrix_Row || item.PinType == PinType.Unknown),
                            IsModeTwo ? pins[item.PinType].MatrixRange_2nd[columnTypes[index]] :
                            pins[item.PinType].MatrixRange[columnTypes[index]]));
                    }
                }

                return matrixScanLines;
            }
            catch { return DefaultValue; }
        }
    }
}
