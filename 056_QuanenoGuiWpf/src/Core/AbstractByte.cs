using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.Gui.Wpf.Core;

/// <summary>
/// One byte cell of the hex editor, drawn by the derived class in OnRender. The HexEditor binds
/// the byte, its position in the file and the selection state; the "Parent" properties carry the
/// editor's fonts and brushes. Text, Foreground and Background are computed from them: the text
/// and foreground by the converters the derived class supplies, the background here.
/// </summary>
public abstract class AbstractByte : FrameworkElement, IByteControl
{
    public static readonly DependencyProperty FontFamilyProperty = TextElement.FontFamilyProperty.AddOwner(typeof(AbstractByte),
        new FrameworkPropertyMetadata(SystemFonts.MessageFontFamily, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty FontStyleProperty = TextElement.FontStyleProperty.AddOwner(typeof(AbstractByte),
        new FrameworkPropertyMetadata(SystemFonts.MessageFontStyle, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty FontStretchProperty = TextElement.FontStretchProperty.AddOwner(typeof(AbstractByte),
        new FrameworkPropertyMetadata(FontStretches.Normal, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty FontSizeProperty = TextElement.FontSizeProperty.AddOwner(typeof(AbstractByte),
        new FrameworkPropertyMetadata(SystemFonts.MessageFontSize, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty ParentFontWeightProperty = Register("ParentFontWeight", typeof(FontWeight), FontWeights.Normal);
    public static readonly DependencyProperty ParentForegroundContrastProperty = Register("ParentForegroundContrast", typeof(Brush), Brushes.White);
    public static readonly DependencyProperty ParentForegroundProperty = Register("ParentForeground", typeof(Brush), Brushes.Black);
    public static readonly DependencyProperty ParentForegroundSecondColorProperty = Register("ParentForegroundSecondColor", typeof(Brush), Brushes.Blue);
    public static readonly DependencyProperty ParentAllowAutoHightLighSelectionByteProperty = Register("ParentAllowAutoHightLighSelectionByte", typeof(bool), true);
    public static readonly DependencyProperty ParentSelectionByteProperty = Register("ParentSelectionByte", typeof(byte?), null);
    public static readonly DependencyProperty ParentSelectionFirstColorProperty = Register("ParentSelectionFirstColor", typeof(Brush), Brushes.CornflowerBlue);
    public static readonly DependencyProperty ParentSelectionSecondColorProperty = Register("ParentSelectionSecondColor", typeof(Brush), Brushes.LightSteelBlue);
    public static readonly DependencyProperty ParentHighLightColorProperty = Register("ParentHighLightColor", typeof(Brush), Brushes.Gold);
    public static readonly DependencyProperty ParentByteModifiedColorProperty = Register("ParentByteModifiedColor", typeof(Brush), Brushes.DarkGray);
    public static readonly DependencyProperty ParentByteDeletedColorProperty = Register("ParentByteDeletedColor", typeof(Brush), Brushes.Red);
    public static readonly DependencyProperty ParentMouseOverColorProperty = Register("ParentMouseOverColor", typeof(Brush), Brushes.LightSkyBlue);
    public static readonly DependencyProperty ParentAutoHighLiteSelectionByteBrushProperty = Register("ParentAutoHighLiteSelectionByteBrush", typeof(Brush), Brushes.LightBlue);

    public static readonly DependencyProperty ByteProperty = Register("Byte", typeof(byte?), null);
    public static readonly DependencyProperty IsModifiedProperty = Register("IsModified", typeof(bool), false);
    public static readonly DependencyProperty BytePositionInFileProperty = Register("BytePositionInFile", typeof(long), -1L);
    public static readonly DependencyProperty LengthProperty = Register("Length", typeof(long), 0L);
    public static readonly DependencyProperty IsSelectedProperty = Register("IsSelected", typeof(bool), false);
    public static readonly DependencyProperty IsSelectingProperty = Register("IsSelecting", typeof(bool), false);
    public static readonly DependencyProperty CaretIsHexByteProperty = Register("CaretIsHexByte", typeof(bool), true);
    public static readonly DependencyProperty IsMouseEnterProperty = Register("IsMouseEnter", typeof(bool), false);
    public static readonly DependencyProperty IsHighLightProperty = Register("IsHighLight", typeof(bool), false);
    public static readonly DependencyProperty ActionProperty = Register("Action", typeof(ByteAction), ByteAction.Nothing);

    public static readonly DependencyProperty TextProperty = Register("Text", typeof(string), string.Empty);
    public static readonly DependencyProperty ForegroundProperty = Register("Foreground", typeof(Brush), Brushes.Black);
    public static readonly DependencyProperty BackgroundProperty = Register("Background", typeof(Brush), Brushes.Transparent);

    private static DependencyProperty Register(string name, Type type, object defaultValue)
    {
        return DependencyProperty.Register(name, type, typeof(AbstractByte),
            new FrameworkPropertyMetadata(defaultValue, FrameworkPropertyMetadataOptions.AffectsRender,
                (d, e) => ((AbstractByte)d).PropertyChanged?.Invoke(d, new PropertyChangedEventArgs(e.Property.Name))));
    }

    protected AbstractByte()
    {
        SetBinding(TextProperty, SelfMultiBinding(GenerateTextConverter, null, ByteProperty, BytePositionInFileProperty, LengthProperty));
        SetBinding(ForegroundProperty, SelfMultiBinding(GenerateForegroundConverter, null, IsSelectedProperty, IsHighLightProperty, ActionProperty,
            BytePositionInFileProperty, ParentForegroundContrastProperty, ParentForegroundProperty, ParentForegroundSecondColorProperty, CaretIsHexByteProperty));
        SetBinding(BackgroundProperty, SelfMultiBinding(new BackgroundConverter(), GenerateCaretIsHexByteToBackgroundConverter, IsSelectedProperty, CaretIsHexByteProperty,
            ActionProperty, IsModifiedProperty, IsHighLightProperty, IsMouseEnterProperty, ParentAllowAutoHightLighSelectionByteProperty, ParentSelectionByteProperty,
            ByteProperty, ParentSelectionFirstColorProperty, ParentSelectionSecondColorProperty, ParentByteDeletedColorProperty, ParentByteModifiedColorProperty,
            ParentHighLightColorProperty, ParentMouseOverColorProperty, ParentAutoHighLiteSelectionByteBrushProperty));
    }

    /// <summary>
    /// A MultiBinding over this cell's own properties; caretConverter, when given, converts the
    /// CaretIsHexByte value on its way in.
    /// </summary>
    private MultiBinding SelfMultiBinding(IMultiValueConverter converter, IValueConverter caretConverter, params DependencyProperty[] properties)
    {
        var binding = new MultiBinding { Converter = converter, Mode = BindingMode.OneWay };
        foreach (var property in properties)
        {
            binding.Bindings.Add(new Binding
            {
                Path = new PropertyPath(property),
                Source = this,
                Mode = BindingMode.OneWay,
                Converter = property == CaretIsHexByteProperty ? caretConverter : null
            });
        }
        return binding;
    }

    /// <summary>
    /// True for a cell of the hex column, false for one of the text column.
    /// </summary>
    public abstract bool IsHexByte { get; }

    /// <summary>
    /// Foreground from: IsSelected, IsHighLight, Action, BytePositionInFile, the contrast, normal
    /// and second foreground brushes, CaretIsHexByte.
    /// </summary>
    protected abstract IMultiValueConverter GenerateForegroundConverter { get; }

    /// <summary>
    /// Text from: Byte, BytePositionInFile, Length.
    /// </summary>
    protected abstract IMultiValueConverter GenerateTextConverter { get; }

    /// <summary>
    /// Turns CaretIsHexByte into "the caret is in this cell's column" for the background; none
    /// for a hex cell.
    /// </summary>
    protected virtual IValueConverter GenerateCaretIsHexByteToBackgroundConverter => null;

    public abstract void Clear();

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Set while code (not the user) changes the cell.
    /// </summary>
    public bool InternalChange { get; set; }

    public bool ReadOnlyMode { get; set; }

    public byte? Byte
    {
        get => (byte?)GetValue(ByteProperty);
        set => SetValue(ByteProperty, value);
    }

    public bool IsModified
    {
        get => (bool)GetValue(IsModifiedProperty);
        set => SetValue(IsModifiedProperty, value);
    }

    public long BytePositionInFile
    {
        get => (long)GetValue(BytePositionInFileProperty);
        set => SetValue(BytePositionInFileProperty, value);
    }

    public long Length
    {
        get => (long)GetValue(LengthProperty);
        set => SetValue(LengthProperty, value);
    }

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public bool IsSelecting
    {
        get => (bool)GetValue(IsSelectingProperty);
        set => SetValue(IsSelectingProperty, value);
    }

    public bool CaretIsHexByte
    {
        get => (bool)GetValue(CaretIsHexByteProperty);
        set => SetValue(CaretIsHexByteProperty, value);
    }

    /// <summary>
    /// True while the pointer is over the cell.
    /// </summary>
    public bool IsMouseEnter
    {
        get => (bool)GetValue(IsMouseEnterProperty);
        set => SetValue(IsMouseEnterProperty, value);
    }

    public bool IsHighLight
    {
        get => (bool)GetValue(IsHighLightProperty);
        set => SetValue(IsHighLightProperty, value);
    }

    public ByteAction Action
    {
        get => (ByteAction)GetValue(ActionProperty);
        set => SetValue(ActionProperty, value);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public Brush Foreground
    {
        get => (Brush)GetValue(ForegroundProperty);
        set => SetValue(ForegroundProperty, value);
    }

    public Brush Background
    {
        get => (Brush)GetValue(BackgroundProperty);
        set => SetValue(BackgroundProperty, value);
    }

    public FontFamily FontFamily
    {
        get => (FontFamily)GetValue(FontFamilyProperty);
        set => SetValue(FontFamilyProperty, value);
    }

    public FontStyle FontStyle
    {
        get => (FontStyle)GetValue(FontStyleProperty);
        set => SetValue(FontStyleProperty, value);
    }

    public FontStretch FontStretch
    {
        get => (FontStretch)GetValue(FontStretchProperty);
        set => SetValue(FontStretchProperty, value);
    }

    public double FontSize
    {
        get => (double)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    /// <summary>
    /// The cells draw with the editor's font weight.
    /// </summary>
    public FontWeight FontWeight => (FontWeight)GetValue(ParentFontWeightProperty);

    protected override void OnMouseEnter(MouseEventArgs e)
    {
        IsMouseEnter = true;
        base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
        IsMouseEnter = false;
        base.OnMouseLeave(e);
    }

    /// <summary>
    /// Background, first match wins: selection (first colour when the caret is in this cell's
    /// column, second otherwise), deleted, modified or added, highlight, pointer over, the byte
    /// equal to the auto-highlighted selection byte; else transparent (still hit-testable).
    /// </summary>
    private class BackgroundConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 16)
            {
                return Brushes.Transparent;
            }

            bool Flag(int i) => values[i] is bool value && value;
            Brush BrushAt(int i) => values[i] as Brush ?? Brushes.Transparent;

            var action = values[2] is ByteAction byteAction ? byteAction : ByteAction.Nothing;
            if (Flag(0)) return Flag(1) ? BrushAt(9) : BrushAt(10);
            if (action == ByteAction.Deleted) return BrushAt(11);
            if (Flag(3) || action == ByteAction.Added) return BrushAt(12);
            if (Flag(4)) return BrushAt(13);
            if (Flag(5)) return BrushAt(14);
            if (Flag(6) && values[7] is byte selectionByte && values[8] is byte value && selectionByte == value) return BrushAt(15);
            return Brushes.Transparent;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => null;
    }
}
