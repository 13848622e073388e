/*
 * Builds the hex editor's Clear dialog window. It picks a XAML resource dictionary of UI strings
 * by the current thread culture, falling back to en-US, and parses it at run time. The window
 * title is bound to the "HexEditorClearTitle" entry of that dictionary. The rest of the
 * constructor fixes the font, size and look, so the dialog opens at its minimum size and cannot be
 * resized.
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

/// <summary>
/// The hex editor's Clear dialog: asks for the value that fills the new buffer. Built like
/// HexEditorPaddingForm, with its own language resources.
/// </summary>
public partial class HexEditorClearForm : CloseWindow
{
    /// <summary>
    /// Holds the parsed language dictionary so that bindings can read UI strings from it.
    /// </summary>
    public ResourceDictionary ResourceDictionary
    {
        get => (ResourceDictionary)GetValue(ResourceDictionaryProperty);
        set => SetValue(ResourceDictionaryProperty, value);
    }

    public static readonly DependencyProperty ResourceDictionaryProperty =
        DependencyProperty.Register("ResourceDictionary", typeof(ResourceDictionary), typeof(HexEditorClearForm), new FrameworkPropertyMetadata(null));

    public HexEditorClearForm()
    {
        InitializeComponent();
        // The full culture name, such as "zh-TW", is the key. Any other culture, including neutral
        // names such as "zh", falls back to en-US.
        string lang = Thread.CurrentThread.CurrentCulture.Name;
        Dictionary<string, string> langs = new()
        {
            { "en-US", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Wpf_Core_HexEditorClearForm_Ui_Language_en_US },
            { "zh-CN", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Wpf_Core_HexEditorClearForm_Ui_Language_zh_CN },
            { "zh-TW", Quaneno.Gui.Properties.Resources.Quaneno_Gui_Wpf_Core_HexEditorClearForm_Ui_Language_zh_TW },
        };
        if (!langs.ContainsKey(lang))
        {
            lang = "en-US";
        }
        // The resource text is XAML markup, encoded as UTF-8 and loaded. The as-cast gives null if
        // the root element is not a ResourceDictionary.
        ResourceDictionary = XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(langs[lang]))) as ResourceDictionary;
        // The title is bound rather than copied, with the dictionary key passed as the converter
        // parameter.
        this.SetBinding(TitleProperty, new Binding
        {
            Source = ResourceDictionary,
            ConverterParameter = "HexEditorClearTitle",
            Converter = new ResourceDictionaryToStringConverter(),
        });
        FontFamily = HexEditorSettings.FontFamily;
        FontSize = 12;
        MinHeight = 130;
        MinWidth = 265;
        // The size starts at the minimums, and NoResize keeps it there.
        Height = MinHeight;
        Width = MinWidth;
        ResizeMode = ResizeMode.NoResize;
        ShowInTaskbar = false;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        Background = new SolidColorBrush(GuiFactory.StringToColor("#FFF0F0F0"));
    }
}
