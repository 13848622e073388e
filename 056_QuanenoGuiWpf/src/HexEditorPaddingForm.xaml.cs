/*
 * Builds a small fixed-size padding dialog whose text comes from a XAML resource dictionary picked
 * by the thread's current culture. The chosen XAML string is parsed at construction and stored in
 * a dependency property so markup can bind to it, and the window title is bound to one of its
 * entries.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Quaneno.Gui.Wpf.Core;

namespace Quaneno.Gui.Wpf;

public partial class HexEditorPaddingForm : CloseWindow
{
    public ResourceDictionary ResourceDictionary
    {
        get => (ResourceDictionary)GetValue(ResourceDictionaryProperty);
        set => SetValue(ResourceDictionaryProperty, value);
    }

    public static readonly DependencyProperty ResourceDictionaryProperty =
        DependencyProperty.Register("ResourceDictionary", typeof(ResourceDictionary), typeof(HexEditorPaddingForm), new FrameworkPropertyMetadata(null));

    public HexEditorPaddingForm()
    {
        InitializeComponent();
        string lang = Thread.CurrentThread.CurrentCulture.Name;
        Dictionary<string, string> langs = new()
        {
            { "en-US", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Wpf_Core_HexEditorPaddingForm_Ui_Language_en_US },
            { "zh-CN", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Wpf_Core_HexEditorPaddingForm_Ui_Language_zh_CN },
            { "zh-TW", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Wpf_Core_HexEditorPaddingForm_Ui_Language_zh_TW },
        };
        // Cultures other than the three listed, including neutral ones such as plain en, fall back
        // to en-US, so the lookup below cannot miss.
        if (!langs.ContainsKey(lang))
        {
            lang = "en-US";
        }
        ResourceDictionary = XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(langs[lang]))) as ResourceDictionary;
        // The title is read from the loaded dictionary through the converter, with
        // ConverterParameter naming the entry to use.
        this.SetBinding(TitleProperty, new Binding
        {
            Source = ResourceDictionary,
            ConverterParameter = "HexEditorPaddingTitle",
            Converter = new ResourceDictionaryToStringConverter(),
        });
        FontFamily = HexEditorSettings.FontFamily;
        FontSize = 12;
        MinHeight = 160;
        MinWidth = 265;
        // Height and width start at the minimums set just above, and NoResize keeps the dialog at
        // that size.
        Height = MinHeight;
        Width = MinWidth;
        ResizeMode = ResizeMode.NoResize;
        ShowInTaskbar = false;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        Background = new SolidColorBrush(GuiFactory.StringToColor("#FFF0F0F0"));
    }
}
