/*
 * Backs a WPF dialog where the user maps each encoding-algorithm pair of a source chip family onto
 * a pair offered by one target family, and returns the result as a dictionary of algorithm
 * objects. After construction, the caller runs one of the Initialize overloads with the source
 * families and the target. That refills the four choice lists, picks default selections, enables
 * the group of each recognised listed family, picks one family to apply and sizes the window. The
 * view binds to the string properties, the mutually exclusive Apply flags and the Ok and Cancel
 * commands. On OK, the applied family's source strings and chosen target strings are split at " +
 * " and turned into algorithm objects through the nested text table. On cancel, or when no Apply
 * flag is set, MappingEncodeAlgorithms is null.
 */
using Quaneno.Core;
using Quaneno.Gui.Wpf.Core.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.Wpf
{
    /// <summary>
    /// Holds one group of fields per source family: Nx1, Ny5d, Ny6 and Valratra, whose fields carry
    /// the ny7 prefix. Each group has source pair strings, a list of target choices and the chosen
    /// target strings, matched to each other by slot number. For example, Ny6EncodeAlgorithmPair2
    /// is the source whose target is Ny6EncodeMappingAlgorithm2. Renumbering a pair field without
    /// its mapping field breaks that link in ExecuteOk.
    /// </summary>
    internal class EncodeAlgorithmMappingViewModel : ViewModelBase
    {
        #region Private fields

        /// <summary>
        /// Default choice index used when the target is Nx1. Index 1 is the second entry of the Nx1
        /// list built by GetMappingEncodeAlgorithms, so each defaulted row starts on "μ-LAW + PCM".
        /// The count guards in the initialisers skip the default whenever a list holds fewer than
        /// index + 1 entries.
        /// </summary>
        private const int _nx1DefaultEncodeAlgorithmIndex = 1;
        /// <summary>
        /// Default index for a Ny6 target; entry 1 of the Ny6 list is "ADPCM + PCM", which every
        /// defaulted row receives.
        /// </summary>
        private const int _ny6DefaultEncodeAlgorithmIndex = 1;
        /// <summary>
        /// Default index for a Valratra target. The Valratra list is "ADPCM + ADPCM", "PCM + PCM",
        /// so index 1 selects "PCM + PCM".
        /// </summary>
        private const int _ny7DefaultEncodeAlgorithmIndex = 1;
        /// <summary>
        /// Outline points bound by the view; filled once in the constructor.
        /// </summary>
        private ObservableCollection<Point> _polygonPoints;
        /// <summary>
        /// Starts as Ny6, so the constructor builds every choice list from the Ny6 entries before
        /// any Initialize call replaces the target.
        /// </summary>
        private ChipFamily _targetIcSeries = ChipFamily.Ny6;
        /// <summary>
        /// Not a constant, and no code in this class assigns it, so it stays 0. With a Ny5d target
        /// that picks the single "MDPCM" entry, which a default index of 1 would miss because the
        /// count guard needs at least two entries.
        /// </summary>
        private int _ny5dDefaultEncodeAlgorithmIndex;
        /// <summary>
        /// Enable flags mark which family groups the dialog shows; AdjustWindowHeight adds one
        /// group height for each flag that is set.
        /// </summary>
        private bool _enableNy5d;
        /// <summary>
        /// Apply flags choose the single family whose rows ExecuteOk converts; the Apply setters
        /// keep them exclusive.
        /// </summary>
        private bool _applyNy5d;
        /// <summary>
        /// Valratra starts enabled and applied, so an OK before any Initialize call converts the
        /// Valratra rows against the Ny6 target.
        /// </summary>
        private bool _enableValratra = true;
        private bool _applyValratra = true;
        /// <summary>
        /// Ny5d source pair strings; the constructor fills only slot 2, the slot ExecuteOk reads
        /// for this family.
        /// </summary>
        private string _ny5dEncodeAlgorithmPair1;
        private string _ny5dEncodeAlgorithmPair2;
        private string _ny5dEncodeAlgorithmPair3;
        private string _ny5dEncodeAlgorithmPair4;
        /// <summary>
        /// Choice list for the Ny5d group's target selectors. It holds the same entries as the
        /// other three lists, because all four are filled from the target family, not from the
        /// source family.
        /// </summary>
        private ObservableCollection<string> _ny5dEncodeMappingAlgorithms;
        /// <summary>
        /// Chosen target strings for the Ny5d rows, paired with the Ny5d source slots of the same
        /// number.
        /// </summary>
        private string _ny5dEncodeMappingAlgorithm1;
        private string _ny5dEncodeMappingAlgorithm2;
        private string _ny5dEncodeMappingAlgorithm3;
        private string _ny5dEncodeMappingAlgorithm4;
        /// <summary>
        /// Ny6 group state. The constructor fills source slots 1, 2 and 4, and ExecuteOk reads
        /// those three.
        /// </summary>
        private bool _enableNy6;
        private bool _applyNy6;
        private string _ny6EncodeAlgorithmPair1;
        private string _ny6EncodeAlgorithmPair2;
        private string _ny6EncodeAlgorithmPair3;
        private string _ny6EncodeAlgorithmPair4;
        private ObservableCollection<string> _ny6EncodeMappingAlgorithms;
        private string _ny6EncodeMappingAlgorithm1;
        private string _ny6EncodeMappingAlgorithm2;
        private string _ny6EncodeMappingAlgorithm3;
        private string _ny6EncodeMappingAlgorithm4;
        /// <summary>
        /// Valratra group state under the ny7 prefix, with two source slots and two target
        /// selections.
        /// </summary>
        private string _ny7EncodeAlgorithmPair1;
        private string _ny7EncodeAlgorithmPair2;
        private ObservableCollection<string> _ny7EncodeMappingAlgorithms;
        private string _ny7EncodeMappingAlgorithm1;
        private string _ny7EncodeMappingAlgorithm2;
        /// <summary>
        /// Nx1 group state. The constructor fills source slots 5, 6, 9 and 10, which are the slots
        /// ExecuteOk reads.
        /// </summary>
        private bool _enableNx1;
        private bool _applyNx1;
        private string _nx1EncodeAlgorithmPair1;
        private string _nx1EncodeAlgorithmPair2;
        private string _nx1EncodeAlgorithmPair3;
        private string _nx1EncodeAlgorithmPair4;
        private string _nx1EncodeAlgorithmPair5;
        private string _nx1EncodeAlgorithmPair6;
        private string _nx1EncodeAlgorithmPair7;
        private string _nx1EncodeAlgorithmPair8;
        private string _nx1EncodeAlgorithmPair9;
        /// <summary>
        /// Starts empty rather than null. For an empty string GetHeadEncodeAlgorithmString and
        /// GetTailEncodeAlgorithmString return empty without searching. The constructor overwrites
        /// this value with the fourth Nx1 pair.
        /// </summary>
        private string _nx1EncodeAlgorithmPair10 = string.Empty;
        private ObservableCollection<string> _nx1EncodeMappingAlgorithms;
        private string _nx1EncodeMappingAlgorithm1;
        private string _nx1EncodeMappingAlgorithm2;
        private string _nx1EncodeMappingAlgorithm3;
        private string _nx1EncodeMappingAlgorithm4;
        private string _nx1EncodeMappingAlgorithm5;
        private string _nx1EncodeMappingAlgorithm6;
        private string _nx1EncodeMappingAlgorithm7;
        private string _nx1EncodeMappingAlgorithm8;
        private string _nx1EncodeMappingAlgorithm9;
        /// <summary>
        /// Also starts empty; the initialisers overwrite it with the default target choice whenever
        /// the target list is long enough.
        /// </summary>
        private string _nx1EncodeMappingAlgorithm10 = string.Empty;
        /// <summary>
        /// Created lazily by OkCommand and CancelCommand so each property returns one shared
        /// command instance.
        /// </summary>
        private RelayCommand<Window> _ok;
        private RelayCommand<Window> _cancel;
        /// <summary>
        /// Height the window uses until InitializeEncodeMappingGroup runs AdjustWindowHeight, which
        /// replaces it with a computed sum.
        /// </summary>
        private double _windowHeight = 488.0;
        /// <summary>
        /// Per-group heights that AdjustWindowHeight adds for each enabled family; the Valratra
        /// group uses the smaller value of 110.
        /// </summary>
        private double _nx1GroupBoxHeight = 140.0;
        private double _ny5dGroupBoxHeight = 140.0;
        private double _ny6GroupBoxHeight = 140.0;
        private double _ny7GroupBoxHeight = 110.0;
        #endregion Private fields

        #region PropertyName

        /// <summary>
        /// Names passed to RaisePropertyChanged. Each must equal its property's name exactly, or
        /// bindings on that property are not refreshed.
        /// </summary>
        internal const string PolygonPointsPropertyName = "PolygonPoints";
        public const string TargetIcSeriesPropertyName = "TargetIcSeries";
        internal const string EnableNy5dPropertyName = "EnableNy5d";
        internal const string ApplyNy5dPropertyName = "ApplyNy5d";
        internal const string Ny5dEncodeAlgorithmPair1PropertyName = "Ny5dEncodeAlgorithmPair1";
        internal const string Ny5dEncodeAlgorithmPair2PropertyName = "Ny5dEncodeAlgorithmPair2";
        internal const string Ny5dEncodeAlgorithmPair3PropertyName = "Ny5dEncodeAlgorithmPair3";
        internal const string Ny5dEncodeAlgorithmPair4PropertyName = "Ny5dEncodeAlgorithmPair4";
        internal const string Ny5dEncodeMappingAlgorithmsPropertyName = "Ny5dEncodeMappingAlgorithms";
        internal const string Ny5dEncodeMappingAlgorithm1PropertyName = "Ny5dEncodeMappingAlgorithm1";
        internal const string Ny5dEncodeMappingAlgorithm2PropertyName = "Ny5dEncodeMappingAlgorithm2";
        internal const string Ny5dEncodeMappingAlgorithm3PropertyName = "Ny5dEncodeMappingAlgorithm3";
        internal const string Ny5dEncodeMappingAlgorithm4PropertyName = "Ny5dEncodeMappingAlgorithm4";
        internal const string EnableNy6PropertyName = "EnableNy6";
        internal const string ApplyNy6PropertyName = "ApplyNy6";
        internal const string Ny6EncodeAlgorithmPair1PropertyName = "Ny6EncodeAlgorithmPair1";
        internal const string Ny6EncodeAlgorithmPair2PropertyName = "Ny6EncodeAlgorithmPair2";
        internal const string Ny6EncodeAlgorithmPair3PropertyName = "Ny6EncodeAlgorithmPair3";
        internal const string Ny6EncodeAlgorithmPair4PropertyName = "Ny6EncodeAlgorithmPair4";
        internal const string Ny6EncodeMappingAlgorithmsPropertyName = "Ny6EncodeMappingAlgorithms";
        internal const string Ny6EncodeMappingAlgorithm1PropertyName = "Ny6EncodeMappingAlgorithm1";
        internal const string Ny6EncodeMappingAlgorithm2PropertyName = "Ny6EncodeMappingAlgorithm2";
        internal const string Ny6EncodeMappingAlgorithm3PropertyName = "Ny6EncodeMappingAlgorithm3";
        internal const string Ny6EncodeMappingAlgorithm4PropertyName = "Ny6EncodeMappingAlgorithm4";
        /// <summary>
        /// The constant is named for Ny7, but its value is "EnableValratra", the name of the
        /// EnableValratra property, so bindings on that property are notified.
        /// </summary>
        internal const string EnableNy7PropertyName = "EnableValratra";
        /// <summary>
        /// Likewise, the value "ApplyValratra" matches the ApplyValratra property that the
        /// exclusive Apply setters raise.
        /// </summary>
        internal const string ApplyNy7PropertyName = "ApplyValratra";
        internal const string Ny7EncodeAlgorithmPair1PropertyName = "Ny7EncodeAlgorithmPair1";
        internal const string Ny7EncodeAlgorithmPair2PropertyName = "Ny7EncodeAlgorithmPair2";
        internal const string Ny7EncodeMappingAlgorithmsPropertyName = "Ny7EncodeMappingAlgorithms";
        internal const string Ny7EncodeMappingAlgorithm1PropertyName = "Ny7EncodeMappingAlgorithm1";
        internal const string Ny7EncodeMappingAlgorithm2PropertyName = "Ny7EncodeMappingAlgorithm2";
        internal const string EnableNx1PropertyName = "EnableNx1";
        internal const string ApplyNx1PropertyName = "ApplyNx1";
        internal const string Nx1EncodeAlgorithmPair1PropertyName = "Nx1EncodeAlgorithmPair1";
        internal const string Nx1EncodeAlgorithmPair2PropertyName = "Nx1EncodeAlgorithmPair2";
        internal const string Nx1EncodeAlgorithmPair3PropertyName = "Nx1EncodeAlgorithmPair3";
        internal const string Nx1EncodeAlgorithmPair4PropertyName = "Nx1EncodeAlgorithmPair4";
        internal const string Nx1EncodeAlgorithmPair5PropertyName = "Nx1EncodeAlgorithmPair5";
        internal const string Nx1EncodeAlgorithmPair6PropertyName = "Nx1EncodeAlgorithmPair6";
        internal const string Nx1EncodeAlgorithmPair7PropertyName = "Nx1EncodeAlgorithmPair7";
        internal const string Nx1EncodeAlgorithmPair8PropertyName = "Nx1EncodeAlgorithmPair8";
        internal const string Nx1EncodeAlgorithmPair9PropertyName = "Nx1EncodeAlgorithmPair9";
        internal const string Nx1EncodeMappingAlgorithmsPropertyName = "Nx1EncodeMappingAlgorithms";
        internal const string Nx1EncodeMappingAlgorithm1PropertyName = "Nx1EncodeMappingAlgorithm1";
        internal const string Nx1EncodeMappingAlgorithm2PropertyName = "Nx1EncodeMappingAlgorithm2";
        internal const string Nx1EncodeMappingAlgorithm3PropertyName = "Nx1EncodeMappingAlgorithm3";
        internal const string Nx1EncodeMappingAlgorithm4PropertyName = "Nx1EncodeMappingAlgorithm4";
        internal const string Nx1EncodeMappingAlgorithm5PropertyName = "Nx1EncodeMappingAlgorithm5";
        internal const string Nx1EncodeMappingAlgorithm6PropertyName = "Nx1EncodeMappingAlgorithm6";
        internal const string Nx1EncodeMappingAlgorithm7PropertyName = "Nx1EncodeMappingAlgorithm7";
        internal const string Nx1EncodeMappingAlgorithm8PropertyName = "Nx1EncodeMappingAlgorithm8";
        /// <summary>
        /// No constants exist for slot 10; the slot-10 setters pass their property names as
        /// literals instead.
        /// </summary>
        internal const string Nx1EncodeMappingAlgorithm9PropertyName = "Nx1EncodeMappingAlgorithm9";

        /// <summary>
        /// Raised through the WindowHeight setter whenever AdjustWindowHeight computes a different
        /// height.
        /// </summary>
        public const string WindowHeightPropertyName = "WindowHeight";

        #endregion PropertyName

        #region Private method

        /// <summary>
        /// Builds the target choice strings for a family as "head + tail", the shape that
        /// GetHeadEncodeAlgorithmString and GetTailEncodeAlgorithmString split again. A family
        /// outside the four gives an empty list, so every default-selection count guard then fails
        /// and selections keep their previous values. Each call returns a new list, which callers
        /// copy into their observable collections.
        /// </summary>
        private List<string> GetMappingEncodeAlgorithms(ChipFamily icSeries)
        {
            List<string> mappingEncodeAlgorithms = new List<string>();
            switch (icSeries)
            {
                // A single entry with no separator. GetEncodeAlgorithm never parses it, because a
                // Ny5d target always yields a fixed Adpcm head and PCM16 tail.
                case ChipFamily.Ny5d:
                    mappingEncodeAlgorithms.Add("MDPCM");
                    break;

                case ChipFamily.Ny6:
                    // A literal "ADPCM" is used rather than the text for Adpcm, which the table
                    // gives as "ADPCM5". GetEncodeAlgorithm turns this literal back into Adpcm for
                    // the Ny6 family.
                    string adpcm = "ADPCM";
                    string pcm16 = OptionText.GetText(VoiceEncodingAlgorithm.PCM16);
                    // Order sets the default: index 1, "ADPCM + PCM", is what
                    // _ny6DefaultEncodeAlgorithmIndex picks, so reordering these entries changes
                    // every defaulted selection.
                    mappingEncodeAlgorithms.Add(adpcm + " + " + adpcm);
                    mappingEncodeAlgorithms.Add(adpcm + " + " + pcm16);
                    mappingEncodeAlgorithms.Add(pcm16 + " + " + pcm16);
                    break;

                case ChipFamily.Valratra:
                    // For Valratra, OptionText returns "ADPCM" for AdpcmVolume. This gives "ADPCM +
                    // ADPCM", which GetEncodeAlgorithm maps back to AdpcmVolume for Valratra.
                    string valratraAdpcm = OptionText.GetText(VoiceEncodingAlgorithm.AdpcmVolume);
                    // With the table's texts, the two entries read "ADPCM + ADPCM" and "PCM +
                    // PCM".
                    string valratraPcm16 = OptionText.GetText(VoiceEncodingAlgorithm.PCM16);
                    mappingEncodeAlgorithms.Add(valratraAdpcm + " + " + valratraAdpcm);
                    mappingEncodeAlgorithms.Add(valratraPcm16 + " + " + valratraPcm16);
                    break;

                case ChipFamily.Nx1:
                    // The table gives "μ-LAW", "PCM" and "PCM8". The four entries that follow put
                    // "μ-LAW + PCM" at index 1, the Nx1 default.
                    string muLaw = OptionText.GetText(VoiceEncodingAlgorithm.MuLaw);
                    string pcm163 = OptionText.GetText(VoiceEncodingAlgorithm.PCM16);
                    string pcm8 = OptionText.GetText(VoiceEncodingAlgorithm.PCM8);

                    mappingEncodeAlgorithms.Add(muLaw + " + " + muLaw);
                    mappingEncodeAlgorithms.Add(muLaw + " + " + pcm163);
                    mappingEncodeAlgorithms.Add(pcm163 + " + " + pcm163);
                    mappingEncodeAlgorithms.Add(pcm8 + " + " + pcm8);
                    break;
            }
            // An empty list reaches the callers unchanged; they clear their collections and add
            // nothing.
            return mappingEncodeAlgorithms;
        }

        /// <summary>
        /// Returns the part before the first " + ". For "μ-LAW + PCM" the separator is found at
        /// index 5, so the result is "μ-LAW". A string without a separator, such as "MDPCM", is
        /// returned whole, so one name serves as both head and tail. An empty input gives an empty
        /// head.
        /// </summary>
        private string GetHeadEncodeAlgorithmString(string encodeAlgorithmString)
        {
            string head = string.Empty;
            if (encodeAlgorithmString != string.Empty)
            {
                // Ordinal search matches the exact three-character separator that
                // GetMappingEncodeAlgorithms inserts, independent of culture rules.
                int index = encodeAlgorithmString.IndexOf(" + ", StringComparison.Ordinal);
                if (index != -1)
                {
                    head = encodeAlgorithmString.Substring(0, index);
                }
                else
                {
                    head = encodeAlgorithmString;
                }
            }
            return head;
        }

        /// <summary>
        /// Returns the part after the first " + ". For "μ-LAW + PCM" (length 11, separator at 5)
        /// the substring starts at 8 with length 11 − 5 − 3 = 3, giving "PCM". Like the head, a
        /// string with no separator is returned whole and an empty input stays empty.
        /// </summary>
        private string GetTailEncodeAlgorithmString(string encodeAlgorithmString)
        {
            string tail = string.Empty;
            if (encodeAlgorithmString != string.Empty)
            {
                int index = encodeAlgorithmString.IndexOf(" + ", StringComparison.Ordinal);
                if (index != -1)
                {
                    // The 3 is the separator length, which appears twice here; changing the
                    // separator text needs both numbers changed.
                    tail = encodeAlgorithmString.Substring(index + 3, encodeAlgorithmString.Length - index - 3);
                }
                else
                {
                    tail = encodeAlgorithmString;
                }
            }
            return tail;
        }

        /// <summary>
        /// Picks the concrete algorithm type by family, then fills Head and Tail from the split
        /// display string. For a family outside the four, encodeAlgorithm stays null and is
        /// returned as is. ExecuteOk then skips that row.
        /// </summary>
        private ISynthesisEncodeAlgorithm GetEncodeAlgorithm(ChipFamily icSeries, string encodeAlgorithmString)
        {
            ISynthesisEncodeAlgorithm encodeAlgorithm = null;
            switch (icSeries)
            {
                case ChipFamily.Nx1:
                    encodeAlgorithm = new Nx1EncodeAlgorithm();
                    break;

                // Ny5d returns before any parsing, so its algorithm is always head Adpcm, tail
                // PCM16, whatever string was passed. This covers both the "MDPCM" source row and
                // any selection made against a Ny5d target.
                case ChipFamily.Ny5d:
                    encodeAlgorithm = new Ny5dEncodeAlgorithm()
                    {
                        Head = VoiceEncodingAlgorithm.Adpcm,
                        Tail = VoiceEncodingAlgorithm.PCM16,
                    };
                    return encodeAlgorithm;

                case ChipFamily.Ny6:
                    encodeAlgorithm = new Ny6EncodeAlgorithm();
                    break;

                // Valratra is represented by the Ny7 algorithm type.
                case ChipFamily.Valratra:
                    encodeAlgorithm = new Ny7EncodeAlgorithm();
                    break;
            }

            if (encodeAlgorithm != null)
            {
                string head = GetHeadEncodeAlgorithmString(encodeAlgorithmString);
                string tail = GetTailEncodeAlgorithmString(encodeAlgorithmString);
                // "ADPCM" is ambiguous because OptionText pairs it with AdpcmVolume. So it is
                // resolved per family here: Adpcm for Nx1/Ny5d/Ny6 and AdpcmVolume for Valratra.
                if (head == "ADPCM")
                {
                    // Only the four named families reach this point, so exactly one of the two
                    // branches assigns Head.
                    if (icSeries == ChipFamily.Nx1 || icSeries == ChipFamily.Ny5d || icSeries == ChipFamily.Ny6)
                    {
                        encodeAlgorithm.Head = VoiceEncodingAlgorithm.Adpcm;
                    }
                    else if (icSeries == ChipFamily.Valratra)
                    {
                        encodeAlgorithm.Head = VoiceEncodingAlgorithm.AdpcmVolume;
                    }
                }
                else
                {
                    // Other names go through the reverse table lookup: "PCM" becomes PCM16,
                    // "μ-LAW" MuLaw, "PCM8" PCM8 and "ADPCM5" Adpcm. A text with no entry gives
                    // the enum's default value instead of failing.
                    encodeAlgorithm.Head = OptionText.Getobject<VoiceEncodingAlgorithm>(head);
                }
                // Tail follows the same rules as Head. Example for Ny6 with "ADPCM + PCM": the
                // head literal becomes Adpcm and the tail "PCM" becomes PCM16.
                if (tail == "ADPCM")
                {
                    if (icSeries == ChipFamily.Nx1 || icSeries == ChipFamily.Ny5d || icSeries == ChipFamily.Ny6)
                    {
                        encodeAlgorithm.Tail = VoiceEncodingAlgorithm.Adpcm;
                    }
                    else if (icSeries == ChipFamily.Valratra)
                    {
                        encodeAlgorithm.Tail = VoiceEncodingAlgorithm.AdpcmVolume;
                    }
                }
                else
                {
                    encodeAlgorithm.Tail = OptionText.Getobject<VoiceEncodingAlgorithm>(tail);
                }
            }
            return encodeAlgorithm;
        }

        /// <summary>
        /// Builds MappingEncodeAlgorithms from the rows of exactly one source family. The checks
        /// run in the order Nx1, Ny5d, Ny6, Valratra, and the first Apply flag that is set wins. If no
        /// flag is set, the result is null, just as on cancel.
        /// </summary>
        private void ExecuteOk(Window window)
        {
            // A fresh dictionary replaces any earlier result, so a dictionary the caller took from
            // a previous OK is not altered. Example in the constructed state (Valratra applied,
            // Ny6 target): row 1 "ADPCM + ADPCM" becomes a Ny7 algorithm with AdpcmVolume head and
            // tail. It maps to a Ny6 algorithm with Adpcm head and PCM16 tail, parsed from "ADPCM
            // + PCM".
            MappingEncodeAlgorithms = new Dictionary<ISynthesisEncodeAlgorithm, ISynthesisEncodeAlgorithm>();
            // Nx1 slots 5, 6, 9 and 10 hold "μ-LAW + μ-LAW", "μ-LAW + PCM", "PCM + PCM" and "PCM8
            // + PCM8", set in the constructor.
            if (_applyNx1)
            {
                // Each source string is parsed under its own family, while the chosen target
                // string is parsed under TargetIcSeries. Both sides must be built before the pair
                // is checked.
                ISynthesisEncodeAlgorithm sourceEncodeAlgorithm5 = GetEncodeAlgorithm(ChipFamily.Nx1, _nx1EncodeAlgorithmPair5);
                ISynthesisEncodeAlgorithm targetEncodeAlgorithm5 = GetEncodeAlgorithm(TargetIcSeries, _nx1EncodeMappingAlgorithm5);
                // The source is non-null for the four families. The target is null only when
                // TargetIcSeries is outside them, and then every row is skipped, so OK can leave
                // an empty, non-null dictionary.
                if (sourceEncodeAlgorithm5 != null && targetEncodeAlgorithm5 != null)
                {
                    // Dictionary.Add throws if the key type's equality treats this source as equal
                    // to one already added.
                    MappingEncodeAlgorithms.Add(sourceEncodeAlgorithm5, targetEncodeAlgorithm5);
                }

                ISynthesisEncodeAlgorithm sourceEncodeAlgorithm6 = GetEncodeAlgorithm(ChipFamily.Nx1, _nx1EncodeAlgorithmPair6);
                ISynthesisEncodeAlgorithm targetEncodeAlgorithm6 = GetEncodeAlgorithm(TargetIcSeries, _nx1EncodeMappingAlgorithm6);
                if (sourceEncodeAlgorithm6 != null && targetEncodeAlgorithm6 != null)
                {
                    MappingEncodeAlgorithms.Add(sourceEncodeAlgorithm6, targetEncodeAlgorithm6);
                }

                ISynthesisEncodeAlgorithm sourceEncodeAlgorithm9 = GetEncodeAlgorithm(ChipFamily.Nx1, _nx1EncodeAlgorithmPair9);
                ISynthesisEncodeAlgorithm targetEncodeAlgorithm9 = GetEncodeAlgorithm(TargetIcSeries, _nx1EncodeMappingAlgorithm9);
                if (sourceEncodeAlgorithm9 != null && targetEncodeAlgorithm9 != null)
                {
                    MappingEncodeAlgorithms.Add(sourceEncodeAlgorithm9, targetEncodeAlgorithm9);
                }

                ISynthesisEncodeAlgorithm sourceEncodeAlgorithm10 = GetEncodeAlgorithm(ChipFamily.Nx1, _nx1EncodeAlgorithmPair10);
                ISynthesisEncodeAlgorithm targetEncodeAlgorithm10 = GetEncodeAlgorithm(TargetIcSeries, _nx1EncodeMappingAlgorithm10);
                if (sourceEncodeAlgorithm10 != null && targetEncodeAlgorithm10 != null)
                {
                    MappingEncodeAlgorithms.Add(sourceEncodeAlgorithm10, targetEncodeAlgorithm10);
                }
            }
            else if (_applyNy5d)
            {
                // Ny5d has one row, and its source is always head Adpcm, tail PCM16.
                ISynthesisEncodeAlgorithm sourceEncodeAlgorithm2 = GetEncodeAlgorithm(ChipFamily.Ny5d, _ny5dEncodeAlgorithmPair2);
                ISynthesisEncodeAlgorithm targetEncodeAlgorithm2 = GetEncodeAlgorithm(TargetIcSeries, _ny5dEncodeMappingAlgorithm2);
                if (sourceEncodeAlgorithm2 != null && targetEncodeAlgorithm2 != null)
                {
                    MappingEncodeAlgorithms.Add(sourceEncodeAlgorithm2, targetEncodeAlgorithm2);
                }
            }
            else if (_applyNy6)
            {
                // Ny6 slots 1, 2 and 4 hold "ADPCM + ADPCM", "ADPCM + PCM" and "PCM + PCM"; the
                // literal "ADPCM" resolves to Adpcm for this family.
                ISynthesisEncodeAlgorithm sourceEncodeAlgorithm1 = GetEncodeAlgorithm(ChipFamily.Ny6, _ny6EncodeAlgorithmPair1);
                ISynthesisEncodeAlgorithm targetEncodeAlgorithm1 = GetEncodeAlgorithm(TargetIcSeries, _ny6EncodeMappingAlgorithm1);
                if (sourceEncodeAlgorithm1 != null && targetEncodeAlgorithm1 != null)
                {
                    MappingEncodeAlgorithms.Add(sourceEncodeAlgorithm1, targetEncodeAlgorithm1);
                }

                ISynthesisEncodeAlgorithm sourceEncodeAlgorithm2 = GetEncodeAlgorithm(ChipFamily.Ny6, _ny6EncodeAlgorithmPair2);
                ISynthesisEncodeAlgorithm targetEncodeAlgorithm2 = GetEncodeAlgorithm(TargetIcSeries, _ny6EncodeMappingAlgorithm2);
                if (sourceEncodeAlgorithm2 != null && targetEncodeAlgorithm2 != null)
                {
                    MappingEncodeAlgorithms.Add(sourceEncodeAlgorithm2, targetEncodeAlgorithm2);
                }

                ISynthesisEncodeAlgorithm sourceEncodeAlgorithm4 = GetEncodeAlgorithm(ChipFamily.Ny6, _ny6EncodeAlgorithmPair4);
                ISynthesisEncodeAlgorithm targetEncodeAlgorithm4 = GetEncodeAlgorithm(TargetIcSeries, _ny6EncodeMappingAlgorithm4);
                if (sourceEncodeAlgorithm4 != null && targetEncodeAlgorithm4 != null)
                {
                    MappingEncodeAlgorithms.Add(sourceEncodeAlgorithm4, targetEncodeAlgorithm4);
                }
            }
            else if (_applyValratra)
            {
                // Valratra slots 1 and 2 hold "ADPCM + ADPCM" and "PCM + PCM". Here "ADPCM"
                // resolves to AdpcmVolume.
                ISynthesisEncodeAlgorithm sourceEncodeAlgorithm1 = GetEncodeAlgorithm(ChipFamily.Valratra, _ny7EncodeAlgorithmPair1);
                ISynthesisEncodeAlgorithm targetEncodeAlgorithm1 = GetEncodeAlgorithm(TargetIcSeries, _ny7EncodeMappingAlgorithm1);
                if (sourceEncodeAlgorithm1 != null && targetEncodeAlgorithm1 != null)
                {
                    MappingEncodeAlgorithms.Add(sourceEncodeAlgorithm1, targetEncodeAlgorithm1);
                }

                ISynthesisEncodeAlgorithm sourceEncodeAlgorithm2 = GetEncodeAlgorithm(ChipFamily.Valratra, _ny7EncodeAlgorithmPair2);
                ISynthesisEncodeAlgorithm targetEncodeAlgorithm2 = GetEncodeAlgorithm(TargetIcSeries, _ny7EncodeMappingAlgorithm2);
                if (sourceEncodeAlgorithm2 != null && targetEncodeAlgorithm2 != null)
                {
                    MappingEncodeAlgorithms.Add(sourceEncodeAlgorithm2, targetEncodeAlgorithm2);
                }
            }
            else
            {
                // Reached only when all four Apply flags are false; the caller then sees the same
                // null result as after a cancel.
                MappingEncodeAlgorithms = null;
            }
            // A null command parameter still stores the result but leaves the window open.
            if (window != null)
            {
                // For a window opened with ShowDialog, this makes ShowDialog return true, and the
                // caller then reads MappingEncodeAlgorithms.
                window.DialogResult = true;
                window.Close();
            }
        }

        /// <summary>
        /// Clears any earlier result so a caller reading MappingEncodeAlgorithms after cancel gets
        /// null, even if an earlier OK had filled it.
        /// </summary>
        private void ExecuteCancel(Window window)
        {
            MappingEncodeAlgorithms = null;
            if (window != null)
            {
                // ShowDialog returns false to the caller.
                window.DialogResult = false;
                window.Close();
            }
        }

        /// <summary>
        /// Shared set-up for both Initialize overloads. The target is written to the backing field,
        /// so no TargetIcSeries change is raised. The four choice lists are cleared and refilled in
        /// place, so bound selectors keep the same collection instances, which the constructor must
        /// already have created. The steps then run in order: choice lists, default selections,
        /// enable flags, window height.
        /// </summary>
        private void InitializeEncodeMappingGroup(List<ChipFamily> sourceIcSeries, ChipFamily targetIcSeries)
        {
            _targetIcSeries = targetIcSeries;
            // This local hides the MappingEncodeAlgorithms property inside the method; the result
            // property is not touched here.
            var MappingEncodeAlgorithms = GetMappingEncodeAlgorithms(targetIcSeries);
            // Clear and each Add raise collection-change events, so bound lists pick up the new
            // target entries.
            _nx1EncodeMappingAlgorithms.Clear();
            foreach (var item in MappingEncodeAlgorithms) _nx1EncodeMappingAlgorithms.Add(item);
            _ny5dEncodeMappingAlgorithms.Clear();
            foreach (var item in MappingEncodeAlgorithms) _ny5dEncodeMappingAlgorithms.Add(item);
            _ny6EncodeMappingAlgorithms.Clear();
            foreach (var item in MappingEncodeAlgorithms) _ny6EncodeMappingAlgorithms.Add(item);
            _ny7EncodeMappingAlgorithms.Clear();
            foreach (var item in MappingEncodeAlgorithms) _ny7EncodeMappingAlgorithms.Add(item);

            // The four branches differ only in the index constant they use. Example for an Nx1
            // target: Nx1 slots 1, 3, 5, 6, 9 and 10, Ny5d slot 2, Ny6 slots 1, 2 and 4, and
            // Valratra slots 1 and 2 all become "μ-LAW + PCM". These writes go to backing fields,
            // so no change notification is raised for the selections.
            if (_targetIcSeries == ChipFamily.Nx1)
            {
                // The guard requires the default index to be inside the list; a target outside the
                // four gives an empty list and leaves all selections unchanged.
                if (_nx1EncodeMappingAlgorithms.Count >= _nx1DefaultEncodeAlgorithmIndex + 1)
                {
                    _nx1EncodeMappingAlgorithm1 = _nx1EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm3 = _nx1EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm5 = _nx1EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm6 = _nx1EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm9 = _nx1EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm10 = _nx1EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                }

                if (_ny5dEncodeMappingAlgorithms.Count >= _nx1DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny5dEncodeMappingAlgorithm2 = _ny5dEncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                }

                if (_ny6EncodeMappingAlgorithms.Count >= _nx1DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny6EncodeMappingAlgorithm1 = _ny6EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm2 = _ny6EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm4 = _ny6EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                }

                if (_ny7EncodeMappingAlgorithms.Count >= _nx1DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny7EncodeMappingAlgorithm1 = _ny7EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _ny7EncodeMappingAlgorithm2 = _ny7EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                }
            }
            else if (_targetIcSeries == ChipFamily.Ny5d)
            {
                if (_nx1EncodeMappingAlgorithms.Count >= _ny5dDefaultEncodeAlgorithmIndex + 1)
                {
                    _nx1EncodeMappingAlgorithm1 = _nx1EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm3 = _nx1EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm5 = _nx1EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm6 = _nx1EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm9 = _nx1EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm10 = _nx1EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                }

                if (_ny5dEncodeMappingAlgorithms.Count >= _ny5dDefaultEncodeAlgorithmIndex + 1)
                {
                    _ny5dEncodeMappingAlgorithm2 = _ny5dEncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                }

                if (_ny6EncodeMappingAlgorithms.Count >= _ny5dDefaultEncodeAlgorithmIndex + 1)
                {
                    _ny6EncodeMappingAlgorithm1 = _ny6EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm2 = _ny6EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm4 = _ny6EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                }

                if (_ny7EncodeMappingAlgorithms.Count >= _ny5dDefaultEncodeAlgorithmIndex + 1)
                {
                    _ny7EncodeMappingAlgorithm1 = _ny7EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _ny7EncodeMappingAlgorithm2 = _ny7EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                }
            }
            else if (_targetIcSeries == ChipFamily.Ny6)
            {
                if (_nx1EncodeMappingAlgorithms.Count >= _ny6DefaultEncodeAlgorithmIndex + 1)
                {
                    _nx1EncodeMappingAlgorithm1 = _nx1EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm3 = _nx1EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm5 = _nx1EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm6 = _nx1EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm9 = _nx1EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm10 = _nx1EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                }

                if (_ny5dEncodeMappingAlgorithms.Count >= _ny6DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny5dEncodeMappingAlgorithm2 = _ny5dEncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                }

                if (_ny6EncodeMappingAlgorithms.Count >= _ny6DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny6EncodeMappingAlgorithm1 = _ny6EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm2 = _ny6EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm4 = _ny6EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                }

                if (_ny7EncodeMappingAlgorithms.Count >= _ny6DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny7EncodeMappingAlgorithm1 = _ny7EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _ny7EncodeMappingAlgorithm2 = _ny7EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                }
            }
            else if (_targetIcSeries == ChipFamily.Valratra)
            {
                if (_nx1EncodeMappingAlgorithms.Count >= _ny7DefaultEncodeAlgorithmIndex + 1)
                {
                    _nx1EncodeMappingAlgorithm1 = _nx1EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm3 = _nx1EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm5 = _nx1EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm6 = _nx1EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm9 = _nx1EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm10 = _nx1EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                }

                if (_ny5dEncodeMappingAlgorithms.Count >= _ny7DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny5dEncodeMappingAlgorithm2 = _ny5dEncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                }

                if (_ny6EncodeMappingAlgorithms.Count >= _ny7DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny6EncodeMappingAlgorithm1 = _ny6EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm2 = _ny6EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm4 = _ny6EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                }

                if (_ny7EncodeMappingAlgorithms.Count >= _ny7DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny7EncodeMappingAlgorithm1 = _ny7EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _ny7EncodeMappingAlgorithm2 = _ny7EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                }
            }

            // All enable flags are reset first, so families missing from the new source list are
            // hidden. The loop then sets one flag per recognised family; unknown families are
            // ignored and duplicates change nothing. These are field writes without change
            // notification.
            _enableNx1 = false;
            _enableNy5d = false;
            _enableNy6 = false;
            _enableValratra = false;
            foreach (ChipFamily icSeries in sourceIcSeries)
            {
                if (icSeries == ChipFamily.Nx1)
                {
                    _enableNx1 = true;
                }
                else if (icSeries == ChipFamily.Ny5d)
                {
                    _enableNy5d = true;
                }
                else if (icSeries == ChipFamily.Ny6)
                {
                    _enableNy6 = true;
                }
                else if (icSeries == ChipFamily.Valratra)
                {
                    _enableValratra = true;
                }
            }
            // Goes through the WindowHeight setter, so among the values set in this method the
            // height is the one that raises a change.
            AdjustWindowHeight();
        }

        /// <summary>
        /// The height is a 94 base plus one group-box height per enabled family. Example: Ny6 and
        /// Valratra give 94 + 140 + 110 = 344, and all four give 94 + 3 × 140 + 110 = 624.
        /// </summary>
        private void AdjustWindowHeight()
        {
            // Base height with no group enabled; an empty source list leaves the window at 94.
            double windowHeight = 94.0;
            if (_enableNy5d)
                windowHeight = windowHeight + _ny5dGroupBoxHeight;
            if (_enableNy6)
                windowHeight = windowHeight + _ny6GroupBoxHeight;
            if (_enableValratra)
                windowHeight = windowHeight + _ny7GroupBoxHeight;
            if (_enableNx1)
                windowHeight = windowHeight + _nx1GroupBoxHeight;
            // The setter raises a change only when the sum differs from the current height.
            WindowHeight = windowHeight;
        }

        #endregion Private method

        #region Constructor

        public EncodeAlgorithmMappingViewModel()
        {
            // These source lists mirror GetMappingEncodeAlgorithms for each family. The indexed
            // reads below rely on their sizes: 1 for Ny5d, 3 for Ny6, 2 for Valratra and 4 for Nx1.
            List<string> mappingEncodeAlgorithmsNy5d = new List<string>();
            // The Ny5d source list has one entry with no separator, "MDPCM".
            mappingEncodeAlgorithmsNy5d.Add("MDPCM");

            // The same literal used in GetMappingEncodeAlgorithms for Ny6. ExecuteOk turns it into
            // Adpcm for a Ny6 source.
            string adpcm = "ADPCM";
            string pcm16ny6 = OptionText.GetText(VoiceEncodingAlgorithm.PCM16);

            List<string> mappingEncodeAlgorithmsNy6 = new List<string>();
            mappingEncodeAlgorithmsNy6.Add(adpcm + " + " + adpcm);
            mappingEncodeAlgorithmsNy6.Add(adpcm + " + " + pcm16ny6);
            mappingEncodeAlgorithmsNy6.Add(pcm16ny6 + " + " + pcm16ny6);

            // The table text for AdpcmVolume is "ADPCM", so the first Valratra row reads "ADPCM +
            // ADPCM" and parses to AdpcmVolume head and tail.
            string adpcm2ny7 = OptionText.GetText(VoiceEncodingAlgorithm.AdpcmVolume);
            string pcm16ny7 = OptionText.GetText(VoiceEncodingAlgorithm.PCM16);

            List<string> mappingEncodeAlgorithmsValratra = new List<string>();

            mappingEncodeAlgorithmsValratra.Add(adpcm2ny7 + " + " + adpcm2ny7);
            mappingEncodeAlgorithmsValratra.Add(pcm16ny7 + " + " + pcm16ny7);

            string muLawNx1 = OptionText.GetText(VoiceEncodingAlgorithm.MuLaw);
            string pcm16nx1 = OptionText.GetText(VoiceEncodingAlgorithm.PCM16);
            string pcm8nx1 = OptionText.GetText(VoiceEncodingAlgorithm.PCM8);

            List<string> mappingEncodeAlgorithmsNx1 = new List<string>();
            mappingEncodeAlgorithmsNx1.Add(muLawNx1 + " + " + muLawNx1);
            mappingEncodeAlgorithmsNx1.Add(muLawNx1 + " + " + pcm16nx1);
            mappingEncodeAlgorithmsNx1.Add(pcm16nx1 + " + " + pcm16nx1);
            mappingEncodeAlgorithmsNx1.Add(pcm8nx1 + " + " + pcm8nx1);

            // Source pair fields are bound by position. ExecuteOk reads exactly these slots per
            // family: Ny5d 2, Ny6 1/2/4, Valratra 1/2, Nx1 5/6/9/10.
            _ny5dEncodeAlgorithmPair2 = mappingEncodeAlgorithmsNy5d[0];

            // Slots follow list order: for example, Ny6 slot 4 gets index 2, "PCM + PCM".
            _ny6EncodeAlgorithmPair1 = mappingEncodeAlgorithmsNy6[0];
            _ny6EncodeAlgorithmPair2 = mappingEncodeAlgorithmsNy6[1];
            _ny6EncodeAlgorithmPair4 = mappingEncodeAlgorithmsNy6[2];

            _ny7EncodeAlgorithmPair1 = mappingEncodeAlgorithmsValratra[0];
            _ny7EncodeAlgorithmPair2 = mappingEncodeAlgorithmsValratra[1];

            // Index 3, "PCM8 + PCM8", goes to slot 10, replacing that field's empty initial value.
            _nx1EncodeAlgorithmPair5 = mappingEncodeAlgorithmsNx1[0];
            _nx1EncodeAlgorithmPair6 = mappingEncodeAlgorithmsNx1[1];
            _nx1EncodeAlgorithmPair9 = mappingEncodeAlgorithmsNx1[2];
            _nx1EncodeAlgorithmPair10 = mappingEncodeAlgorithmsNx1[3];

            #region polygon point

            // Traced in order, the points outline a right-pointing arrow 32 wide and 18 high: a
            // shaft from x 0 to 20 between y 6 and 12, and a head from (20,0) to the tip (32,9) to
            // (20,18). The final point repeats the first to close the outline.
            _polygonPoints = new ObservableCollection<Point>() {
                    new Point(0,6),
                    new Point(20,6),
                    new Point(20,0),
                    new Point(32,9),
                    new Point(20,18),
                    new Point(20,12),
                    new Point(0,12),
                    new Point(0,6)
                };

            #endregion polygon point

            // At this point _targetIcSeries still holds its initial Ny6, so the lists get the Ny6
            // entries and only the Ny6 branch below runs, setting each listed selection to "ADPCM
            // + PCM". This local also hides the result property.
            var MappingEncodeAlgorithms = GetMappingEncodeAlgorithms(_targetIcSeries);

            // The four collections are created only here. InitializeEncodeMappingGroup later
            // clears and refills these same instances, which relies on their being non-null.
            _nx1EncodeMappingAlgorithms = new ObservableCollection<string>();
            foreach (var item in MappingEncodeAlgorithms) _nx1EncodeMappingAlgorithms.Add(item);
            _ny5dEncodeMappingAlgorithms = new ObservableCollection<string>();
            foreach (var item in MappingEncodeAlgorithms) _ny5dEncodeMappingAlgorithms.Add(item);
            _ny6EncodeMappingAlgorithms = new ObservableCollection<string>();
            foreach (var item in MappingEncodeAlgorithms) _ny6EncodeMappingAlgorithms.Add(item);
            _ny7EncodeMappingAlgorithms = new ObservableCollection<string>();
            foreach (var item in MappingEncodeAlgorithms) _ny7EncodeMappingAlgorithms.Add(item);

            // The branches assign backing fields directly; a view bound after construction reads
            // these values when it first binds.
            if (_targetIcSeries == ChipFamily.Nx1)
            {
                if (_nx1EncodeMappingAlgorithms.Count >= _nx1DefaultEncodeAlgorithmIndex + 1)
                {
                    _nx1EncodeMappingAlgorithm5 = _nx1EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm6 = _nx1EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm9 = _nx1EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm10 = _nx1EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                }

                if (_ny5dEncodeMappingAlgorithms.Count >= _nx1DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny5dEncodeMappingAlgorithm2 = _ny5dEncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                }

                if (_ny6EncodeMappingAlgorithms.Count >= _nx1DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny6EncodeMappingAlgorithm1 = _ny6EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm2 = _ny6EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm4 = _ny6EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                }

                if (_ny7EncodeMappingAlgorithms.Count >= _nx1DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny7EncodeMappingAlgorithm1 = _ny7EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                    _ny7EncodeMappingAlgorithm2 = _ny7EncodeMappingAlgorithms[_nx1DefaultEncodeAlgorithmIndex];
                }
            }
            else if (_targetIcSeries == ChipFamily.Ny5d)
            {
                if (_nx1EncodeMappingAlgorithms.Count >= _ny5dDefaultEncodeAlgorithmIndex + 1)
                {
                    _nx1EncodeMappingAlgorithm1 = _nx1EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm3 = _nx1EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm5 = _nx1EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm6 = _nx1EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm9 = _nx1EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm10 = _nx1EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                }

                if (_ny5dEncodeMappingAlgorithms.Count >= _ny5dDefaultEncodeAlgorithmIndex + 1)
                {
                    _ny5dEncodeMappingAlgorithm2 = _ny5dEncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                }

                if (_ny6EncodeMappingAlgorithms.Count >= _ny5dDefaultEncodeAlgorithmIndex + 1)
                {
                    _ny6EncodeMappingAlgorithm1 = _ny6EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm2 = _ny6EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm4 = _ny6EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                }

                if (_ny7EncodeMappingAlgorithms.Count >= _ny5dDefaultEncodeAlgorithmIndex + 1)
                {
                    _ny7EncodeMappingAlgorithm1 = _ny7EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                    _ny7EncodeMappingAlgorithm2 = _ny7EncodeMappingAlgorithms[_ny5dDefaultEncodeAlgorithmIndex];
                }
            }
            else if (_targetIcSeries == ChipFamily.Ny6)
            {
                if (_nx1EncodeMappingAlgorithms.Count >= _ny6DefaultEncodeAlgorithmIndex + 1)
                {
                    _nx1EncodeMappingAlgorithm1 = _nx1EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm3 = _nx1EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm5 = _nx1EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm6 = _nx1EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm9 = _nx1EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm10 = _nx1EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                }

                if (_ny5dEncodeMappingAlgorithms.Count >= _ny6DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny5dEncodeMappingAlgorithm2 = _ny5dEncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                }

                if (_ny6EncodeMappingAlgorithms.Count >= _ny6DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny6EncodeMappingAlgorithm1 = _ny6EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm2 = _ny6EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm4 = _ny6EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                }

                if (_ny7EncodeMappingAlgorithms.Count >= _ny6DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny7EncodeMappingAlgorithm1 = _ny7EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                    _ny7EncodeMappingAlgorithm2 = _ny7EncodeMappingAlgorithms[_ny6DefaultEncodeAlgorithmIndex];
                }
            }
            else if (_targetIcSeries == ChipFamily.Valratra)
            {
                if (_nx1EncodeMappingAlgorithms.Count >= _ny7DefaultEncodeAlgorithmIndex + 1)
                {
                    _nx1EncodeMappingAlgorithm1 = _nx1EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm3 = _nx1EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm5 = _nx1EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm6 = _nx1EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm9 = _nx1EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _nx1EncodeMappingAlgorithm10 = _nx1EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                }

                if (_ny5dEncodeMappingAlgorithms.Count >= _ny7DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny5dEncodeMappingAlgorithm2 = _ny5dEncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                }

                if (_ny6EncodeMappingAlgorithms.Count >= _ny7DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny6EncodeMappingAlgorithm1 = _ny6EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm2 = _ny6EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _ny6EncodeMappingAlgorithm4 = _ny6EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                }

                if (_ny7EncodeMappingAlgorithms.Count >= _ny7DefaultEncodeAlgorithmIndex + 1)
                {
                    _ny7EncodeMappingAlgorithm1 = _ny7EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                    _ny7EncodeMappingAlgorithm2 = _ny7EncodeMappingAlgorithms[_ny7DefaultEncodeAlgorithmIndex];
                }
            }
        }

        #endregion Constructor

        #region Public method

        /// <summary>
        /// Makes the first listed family the applied one. Example: [Ny6, Nx1] enables the Ny6 and
        /// Nx1 groups and applies Ny6. An empty list, or a first family outside the four, leaves
        /// the Apply flags as they were, which in a fresh instance means Valratra applied.
        /// </summary>
        public void Initialize(List<ChipFamily> sourceIcSeries, ChipFamily targetIcSeries)
        {
            InitializeEncodeMappingGroup(sourceIcSeries, targetIcSeries);
            if (sourceIcSeries.Count > 0)
            {
                ChipFamily icSeries = sourceIcSeries[0];
                if (icSeries == ChipFamily.Nx1)
                {
                    // Apply fields are written directly, so the exclusive setters and their
                    // notifications do not run; the three others are cleared by hand to keep one
                    // flag set.
                    _applyNx1 = true;
                    _applyNy5d = false; _applyNy6 = false; _applyValratra = false;
                }
                else if (icSeries == ChipFamily.Ny5d)
                {
                    _applyNy5d = true;
                    _applyNx1 = false; _applyNy6 = false; _applyValratra = false;
                }
                else if (icSeries == ChipFamily.Ny6)
                {
                    _applyNy6 = true;
                    _applyNx1 = false; _applyNy5d = false; _applyValratra = false;
                }
                else if (icSeries == ChipFamily.Valratra)
                {
                    _applyValratra = true;
                    _applyNx1 = false; _applyNy5d = false; _applyNy6 = false;
                }
            }
        }

        /// <summary>
        /// Prefers currentIcSeries as the applied family when the source list contains it, and
        /// otherwise falls back to the first listed family. Example: with [Nx1, Ny6], a current of
        /// Ny6 applies Ny6, while a current of Ny5d applies Nx1.
        /// </summary>
        public void Initialize(List<ChipFamily> sourceIcSeries, ChipFamily targetIcSeries, ChipFamily currentIcSeries)
        {
            InitializeEncodeMappingGroup(sourceIcSeries, targetIcSeries);
            // If the list contains currentIcSeries but it is not one of the four families, no
            // branch matches and the fallback is skipped, so the Apply flags stay unchanged.
            if (sourceIcSeries.Contains(currentIcSeries))
            {
                ChipFamily icSeries = currentIcSeries;
                if (icSeries == ChipFamily.Nx1)
                {
                    _applyNx1 = true;
                    _applyNy5d = false; _applyNy6 = false; _applyValratra = false;
                    return;
                }
                else if (icSeries == ChipFamily.Ny5d)
                {
                    _applyNy5d = true;
                    _applyNx1 = false; _applyNy6 = false; _applyValratra = false;
                    return;
                }
                else if (icSeries == ChipFamily.Ny6)
                {
                    _applyNy6 = true;
                    _applyNx1 = false; _applyNy5d = false; _applyValratra = false;
                    return;
                }
                else if (icSeries == ChipFamily.Valratra)
                {
                    _applyValratra = true;
                    _applyNx1 = false; _applyNy5d = false; _applyNy6 = false;
                    return;
                }
            }
            else if (sourceIcSeries.Count > 0)
            {
                ChipFamily icSeries = sourceIcSeries[0];
                if (icSeries == ChipFamily.Nx1)
                {
                    _applyNx1 = true;
                    _applyNy5d = false; _applyNy6 = false; _applyValratra = false;
                }
                else if (icSeries == ChipFamily.Ny5d)
                {
                    _applyNy5d = true;
                    _applyNx1 = false; _applyNy6 = false; _applyValratra = false;
                }
                else if (icSeries == ChipFamily.Ny6)
                {
                    _applyNy6 = true;
                    _applyNx1 = false; _applyNy5d = false; _applyValratra = false;
                }
                else if (icSeries == ChipFamily.Valratra)
                {
                    _applyValratra = true;
                    _applyNx1 = false; _applyNy5d = false; _applyNy6 = false;
                }
            }
        }

        #endregion Public method

        #region Public property

        /// <summary>
        /// Read by the caller after the dialog closes. It is null before any command runs, after
        /// cancel, and after OK with no Apply flag set. Otherwise it maps source algorithm objects
        /// to target ones, and can be empty when the target family is outside the four.
        /// </summary>
        internal Dictionary<ISynthesisEncodeAlgorithm, ISynthesisEncodeAlgorithm> MappingEncodeAlgorithms { get; private set; }

        #endregion Public property

        #region ICommand

        /// <summary>
        /// Created without a can-execute predicate, so the command is always enabled. The view
        /// passes the dialog window as the command parameter so ExecuteOk can close it.
        /// </summary>
        public RelayCommand<Window> OkCommand => _ok ?? (_ok = new RelayCommand<Window>(ExecuteOk));

        /// <summary>
        /// Shares the lazy pattern and the window-parameter contract of OkCommand.
        /// </summary>
        public RelayCommand<Window> CancelCommand => _cancel ?? (_cancel = new RelayCommand<Window>(ExecuteCancel));

        #endregion ICommand

        #region Property

        public ObservableCollection<Point> PolygonPoints
        {
            get { return _polygonPoints; }
            set
            {
                // Reference comparison, so assigning the same collection instance raises nothing.
                if (_polygonPoints == value)
                    return;
                _polygonPoints = value;
                RaisePropertyChanged(PolygonPointsPropertyName);
            }
        }

        /// <summary>
        /// The setter only stores the value and notifies; it does not rebuild the choice lists,
        /// which only Initialize does. ExecuteOk parses the chosen target strings under this value,
        /// so it should match the family the lists were built from.
        /// </summary>
        public ChipFamily TargetIcSeries
        {
            get { return _targetIcSeries; }
            set
            {
                if (_targetIcSeries == value)
                    return;
                _targetIcSeries = value;
                RaisePropertyChanged(TargetIcSeriesPropertyName);
            }
        }

        /// <summary>
        /// Changing this flag does not recompute the window height; only
        /// InitializeEncodeMappingGroup calls AdjustWindowHeight.
        /// </summary>
        public bool EnableNy5d
        {
            get { return _enableNy5d; }
            set
            {
                if (_enableNy5d == value)
                    return;
                _enableNy5d = value;
                RaisePropertyChanged(EnableNy5dPropertyName);
            }
        }

        /// <summary>
        /// Keeps the Apply flags exclusive. Setting it true clears the other three, but setting it
        /// false sets all three others true, and ExecuteOk then applies Nx1 because it is checked
        /// first. The other flags are set through their fields, so their own setters and cascades
        /// do not run; their notifications are raised by name instead.
        /// </summary>
        public bool ApplyNy5d
        {
            get { return _applyNy5d; }
            set
            {
                if (_applyNy5d == value)
                    return;
                _applyNy5d = value;
                RaisePropertyChanged(ApplyNy5dPropertyName);

                _applyNx1 = !_applyNy5d;
                _applyNy6 = !_applyNy5d;
                _applyValratra = !_applyNy5d;
                RaisePropertyChanged(ApplyNx1PropertyName);
                RaisePropertyChanged(ApplyNy6PropertyName);
                RaisePropertyChanged(ApplyNy7PropertyName);
            }
        }

        public string Ny5dEncodeAlgorithmPair1
        {
            get { return _ny5dEncodeAlgorithmPair1; }
            set
            {
                if (_ny5dEncodeAlgorithmPair1 == value)
                    return;
                _ny5dEncodeAlgorithmPair1 = value;
                RaisePropertyChanged(Ny5dEncodeAlgorithmPair1PropertyName);
            }
        }

        /// <summary>
        /// Slot 2 is the Ny5d source row read by ExecuteOk; the constructor sets it to "MDPCM".
        /// </summary>
        public string Ny5dEncodeAlgorithmPair2
        {
            get { return _ny5dEncodeAlgorithmPair2; }
            set
            {
                if (_ny5dEncodeAlgorithmPair2 == value)
                    return;
                _ny5dEncodeAlgorithmPair2 = value;
                RaisePropertyChanged(Ny5dEncodeAlgorithmPair2PropertyName);
            }
        }

        public string Ny5dEncodeAlgorithmPair3
        {
            get { return _ny5dEncodeAlgorithmPair3; }
            set
            {
                if (_ny5dEncodeAlgorithmPair3 == value)
                    return;
                _ny5dEncodeAlgorithmPair3 = value;
                RaisePropertyChanged(Ny5dEncodeAlgorithmPair3PropertyName);
            }
        }

        public string Ny5dEncodeAlgorithmPair4
        {
            get { return _ny5dEncodeAlgorithmPair4; }
            set
            {
                if (_ny5dEncodeAlgorithmPair4 == value)
                    return;
                _ny5dEncodeAlgorithmPair4 = value;
                RaisePropertyChanged(Ny5dEncodeAlgorithmPair4PropertyName);
            }
        }

        /// <summary>
        /// Replacing the instance notifies the view. Later InitializeEncodeMappingGroup calls
        /// refill whichever instance this field holds.
        /// </summary>
        public ObservableCollection<string> Ny5dEncodeMappingAlgorithms
        {
            get { return _ny5dEncodeMappingAlgorithms; }
            set
            {
                if (_ny5dEncodeMappingAlgorithms == value)
                    return;
                _ny5dEncodeMappingAlgorithms = value;
                RaisePropertyChanged(Ny5dEncodeMappingAlgorithmsPropertyName);
            }
        }

        public string Ny5dEncodeMappingAlgorithm1
        {
            get { return _ny5dEncodeMappingAlgorithm1; }
            set
            {
                if (_ny5dEncodeMappingAlgorithm1 == value)
                    return;
                _ny5dEncodeMappingAlgorithm1 = value;
                RaisePropertyChanged(Ny5dEncodeMappingAlgorithm1PropertyName);
            }
        }

        /// <summary>
        /// Chosen target for the Ny5d source row. If the target family is Ny5d, the value is
        /// ignored and the fixed Adpcm/PCM16 algorithm is produced.
        /// </summary>
        public string Ny5dEncodeMappingAlgorithm2
        {
            get { return _ny5dEncodeMappingAlgorithm2; }
            set
            {
                if (_ny5dEncodeMappingAlgorithm2 == value)
                    return;
                _ny5dEncodeMappingAlgorithm2 = value;
                RaisePropertyChanged(Ny5dEncodeMappingAlgorithm2PropertyName);
            }
        }

        public string Ny5dEncodeMappingAlgorithm3
        {
            get { return _ny5dEncodeMappingAlgorithm3; }
            set
            {
                if (_ny5dEncodeMappingAlgorithm3 == value)
                    return;
                _ny5dEncodeMappingAlgorithm3 = value;
                RaisePropertyChanged(Ny5dEncodeMappingAlgorithm3PropertyName);
            }
        }

        public string Ny5dEncodeMappingAlgorithm4
        {
            get { return _ny5dEncodeMappingAlgorithm4; }
            set
            {
                if (_ny5dEncodeMappingAlgorithm4 == value)
                    return;
                _ny5dEncodeMappingAlgorithm4 = value;
                RaisePropertyChanged(Ny5dEncodeMappingAlgorithm4PropertyName);
            }
        }

        public bool EnableNy6
        {
            get { return _enableNy6; }
            set
            {
                if (_enableNy6 == value)
                    return;
                _enableNy6 = value;
                RaisePropertyChanged(EnableNy6PropertyName);
            }
        }

        /// <summary>
        /// Same exclusive rule with Ny6 as the driving flag. Turning it off turns Nx1, Ny5d and
        /// Valratra all on.
        /// </summary>
        public bool ApplyNy6
        {
            get { return _applyNy6; }
            set
            {
                if (_applyNy6 == value)
                    return;
                _applyNy6 = value;
                RaisePropertyChanged(ApplyNy6PropertyName);

                _applyNx1 = !_applyNy6;
                _applyNy5d = !_applyNy6;
                _applyValratra = !_applyNy6;
                RaisePropertyChanged(ApplyNx1PropertyName);
                RaisePropertyChanged(ApplyNy5dPropertyName);
                RaisePropertyChanged(ApplyNy7PropertyName);
            }
        }

        /// <summary>
        /// Ny6 slot 1 starts as "ADPCM + ADPCM"; the Ny6 branch of ExecuteOk reads slots 1, 2 and
        /// 4.
        /// </summary>
        public string Ny6EncodeAlgorithmPair1
        {
            get { return _ny6EncodeAlgorithmPair1; }
            set
            {
                if (_ny6EncodeAlgorithmPair1 == value)
                    return;
                _ny6EncodeAlgorithmPair1 = value;
                RaisePropertyChanged(Ny6EncodeAlgorithmPair1PropertyName);
            }
        }

        public string Ny6EncodeAlgorithmPair2
        {
            get { return _ny6EncodeAlgorithmPair2; }
            set
            {
                if (_ny6EncodeAlgorithmPair2 == value)
                    return;
                _ny6EncodeAlgorithmPair2 = value;
                RaisePropertyChanged(Ny6EncodeAlgorithmPair2PropertyName);
            }
        }

        public string Ny6EncodeAlgorithmPair3
        {
            get { return _ny6EncodeAlgorithmPair3; }
            set
            {
                if (_ny6EncodeAlgorithmPair3 == value)
                    return;
                _ny6EncodeAlgorithmPair3 = value;
                RaisePropertyChanged(Ny6EncodeAlgorithmPair3PropertyName);
            }
        }

        public string Ny6EncodeAlgorithmPair4
        {
            get { return _ny6EncodeAlgorithmPair4; }
            set
            {
                if (_ny6EncodeAlgorithmPair4 == value)
                    return;
                _ny6EncodeAlgorithmPair4 = value;
                RaisePropertyChanged(Ny6EncodeAlgorithmPair4PropertyName);
            }
        }

        public ObservableCollection<string> Ny6EncodeMappingAlgorithms
        {
            get { return _ny6EncodeMappingAlgorithms; }
            set
            {
                if (_ny6EncodeMappingAlgorithms == value)
                    return;
                _ny6EncodeMappingAlgorithms = value;
                RaisePropertyChanged(Ny6EncodeMappingAlgorithmsPropertyName);
            }
        }

        /// <summary>
        /// Target chosen for Ny6 slot 1; it must be an entry of Ny6EncodeMappingAlgorithms to parse
        /// into a target algorithm.
        /// </summary>
        public string Ny6EncodeMappingAlgorithm1
        {
            get { return _ny6EncodeMappingAlgorithm1; }
            set
            {
                if (_ny6EncodeMappingAlgorithm1 == value)
                    return;
                _ny6EncodeMappingAlgorithm1 = value;
                RaisePropertyChanged(Ny6EncodeMappingAlgorithm1PropertyName);
            }
        }

        public string Ny6EncodeMappingAlgorithm2
        {
            get { return _ny6EncodeMappingAlgorithm2; }
            set
            {
                if (_ny6EncodeMappingAlgorithm2 == value)
                    return;
                _ny6EncodeMappingAlgorithm2 = value;
                RaisePropertyChanged(Ny6EncodeMappingAlgorithm2PropertyName);
            }
        }

        public string Ny6EncodeMappingAlgorithm3
        {
            get { return _ny6EncodeMappingAlgorithm3; }
            set
            {
                if (_ny6EncodeMappingAlgorithm3 == value)
                    return;
                _ny6EncodeMappingAlgorithm3 = value;
                RaisePropertyChanged(Ny6EncodeMappingAlgorithm3PropertyName);
            }
        }

        public string Ny6EncodeMappingAlgorithm4
        {
            get { return _ny6EncodeMappingAlgorithm4; }
            set
            {
                if (_ny6EncodeMappingAlgorithm4 == value)
                    return;
                _ny6EncodeMappingAlgorithm4 = value;
                RaisePropertyChanged(Ny6EncodeMappingAlgorithm4PropertyName);
            }
        }

        public bool EnableValratra
        {
            get { return _enableValratra; }
            set
            {
                if (_enableValratra == value)
                    return;
                _enableValratra = value;
                // EnableNy7PropertyName carries the text "EnableValratra", matching this property.
                RaisePropertyChanged(EnableNy7PropertyName);
            }
        }

        /// <summary>
        /// The same exclusive rule as ApplyNy5d, applied with Valratra as the driving flag.
        /// </summary>
        public bool ApplyValratra
        {
            // Writing this flag drives the other three; the constructor's initial true is the one
            // Apply state set without any Initialize call.
            get { return _applyValratra; }
            set
            {
                if (_applyValratra == value)
                    return;
                _applyValratra = value;
                // ApplyNy7PropertyName carries the text "ApplyValratra", matching this property.
                RaisePropertyChanged(ApplyNy7PropertyName);

                _applyNx1 = !_applyValratra;
                _applyNy5d = !_applyValratra;
                _applyNy6 = !_applyValratra;
                RaisePropertyChanged(ApplyNx1PropertyName);
                RaisePropertyChanged(ApplyNy5dPropertyName);
                RaisePropertyChanged(ApplyNy6PropertyName);
            }
        }

        /// <summary>
        /// Valratra slot 1 starts as "ADPCM + ADPCM", which parses to AdpcmVolume head and tail for
        /// this family.
        /// </summary>
        public string Ny7EncodeAlgorithmPair1
        {
            get { return _ny7EncodeAlgorithmPair1; }
            set
            {
                if (_ny7EncodeAlgorithmPair1 == value)
                    return;
                _ny7EncodeAlgorithmPair1 = value;
                RaisePropertyChanged(Ny7EncodeAlgorithmPair1PropertyName);
            }
        }

        public string Ny7EncodeAlgorithmPair2
        {
            get { return _ny7EncodeAlgorithmPair2; }
            set
            {
                if (_ny7EncodeAlgorithmPair2 == value)
                    return;
                _ny7EncodeAlgorithmPair2 = value;
                RaisePropertyChanged(Ny7EncodeAlgorithmPair2PropertyName);
            }
        }

        /// <summary>
        /// One of the four lists filled from the target family, bound to the Valratra rows'
        /// selectors.
        /// </summary>
        public ObservableCollection<string> Ny7EncodeMappingAlgorithms
        {
            get { return _ny7EncodeMappingAlgorithms; }
            set
            {
                if (_ny7EncodeMappingAlgorithms == value)
                    return;
                _ny7EncodeMappingAlgorithms = value;
                RaisePropertyChanged(Ny7EncodeMappingAlgorithmsPropertyName);
            }
        }

        public string Ny7EncodeMappingAlgorithm1
        {
            get { return _ny7EncodeMappingAlgorithm1; }
            set
            {
                if (_ny7EncodeMappingAlgorithm1 == value)
                    return;
                _ny7EncodeMappingAlgorithm1 = value;
                RaisePropertyChanged(Ny7EncodeMappingAlgorithm1PropertyName);
            }
        }

        public string Ny7EncodeMappingAlgorithm2
        {
            get { return _ny7EncodeMappingAlgorithm2; }
            set
            {
                if (_ny7EncodeMappingAlgorithm2 == value)
                    return;
                _ny7EncodeMappingAlgorithm2 = value;
                RaisePropertyChanged(Ny7EncodeMappingAlgorithm2PropertyName);
            }
        }

        public bool EnableNx1
        {
            get { return _enableNx1; }
            set
            {
                if (_enableNx1 == value)
                    return;
                _enableNx1 = value;
                RaisePropertyChanged(EnableNx1PropertyName);
            }
        }

        /// <summary>
        /// Nx1 is checked first in ExecuteOk, so when several Apply flags are true, Nx1 wins.
        /// </summary>
        public bool ApplyNx1
        {
            get { return _applyNx1; }
            set
            {
                if (_applyNx1 == value)
                    return;
                _applyNx1 = value;
                RaisePropertyChanged(ApplyNx1PropertyName);

                // Example: switching ApplyNx1 from true to false sets Ny5d, Ny6 and Valratra all
                // true. ExecuteOk then takes the Ny5d branch, because it is checked before Ny6 and
                // Valratra.
                _applyNy5d = !_applyNx1;
                _applyNy6 = !_applyNx1;
                _applyValratra = !_applyNx1;
                RaisePropertyChanged(ApplyNy5dPropertyName);
                RaisePropertyChanged(ApplyNy6PropertyName);
                RaisePropertyChanged(ApplyNy7PropertyName);
            }
        }

        public string Nx1EncodeAlgorithmPair1
        {
            get { return _nx1EncodeAlgorithmPair1; }
            set
            {
                if (_nx1EncodeAlgorithmPair1 == value)
                    return;
                _nx1EncodeAlgorithmPair1 = value;
                RaisePropertyChanged(Nx1EncodeAlgorithmPair1PropertyName);
            }
        }

        public string Nx1EncodeAlgorithmPair2
        {
            get { return _nx1EncodeAlgorithmPair2; }
            set
            {
                if (_nx1EncodeAlgorithmPair2 == value)
                    return;
                _nx1EncodeAlgorithmPair2 = value;
                RaisePropertyChanged(Nx1EncodeAlgorithmPair2PropertyName);
            }
        }

        public string Nx1EncodeAlgorithmPair3
        {
            get { return _nx1EncodeAlgorithmPair3; }
            set
            {
                if (_nx1EncodeAlgorithmPair3 == value)
                    return;
                _nx1EncodeAlgorithmPair3 = value;
                RaisePropertyChanged(Nx1EncodeAlgorithmPair3PropertyName);
            }
        }

        public string Nx1EncodeAlgorithmPair4
        {
            get { return _nx1EncodeAlgorithmPair4; }
            set
            {
                if (_nx1EncodeAlgorithmPair4 == value)
                    return;
                _nx1EncodeAlgorithmPair4 = value;
                RaisePropertyChanged(Nx1EncodeAlgorithmPair4PropertyName);
            }
        }

        /// <summary>
        /// Nx1 slot 5 starts as "μ-LAW + μ-LAW"; slots 5, 6, 9 and 10 are the Nx1 rows that
        /// ExecuteOk converts.
        /// </summary>
        public string Nx1EncodeAlgorithmPair5
        {
            get { return _nx1EncodeAlgorithmPair5; }
            set
            {
                if (_nx1EncodeAlgorithmPair5 == value)
                    return;
                _nx1EncodeAlgorithmPair5 = value;
                RaisePropertyChanged(Nx1EncodeAlgorithmPair5PropertyName);
            }
        }

        public string Nx1EncodeAlgorithmPair6
        {
            get { return _nx1EncodeAlgorithmPair6; }
            set
            {
                if (_nx1EncodeAlgorithmPair6 == value)
                    return;
                _nx1EncodeAlgorithmPair6 = value;
                RaisePropertyChanged(Nx1EncodeAlgorithmPair6PropertyName);
            }
        }

        public string Nx1EncodeAlgorithmPair7
        {
            get { return _nx1EncodeAlgorithmPair7; }
            set
            {
                if (_nx1EncodeAlgorithmPair7 == value)
                    return;
                _nx1EncodeAlgorithmPair7 = value;
                RaisePropertyChanged(Nx1EncodeAlgorithmPair7PropertyName);
            }
        }

        public string Nx1EncodeAlgorithmPair8
        {
            get { return _nx1EncodeAlgorithmPair8; }
            set
            {
                if (_nx1EncodeAlgorithmPair8 == value)
                    return;
                _nx1EncodeAlgorithmPair8 = value;
                RaisePropertyChanged(Nx1EncodeAlgorithmPair8PropertyName);
            }
        }

        public string Nx1EncodeAlgorithmPair9
        {
            get { return _nx1EncodeAlgorithmPair9; }
            set
            {
                if (_nx1EncodeAlgorithmPair9 == value)
                    return;
                _nx1EncodeAlgorithmPair9 = value;
                RaisePropertyChanged(Nx1EncodeAlgorithmPair9PropertyName);
            }
        }

        public string Nx1EncodeAlgorithmPair10
        {
            get { return _nx1EncodeAlgorithmPair10; }
            set
            {
                if (_nx1EncodeAlgorithmPair10 == value)
                    return;
                _nx1EncodeAlgorithmPair10 = value;
                // Literal property name, since no constant exists for slot 10; it must match the
                // property name to notify bindings.
                RaisePropertyChanged("Nx1EncodeAlgorithmPair10");
            }
        }

        public ObservableCollection<string> Nx1EncodeMappingAlgorithms
        {
            get { return _nx1EncodeMappingAlgorithms; }
            set
            {
                if (_nx1EncodeMappingAlgorithms == value)
                    return;
                _nx1EncodeMappingAlgorithms = value;
                RaisePropertyChanged(Nx1EncodeMappingAlgorithmsPropertyName);
            }
        }

        public string Nx1EncodeMappingAlgorithm1
        {
            get { return _nx1EncodeMappingAlgorithm1; }
            set
            {
                if (_nx1EncodeMappingAlgorithm1 == value)
                    return;
                _nx1EncodeMappingAlgorithm1 = value;
                RaisePropertyChanged(Nx1EncodeMappingAlgorithm1PropertyName);
            }
        }

        public string Nx1EncodeMappingAlgorithm2
        {
            get { return _nx1EncodeMappingAlgorithm2; }
            set
            {
                if (_nx1EncodeMappingAlgorithm2 == value)
                    return;
                _nx1EncodeMappingAlgorithm2 = value;
                RaisePropertyChanged(Nx1EncodeMappingAlgorithm2PropertyName);
            }
        }

        public string Nx1EncodeMappingAlgorithm3
        {
            get { return _nx1EncodeMappingAlgorithm3; }
            set
            {
                if (_nx1EncodeMappingAlgorithm3 == value)
                    return;
                _nx1EncodeMappingAlgorithm3 = value;
                RaisePropertyChanged(Nx1EncodeMappingAlgorithm3PropertyName);
            }
        }

        public string Nx1EncodeMappingAlgorithm4
        {
            get { return _nx1EncodeMappingAlgorithm4; }
            set
            {
                if (_nx1EncodeMappingAlgorithm4 == value)
                    return;
                _nx1EncodeMappingAlgorithm4 = value;
                RaisePropertyChanged(Nx1EncodeMappingAlgorithm4PropertyName);
            }
        }

        /// <summary>
        /// Target chosen for Nx1 slot 5; with an Nx1 target, initialisation defaults it to "μ-LAW +
        /// PCM".
        /// </summary>
        public string Nx1EncodeMappingAlgorithm5
        {
            get { return _nx1EncodeMappingAlgorithm5; }
            set
            {
                if (_nx1EncodeMappingAlgorithm5 == value)
                    return;
                _nx1EncodeMappingAlgorithm5 = value;
                RaisePropertyChanged(Nx1EncodeMappingAlgorithm5PropertyName);
            }
        }

        public string Nx1EncodeMappingAlgorithm6
        {
            get { return _nx1EncodeMappingAlgorithm6; }
            set
            {
                if (_nx1EncodeMappingAlgorithm6 == value)
                    return;
                _nx1EncodeMappingAlgorithm6 = value;
                RaisePropertyChanged(Nx1EncodeMappingAlgorithm6PropertyName);
            }
        }

        public string Nx1EncodeMappingAlgorithm7
        {
            get { return _nx1EncodeMappingAlgorithm7; }
            set
            {
                if (_nx1EncodeMappingAlgorithm7 == value)
                    return;
                _nx1EncodeMappingAlgorithm7 = value;
                RaisePropertyChanged(Nx1EncodeMappingAlgorithm7PropertyName);
            }
        }

        public string Nx1EncodeMappingAlgorithm8
        {
            get { return _nx1EncodeMappingAlgorithm8; }
            set
            {
                if (_nx1EncodeMappingAlgorithm8 == value)
                    return;
                _nx1EncodeMappingAlgorithm8 = value;
                RaisePropertyChanged(Nx1EncodeMappingAlgorithm8PropertyName);
            }
        }

        public string Nx1EncodeMappingAlgorithm9
        {
            get { return _nx1EncodeMappingAlgorithm9; }
            set
            {
                if (_nx1EncodeMappingAlgorithm9 == value)
                    return;
                _nx1EncodeMappingAlgorithm9 = value;
                RaisePropertyChanged(Nx1EncodeMappingAlgorithm9PropertyName);
            }
        }

        public string Nx1EncodeMappingAlgorithm10
        {
            get { return _nx1EncodeMappingAlgorithm10; }
            set
            {
                if (_nx1EncodeMappingAlgorithm10 == value)
                    return;
                _nx1EncodeMappingAlgorithm10 = value;
                // Literal name for the slot-10 selection, with the same matching rule as
                // Nx1EncodeAlgorithmPair10.
                RaisePropertyChanged("Nx1EncodeMappingAlgorithm10");
            }
        }

        public double WindowHeight
        {
            get { return _windowHeight; }
            set
            {
                // AdjustWindowHeight sums fixed constants, so repeating the same enable flags
                // produces an identical value and no change is raised.
                if (_windowHeight == value)
                    return;
                _windowHeight = value;
                RaisePropertyChanged(WindowHeightPropertyName);
            }
        }

        #endregion Property

        #region Static class static method

        #region InitialText

        /// <summary>
        /// Two-way table between enum values and their display texts, used to build the choice
        /// strings and to parse them back. Only VoiceEncodingAlgorithm is registered, so any other
        /// type yields an empty text or a default value.
        /// </summary>
        private static class OptionText
        {
            /// <summary>
            /// Values are typed as non-generic IDictionary so one table can hold a typed map for
            /// each enum type.
            /// </summary>
            private static readonly Dictionary<Type, System.Collections.IDictionary> TextCollection;

            static OptionText()
            {
                // All five texts differ, so the reverse lookup finds at most one value. "ADPCM"
                // belongs to AdpcmVolume, and Adpcm's text is "ADPCM5".
                TextCollection = new Dictionary<Type, System.Collections.IDictionary>
                {
                    {
                        typeof(VoiceEncodingAlgorithm),
                        new Dictionary<VoiceEncodingAlgorithm, string>
                        {
                            { VoiceEncodingAlgorithm.Adpcm, "ADPCM5" },
                            { VoiceEncodingAlgorithm.MuLaw, "μ-LAW" },
                            { VoiceEncodingAlgorithm.PCM16, "PCM" },
                            { VoiceEncodingAlgorithm.AdpcmVolume, "ADPCM" },
                            { VoiceEncodingAlgorithm.PCM8, "PCM8" }
                        }
                    }
                };
            }

            /// <summary>
            /// Looks up by the value's runtime type. For example, PCM16 gives "PCM". An
            /// unregistered type, or a value without an entry, gives an empty string, which would
            /// yield choice strings such as " + ".
            /// </summary>
            internal static string GetText<T>(T value)
            {
                // IDictionary.Contains takes the boxed enum value and matches it against the typed
                // keys.
                if (TextCollection.ContainsKey(value.GetType()) && TextCollection[value.GetType()].Contains(value))
                {
                    return TextCollection[value.GetType()][value].ToString();
                }
                return string.Empty;
            }

            /// <summary>
            /// Linear reverse search: returns the first key whose text equals value under string's
            /// ordinal equality. For example, "PCM8" gives PCM8 and "ADPCM" gives AdpcmVolume.
            /// "MDPCM", or any text without an entry, gives default(T).
            /// </summary>
            internal static T Getobject<T>(string value)
            {
                if (TextCollection.ContainsKey(typeof(T)))
                {
                    // The query is deferred and only runs when the loop below enumerates it,
                    // stopping at the first match.
                    var keylist = from key in TextCollection[typeof(T)].Keys.OfType<T>()
                                  where TextCollection[typeof(T)][key].Equals(value)
                                  select key;

                    foreach (T key in keylist)
                    {
                        // Returning inside the loop yields the first match; since the texts are
                        // unique, there is no second match to lose.
                        return key;
                    }
                }
                // The zero value of T, which GetEncodeAlgorithm stores as Head or Tail without any
                // check.
                return default;
            }
        }

        #endregion InitialText

        #endregion Static class static method
    }
}
