/*
 * Shows a window whose DataContext is an EncodeAlgorithmMappingViewModel set up with a list of
 * source chip families and one target family. It exposes that view model's
 * MappingEncodeAlgorithms, and a ChipFamily worked out from the view model's apply flags. The
 * public constructor accepts only four families and rejects any other before building the UI. Both
 * constructors first load a culture-specific ResourceDictionary from a XAML string resource and
 * bind the title to it, then create and attach the view model.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Quaneno.Gui.Properties;

namespace Quaneno.Gui.Wpf
{
    /// <summary>
    /// EncodeAlgorithmMappingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EncodeAlgorithmMappingWindow : Window
    {
        /// <summary>
        /// Holds the dictionary parsed in InitializeLanguage, which is also the source of the Title
        /// binding set there.
        /// </summary>
        public static readonly DependencyProperty ResourceDictionaryProperty =
            DependencyProperty.Register("ResourceDictionary", typeof(ResourceDictionary),
                typeof(EncodeAlgorithmMappingWindow), new FrameworkPropertyMetadata());

        public ResourceDictionary ResourceDictionary
        {
            get => (ResourceDictionary)GetValue(ResourceDictionaryProperty);
            set => SetValue(ResourceDictionaryProperty, value);
        }

        /// <summary>
        /// Families the public constructor accepts, both for every source and for the target.
        /// </summary>
        private readonly ICollection<ChipFamily> IsSupportChipFamily =
            new List<ChipFamily>() { ChipFamily.NBxE0904, ChipFamily.NBxE0908, ChipFamily.NBxE1008, ChipFamily.NBxB1008 };

        private readonly EncodeAlgorithmMappingViewModel vm;

        /// <summary>
        /// Uses a fixed NBxE1008 source and NBxE0908 target, and skips the support check that the
        /// public constructor makes.
        /// </summary>
        internal EncodeAlgorithmMappingWindow()
        {
            InitializeComponent();
            InitializeLanguage();
            vm = new EncodeAlgorithmMappingViewModel();
            var sources = new List<ChipFamily> { ChipFamily.NBxE1008 };
            var target = ChipFamily.NBxE0908;
            vm.Initialize(sources, target);
            DataContext = vm;
        }

        /// <summary>
        /// Initialize new instance
        /// </summary>
        /// <param name="sources">source chipFamily series</param>
        /// <param name="target">target chipFamily series</param>
        public EncodeAlgorithmMappingWindow(List<ChipFamily> sources, ChipFamily target)
        {
            // Runs before InitializeComponent, so an unsupported family throws without loading the
            // XAML. Each source and the target must appear in IsSupportChipFamily; for example,
            // sources {NBxE1008, NotSet} throw because NotSet is not listed. An empty sources list
            // passes this test, which leaves only the target checked.
            if (sources.Any(value => IsSupportChipFamily.All(chipFamily => value != chipFamily)) ||
                IsSupportChipFamily.All(chipFamily => target != chipFamily))
            {
                throw new Exception("set sources chipFamily not support this function.");
            }
            InitializeComponent();
            InitializeLanguage();
            vm = new EncodeAlgorithmMappingViewModel();
            vm.Initialize(sources, target);
            DataContext = vm;
        }

        /// <summary>
        /// 切换語言
        /// </summary>
        private void InitializeLanguage()
        {
            // Matching is on the exact culture name, so a culture such as en-GB or zh-HK is not in
            // the map and falls back to en-US.
            var systemCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var systemLang = systemCulture.Name;
            var languageMap = new Dictionary<string, string>()
            {
                {"en-US", Properties.Resources.Quaneno_Gui_Wpf_EncodeAlgorithmMappingWindow_Ui_Language_en_US},
                {"zh-CN", Properties.Resources.Quaneno_Gui_Wpf_EncodeAlgorithmMappingWindow_Ui_Language_zh_CN},
                {"zh-TW", Properties.Resources.Quaneno_Gui_Wpf_EncodeAlgorithmMappingWindow_Ui_Language_zh_TW}
            };
            if (!languageMap.ContainsKey(systemLang)) systemLang = "en-US";
            var xaml = languageMap[systemLang];
            var bytes = System.Text.Encoding.UTF8.GetBytes(xaml);
            var stream = new System.IO.MemoryStream(bytes);
            // Each resource string is XAML markup parsed at run time; if its root is not a
            // ResourceDictionary, the as cast leaves the property null.
            ResourceDictionary = System.Windows.Markup.XamlReader.Load(stream) as ResourceDictionary;
            // The title comes from the converter, which is given the dictionary as source and the
            // key "Title" as parameter, not from a fixed string.
            this.SetBinding(TitleProperty, new Binding
            {
                Source = ResourceDictionary,
                ConverterParameter = "Title",
                Converter = new ResourceDictionaryToStringConverter()
            });
        }

        /// <summary> MappingEncodeAlgorithms </summary>
        public Dictionary<ISynthesisEncodeAlgorithm, ISynthesisEncodeAlgorithm> MappingEncodeAlgorithms => vm?.MappingEncodeAlgorithms;

        /// <summary>
        /// When several apply flags are set, the first match in this order wins: Nx1, Ny5d, Ny6,
        /// Valratra; none set gives NotSet.
        /// </summary>
        public ChipFamily ChipFamily
        {
            get
            {
                if (vm != null)
                {
                    if (vm.ApplyNx1) return ChipFamily.NBxB1008;
                    if (vm.ApplyNy5d) return ChipFamily.NBxE0904;
                    if (vm.ApplyNy6) return ChipFamily.NBxE0908;
                    if (vm.ApplyValratra) return ChipFamily.NBxE1008;
                }
                return ChipFamily.NotSet;
            }
        }
    }
}
