/*
 * Shows the DataContext's data as a hex view with three parts: an offset column, sixteen hex cells
 * per row and sixteen character cells per row, under a fixed column header. The control's height
 * and LineHeight set MaxVisibleLine. Each change of MaxVisibleLine calls RefreshView, which adds
 * rows until that many exist. Every new cell is bound to ViewBuffer and EditBuffer on the control
 * and to StartOffset, Length, SelectStart, SelectEnd and related properties on the DataContext,
 * through the private converters below. Keyboard and mouse input is not acted on here. Events from
 * the global KeyboardHook and MouseHook, and the control's own mouse events, are passed as
 * (control, args) tuples to the internal ICommand properties, with timers throttling repeated
 * direction keys and drag moves. Dispose detaches the keyboard hook and is wired to the owning
 * window's Closed event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using Quaneno.Gui.Properties;
using Quaneno.Gui.Wpf.Core;

namespace Quaneno.Gui.Wpf
{
    public partial class HexEditor : UserControl, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Number of columns per visual group: AddByteSpacer inserts a 6-pixel gap before every
        /// column index divisible by this value except 0, so the 16 columns appear as two groups of
        /// eight.
        /// </summary>
        private const int BYTE_SPACER_GROUP = 8;

        /// <summary>
        /// Receives the localized UI strings that the constructor parses from a XAML resource
        /// chosen by the current culture.
        /// </summary>
        public static readonly DependencyProperty ResourceDictionaryProperty = DependencyProperty.Register("ResourceDictionary",
            typeof(ResourceDictionary), typeof(HexEditor), new FrameworkPropertyMetadata());

        /// <summary>
        /// Height in pixels of one row. The SizeChanged handler divides the free height by it to
        /// get MaxVisibleLine, and it is bound to the Height of header labels, offset lines and
        /// data row panels. The default is 18.
        /// </summary>
        public static readonly DependencyProperty LineHeightProperty =
            DependencyProperty.Register("LineHeight", typeof(double), typeof(HexEditor), new FrameworkPropertyMetadata(18.0));

        /// <summary>
        /// Foreground brush of the offset column and the hex header labels, applied through
        /// FastTextLineBindingCollection and UpdateHeader.
        /// </summary>
        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        public static readonly DependencyProperty ForegroundOffSetHeaderColorProperty =
            DependencyProperty.Register("ForegroundOffSetHeaderColor", typeof(Brush), typeof(HexEditor), new FrameworkPropertyMetadata(Brushes.Gray));
        
        /// <summary>
        /// This brush and the brush and color properties below are pushed into every byte cell by
        /// the one-way bindings in ByteBindingCollection, so changing one restyles all existing
        /// cells.
        /// </summary>
        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        public static readonly DependencyProperty AutoHighLiteSelectionByteBrushProperty =
            DependencyProperty.Register("AutoHighLiteSelectionByteBrush", typeof(Brush), typeof(HexEditor), new FrameworkPropertyMetadata(Brushes.LightBlue));

        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        public static readonly DependencyProperty SelectionFirstColorProperty =
            DependencyProperty.Register("SelectionFirstColor", typeof(Brush), typeof(HexEditor), new FrameworkPropertyMetadata(Brushes.CornflowerBlue));

        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        public static readonly DependencyProperty ByteModifiedColorProperty =
            DependencyProperty.Register("ByteModifiedColor", typeof(Brush), typeof(HexEditor), new FrameworkPropertyMetadata(Brushes.DarkGray));

        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        public static readonly DependencyProperty ForegroundContrastProperty =
            DependencyProperty.Register("ForegroundContrast", typeof(Brush), typeof(HexEditor), new FrameworkPropertyMetadata(Brushes.White));

        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        public static readonly DependencyProperty SelectionSecondColorProperty =
            DependencyProperty.Register("SelectionSecondColor", typeof(Brush), typeof(HexEditor), new FrameworkPropertyMetadata(Brushes.LightSteelBlue));

        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        public static readonly DependencyProperty HighLightColorProperty =
            DependencyProperty.Register("HighLightColor", typeof(Brush), typeof(HexEditor), new FrameworkPropertyMetadata(Brushes.Gold));

        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        public static readonly DependencyProperty ByteDeletedColorProperty =
            DependencyProperty.Register("ByteDeletedColor", typeof(Brush), typeof(HexEditor), new FrameworkPropertyMetadata(Brushes.Red));

        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        public static readonly DependencyProperty ForegroundSecondColorProperty =
            DependencyProperty.Register("ForegroundSecondColor", typeof(Brush), typeof(HexEditor), new FrameworkPropertyMetadata(Brushes.Black));

        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        public static readonly DependencyProperty MouseOverColorProperty =
            DependencyProperty.Register("MouseOverColor", typeof(Brush), typeof(HexEditor), new FrameworkPropertyMetadata(Brushes.LightSkyBlue));

        /// <summary>
        /// Number of rows that fit in the data area, written only by the SizeChanged handler. The
        /// change callback calls RefreshView only when the new value differs from the old one, so
        /// the rows are extended as the control grows.
        /// </summary>
        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        private static readonly DependencyProperty MaxVisibleLineProperty = DependencyProperty.Register("MaxVisibleLine", typeof(int),
            typeof(HexEditor), new FrameworkPropertyMetadata(0, (d, e) =>
            {
                if (!e.NewValue.Equals(e.OldValue))
                {
                    var hexEditor = d as HexEditor;
                    // The cast yields null for any other DependencyObject, and the
                    // null-conditional call then does nothing.
                    hexEditor?.RefreshView();
                }
            }));

        /// <summary>
        /// Bytes of the visible window. The cell at row r and column c reads index r * 16 + c
        /// through ByteConverter. Because the cells bind to this property, only assigning a new
        /// array updates them; changing elements of the current array in place raises no change
        /// notification.
        /// </summary>
        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        private static readonly DependencyProperty ViewBufferProperty =
            DependencyProperty.Register("ViewBuffer", typeof(byte[]), typeof(HexEditor), new FrameworkPropertyMetadata());

        /// <summary>
        /// Per-byte modified flags with the same r * 16 + c indexing as ViewBuffer, read through
        /// IsModifiedConverter into each cell's IsModified.
        /// </summary>
        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        private static readonly DependencyProperty EditBufferProperty =
             DependencyProperty.Register("EditBuffer", typeof(bool[]), typeof(HexEditor), new FrameworkPropertyMetadata());

        /// <summary>
        /// Receives (control, MouseWheelEventArgs) from OnMouseWheel. Like the other command
        /// properties below, it is run only when it is set and its CanExecute returns true for the
        /// same tuple.
        /// </summary>
        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        private static readonly DependencyProperty MouseWheelCommandProperty =
            DependencyProperty.Register("MouseWheelCommand", typeof(ICommand), typeof(HexEditor), new FrameworkPropertyMetadata());

        /// <summary>
        /// Receives (control, MouseDownInformation) from OnMouseDown, where the information carries
        /// the keys held at that moment.
        /// </summary>
        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        private static readonly DependencyProperty MouseDownCommandProperty =
            DependencyProperty.Register("MouseDownCommand", typeof(ICommand), typeof(HexEditor), new FrameworkPropertyMetadata());

        /// <summary>
        /// Receives (control, MouseMoveInformation) from MouseMovHold during a left-button drag
        /// tracked through the global mouse hook.
        /// </summary>
        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        private static readonly DependencyProperty MouseMoveCommandProperty =
            DependencyProperty.Register("MouseMoveCommand", typeof(ICommand), typeof(HexEditor), new FrameworkPropertyMetadata());

        /// <summary>
        /// Receives (control, MouseHook.MouseEventArgs) from the global mouse-up handler, which is
        /// only subscribed while the left button is down.
        /// </summary>
        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        private static readonly DependencyProperty MouseUpCommandProperty =
            DependencyProperty.Register("MouseUpCommand", typeof(ICommand), typeof(HexEditor), new FrameworkPropertyMetadata());

        /// <summary>
        /// Receives (control, KeyboardHook.KeyEventArgs) for key presses from the global keyboard
        /// hook. Direction keys are throttled by DirectionAllow.
        /// </summary>
        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        private static readonly DependencyProperty KeyboardDownCommandProperty =
            DependencyProperty.Register("KeyboardDownCommand", typeof(ICommand), typeof(HexEditor), new FrameworkPropertyMetadata());

        /// <summary>
        /// Receives (control, KeyboardHook.KeyEventArgs) for every key release reported by the
        /// global keyboard hook.
        /// </summary>
        [SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        private static readonly DependencyProperty KeyboardUpCommandProperty =
            DependencyProperty.Register("KeyboardUpCommand", typeof(ICommand), typeof(HexEditor), new FrameworkPropertyMetadata());

        public ResourceDictionary ResourceDictionary
        {
            get => (ResourceDictionary)GetValue(ResourceDictionaryProperty);
            set => SetValue(ResourceDictionaryProperty, value);
        }

        /// <summary>
        /// Plain CLR property that every cell reads through a one-way binding to its
        /// ParentSelectionByte property. Null means no byte value is set.
        /// </summary>
        internal byte? SelectionByte { get; set; }

        public double LineHeight
        {
            get => (double)GetValue(LineHeightProperty);
            set => SetValue(LineHeightProperty, value);
        }

        public Brush ForegroundOffSetHeaderColor
        {
            get => (Brush)GetValue(ForegroundOffSetHeaderColorProperty);
            set => SetValue(ForegroundOffSetHeaderColorProperty, value);
        }

        public Brush AutoHighLiteSelectionByteBrush
        {
            get => (Brush)GetValue(AutoHighLiteSelectionByteBrushProperty);
            set => SetValue(AutoHighLiteSelectionByteBrushProperty, value);
        }

        public Brush SelectionFirstColor
        {
            get => (Brush)GetValue(SelectionFirstColorProperty);
            set => SetValue(SelectionFirstColorProperty, value);
        }

        public Brush ByteModifiedColor
        {
            get => (Brush)GetValue(ByteModifiedColorProperty);
            set => SetValue(ByteModifiedColorProperty, value);
        }

        public Brush ForegroundContrast
        {
            get => (Brush)GetValue(ForegroundContrastProperty);
            set => SetValue(ForegroundContrastProperty, value);
        }

        public Brush SelectionSecondColor
        {
            get => (Brush)GetValue(SelectionSecondColorProperty);
            set => SetValue(SelectionSecondColorProperty, value);
        }

        public Brush HighLightColor
        {
            get => (Brush)GetValue(HighLightColorProperty);
            set => SetValue(HighLightColorProperty, value);
        }

        public Brush ByteDeletedColor
        {
            get => (Brush)GetValue(ByteDeletedColorProperty);
            set => SetValue(ByteDeletedColorProperty, value);
        }

        public Brush ForegroundSecondColor
        {
            get => (Brush)GetValue(ForegroundSecondColorProperty);
            set => SetValue(ForegroundSecondColorProperty, value);
        }

        public Brush MouseOverColor
        {
            get => (Brush)GetValue(MouseOverColorProperty);
            set => SetValue(MouseOverColorProperty, value);
        }

        internal int MaxVisibleLine
        {
            get => (int)GetValue(MaxVisibleLineProperty);
            set => SetValue(MaxVisibleLineProperty, value);
        }

        internal byte[] ViewBuffer
        {
            get => (byte[])GetValue(ViewBufferProperty);
            set => SetValue(ViewBufferProperty, value);
        }

        internal bool[] EditBuffer
        {
            get => (bool[])GetValue(EditBufferProperty);
            set => SetValue(EditBufferProperty, value);
        }

        internal ICommand MouseWheelCommand
        {
            get => (ICommand)GetValue(MouseWheelCommandProperty);
            set => SetValue(MouseWheelCommandProperty, value);
        }

        internal ICommand MouseDownCommand
        {
            get => (ICommand)GetValue(MouseDownCommandProperty);
            set => SetValue(MouseDownCommandProperty, value);
        }

        internal ICommand MouseMoveCommand
        {
            get => (ICommand)GetValue(MouseMoveCommandProperty);
            set => SetValue(MouseMoveCommandProperty, value);
        }

        internal ICommand MouseUpCommand
        {
            get => (ICommand)GetValue(MouseUpCommandProperty);
            set => SetValue(MouseUpCommandProperty, value);
        }

        internal ICommand KeyboardDownCommand
        {
            get => (ICommand)GetValue(KeyboardDownCommandProperty);
            set => SetValue(KeyboardDownCommandProperty, value);
        }

        internal ICommand KeyboardUpCommand
        {
            get => (ICommand)GetValue(KeyboardUpCommandProperty);
            set => SetValue(KeyboardUpCommandProperty, value);
        }

        /// <summary>
        /// Forwarded to each cell's ParentAllowAutoHightLighSelectionByte through
        /// ByteBindingCollection.
        /// </summary>
        public bool AllowAutoHightLighSelectionByte { get; set; } = true;

        /// <summary>
        /// One-shot timer that starts disabled. MouseMovHold arms it after clearing OffsetAllow,
        /// and MouseOffsetHold sets the flag back and disarms it.
        /// </summary>
        protected Timer MouseOffsetTimer { get; }

        /// <summary>
        /// Delay in milliseconds before OffsetAllow is restored after a drag report has used it.
        /// </summary>
        protected int MouseOffsetTimerout = 80;

        /// <summary>
        /// Keys currently held according to the global keyboard hook, kept free of duplicates. It
        /// is handed to MouseDownInformation so mouse-down handling can see modifier keys.
        /// </summary>
        protected List<Key> MultiKeys { get; } = new List<Key>();

        /// <summary>
        /// Buttons pressed over this control and not yet released. The presence of Left decides
        /// whether the global mouse hook is attached for drag tracking and when it is detached
        /// again.
        /// </summary>
        protected List<MouseButton> MultiMouseButtons { get; } = new List<MouseButton>();

        /// <summary>
        /// True when the next drag report may carry offset permission in its MouseMoveInformation.
        /// It is cleared after each permitted report and restored by MouseOffsetHold or by
        /// mouse-up.
        /// </summary>
        protected bool OffsetAllow { get; private set; } = true;

        public HexEditor()
        {
            // Must run first, because the handlers and UpdateHeader below use the named panels
            // created by the XAML.
            this.InitializeComponent();

            /* Getting the Culture Resource */
            var activeCulture = Thread.CurrentThread.CurrentCulture.Name;
            // Maps supported culture names to the XAML text of their resource dictionaries. Any
            // other culture, for example "de-DE", falls back to "en-US" in the check below.
            var cultureFiles = new Dictionary<string, string> {
                { "en-US", Properties.Resources.Quaneno_Gui_Wpf_Core_HexEditor_Ui_Language_en_US }, { "zh-CN", Properties.Resources.Quaneno_Gui_Wpf_Core_HexEditor_Ui_Language_zh_CN },
                { "zh-TW", Properties.Resources.Quaneno_Gui_Wpf_Core_HexEditor_Ui_Language_zh_TW }
            };
            if (!cultureFiles.ContainsKey(activeCulture))
            {
                activeCulture = "en-US";
            }

            /* Load the culture resource depnding on the culture */
            this.ResourceDictionary = XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(cultureFiles[activeCulture]))) as ResourceDictionary;
            
            // Recomputes how many rows fit whenever the height changes. Width changes are ignored
            // because the row count depends only on height.
            this.SizeChanged += (sender, args) =>
            {
                if (args.HeightChanged)
                {
                    // Example: ActualHeight 400, header 20 and status bar 22 leave 358 pixels.
                    // With LineHeight 18 that is 19.9, which Math.Ceiling below turns into 20
                    // rows, so a partly visible last row is still created.
                    var datastackHeight = this.ActualHeight - this.HexHeaderStackPanel.ActualHeight - this.StatusBarGrid.ActualHeight;
                    // The header and status bar can be taller than the control, for example while
                    // it is being laid out very small. The value is clamped so the row count never
                    // goes negative.
                    if (datastackHeight < 0)
                    {
                        datastackHeight = 0;
                    }

                    var newMaxVisibleLine = Convert.ToInt32(Math.Ceiling(datastackHeight / this.LineHeight));
                    // Setting the property only on a real change avoids the change callback and an
                    // unneeded RefreshView.
                    if (!newMaxVisibleLine.Equals(GetValue(MaxVisibleLineProperty)))
                    {
                        SetValue(MaxVisibleLineProperty, newMaxVisibleLine);
                    }
                }
            };

            // The sender is this control itself. All rows are discarded because their bindings
            // captured the previous DataContext as their Source. RefreshView then rebuilds up to
            // MaxVisibleLine rows bound to the new DataContext. The header panels are left alone
            // because they bind only to the control.
            this.DataContextChanged += (sender, args) =>
            {
                var oldHexEditor = sender as HexEditor;
                if (oldHexEditor != null)
                {
                    oldHexEditor.LinesInfoStackPanel.Children.Clear();
                    oldHexEditor.StringDataStackPanel.Children.Clear();
                    oldHexEditor.HexDataStackPanel.Children.Clear();
                    oldHexEditor.RefreshView();
                }
            };

            // Bindings shared by every hex and character cell, each mapping a cell property to the
            // same-named or Parent-prefixed property of this control. SetByteBinding applies the
            // same Binding instances to each new cell.
            this.ByteBindingCollection = new Dictionary<DependencyProperty, Binding>
            {
                { AbstractByte.FontFamilyProperty, new Binding { Path = new PropertyPath("FontFamily"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.FontStyleProperty, new Binding { Path = new PropertyPath("FontStyle"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.FontStretchProperty, new Binding { Path = new PropertyPath("FontStretch"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.FontSizeProperty, new Binding { Path = new PropertyPath("FontSize"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentFontWeightProperty, new Binding { Path = new PropertyPath("FontWeight"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentForegroundContrastProperty, new Binding { Path = new PropertyPath("ForegroundContrast"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentForegroundProperty, new Binding { Path = new PropertyPath("Foreground"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentForegroundSecondColorProperty, new Binding { Path = new PropertyPath("ForegroundSecondColor"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentAllowAutoHightLighSelectionByteProperty, new Binding { Path = new PropertyPath("AllowAutoHightLighSelectionByte"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentSelectionByteProperty, new Binding { Path = new PropertyPath("SelectionByte"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentSelectionFirstColorProperty, new Binding { Path = new PropertyPath("SelectionFirstColor"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentSelectionSecondColorProperty, new Binding { Path = new PropertyPath("SelectionSecondColor"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentHighLightColorProperty, new Binding { Path = new PropertyPath("HighLightColor"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentByteModifiedColorProperty, new Binding { Path = new PropertyPath("ByteModifiedColor"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentByteDeletedColorProperty, new Binding { Path = new PropertyPath("ByteDeletedColor"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentMouseOverColorProperty, new Binding { Path = new PropertyPath("MouseOverColor"), Source = this, Mode = BindingMode.OneWay } },
                { AbstractByte.ParentAutoHighLiteSelectionByteBrushProperty, new Binding
                {   Path = new PropertyPath("AutoHighLiteSelectionByteBrush"),
                    Source = this,
                    Mode = BindingMode.OneWay } }
            };

            // Bindings applied to each offset-column line so that its font, height and foreground
            // follow the control.
            this.FastTextLineBindingCollection = new Dictionary<DependencyProperty, Binding>
            {
                { FastTextLine.FontFamilyProperty, new Binding { Path = new PropertyPath("FontFamily"), Source = this, Mode = BindingMode.OneWay } },
                { FastTextLine.FontStyleProperty, new Binding { Path = new PropertyPath("FontStyle"), Source = this, Mode = BindingMode.OneWay } },
                { FastTextLine.FontStretchProperty, new Binding { Path = new PropertyPath("FontStretch"), Source = this, Mode = BindingMode.OneWay } },
                { FastTextLine.FontSizeProperty, new Binding { Path = new PropertyPath("FontSize"), Source = this, Mode = BindingMode.OneWay } },
                { FastTextLine.FontWeightProperty, new Binding { Path = new PropertyPath("FontWeight"), Source = this, Mode = BindingMode.OneWay } },
                { HeightProperty, new Binding { Path = new PropertyPath("LineHeight"), Source = this, Mode = BindingMode.OneWay } },
                { FastTextLine.ForegroundProperty, new Binding { Path = new PropertyPath("ForegroundOffSetHeaderColor"), Source = this, Mode = BindingMode.OneWay} }
            };
            
            // Builds the column headers once. They do not depend on the DataContext.
            this.UpdateHeader();

            // A due time and period of -1 create both timers disabled. They are armed later by the
            // key-down and mouse-move paths.
            this.DirectionTimer = new Timer(this.DirectionKeyDownHold, null, -1, -1);
            this.MouseOffsetTimer = new Timer(this.MouseOffsetHold, null, -1, -1);
            // The hook's static events keep a reference to this control until Dispose removes
            // these handlers.
            KeyboardHook.GlobalKeyDown += this.KeyboardHookOnGlobalKeyDown;
            KeyboardHook.GlobalKeyUp += this.KeyboardHookOnGlobalKeyUp;
            KeyboardHook.Enabled = true;
            // Dispose is tied to the owning window closing. Each Loaded event adds another Closed
            // handler, and the _disposedValue flag makes the repeated calls harmless.
            this.Loaded += (sender, e) =>
            {
                var owner = Window.GetWindow(this);
                if (owner != null)
                {
                    owner.Closed += (b, d) => Dispose();
                }
            };
        }

        /// <summary>
        /// Adds any missing offset lines and data rows up to MaxVisibleLine. Rows are never removed
        /// here. When MaxVisibleLine shrinks, extra offset lines collapse through
        /// FastTextLineVisibilityConverter and the data rows stay in place.
        /// </summary>
        public void RefreshView()
        {
            this.UpdateLinesOffSet();
            this.UpdateDataLines();
        }

        private void UpdateHeader()
        {
            // update the HexHeaderStackPanel
            for (var i = this.HexHeaderStackPanel.Children.Count; i < 16; i++)
            {
                AddByteSpacer(this.HexHeaderStackPanel, i);
                // Labels read "00" through "0F", with a fixed width of 20 so they sit above the
                // hex cells.
                var fastTextLine = new FastTextLine(this) { AutoWidth = false, RenderPoint = new Point(2, 0), Text = $"{i:X2}", Width = 20 };
                fastTextLine.SetBinding(FastTextLine.ForegroundProperty, new Binding { Path = new PropertyPath("ForegroundOffSetHeaderColor"), Source = this, Mode = BindingMode.OneWay });
                fastTextLine.SetBinding(HeightProperty, new Binding { Path = new PropertyPath("LineHeight"), Source = this, Mode = BindingMode.OneWay });
                this.HexHeaderStackPanel.Children.Add(fastTextLine);
            }

            // update StringHeaderStackPanel
            for (var i = this.StringHeaderStackPanel.Children.Count; i < 16; i++)
            {
                AddByteSpacer(this.StringHeaderStackPanel, i);
                // The character header uses single-digit labels of width 12 with a transparent
                // foreground. The header strip gets a row's height and column widths but shows no
                // text.
                var fastTextLine = new FastTextLine(this) { AutoWidth = false, RenderPoint = new Point(2, 0), Text = $"{i:X}", Width = 12, Foreground = Brushes.Transparent };
                fastTextLine.SetBinding(HeightProperty, new Binding { Path = new PropertyPath("LineHeight"), Source = this, Mode = BindingMode.OneWay });
                this.StringHeaderStackPanel.Children.Add(fastTextLine);
            }
        }

        /// <summary>
        /// Adds offset-column lines until there are MaxVisibleLine of them. Each line's text and
        /// visibility come from bindings, so existing lines update without being rebuilt.
        /// </summary>
        private void UpdateLinesOffSet()
        {
            // add lines on demand
            var boundaryLine = this.MaxVisibleLine;
            var existingLine = this.LinesInfoStackPanel.Children.Count;
            // A DataContext is required because the text binding uses it as its Source. Without
            // one, nothing is added until RefreshView runs again after the DataContext changes.
            if (existingLine < boundaryLine && this.DataContext != null)
            {
                // The child count read inside the loop grows by one per iteration, because the
                // line is added at the end of the body. Each line therefore gets its own row index
                // as a converter parameter.
                for (var i = 0; i < boundaryLine - existingLine; i++)
                {
                    var fastTextLine = new FastTextLine(this) { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center };

                    // visibility and maxVisibale converter binding
                    fastTextLine.SetBinding(
                        VisibilityProperty,
                        new Binding
                        {
                            Path = new PropertyPath("MaxVisibleLine"),
                            Source = this,
                            Mode = BindingMode.OneWay,
                            Converter = new FastTextLineVisibilityConverter(),
                            ConverterParameter = this.LinesInfoStackPanel.Children.Count
                        });

                    // text and linenumber converter binding
                    var textMultiBinding = new MultiBinding
                                            {
                                                Converter = new FastTextLineTextConverter(),
                                                ConverterParameter = new object[] { this.LinesInfoStackPanel.Children.Count, 16 }
                                            };
                    textMultiBinding.Bindings.Add(
                        new Binding
                        {
                            Path = new PropertyPath("IsOpen"),
                            Source = this.DataContext,
                            Mode = BindingMode.OneWay
                        });
                    textMultiBinding.Bindings.Add(
                        new Binding
                        {
                            Path = new PropertyPath("ByteShiftLeft"),
                            Source = this.DataContext,
                            Mode = BindingMode.OneWay
                        });
                    textMultiBinding.Bindings.Add(
                        new Binding
                        {
                            Path = new PropertyPath("Offset"),
                            Source = this.DataContext,
                            Mode = BindingMode.OneWay
                        });
                    textMultiBinding.Bindings.Add(
                        new Binding
                        {
                            Path = new PropertyPath("Length"),
                            Source = this.DataContext,
                            Mode = BindingMode.OneWay
                        });
                    // The line's text comes from the converter's formatted address, or an empty
                    // string when no address applies.
                    fastTextLine.SetBinding(FastTextLine.TextProperty, textMultiBinding);

                    // add all layout properties
                    foreach (var item in this.FastTextLineBindingCollection)
                    {
                        // Layout bindings are applied after the content bindings. The Height entry
                        // here ties each line to LineHeight.
                        fastTextLine.SetBinding(item.Key, item.Value);
                    }

                    this.LinesInfoStackPanel.Children.Add(fastTextLine);
                }
            }
        }

        /// <summary>
        /// Adds a 6-pixel spacer before columns 8, 16 and so on. For example, column 8 gets one,
        /// while columns 0 and 7 do not. The callers only pass 0 to 15, so each row gets exactly
        /// one spacer.
        /// </summary>
        private static void AddByteSpacer(Panel stack, int colomn)
        {
            if (colomn % BYTE_SPACER_GROUP == 0 && colomn > 0)
            {
                // spacer between byte collection 
                stack.Children.Add(new TextBlock { Width = 6 });
            }
        }

        /// <summary>
        /// Builds data rows in pairs, one character row and one hex row, until each panel holds
        /// MaxVisibleLine rows, provided a DataContext exists. Every cell's bindings are fixed at
        /// creation by its row and column index.
        /// </summary>
        private void UpdateDataLines()
        {
            // add stack panels on demand
            for (var rows = this.StringDataStackPanel.Children.Count; rows < this.MaxVisibleLine && this.DataContext != null; rows++)
            {
                // string part
                var stack = new StackPanel { Orientation = Orientation.Horizontal };
                stack.SetBinding(HeightProperty, new Binding { Path = new PropertyPath("LineHeight"), Source = this, Mode = BindingMode.OneWay });
                for (var colomn = 0; colomn < 16; colomn++)
                {
                    // The spacer goes in before the cell, so column 8 starts the second group
                    // after the gap.
                    AddByteSpacer(stack, colomn);
                    var stringbyte = new StringByte();
                    // Applies the shared font, color and selection-byte bindings before the cell's
                    // own bindings.
                    this.SetByteBinding(stringbyte);

                    // internal and external properties
                    stringbyte.SetBinding(
                        AbstractByte.ByteProperty,
                        new Binding
                        {
                            Converter = new ByteConverter(),
                            ConverterParameter = this.StringDataStackPanel.Children.Count * 16 + colomn,
                            Path = new PropertyPath("ViewBuffer"),
                            Source = this,
                            Mode = BindingMode.OneWay
                        });
                    // Uses the same index into EditBuffer, so the cell is marked modified exactly
                    // where the flag array has true.
                    stringbyte.SetBinding(
                        AbstractByte.IsModifiedProperty,
                        new Binding
                        {
                            Converter = new IsModifiedConverter(),
                            ConverterParameter = this.StringDataStackPanel.Children.Count * 16 + colomn,
                            Path = new PropertyPath("EditBuffer"),
                            Source = this,
                            Mode = BindingMode.OneWay
                        });
                    // The file position is StartOffset + index, or -1 past Length + 1. For
                    // example, StartOffset 4096 at index 37 gives 4133.
                    stringbyte.SetBinding(
                        AbstractByte.BytePositionInFileProperty,
                        new MultiBinding
                        {
                            Converter = new BytePositionInFileConverter(),
                            ConverterParameter = this.StringDataStackPanel.Children.Count * 16 + colomn,
                            Bindings =
                            {
                                new Binding
                                {
                                    Path = new PropertyPath("StartOffset"),
                                    Source = this.DataContext,
                                    Mode = BindingMode.OneWay
                                },
                                new Binding
                                {
                                    Path = new PropertyPath("Length"),
                                    Source = this.DataContext,
                                    Mode = BindingMode.OneWay
                                }
                            }
                        });

                    // Length is passed directly so the cell can compare its own position with the
                    // data size.
                    stringbyte.SetBinding(
                        AbstractByte.LengthProperty,
                        new Binding
                        {
                            Path = new PropertyPath("Length"),
                            Source = this.DataContext,
                            Mode = BindingMode.OneWay
                        });
                    // The first binding reads this cell's own BytePositionInFile, so IsSelected
                    // recomputes whenever the position or the selection bounds change.
                    stringbyte.SetBinding(
                        AbstractByte.IsSelectedProperty,
                        new MultiBinding
                        {
                            Converter = new ByteIsSelectedConverter(),
                            Bindings =
                            {
                                new Binding
                                {
                                    Path = new PropertyPath("BytePositionInFile"),
                                    Source = stringbyte,
                                    Mode = BindingMode.OneWay
                                },
                                new Binding
                                {
                                    Path = new PropertyPath("SelectStart"),
                                    Source = this.DataContext,
                                    Mode = BindingMode.OneWay
                                },
                                new Binding
                                {
                                    Path = new PropertyPath("SelectEnd"),
                                    Source = this.DataContext,
                                    Mode = BindingMode.OneWay
                                }
                            }
                        });
                    // Selection and caret state from the DataContext are shared by all cells. Each
                    // cell's handling of them is its own.
                    stringbyte.SetBinding(
                        AbstractByte.IsSelectingProperty,
                        new Binding
                        {
                            Path = new PropertyPath("IsSelecting"),
                            Source = this.DataContext,
                            Mode = BindingMode.OneWay
                        });
                    stringbyte.SetBinding(
                        AbstractByte.CaretIsHexByteProperty,
                        new Binding
                        {
                            Path = new PropertyPath("CaretIsHexByte"),
                            Source = this.DataContext,
                            Mode = BindingMode.OneWay
                        });
                    // Clear is called once all bindings are set and before the cell is shown.
                    stringbyte.Clear();
                    stack.Children.Add(stringbyte);
                }

                // Adding the character row here, before the hex cells are built, means
                // HexDataStackPanel.Children.Count below still equals this row's index.
                this.StringDataStackPanel.Children.Add(stack);

                // hexbyte part
                var hexstack = new StackPanel { Orientation = Orientation.Horizontal };
                hexstack.SetBinding(HeightProperty, new Binding { Path = new PropertyPath("LineHeight"), Source = this, Mode = BindingMode.OneWay });
                for (var colomn = 0; colomn < 16; colomn++)
                {
                    AddByteSpacer(hexstack, colomn);
                    var hexbyte = new HexByte();
                    this.SetByteBinding(hexbyte);

                    // internal and external properties
                    hexbyte.SetBinding(
                        AbstractByte.ByteProperty,
                        new Binding
                        {
                            Converter = new ByteConverter(),
                            ConverterParameter = this.HexDataStackPanel.Children.Count * 16 + colomn,
                            Path = new PropertyPath("ViewBuffer"),
                            Source = this,
                            Mode = BindingMode.OneWay
                        });
                    hexbyte.SetBinding(
                        AbstractByte.BytePositionInFileProperty,
                        new MultiBinding
                        {
                            Converter = new BytePositionInFileConverter(),
                            ConverterParameter = this.HexDataStackPanel.Children.Count * 16 + colomn,
                            Bindings =
                            {
                                new Binding
                                {
                                    Path = new PropertyPath("StartOffset"),
                                    Source = this.DataContext,
                                    Mode = BindingMode.OneWay
                                },
                                new Binding
                                {
                                    Path = new PropertyPath("Length"),
                                    Source = this.DataContext,
                                    Mode = BindingMode.OneWay
                                }
                            }
                        });

                    hexbyte.SetBinding(
                        AbstractByte.LengthProperty,
                        new Binding
                        {
                            Path = new PropertyPath("Length"),
                            Source = this.DataContext,
                            Mode = BindingMode.OneWay
                        });
                    hexbyte.SetBinding(
                        AbstractByte.IsSelectedProperty,
                        new MultiBinding
                        {
                            Converter = new ByteIsSelectedConverter(),
                            Bindings =
                            {
                                new Binding
                                {
                                    // As in the character row, the cell's own computed position is
                                    // one of the three inputs to IsSelected.
                                    Path = new PropertyPath("BytePositionInFile"),
                                    Source = hexbyte,
                                    Mode = BindingMode.OneWay
                                },
                                new Binding
                                {
                                    Path = new PropertyPath("SelectStart"),
                                    Source = this.DataContext,
                                    Mode = BindingMode.OneWay
                                },
                                new Binding
                                {
                                    Path = new PropertyPath("SelectEnd"),
                                    Source = this.DataContext,
                                    Mode = BindingMode.OneWay
                                }
                            }
                        });
                    hexbyte.SetBinding(
                        AbstractByte.IsSelectingProperty,
                        new Binding
                        {
                            Path = new PropertyPath("IsSelecting"),
                            Source = this.DataContext,
                            Mode = BindingMode.OneWay
                        });
                    hexbyte.SetBinding(
                        AbstractByte.CaretIsHexByteProperty,
                        new Binding
                        {
                            Path = new PropertyPath("CaretIsHexByte"),
                            Source = this.DataContext,
                            Mode = BindingMode.OneWay
                        });
                    hexbyte.SetBinding(
                        AbstractByte.IsModifiedProperty,
                        new Binding
                        {
                            Converter = new IsModifiedConverter(),
                            ConverterParameter = this.HexDataStackPanel.Children.Count * 16 + colomn,
                            Path = new PropertyPath("EditBuffer"),
                            Source = this,
                            Mode = BindingMode.OneWay
                        });
                    // Clear is called once all bindings are set and before the cell is added to
                    // the row.
                    hexbyte.Clear();

                    hexstack.Children.Add(hexbyte);
                }

                // Both panels grow by one row per iteration, which keeps the loop condition, based
                // on the character panel, valid for both.
                this.HexDataStackPanel.Children.Add(hexstack);
            }
        }

        /// <summary>
        /// Built once in the constructor and reused for every cell created by UpdateDataLines.
        /// </summary>
        protected Dictionary<DependencyProperty, Binding> ByteBindingCollection { get; }

        /// <summary>
        /// Built once in the constructor and reused for every offset line created by
        /// UpdateLinesOffSet.
        /// </summary>
        protected Dictionary<DependencyProperty, Binding> FastTextLineBindingCollection { get; }

        /// <summary>
        /// Applies every shared cell binding to the given control, keyed by the target dependency
        /// property.
        /// </summary>
        private void SetByteBinding(FrameworkElement control)
        {
            foreach (var item in this.ByteBindingCollection)
            {
                control.SetBinding(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Maps MaxVisibleLine and a row index, passed as the converter parameter, to Visible or
        /// Collapsed. Non-int input and exceptions give Collapsed, the default set in the
        /// constructor.
        /// </summary>
        private class FastTextLineVisibilityConverter : IValueConverters
        {
            public FastTextLineVisibilityConverter()
                : base(Visibility.Collapsed)
            {
            }

            public override object Convert(
                object value,
                Type targetType,
                object parameter,
                CultureInfo culture)
            {
                try
                {
                    if (!this.VerifyValue(value) || value == null || parameter == null ||
                        value.GetType() != typeof(int) || parameter.GetType() != typeof(int))
                    {
                        return this.DefaultValue;
                    }

                    var maxvisibleline = (int)value;
                    var rownumber = (int)parameter;

                    // Example: MaxVisibleLine 20 shows rows 0 to 19 and collapses row 20 and
                    // beyond.
                    return rownumber < maxvisibleline ? Visibility.Visible : this.DefaultValue;
                }
                catch
                {
                    return this.DefaultValue;
                }
            }
        }

        /// <summary>
        /// Builds the offset-column text from IsOpen, ByteShiftLeft, Offset and Length plus the row
        /// index and the row width. The base is built with four expected values and an empty-string
        /// default, which is returned for wrong types, a closed source or an exception.
        /// </summary>
        private class FastTextLineTextConverter : IMultiValueConverters
        {
            public FastTextLineTextConverter()
                : base(4, string.Empty)
            {
            }

            public override object Convert(
                object[] values,
                Type targetType,
                object parameter,
                CultureInfo culture)
            {
                try
                {
                    // Offset must arrive boxed as a double and Length as a long. A value of any
                    // other runtime type yields the empty default, not an address.
                    if (!this.VerifyValues(values) || values[0].GetType() != typeof(bool) || values[1].GetType() != typeof(int) ||
                        values[2].GetType() != typeof(double) || values[3].GetType() != typeof(long) || parameter.GetType() != typeof(object[]))
                    {
                        return this.DefaultValue;
                    }

                    var parameterlist = (object[])parameter;
                    var isOpen = (bool)values[0];
                    var idx = (int)values[1];
                    var off = (double)values[2];
                    var length = (long)values[3];
                    var items = (int)parameterlist[0];
                    var max = (int)parameterlist[1];

                    // A closed source shows no addresses at all.
                    if (!isOpen || parameterlist[0].GetType() != typeof(int) || parameterlist[1].GetType() != typeof(int))
                    {
                        return this.DefaultValue;
                    }

                    // Offset is truncated to a whole number of rows before the row index is added.
                    // For example, Offset 10, row 3, 16 bytes per row and ByteShiftLeft 2 give
                    // (13) * 16 + 2 = 210.
                    var address = ((long)off + items) * max + idx;

                    // The address is printed as eight uppercase hex digits, so 210 becomes
                    // "0x000000D2". Addresses at or past Length produce empty text, which blanks
                    // the lines below the end of the data.
                    return address < length ? $"0x{address:X8}" : this.DefaultValue;
                }
                catch (Exception)
                {
                    return this.DefaultValue;
                }
            }
        }

        /// <summary>
        /// Picks one byte from ViewBuffer by the cell index given as the parameter. A missing
        /// buffer, a wrong type, an index past the end or an exception yields null.
        /// </summary>
        private class ByteConverter : IValueConverters
        {
            public ByteConverter()
                : base(null)
            {
            }

            public override object Convert(
                object value,
                Type targetType,
                object parameter,
                CultureInfo culture)
            {
                try
                {
                    if (!this.VerifyValue(value) || value == null || value.GetType() != typeof(byte[]) ||
                        parameter == null || parameter.GetType() != typeof(int))
                    {
                        return this.DefaultValue;
                    }

                    var viewbuffer = (byte[])value;
                    var idx = (int)parameter;

                    // Example: with a 100-byte ViewBuffer, index 99 returns the last byte and
                    // index 100 returns null. The cells after the end of the data therefore get no
                    // byte.
                    return idx < viewbuffer.Length ? viewbuffer[idx] : this.DefaultValue;
                }
                catch
                {
                    return this.DefaultValue;
                }
            }
        }

        /// <summary>
        /// Picks one flag from EditBuffer by the cell index. Any missing or out-of-range input
        /// yields false.
        /// </summary>
        private class IsModifiedConverter : IValueConverters
        {
            public IsModifiedConverter()
                : base(false)
            {
            }

            public override object Convert(
                object value,
                Type targetType,
                object parameter,
                CultureInfo culture)
            {
                try
                {
                    if (!this.VerifyValue(value) || value == null || value.GetType() != typeof(bool[]) || parameter == null ||
                        parameter.GetType() != typeof(int))
                    {
                        return this.DefaultValue;
                    }

                    var editbuffer = (bool[])value;
                    var idx = (int)parameter;

                    // Negative indexes are not checked here. An IndexOutOfRangeException from such
                    // an index is caught below and returns false.
                    return idx < editbuffer.Length ? editbuffer[idx] : this.DefaultValue;
                }
                catch
                {
                    return this.DefaultValue;
                }
            }
        }

        /// <summary>
        /// Turns StartOffset, Length and the cell index into the cell's absolute position. The base
        /// is built with two expected values and a default of -1L for wrong types or out-of-range
        /// positions.
        /// </summary>
        private class BytePositionInFileConverter : IMultiValueConverters
        {
            public BytePositionInFileConverter()
                : base(2, -1L)
            {
            }

            public override object Convert(
                object[] values,
                Type targetType,
                object parameter,
                CultureInfo culture)
            {
                try
                {
                    if (!this.VerifyValues(values) || values[0].GetType() != typeof(long) || values[1].GetType() != typeof(long) ||
                        parameter == null || parameter.GetType() != typeof(int))
                    {
                        return this.DefaultValue;
                    }

                    var startoffset = (long)values[0];
                    var length = (long)values[1];
                    var index = (int)parameter;

                    // The test allows a position equal to Length. For example, with Length 100 and
                    // StartOffset 96, index 4 gives 100 and index 5 gives -1.
                    return startoffset + index < length + 1 ? startoffset + index : this.DefaultValue;
                }
                catch
                {
                    return this.DefaultValue;
                }
            }
        }

        /// <summary>
        /// Combines a cell's position with SelectStart and SelectEnd, all of which must be boxed
        /// longs. Anything else gives false.
        /// </summary>
        private class ByteIsSelectedConverter : IMultiValueConverters
        {
            public ByteIsSelectedConverter()
                : base(3, false)
            {
            }

            public override object Convert(
                object[] values,
                Type targetType,
                object parameter,
                CultureInfo culture)
            {
                try
                {
                    if (!this.VerifyValues(values) || values[0].GetType() != typeof(long) || values[1].GetType() != typeof(long) ||
                        values[2].GetType() != typeof(long))
                    {
                        return this.DefaultValue;
                    }

                    var byteinfile = (long)values[0];
                    var selstart = (long)values[1];
                    var selend = (long)values[2];

                    // The range is inclusive at both ends. For example, SelectStart 10 and
                    // SelectEnd 12 mark positions 10, 11 and 12. When SelectStart is greater than
                    // SelectEnd, no cell is selected.
                    return byteinfile >= selstart && byteinfile <= selend;
                }
                catch
                {
                    return this.DefaultValue;
                }
            }
        }

        /// <summary>
        /// Raised through OnPropertyChanged.
        /// </summary>
        [field: SuppressMessage("Design", "SA1201", Justification = "Reviewed. Suppression is OK here.")]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        // IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call does work. Later calls, such as from several Closed handlers, do
            // nothing.
            if (!this._disposedValue)
            {
                if (disposing)
                {
                    // Removes the static hook's references to this control and switches the hook
                    // off.
                    KeyboardHook.GlobalKeyDown -= this.KeyboardHookOnGlobalKeyDown;
                    KeyboardHook.GlobalKeyUp -= this.KeyboardHookOnGlobalKeyUp;
                    KeyboardHook.Enabled = false;
                }

                this._disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Gate timer for direction keys. It starts disabled, is armed by the key-down path and
        /// disarmed by DirectionKeyDownHold or the key-up path.
        /// </summary>
        protected Timer DirectionTimer { get; }

        /// <summary>
        /// Replaced on every global mouse move during a left drag, so only the most recent move
        /// drives MouseMovHold.
        /// </summary>
        protected Timer MouseMoveTimer { get; private set; }

        /// <summary>
        /// Minimum spacing in milliseconds between forwarded direction-key presses while a key is
        /// held.
        /// </summary>
        protected int DirectionTimerout = 40;

        /// <summary>
        /// Interval in milliseconds at which MouseMovHold reports the last drag position again
        /// while the mouse is still.
        /// </summary>
        protected int MouseMoveTimerout = 40;

        /// <summary>
        /// True when the next direction key may be forwarded. It is cleared after each forwarded
        /// direction key.
        /// </summary>
        protected bool DirectionAllow { get; private set; } = true;

        private bool _disposedValue;

        /// <summary>
        /// Called by the global keyboard hook. The key is recorded in MultiKeys at once, and the
        /// command is run through the Dispatcher with Invoke at Send priority, which runs it on the
        /// control's thread and blocks the hook until it finishes.
        /// </summary>
        private void KeyboardHookOnGlobalKeyDown(object sender, KeyboardHook.KeyEventArgs e)
        {
            if (!this.MultiKeys.Contains(e.Key))
            {
                this.MultiKeys.Add(e.Key);
            }

            this.Dispatcher?.Invoke(DispatcherPriority.Send, new System.Action(
                () =>
                {
                    // Non-direction keys are always forwarded. Direction keys are forwarded only
                    // while the gate is open, so auto-repeat of a held arrow key reaches the
                    // command at most about once per DirectionTimerout.
                    if (!e.Direction || this.DirectionAllow)
                    {
                        if (this.KeyboardDownCommand != null && this.KeyboardDownCommand.CanExecute(Tuple.Create<object, KeyboardHook.KeyEventArgs>(this, e)))
                        {
                            this.KeyboardDownCommand.Execute(Tuple.Create<object, KeyboardHook.KeyEventArgs>(this, e));
                        }
                    }

                    // After a forwarded direction key the gate closes and the timer is armed to
                    // reopen it after 40 ms.
                    if (e.Direction && this.DirectionAllow)
                    {
                        this.DirectionAllow = false;
                        this.DirectionTimer?.Change(this.DirectionTimerout, this.DirectionTimerout);
                    }
                }));
        }

        /// <summary>
        /// Timer callback. It reopens the direction gate and disarms the timer, so the periodic
        /// timer effectively fires once per arming.
        /// </summary>
        private void DirectionKeyDownHold(object state)
        {
            this.DirectionAllow = true;
            this.DirectionTimer?.Change(-1, -1);
        }

        /// <summary>
        /// Called by the global keyboard hook for releases. The key is dropped from MultiKeys
        /// before the command runs.
        /// </summary>
        private void KeyboardHookOnGlobalKeyUp(object sender, KeyboardHook.KeyEventArgs e)
        {
            if (this.MultiKeys.Contains(e.Key))
            {
                this.MultiKeys.Remove(e.Key);
            }

            // Releasing a direction key reopens the gate at once, so the next press is forwarded
            // without waiting for the timer.
            if (e.Direction)
            {
                this.DirectionAllow = true;
                this.DirectionTimer.Change(-1, -1);
            }

            this.Dispatcher?.Invoke(DispatcherPriority.Send, new System.Action(
                () =>
                {
                    if (this.KeyboardUpCommand != null && this.KeyboardUpCommand.CanExecute(Tuple.Create<object, KeyboardHook.KeyEventArgs>(this, e)))
                    {
                        this.KeyboardUpCommand.Execute(Tuple.Create<object, KeyboardHook.KeyEventArgs>(this, e));
                    }
                }));
        }

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Reviewed. Suppression is OK here.")]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged with the given name when there are subscribers.
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // Base handling runs first, then the wheel event is forwarded to the command.
            base.OnMouseWheel(e);

            if (this.MouseWheelCommand != null && this.MouseWheelCommand.CanExecute(Tuple.Create<object, MouseWheelEventArgs>(this, e)))
            {
                this.MouseWheelCommand.Execute(Tuple.Create<object, MouseWheelEventArgs>(this, e));
            }
        }

        /// <summary>
        /// Records the pressed button, forwards the press with the currently held keys, and starts
        /// global drag tracking when the left button is among the pressed buttons.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (!this.MultiMouseButtons.Contains(e.ChangedButton) && e.ButtonState == MouseButtonState.Pressed)
            {
                this.MultiMouseButtons.Add(e.ChangedButton);
            }

            base.OnMouseDown(e);
            // MultiKeys is passed as the current list, so the keys held at click time come from
            // the global key hook's bookkeeping.
            var info = new MouseDownInformation(e, this.MultiKeys);
            if (this.MouseDownCommand != null && this.MouseDownCommand.CanExecute(Tuple.Create<object, MouseDownInformation>(this, info)))
            {
                this.MouseDownCommand.Execute(Tuple.Create<object, MouseDownInformation>(this, info));
            }

            // Global hooks see moves and releases even outside the control, so a drag that leaves
            // the control keeps reporting until release.
            if (this.MultiMouseButtons.Contains(MouseButton.Left))
            {
                MouseHook.GlobalMouseUp += this.MouseHookOnGlobalMouseUp;
                MouseHook.GlobalMouseMove += this.MouseHookOnGlobalMouseMove;
                MouseHook.Enabled = true;
            }
        }

        /// <summary>
        /// Each move during a left drag stops the previous move timer and starts a new one with due
        /// time 0. MouseMovHold then runs at once with the newest event args.
        /// </summary>
        private void MouseHookOnGlobalMouseMove(object sender, MouseHook.MouseEventArgs e)
        {
            if (this.MultiMouseButtons.Contains(MouseButton.Left))
            {
                this.MouseMoveTimer?.Change(-1, -1);
                this.MouseMoveTimer = null;
                this.MouseMoveTimer = new Timer(this.MouseMovHold, e, 0, this.MouseMoveTimerout);
            }
        }

        /// <summary>
        /// Timer callback that reopens OffsetAllow and disarms the offset timer, making it
        /// one-shot.
        /// </summary>
        private void MouseOffsetHold(object state)
        {
            this.OffsetAllow = true;
            this.MouseOffsetTimer?.Change(-1, -1);
        }

        /// <summary>
        /// Stops its own timer before the blocking Invoke, so it does not run again while the
        /// command executes. After the command, it re-arms the timer so the same position is
        /// reported again every MouseMoveTimerout ms until a new move or the mouse-up replaces or
        /// stops it.
        /// </summary>
        private void MouseMovHold(object state)
        {
            this.MouseMoveTimer?.Change(-1, -1);
            // The state is the MouseHook.MouseEventArgs captured when the timer was created. Any
            // other state is ignored.
            if (!(state is MouseHook.MouseEventArgs mouseEventArgs))
            {
                return;
            }

            this.Dispatcher?.Invoke(DispatcherPriority.Send, new System.Action(
                () =>
                {
                    // The report captures OffsetAllow before it is cleared. With reports every 40
                    // ms and an 80 ms offset delay, roughly every other report carries true.
                    var moveinfo = new MouseMoveInformation(mouseEventArgs, this.OffsetAllow);
                    if (this.OffsetAllow)
                    {
                        this.OffsetAllow = false;
                        this.MouseOffsetTimer?.Change(this.MouseOffsetTimerout, this.MouseOffsetTimerout);
                    }

                    if (this.MouseMoveCommand != null && this.MouseMoveCommand.CanExecute(Tuple.Create<object, MouseMoveInformation>(this, moveinfo)))
                    {
                        this.MouseMoveCommand.Execute(Tuple.Create<object, MouseMoveInformation>(this, moveinfo));
                    }

                    this.MouseMoveTimer?.Change(this.MouseMoveTimerout, this.MouseMoveTimerout);
                }));
        }

        /// <summary>
        /// Ends drag tracking on a global button release. The hook is detached if the left button
        /// was down, the timers are stopped and OffsetAllow is reset on the control's thread, the
        /// release is forwarded, and finally the released button is removed from MultiMouseButtons.
        /// </summary>
        private void MouseHookOnGlobalMouseUp(object sender, MouseHook.MouseEventArgs e)
        {
            // Translates the hook's button values to WPF buttons. A button not in this map leaves
            // MultiMouseButtons unchanged.
            var map = new Dictionary<Buttons, MouseButton>
                          {
                              { Buttons.Left, MouseButton.Left }, { Buttons.Right, MouseButton.Right },
                              { Buttons.Middle, MouseButton.Middle }
                          };
            // Detaches both handlers and disables the hook before the command runs, so no further
            // move reports are queued after the release.
            if (this.MultiMouseButtons.Contains(MouseButton.Left))
            {
                MouseHook.Enabled = false;
                MouseHook.GlobalMouseUp -= this.MouseHookOnGlobalMouseUp;
                MouseHook.GlobalMouseMove -= this.MouseHookOnGlobalMouseMove;
            }
            
            this.Dispatcher?.Invoke(DispatcherPriority.Send, new System.Action(
                () =>
                {
                    // Stopping both timers ends any pending drag report. Resetting OffsetAllow
                    // makes the first report of the next drag carry true.
                    if (this.MultiMouseButtons.Contains(MouseButton.Left))
                    {
                        this.MouseMoveTimer?.Change(-1, -1);
                        this.MouseOffsetTimer?.Change(-1, -1);
                        this.OffsetAllow = true;
                    }
                  
                    // The command runs while the released button is still in MultiMouseButtons,
                    // because it is removed only after this Invoke returns.
                    if (this.MouseUpCommand != null && this.MouseUpCommand.CanExecute(Tuple.Create<object, MouseHook.MouseEventArgs>(this, e)))
                    {
                        this.MouseUpCommand.Execute(Tuple.Create<object, MouseHook.MouseEventArgs>(this, e));
                    }
                }));

            // The button is removed last, after the hook has been detached and the command has
            // run.
            if (map.ContainsKey(e.Button) && this.MultiMouseButtons.Contains(map[e.Button]))
            {
                this.MultiMouseButtons.Remove(map[e.Button]);
            }
        }
    }
}
