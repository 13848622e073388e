/*
 * Builds a new DataGridCell style from a base cell style, three brushes, a VoiceSectionDataGrid
 * and a flag, all passed in by a multi-binding. The style colours cell text and routes mouse and
 * drag events to that grid. Convert checks the six inputs, fills in missing brushes, and derives a
 * style from the given one. It then adds event setters and two IsSelected triggers. When a cell is
 * not selected, its foreground comes from a binding on an algorithm option, passed through a
 * converter made by GenerateAlgorithmToForegroundConverter. The nested converters return their
 * disable brush for any algorithm that is missing from an EncodeFactory list. Any failed check or
 * exception gives DefaultValue.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DragEventHandler = System.Windows.DragEventHandler;

namespace Quaneno.Audio.Gui.Core
{
    internal class BandwidthForegroundAutoCellStyleConverter : IMultiValueConverters
    {
        public BandwidthForegroundAutoCellStyleConverter() : base(6, null)
        {
        }

        /// <summary>
        /// Being virtual, a derived converter can override this to return another IValueConverters
        /// built from the same two brushes, such as the bit-rate variant below. It is called once
        /// per setter, so each binding gets its own instance.
        /// </summary>
        protected virtual IValueConverters GenerateAlgorithmToForegroundConverter(Brush foregroundBrush, Brush disableBrush)
        {
            return new AlgorithmToBandwidthForegroundConverter(foregroundBrush, disableBrush);
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // GetType() is compared for exact equality, so a subclass of Style or of
                // VoiceSectionDataGrid fails here and yields DefaultValue.
                if (!VerifyValues(values) || (values[0]?.GetType() != typeof(Style) ||
                    values[4].GetType() != typeof(VoiceSectionDataGrid) || values[5]?.GetType() != typeof(bool)))
                    return DefaultValue;

                Style cellStyle = values[0] as Style;
                Brush cellNormalForegroundBrush = values[1] as Brush;
                Brush cellSelectedForegroundBrush = values[2] as Brush;
                Brush cellDisableForegroundBrush = values[3] as Brush;
                VoiceSectionDataGrid dataGrid = values[4] as VoiceSectionDataGrid;
                bool hasMouseCellFont = (bool)values[5];
                // Because && binds tighter than ||, one foreground brush may be null but not both.
                // The grid must be present, and the base style must target DataGridCell exactly.
                if (cellStyle == null || (cellNormalForegroundBrush == null && cellSelectedForegroundBrush == null ||
                    dataGrid == null || cellStyle.TargetType != typeof(DataGridCell)))
                    return DefaultValue;

                // Each missing brush falls back to the other. For example, if only the selected
                // brush is given, it is used for the normal state as well.
                if (cellNormalForegroundBrush == null)
                    cellNormalForegroundBrush = cellSelectedForegroundBrush;
                if (cellSelectedForegroundBrush == null)
                    cellSelectedForegroundBrush = cellNormalForegroundBrush;
                // Without a disable brush, a fixed colour parsed by
                // DependencyFactory.StringToColor is used.
                if (cellDisableForegroundBrush == null)
                    cellDisableForegroundBrush = new SolidColorBrush(DependencyFactory.StringToColor("#FFAFAFAF"));

                // A new Style is created on each call. BasedOn keeps every setter and trigger of
                // the incoming style unless it is overridden below.
                Style handlerPropertyStyle = new(typeof(DataGridCell))
                {
                    BasedOn = cellStyle
                };

                #region Event

                handlerPropertyStyle.Setters.Add(new EventSetter(UIElement.PreviewMouseLeftButtonDownEvent,
                    new MouseButtonEventHandler(dataGrid.DataGridCellPreviewMouseLeftButtonDown)));

                #endregion

                #region Other

                // The plain Foreground setter is the baseline. The IsSelected triggers below
                // replace it in both the selected and the unselected state.
                handlerPropertyStyle.Setters.Add(new Setter(Control.ForegroundProperty, cellNormalForegroundBrush));
                handlerPropertyStyle.Triggers.Add(new Trigger
                {
                    Property = DataGridCell.IsSelectedProperty,
                    Value = true,
                    Setters =
                    {
                        new Setter(Control.ForegroundProperty, cellSelectedForegroundBrush)
                    }
                });

                // The bindings have no Source, so they resolve against the cell's DataContext. The
                // converter returns its disable brush when the algorithm is not in the accepted
                // list, and its DefaultValue otherwise.
                handlerPropertyStyle.Triggers.Add(new Trigger
                {
                    Property = DataGridCell.IsSelectedProperty,
                    Value = false,
                    Setters =
                    {
                        new Setter(TextBlock.ForegroundProperty, new Binding
                        {
                            Path = new PropertyPath(string.Format("Options[{0}].Algorithm.Value", 160)),
                            Converter = GenerateAlgorithmToForegroundConverter(cellNormalForegroundBrush, cellDisableForegroundBrush)
                        }),
                        new Setter(TextElement.ForegroundProperty, new Binding
                        {
                            Path = new PropertyPath(string.Format("Options[{0}].Algorithm.Value", 160)),
                            Converter = GenerateAlgorithmToForegroundConverter(cellNormalForegroundBrush, cellDisableForegroundBrush)
                        })
                    }
                });

                #endregion

                #region Drag&Drop Event

                // The four drag events always go to the grid's handlers, so drag and drop works on
                // every cell that uses this style.
                handlerPropertyStyle.Setters.Add(new EventSetter(UIElement.DragEnterEvent,
                    new DragEventHandler(dataGrid.DataGridCellDragEnter)));
                handlerPropertyStyle.Setters.Add(new EventSetter(UIElement.DragLeaveEvent,
                    new DragEventHandler(dataGrid.DataGridCellDragLeave)));
                handlerPropertyStyle.Setters.Add(new EventSetter(UIElement.DragOverEvent,
                    new DragEventHandler(dataGrid.DataGridCellDragOver)));
                handlerPropertyStyle.Setters.Add(new EventSetter(UIElement.DropEvent,
                    new DragEventHandler(dataGrid.DataGridCellDrop)));
                // Mouse enter and leave handlers are attached only when values[5] is true.
                if (hasMouseCellFont)
                {
                    handlerPropertyStyle.Setters.Add(new EventSetter(UIElement.MouseEnterEvent,
                        new MouseEventHandler(dataGrid.DataGridCellMouseEnter)));
                    handlerPropertyStyle.Setters.Add(new EventSetter(UIElement.MouseLeaveEvent,
                        new MouseEventHandler(dataGrid.DataGridCellMouseLeave)));
                }

                #endregion

                return handlerPropertyStyle;
            }
            catch
            {
                // Any exception while building the style, including a failed cast, gives
                // DefaultValue instead of a partial style.
                return DefaultValue;
            }
        }

        /// <summary>
        /// Maps an algorithm enum value to the disable brush when the value matches no entry of
        /// EncodeFactory.NX1_SUBBAND_ALGORITHM. The normal brush is handed to the base constructor.
        /// </summary>
        internal class AlgorithmToBandwidthForegroundConverter : IValueConverters
        {
            /// <summary>
            /// Returned for algorithms outside the subband list.
            /// </summary>
            protected Brush DisableBrush { get; set; }

            public AlgorithmToBandwidthForegroundConverter(Brush foregroundBrush, Brush disableBrush)
                : base(foregroundBrush)
            {
                DisableBrush = disableBrush;
            }

            public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (!VerifyValue(value))
                    return DefaultValue;

                try
                {
                    // All is true for an empty list, so an empty NX1_SUBBAND_ALGORITHM makes every
                    // enum value use DisableBrush. A null or non-enum value gives DefaultValue.
                    return value != null && value.GetType().IsEnum &&
                        EncodeFactory.NX1_SUBBAND_ALGORITHM.All(algorithm => algorithm != (VoiceEncodingAlgorithm)value) ?
                        DisableBrush : DefaultValue;
                }
                catch
                {
                    // A cast failure from an enum of another type lands here and gives
                    // DefaultValue.
                    return DefaultValue;
                }
            }
        }

        /// <summary>
        /// Same shape as the bandwidth converter, but it checks
        /// EncodeFactory.NX1_SUPPORT_BIT_RATE_ALGORITHM. It suits an override of
        /// GenerateAlgorithmToForegroundConverter.
        /// </summary>
        internal class AlgorithmToBitRateForegroundConverter : IValueConverters
        {
            protected Brush DisableBrush { get; set; }

            public AlgorithmToBitRateForegroundConverter(Brush foregroundBrush, Brush disableBrush)
                : base(foregroundBrush)
            {
                DisableBrush = disableBrush;
            }

            public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (!VerifyValue(value))
                    return DefaultValue;

                try
                {
                    // DisableBrush is returned only for an enum value that matches no listed
                    // bit-rate algorithm. An empty list disables every value.
                    return value != null && value.GetType().IsEnum &&
                        EncodeFactory.NX1_SUPPORT_BIT_RATE_ALGORITHM.All(algorithm => algorithm != (VoiceEncodingAlgorithm)value) ?
                        DisableBrush : DefaultValue;
                }
                catch
                {
                    return DefaultValue;
                }
            }
        }
    }
}
