/*
 * Static extension helpers that tie the WPF views to project and chip data: they load images and
 * colours from resources, move focus between tabs found in the visual tree, and pick column and
 * range setups by the chip type of a series. SetRanges hooks sentence-list change events so that
 * the view model's Ranges, Ranges_2nd, PopRange and PopRange_2nd dictionaries follow the project's
 * lists. Optimize reloads a project, encodes every voice section with each available factor and
 * passes the measured ROM sizes to a combination search. The last chip body and series are stored
 * in and read back from the current user's registry.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Collection;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Project;
using Quaneno.QSpeech.Core.Util;
using Quaneno.QSpeech.Gui;
using Quaneno.Util;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using ChipSeries = Quaneno.QSpeech.Core.ChipSeries;

namespace Quaneno.QSpeech.Factory
{
    internal static class GuiFactory
    {
        /// <summary>
        /// Shared lookup of per-series menu visibility, read only by GetVisibility; it has a top
        /// level keyed by MenuItemType and, for each type, entries keyed by ChipSeries plus a
        /// DefaultValue.
        /// </summary>
        private static readonly MenuItemTypeVisibilityCollection MENUITEM_TYPE_VISIBILITY_COLLECTION = new MenuItemTypeVisibilityCollection();

        /// <summary>
        /// Registry value name for the last chosen chip body; RecordLastBody writes it and
        /// ReloadLastBody reads it under a subkey named after the chip's ICSeries.
        /// </summary>
        private static string KEYNAME_QSPEECH_LAST_BODY = "LastBody";

        /// <summary>
        /// Registry value name for the last chosen chip series, shared by RecordLastSeries and
        /// GetLastSeries.
        /// </summary>
        private static string KEYNAME_QSPEECH_LAST_SERIES = "LastSeries";

        /// <summary>
        /// An expression-bodied property, so each access builds a new UtilityCollection;
        /// GetChipSeriesUtility reads it twice and so looks up two separate instances.
        /// </summary>
        private static UtilityCollection UTILITY_COLLECTION => new UtilityCollection();

        /// <summary>
        /// Loads a named resource stream into a BitmapImage; returns null when the resource manager
        /// has no stream by that name.
        /// </summary>
        internal static BitmapImage StringToBitmapImage(this String data, int? decodePixelHeight = null, int? decodePixelWidth = null)
        {
            var PicStream = Properties.Resources.ResourceManager.GetStream(data);
            if (PicStream == null) return null;
            var image = new BitmapImage();
            // BitmapImage properties such as StreamSource and the decode sizes can only be set
            // between BeginInit and EndInit, so every setting comes before EndInit.
            image.BeginInit();
            image.StreamSource = PicStream;
            // Each decode size is applied only when given; if just one is set, WPF scales the
            // other so the aspect ratio is kept.
            if (decodePixelHeight.HasValue)
                image.DecodePixelHeight = decodePixelHeight.Value;
            if (decodePixelWidth.HasValue)
                image.DecodePixelWidth = decodePixelWidth.Value;
            image.EndInit();
            return image;
        }

        /// <summary>
        /// Finds every SpecialTabItem under the element whose Source binding has a
        /// ConverterParameter equal to the requested MenuItemType, then focuses each match.
        /// </summary>
        internal static void ChangeTabItem(this DependencyObject window, MenuItemType type)
        {
            // The inner query pairs each tab with its Source binding; tabs without that binding
            // are dropped before the cast, so only bound tabs are compared. The unboxing cast
            // throws if a bound tab's ConverterParameter is not a MenuItemType.
            var tabControlPageViews = from boundTab in
                                          (from tabItem in DependencyFactory.GetChildOfTypes<SpecialTabItem>(window)
                                           select new
                                           {
                                               tabItem,
                                               binding = BindingOperations.GetBinding(tabItem, SpecialTabItem.SourceProperty)
                                           })
                                      where boundTab.binding != null && (MenuItemType)boundTab.binding.ConverterParameter == type
                                      select boundTab.tabItem;

            foreach (var tabControlPageView in tabControlPageViews)
            {
                // Focus moves to the tab and UpdateLayout makes layout run at once rather than on
                // a later pass.
                tabControlPageView.Focus();
                tabControlPageView.UpdateLayout();
            }
        }

        /// <summary>
        /// Same search as ChangeTabItem, fixed to the Options tab; for each Options tab found it
        /// runs the SpecialTabItem overload below to focus its inner pages.
        /// </summary>
        internal static void InitializationPinTabItem(this DependencyObject window)
        {
            var tabControlPageViews = from boundTab in
                                          (from tabItem in DependencyFactory.GetChildOfTypes<SpecialTabItem>(window)
                                           select new
                                           {
                                               tabItem,
                                               binding = BindingOperations.GetBinding(tabItem, SpecialTabItem.SourceProperty)
                                           })
                                      where boundTab.binding != null && (MenuItemType)boundTab.binding.ConverterParameter == MenuItemType.Options
                                      select boundTab.tabItem;

            foreach (var tabControlPageView in tabControlPageViews)
            {
                tabControlPageView.InitializationPinTabItem();
            }
        }

        /// <summary>
        /// Within one tab, takes the first item of every TabControl in its subtree that has items
        /// and focuses it; TabControls with no items are skipped.
        /// </summary>
        internal static void InitializationPinTabItem(this SpecialTabItem tabItem)
        {
            var tabControlPageViews = from pinTabControl in DependencyFactory.GetChildOfTypes<TabControl>(tabItem)
                                      where pinTabControl.Items.Count > 0
                                      select pinTabControl.Items[0];

            // OfType skips first items that are not TabItem objects, such as data items put
            // straight into Items.
            foreach (TabItem tabControlPageView in tabControlPageViews.OfType<TabItem>())
            {
                tabControlPageView.Focus();
                tabControlPageView.UpdateLayout();
            }
        }

        /// <summary>
        /// Product name read from the product-name attribute of the entry assembly, or of the
        /// calling assembly when there is no entry assembly; a fixed string is returned when the
        /// attribute is missing.
        /// </summary>
        internal static String QuanenoProductName
        {
            get
            {
                var n = (QuanenoProductNameAttribute)Attribute.GetCustomAttribute
                    (System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly(), typeof(QuanenoProductNameAttribute));
                if (n == null) return "Quaneno.QSpeech1.00";
                return n.ProductName;
            }
        }

        /// <summary>
        /// Parses a colour name or code with WPF's ColorConverter and returns White only when the
        /// converter returns null; text it cannot parse makes the converter throw.
        /// </summary>
        internal static Color StringToColor(this String data)
        {
            object colorObject = ColorConverter.ConvertFromString(data);
            if (colorObject != null) return (Color)colorObject;
            return Colors.White;
        }

        /// <summary>
        /// Returns a column dictionary built for the series when its chip type is NY3Series or
        /// NY4Series, and null for any other chip type, so callers must check for null.
        /// </summary>
        internal static SentenceColumnDictionary GetSentenceColumn(this ChipSeries series)
        {
            if (ChipFactory.GetChipType(series) == ChipType.NY3Series)
                return new SentenceColumnDictionary(series);
            if (ChipFactory.GetChipType(series) == ChipType.NY4Series)
                return new SentenceColumnDictionary(series);
            return null;
        }

        /// <summary>
        /// Same chip-type test as GetSentenceColumn: a voice-mute column dictionary for NY3Series
        /// or NY4Series series, null otherwise.
        /// </summary>
        internal static VoiceMuteColumnDictionary GetVoiceMuteColumn(this ChipSeries series)
        {
            if (ChipFactory.GetChipType(series) == ChipType.NY3Series)
                return new VoiceMuteColumnDictionary(series);
            if (ChipFactory.GetChipType(series) == ChipType.NY4Series)
                return new VoiceMuteColumnDictionary(series);
            return null;
        }

        /// <summary>
        /// Picks the range setup by chip type; the two tests do not overlap, so at most one setup
        /// runs, and for other chip types the view model's range dictionaries are left as they are.
        /// </summary>
        internal static void SetRanges(this ChipSeries series, ViewModel viewModel)
        {
            if (ChipFactory.GetChipType(series) == ChipType.NY3Series)
            {
                SetNY3Ranges(viewModel);
            }
            if (ChipFactory.GetChipType(series) == ChipType.NY4Series)
            {
                SetNY4Ranges(viewModel);
            }
        }

        /// <summary>
        /// Creates empty Ranges and Ranges_2nd entries for every PinType, so the keys exist even
        /// for pins the project lacks, then subscribes to the sentence lists of the pins the
        /// project does have. Change events fill the per-pin dictionaries later; nothing is copied
        /// from lists that already hold items.
        /// </summary>
        private static void SetNY3Ranges(ViewModel viewModel)
        {
            viewModel.Ranges = new ObservableDictionary<PinType, ObservableDictionary<int, String>>();
            viewModel.Ranges_2nd = new ObservableDictionary<PinType, ObservableDictionary<int, String>>();
            foreach (PinType p in Enum.GetValues(typeof(PinType)))
            {
                viewModel.Ranges.Add(p, new ObservableDictionary<int, String>());
                viewModel.Ranges_2nd.Add(p, new ObservableDictionary<int, String>());
                if (viewModel.QSpeechProject.Pins.ContainsKey(p))
                {
                    // A local copy of the pin type, so each handler keeps its own pin rather than
                    // a shared loop variable.
                    var type = p;
                    // Changes to a pin's first range list update Ranges[pin]; changes to its
                    // second range list update Ranges_2nd[pin].
                    viewModel.QSpeechProject.Pins[p].Range.SentenceList.CollectionChanged += (sender, e) =>
                    {
                        RangesEvent(viewModel, e, type);
                    };
                    viewModel.QSpeechProject.Pins[p].Range_2nd.SentenceList.CollectionChanged += (sender, e) =>
                    {
                        Ranges_2ndEvent(viewModel, e, type);
                    };
                }
            }
            // The pop range dictionaries are reset and hooked to the POP sentence lists of both
            // sentence pages; a null pin type sends the handlers to the PopRange branch.
            viewModel.PopRange = new ObservableDictionary<int, string>();
            viewModel.PopRange_2nd = new ObservableDictionary<int, string>();
            // Handlers are added each time this runs and never removed here, so a second call on
            // the same project adds a second handler to each list.
            viewModel.QSpeechProject.Sentences.POPSentence.SentenceList.CollectionChanged += (sender, e) =>
            {
                RangesEvent(viewModel, e, null);
            };
            viewModel.QSpeechProject.Sentences_Page2.POPSentence.SentenceList.CollectionChanged += (sender, e) =>
            {
                Ranges_2ndEvent(viewModel, e, null);
            };
        }

        /// <summary>
        /// Mirrors a sentence list change into the view model: with a pin type it edits
        /// Ranges[pin], and with null it edits PopRange. Reset replaces the dictionary with a new
        /// empty one, Add inserts each new item as key with its one-based number as text, and
        /// Remove deletes by key; the result is sorted after any action.
        /// </summary>
        public static void RangesEvent(ViewModel viewModel, System.Collections.Specialized.NotifyCollectionChangedEventArgs e, PinType? type)
        {
            if (type != null)
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    viewModel.Ranges[type.Value] = new ObservableDictionary<int, String>();
                }

                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    // Items in the list are treated as ints, and each becomes both key and
                    // one-based label, for example item 4 gives the entry 4 → "5". Adding a key
                    // that is already present goes to ObservableDictionary.Add.
                    foreach (int index in e.NewItems)
                    {
                        viewModel.Ranges[type.Value].Add(index, $"{index + 1}");
                    }
                }

                // Remove deletes by the removed item's value, so the key is the list value itself,
                // not its position in the list.
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                {
                    foreach (int index in e.OldItems)
                    {
                        viewModel.Ranges[type.Value].Remove(index);
                    }
                }

                // Sort runs after every action, including Replace and Move, which change nothing
                // here.
                viewModel.Ranges[type.Value].Sort();
            }
            else
            {
                // With no pin type, the change came from the POP sentence list of the first page,
                // so PopRange is updated by the same rules.
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    viewModel.PopRange = new ObservableDictionary<int, String>();
                }

                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    foreach (int index in e.NewItems)
                    {
                        viewModel.PopRange.Add(index, $"{index + 1}");
                    }
                }

                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                {
                    foreach (int index in e.OldItems)
                    {
                        viewModel.PopRange.Remove(index);
                    }
                }

                viewModel.PopRange.Sort();
            }
        }

        /// <summary>
        /// Copy of RangesEvent for the second set of lists: changes go to Ranges_2nd[pin] when a
        /// pin type is given and to PopRange_2nd when it is null, using the same Reset, Add, Remove
        /// and Sort rules.
        /// </summary>
        public static void Ranges_2ndEvent(ViewModel viewModel, System.Collections.Specialized.NotifyCollectionChangedEventArgs e, PinType? type)
        {
            if (type != null)
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    viewModel.Ranges_2nd[type.Value] = new ObservableDictionary<int, String>();
                }

                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    // Example: adding items 0 and 1 gives the entries 0 → "1" and 1 → "2" in the
                    // pin's second-range dictionary.
                    foreach (int index in e.NewItems)
                    {
                        viewModel.Ranges_2nd[type.Value].Add(index, $"{index + 1}");
                    }
                }

                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                {
                    foreach (int index in e.OldItems)
                    {
                        viewModel.Ranges_2nd[type.Value].Remove(index);
                    }
                }

                viewModel.Ranges_2nd[type.Value].Sort();
            }
            else
            {
                // Null pin type means the change came from the page-two POP sentence list.
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    viewModel.PopRange_2nd = new ObservableDictionary<int, String>();
                }

                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    foreach (int index in e.NewItems)
                    {
                        viewModel.PopRange_2nd.Add(index, $"{index + 1}");
                    }
                }

                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                {
                    foreach (int index in e.OldItems)
                    {
                        viewModel.PopRange_2nd.Remove(index);
                    }
                }

                viewModel.PopRange_2nd.Sort();
            }
        }

        /// <summary>
        /// Same setup as SetNY3Ranges, except that each pin is cast to NY4Pin before its Range and
        /// Range_2nd lists are read, so a pin of another type in an NY4 project makes the cast
        /// throw.
        /// </summary>
        private static void SetNY4Ranges(ViewModel viewModel)
        {
            viewModel.Ranges = new ObservableDictionary<PinType, ObservableDictionary<int, String>>();
            viewModel.Ranges_2nd = new ObservableDictionary<PinType, ObservableDictionary<int, String>>();
            foreach (PinType p in Enum.GetValues(typeof(PinType)))
            {
                viewModel.Ranges.Add(p, new ObservableDictionary<int, String>());
                viewModel.Ranges_2nd.Add(p, new ObservableDictionary<int, String>());
                if (viewModel.QSpeechProject.Pins.ContainsKey(p))
                {
                    // Per-iteration copy so each handler keeps its own pin type.
                    var type = p;
                    ((NY4Pin)viewModel.QSpeechProject.Pins[p]).Range.SentenceList.CollectionChanged += (sender, e) =>
                    {
                        RangesEvent(viewModel, e, type);
                    };
                    ((NY4Pin)viewModel.QSpeechProject.Pins[p]).Range_2nd.SentenceList.CollectionChanged += (sender, e) =>
                    {
                        Ranges_2ndEvent(viewModel, e, type);
                    };
                }
            }
            // The POP lists are hooked the same way as for NY3 projects; a null pin type routes
            // the change to the PopRange dictionaries.
            viewModel.PopRange = new ObservableDictionary<int, string>();
            viewModel.PopRange_2nd = new ObservableDictionary<int, string>();
            viewModel.QSpeechProject.Sentences.POPSentence.SentenceList.CollectionChanged += (sender, e) =>
            {
                RangesEvent(viewModel, e, null);
            };
            viewModel.QSpeechProject.Sentences_Page2.POPSentence.SentenceList.CollectionChanged += (sender, e) =>
            {
                Ranges_2ndEvent(viewModel, e, null);
            };
        }

        /// <summary>
        /// Looks up a display title for the series, falling back to the enum's description when the
        /// title collection has no entry; a new collection is built on each call.
        /// </summary>
        internal static string GetChipSeriesTitle(this ChipSeries series)
        {
            ChipSeriesTitleListCollection list = new ChipSeriesTitleListCollection();
            if (list.ContainsKey(series))
                return list[series];
            else
                return EnumEx.GetDescription(series);
        }

        /// <summary>
        /// Ends pending edits under a window in two steps: every DataGrid's current edit is
        /// cancelled, then every TextBox whose Text is bound pushes its current text to the source.
        /// </summary>
        internal static void CancelUiEdit(this Window window)
        {
            foreach (DataGrid dataGrid in from dataGrid in DependencyFactory.GetChildOfTypes<DataGrid>(window)
                                          where dataGrid != null
                                          select dataGrid)
            {
                dataGrid.CancelEdit();
            }

            // TextBoxes without a Text binding have no expression and are skipped; UpdateSource
            // writes the typed text even when the binding would normally wait for focus loss.
            foreach (BindingExpression bindingExpression in from textBox in DependencyFactory.GetChildOfTypes<TextBox>(window)
                                                            let bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty)
                                                            where bindingExpression != null
                                                            select bindingExpression)
            {
                bindingExpression.UpdateSource();
            }
        }

        /// <summary>
        /// Moves the current cell to the given row and column, scrolls it into view and makes it
        /// the only selected cell; nothing happens when either index is at or past the end of the
        /// items or columns.
        /// </summary>
        internal static void ChangeDataGridCurrentCell(this DataGrid dataGrid, int rowindex, int columnIndex)
        {
            if (dataGrid.Items.Count > rowindex && dataGrid.Columns.Count > columnIndex)
            {
                dataGrid.CurrentCell = new DataGridCellInfo(dataGrid.Items[rowindex], dataGrid.Columns[columnIndex]);
                dataGrid.ScrollIntoView(dataGrid.Items[rowindex]);
                // The selection is cleared before adding the new current cell so exactly one cell
                // stays selected.
                dataGrid.SelectedCells.Clear();
                dataGrid.SelectedCells.Add(dataGrid.CurrentCell);
            }
        }

        /// <summary>
        /// Returns the project utility for a series, or null when the collection has none for it.
        /// </summary>
        internal static IProjectUtility GetChipSeriesUtility(this ChipSeries series)
        {
            if (!UTILITY_COLLECTION.ContainsKey(series)) return null;
            return UTILITY_COLLECTION[series];
        }

        /// <summary>
        /// Reads the project again from its path, copies IsVirtualPath from the matching sections
        /// passed in, and encodes every real voice file with each encoding factor to record its ROM
        /// size. Those sizes, the chip's capacity and the space used by other data go to
        /// NY3RomSizeUtility.Combination, whose chosen factor per file is returned through
        /// optimumCombinations. Returns false on cancellation, on any exception, when the project
        /// has no factors, or when the search finds no combination.
        /// </summary>
        internal static Boolean Optimize(String inputProjectPath, IProgressHandler handler, ObservableCollection<NY3Section> sections, out Dictionary<String, VoiceEncodingFactor> optimumCombinations, CancellationToken cancellationToken)
        {
            // Set first so the out value is an empty dictionary on every early return and on any
            // exception.
            optimumCombinations = new Dictionary<String, VoiceEncodingFactor>();
            try
            {
                var project = QSpeechProjectManager.Read(inputProjectPath, ChipSeries.Unknow);
                // Sections are matched to the caller's list by FileName, and the first match wins;
                // sections with no file name keep their own flag.
                foreach (NY3Section section in project.VoiceSection.Items)
                {
                    if (!String.IsNullOrEmpty(section.FileName))
                    {
                        foreach (NY3Section section1 in sections)
                        {
                            if (section.FileName == section1.FileName)
                            {
                                section.IsVirtualPath = section1.IsVirtualPath;
                                break;
                            }
                        }
                    }
                }
                // The factor list is taken from the first section only, so all sections are
                // assumed to offer the same factors; with no sections it stays empty and the
                // method returns false.
                VoiceEncodingFactor[] factors = new VoiceEncodingFactor[0];
                foreach (NY3Section section in project.VoiceSection.Items)
                {
                    factors = section.Factor.List.Keys.ToArray();
                    break;
                }
                if (factors.Length == 0) return false;
                if (cancellationToken.IsCancellationRequested) return false;
                // Runs the project rules once with the current factors and waits for each section
                // to finish, so the sizes read below belong to those factors.
                project.RunAllRule();
                if (cancellationToken.IsCancellationRequested) return false;
                foreach (NY3Section section in project.VoiceSection.Items)
                {
                    section.Wait();
                }
                if (cancellationToken.IsCancellationRequested) return false;

                // Byte-mode sizes are used only for an OTP chip whose byte-mode used and total
                // sizes are both non-zero and every section with a file has a non-zero byte-mode
                // size; otherwise the plain OTP sizes are used, and for non-OTP chips the EV
                // sizes.
                Boolean forceByteModeCalculate = project.Chip.IsOTP && project.Chip.RomUsed_OTP_Byte != 0 && project.Chip.RomSize_OTP_Byte != 0 &&
                    project.VoiceSection.Items.
                    Where(section => !String.IsNullOrEmpty(section.FileName)).All(section => section.RomSize_OTP_Byte != 0);

                // Space used by everything other than voice files: the chip's used size minus each
                // file section's size in the chosen mode. Example: used 1000, sections of 300 and
                // 400 give 300. A negative result is clamped to 0.
                Int32 UnknowSize = project.VoiceSection.Items.
                    Where(section => !String.IsNullOrEmpty(section.FileName)).
                    Aggregate(project.Chip.IsOTP ?
                    (forceByteModeCalculate ? project.Chip.RomUsed_OTP_Byte : project.Chip.RomUsed_OTP) :
                    project.Chip.RomUsed_EV, (current, section) => current - (project.Chip.IsOTP ?
                    (forceByteModeCalculate ? section.RomSize_OTP_Byte : section.RomSize_OTP) :
                    section.RomSize_EV));
                if (UnknowSize < 0)
                    UnknowSize = 0;
                // Starts each file's size table with its current factor and size; ToDictionary
                // throws on two sections with the same file name, and the catch below then returns
                // false.
                Dictionary<String, Dictionary<VoiceEncodingFactor, Int32>> data = project.VoiceSection.Items.
                    Where(section => !String.IsNullOrEmpty(section.FileName)).ToDictionary(section => section.FileName,
                    section => new Dictionary<VoiceEncodingFactor, Int32> { { section.Factor.Value, project.Chip.IsOTP ?
                    (forceByteModeCalculate ? section.RomSize_OTP_Byte : section.RomSize_OTP) : section.RomSize_EV } });

                // Encoding progress takes 0–90% of the caller's handler, split into factors ×
                // non-virtual file sections steps; for example, 3 factors and 4 files give 12
                // steps.
                IncrementProgressHandler progressHandler = handler != null ? new IncrementProgressHandler(new RangeProgressHandler(handler, 0, 90),
                    factors.Length * (project.VoiceSection.Items.Where(section => !String.IsNullOrEmpty(section.FileName) && !section.IsVirtualPath).Count())) : null;
                foreach (VoiceEncodingFactor factor in factors)
                {
                    if (cancellationToken.IsCancellationRequested) return false;

                    Dictionary<String, Boolean> finallyEncode = new Dictionary<string, bool>();

                    // Only non-virtual sections with a file are re-encoded with the new factor;
                    // finallyEncode records which of them still owe a progress step.
                    foreach (NY3Section section in project.VoiceSection.Items)
                    {
                        if (!String.IsNullOrEmpty(section.FileName) && !section.IsVirtualPath)
                        {
                            section.Factor.Value = factor;
                            finallyEncode.Add(section.FileName, false);
                        }
                    }

                    if (cancellationToken.IsCancellationRequested) return false;

                    project.RunAllRule();
                   
                    if (cancellationToken.IsCancellationRequested) return false;

                    foreach (NY3Section section in project.VoiceSection.Items)
                    {
                        // Busy-waits until each section stops encoding; the first time a tracked
                        // file is seen finished, it is marked and one progress step is reported,
                        // so each file counts once per factor.
                        SpinWait.SpinUntil(() =>
                        {
                            if (!section.IsEncodeing && !section.IsVirtualPath &&
                                finallyEncode.ContainsKey(section.FileName) &&
                                finallyEncode[section.FileName] == false)
                            {
                                finallyEncode[section.FileName] = true;
                                progressHandler?.ProgressChange(1);
                            }
                            return !section.IsEncodeing;
                        });
                    }

                    if (cancellationToken.IsCancellationRequested) return false;

                    foreach (NY3Section section in project.VoiceSection.Items)
                    {
                        if (!String.IsNullOrEmpty(section.FileName) && !section.IsVirtualPath)
                        {
                            // A re-encoded file with no entry in data ends the run with false.
                            if (!data.ContainsKey(section.FileName))
                                return false;
                            // Only the first size seen for a factor is kept, so the starting size
                            // for the section's own factor is not replaced.
                            if (!data[section.FileName].ContainsKey(section.Factor.Value))
                                data[section.FileName].Add(section.Factor.Value, project.Chip.IsOTP ? (forceByteModeCalculate ? section.RomSize_OTP_Byte : section.RomSize_OTP) : section.RomSize_EV);
                        }
                    }

                    if (cancellationToken.IsCancellationRequested) return false;
                }

                // The combination search gets the chip's total size in the same mode as the
                // section sizes, together with the non-voice space, and reports its progress on
                // the 10–100% part of the handler.
                var result = NY3RomSizeUtility.Combination(project.Chip.IsOTP ? (forceByteModeCalculate ? project.Chip.RomSize_OTP_Byte : project.Chip.RomSize_OTP) : project.Chip.RomSize_EV, UnknowSize, data, factors, cancellationToken, handler != null ? new RangeProgressHandler(handler, 10, 100) : null);
                // When the search fails, every file is set to Dac5Bit, so the out dictionary still
                // has one entry per file even though false is returned.
                optimumCombinations = result.Item1 ? result.Item2 : data.ToDictionary(romSize => romSize.Key, romSize => VoiceEncodingFactor.Dac5Bit);
                progressHandler?.ProgressChange(1);
                if (cancellationToken.IsCancellationRequested) return false;
                return result.Item1;
            }
            catch { return false; }
        }

        /// <summary>
        /// Maps a resource key prefix to its en-US, zh-CN and zh-TW strings from this project's
        /// resources; keys not listed here go to MessageFactory.GetResourcesString.
        /// </summary>
        internal static Dictionary<String, String> GetResourcesString(this String value)
        {
            switch (value)
            {
                // The case keys are type names ending in a dot, so callers must pass the prefix in
                // exactly this form for a match.
                case "Quaneno.Bin.Core.Options.SwitchType.":
                    return new Dictionary<String, String>
                    {
                        { "en-US", Properties.Resources.Quaneno_Bin_Core_Options_SwitchType_Message_en_US },
                        { "zh-CN", Properties.Resources.Quaneno_Bin_Core_Options_SwitchType_Message_zh_CN },
                        { "zh-TW", Properties.Resources.Quaneno_Bin_Core_Options_SwitchType_Message_zh_TW },
                    };
                case "Quaneno.QSpeech.Core.ActionModeType.":
                    return new Dictionary<String, String>
                    {
                        { "en-US", Properties.Resources.Quaneno_QSpeech_Core_ActionModeType_Message_en_US },
                        { "zh-CN", Properties.Resources.Quaneno_QSpeech_Core_ActionModeType_Message_zh_CN },
                        { "zh-TW", Properties.Resources.Quaneno_QSpeech_Core_ActionModeType_Message_zh_TW },
                    };
                case "Quaneno.QSpeech.Core.ColumnType.":
                    return new Dictionary<String, String>
                    {
                        { "en-US", Properties.Resources.Quaneno_QSpeech_Core_ColumnType_Message_en_US },
                        { "zh-CN", Properties.Resources.Quaneno_QSpeech_Core_ColumnType_Message_zh_CN },
                        { "zh-TW", Properties.Resources.Quaneno_QSpeech_Core_ColumnType_Message_zh_TW },
                    };
                case "Quaneno.QSpeech.Core.MenuItemType.":
                    return new Dictionary<String, String>
                    {
                        { "en-US", Properties.Resources.Quaneno_QSpeech_Core_MenuItemType_Message_en_US },
                        { "zh-CN", Properties.Resources.Quaneno_QSpeech_Core_MenuItemType_Message_zh_CN },
                        { "zh-TW", Properties.Resources.Quaneno_QSpeech_Core_MenuItemType_Message_zh_TW },
                    };
                case "Quaneno.QSpeech.Core.MenuItemType.ToolBarToolTip.":
                    return new Dictionary<String, String>
                    {
                        { "en-US", Properties.Resources.Quaneno_QSpeech_Core_MenuItemType_ToolBarToolTip_Message_en_US },
                        { "zh-CN", Properties.Resources.Quaneno_QSpeech_Core_MenuItemType_ToolBarToolTip_Message_zh_CN },
                        { "zh-TW", Properties.Resources.Quaneno_QSpeech_Core_MenuItemType_ToolBarToolTip_Message_zh_TW },
                    };
                case "Quaneno.QSpeech.Core.MenuItemType.ToolTip.":
                    return new Dictionary<String, String>
                    {
                        { "en-US", Properties.Resources.Quaneno_QSpeech_Core_MenuItemType_ToolTip_Message_en_US },
                        { "zh-CN", Properties.Resources.Quaneno_QSpeech_Core_MenuItemType_ToolTip_Message_zh_CN },
                        { "zh-TW", Properties.Resources.Quaneno_QSpeech_Core_MenuItemType_ToolTip_Message_zh_TW },
                    };
                case "Quaneno.QSpeech.Core.RadixType.":
                    return new Dictionary<String, String>
                    {
                        { "en-US", Properties.Resources.Quaneno_QSpeech_Core_RadixType_Message_en_US },
                        { "zh-CN", Properties.Resources.Quaneno_QSpeech_Core_RadixType_Message_zh_CN },
                        { "zh-TW", Properties.Resources.Quaneno_QSpeech_Core_RadixType_Message_zh_TW },
                    };
                // This case reads the language-name resources rather than message resources.
                case "Quaneno.QSpeech.Core.Ui.":
                    return new Dictionary<String, String>
                    {
                        { "en-US", Properties.Resources.Quaneno_QSpeech_Core_Ui_Language_en_US },
                        { "zh-CN", Properties.Resources.Quaneno_QSpeech_Core_Ui_Language_zh_CN },
                        { "zh-TW", Properties.Resources.Quaneno_QSpeech_Core_Ui_Language_zh_TW },
                    };
                default:
                    return MessageFactory.GetResourcesString(value);
            }
        }

        /// <summary>
        /// Returns the inner text of the first node matching the XPath, or an empty string when the
        /// provider, its document or the node is missing.
        /// </summary>
        internal static string GetXmlDataProviderString(this XmlDataProvider xmlDataProvider, string xpath)
        {
            XmlNode xmlNode = xmlDataProvider?.Document?.SelectSingleNode(xpath);
            if (xmlNode != null)
            {
                return xmlNode.InnerText;
            }
            return string.Empty;
        }


        /// <summary>
        /// Three-level fallback: Visible when the menu type has no entry, the type's DefaultValue
        /// when the series is not listed for it, otherwise the stored visibility for that series.
        /// </summary>
        internal static Visibility GetVisibility(this MenuItemType type, ChipSeries chipSeries)
        {
            if (!MENUITEM_TYPE_VISIBILITY_COLLECTION.ContainsKey(type)) return Visibility.Visible;
            if (!MENUITEM_TYPE_VISIBILITY_COLLECTION[type].ContainsKey(chipSeries)) return MENUITEM_TYPE_VISIBILITY_COLLECTION[type].DefaultValue;
            return MENUITEM_TYPE_VISIBILITY_COLLECTION[type][chipSeries];
        }

        /// <summary>
        /// Saves the description of the chosen chip body under a per-series subkey of the
        /// recent-projects key, so each series remembers its own last body.
        /// </summary>
        internal static void RecordLastBody(QSpeechProject project)
        {
            Windows.Registry.SetValue(Windows.RegistryLocation.CurrentUser,
                Path.Combine(Settings.KEYNAME_QSPEECH_RECENT, $@"{project.Chip.ICSeries}"), KEYNAME_QSPEECH_LAST_BODY, project.Chip.Value.GetDescription());
        }
        /// <summary>
        /// Restores the saved body only when the stored text parses as an ICBody and the project's
        /// chip list contains it; otherwise the chip value is left as it is.
        /// </summary>
        internal static void ReloadLastBody(QSpeechProject project)
        {
            // The description is saved but the enum name is parsed, so the restore only takes
            // effect when the two texts parse to the same ICBody.
            if (Enum.TryParse((String)Windows.Registry.GetValue(Windows.RegistryLocation.CurrentUser,
                Path.Combine(Settings.KEYNAME_QSPEECH_RECENT, $@"{project.Chip.ICSeries}"), KEYNAME_QSPEECH_LAST_BODY), out ICBody lastBody) &&
                project.Chip.List.Contains(lastBody))
                project.Chip.Value = lastBody;
        }

        /// <summary>
        /// Writes the series enum name to a fixed key for the current user.
        /// </summary>
        internal static void RecordLastSeries(ChipSeries series)
        {
            Windows.Registry.SetValue(Windows.RegistryLocation.CurrentUser,
                @"Software\Quaneno\Q-Speech", KEYNAME_QSPEECH_LAST_SERIES, $@"{series}");
        }

        /// <summary>
        /// Returns the saved series only when it parses and is one of the offered series; otherwise
        /// Unknow, which callers can treat as no saved choice.
        /// </summary>
        internal static ChipSeries GetLastSeries(ChipSeries[] chipSeries)
        {
            if (Enum.TryParse((String)Windows.Registry.GetValue(Windows.RegistryLocation.CurrentUser,
                @"Software\Quaneno\Q-Speech", KEYNAME_QSPEECH_LAST_SERIES), out ChipSeries series) &&
                chipSeries.Contains(series))
                return series;
            return ChipSeries.Unknow;
        }
    }
}
