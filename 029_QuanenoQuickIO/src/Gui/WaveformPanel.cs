/*
 * Builds a black grid stacking six layers: vertical ruler, horizontal ruler, the waveform, a white
 * selection layer, a second waveform drawing clipped to the selection, and cue markers.
 * SamplePointCollection and the panel size produce FrameworkElementCollection, which both waveform
 * layers render. The horizontal ruler settings go to every converter except the vertical ruler and
 * the cue clip, so these layers share one horizontal mapping. The two selection layers build their
 * clip from the Selected start and end addresses taken from the data context. The SizeChanged
 * handler writes the real size into UserControlSize, which re-runs every size-dependent binding.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO.Gui
{
    public class WaveformPanel : UserControl
    {
        // 使用 Size.Empty 初始化，而不是默认的 Size(0,0)
        // 以便 .QMK 文件载入的时候更加准确。
        private readonly BaseOption<Size> UserControlSize
            = new BaseOption<Size>(Size.Empty, true);

        // Wave数据收集
        internal static readonly DependencyProperty SamplePointCollectionProperty
            = DependencyProperty.Register(
                name: nameof(SamplePointCollection),
                propertyType: typeof(ObservableCollection<PointStatus>),
                ownerType: typeof(WaveformPanel),
                typeMetadata: new PropertyMetadata(new ObservableCollection<PointStatus>()));

        /// <summary>
        /// The element collection and both selection clips take this property as an input, so they
        /// are recomputed when a new collection is assigned here.
        /// </summary>
        internal ObservableCollection<PointStatus> SamplePointCollection
        {
            get { return (ObservableCollection<PointStatus>)GetValue(SamplePointCollectionProperty); }
            set { SetValue(SamplePointCollectionProperty, value); }
        }

        internal static readonly DependencyProperty SelectedProperty
            = DependencyProperty.Register(
                name: nameof(Selected),
                propertyType: typeof(Selected),
                ownerType: typeof(WaveformPanel),
                typeMetadata: new PropertyMetadata(new Selected()));
        internal Selected Selected
        {
            get { return (Selected)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        // 所有元素的集合
        internal static readonly DependencyProperty FrameworkElementCollectionProperty
            = DependencyProperty.Register(
                name: nameof(FrameworkElementCollection),
                propertyType: typeof(List<IElement>),
                ownerType: typeof(WaveformPanel),
                typeMetadata: new PropertyMetadata(new List<IElement>()));

        /// <summary>
        /// Built from SamplePointCollection and the size by
        /// GenerateSamplePointFrameworkElementCollection. The full waveform layer and the clipped
        /// foreground layer both render from this one list.
        /// </summary>
        internal List<IElement> FrameworkElementCollection
        {
            get { return (List<IElement>)GetValue(FrameworkElementCollectionProperty); }
            set { SetValue(FrameworkElementCollectionProperty, value); }
        }

        // 依赖属性定义

        public static readonly DependencyProperty DisplayCueProperty
            = DependencyProperty.Register(
                name: nameof(DisplayCue),
                propertyType: typeof(bool),
                ownerType: typeof(WaveformPanel),
                typeMetadata: new PropertyMetadata(false));

        /// <summary>
        /// Drives both the cue layer's Visibility and, as a binding input, its content, so toggling
        /// it shows or hides the layer and also regenerates the markers.
        /// </summary>
        public bool DisplayCue
        {
            get { return (bool)GetValue(DisplayCueProperty); }
            set { SetValue(DisplayCueProperty, value); }
        }

        public static readonly DependencyProperty CuePointsProperty
            = DependencyProperty.Register(
                name: nameof(CuePoints),
                propertyType: typeof(WaveCuePoint[]),
                ownerType: typeof(WaveformPanel),
                typeMetadata: new PropertyMetadata(null));

        /// <summary>
        /// Defaults to null, so the cue content converter receives null until cue points are
        /// assigned.
        /// </summary>
        public WaveCuePoint[] CuePoints
        {
            get { return (WaveCuePoint[])GetValue(CuePointsProperty); }
            set { SetValue(CuePointsProperty, value); }
        }

        #region Constructor
        /// <summary>
        /// vRulerProperties feeds only the vertical ruler, while hRulerProperties goes to the
        /// horizontal ruler and every waveform, selection and cue converter. Its Range is also a
        /// live binding input for the horizontal ruler, the selection content and the cue content.
        /// </summary>
        internal WaveformPanel(Linear_RulerProperties vRulerProperties, Linear_RulerProperties hRulerProperties)
        {
            #region 第 1 层

            #region ContainerGrid
            // All six layers are added without row or column settings, so they share one cell and
            // each later child paints over the earlier ones on the black background.
            Grid ContainerGrid = new Grid();
            ContainerGrid.SetValue(Grid.BackgroundProperty, Brushes.Black);
            #endregion

            #region 参数区域
            // This binds to SamplePointCollection and the size, so a resize rebuilds the elements.
            // The range arrives as a constructor argument of the converter.
            SetBinding(FrameworkElementCollectionProperty, new MultiBinding()
                        {
                            Mode = BindingMode.OneWay,
                            Converter = new GenerateSamplePointFrameworkElementCollection(
                                                        hRulerProperties),
                            Bindings =
                            {
                                new Binding()
                                {
                                    Path=new PropertyPath(nameof(SamplePointCollection)),
                                    Source=this,
                                    Mode=BindingMode.OneWay
                                },
                                new Binding()
                                {
                                    Path=new PropertyPath(nameof(UserControlSize.Value)),
                                    Source=UserControlSize,
                                    Mode=BindingMode.OneWay
                                }
                            }
                        }); ;
            #endregion

            #endregion

            #region 第 2 层

            #region 垂直轴
            // This is the bottom layer, rebuilt from the size and the vertical ruler range.
            UserControl VRuler = new UserControl();
            VRuler.SetValue(Control.BackgroundProperty, Brushes.Transparent);
            VRuler.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeVLineContent(vRulerProperties),
                Bindings =
                {
                    new Binding()
                    {
                        Path=new PropertyPath(nameof(UserControlSize.Value)),
                        Source=UserControlSize,
                        Mode=BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path=new PropertyPath(nameof(Linear_RulerProperties.Range)),
                        Source=vRulerProperties,
                        Mode=BindingMode.OneWay
                    }
                }
            });
            ContainerGrid.Children.Add(VRuler);
            #endregion

            #region 水平轴
            // Drawn over the vertical ruler; the transparent background keeps the lower layer
            // visible.
            UserControl HRuler = new UserControl();
            HRuler.SetValue(Control.BackgroundProperty, Brushes.Transparent);
            HRuler.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeHLineContent(hRulerProperties),
                Bindings =
                {
                    new Binding()
                    {
                        Path=new PropertyPath(nameof(UserControlSize.Value)),
                        Source=UserControlSize,
                        Mode=BindingMode.OneWay
                    },
                    new Binding()
                    {
                        Path=new PropertyPath(nameof(Linear_RulerProperties.Range)),
                        Source=hRulerProperties,
                        Mode=BindingMode.OneWay
                    }
                }
            });
            ContainerGrid.Children.Add(HRuler);
            #endregion

            #region 波形部分
            {
                // The full waveform layer, drawn over both rulers. Its converter gets the
                // horizontal settings and a size through its constructor, and only a new
                // FrameworkElementCollection triggers a redraw.
                UserControl Waveform = new UserControl();
                Waveform.SetValue(Control.BackgroundProperty, Brushes.Transparent);
                Waveform.SetBinding(ContentProperty, new MultiBinding()
                {
                    Mode = BindingMode.OneWay,
                    Converter = new GenerateSynthesizeWaveformContent(hRulerProperties, UserControlSize.Value),
                    Bindings =
                    {
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(FrameworkElementCollection)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                ContainerGrid.Children.Add(Waveform);
            }
            #endregion

            #region 遮罩选中部分 White线条
            {
                // Only the part of the white background that the Clip set below lets through is
                // visible. The Clip comes from GenerateSynthesizeSelectMask, and the content from
                // GenerateSynthesizeSelectHLineContent is limited by the same geometry.
                UserControl SelectLine = new UserControl();
                SelectLine.SetValue(Control.BackgroundProperty, Brushes.White);
                SelectLine.SetBinding(ContentProperty, new MultiBinding()
                {
                    Mode = BindingMode.OneWay,
                    Converter = new GenerateSynthesizeSelectHLineContent(hRulerProperties),
                    Bindings =
                    {
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(UserControlSize.Value)),
                            Source=UserControlSize,
                            Mode=BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(Linear_RulerProperties.Range)),
                            Source=hRulerProperties,
                            Mode=BindingMode.OneWay
                        },
                    }
                });
                SelectLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);    /* 遮罩选中部分边缘不抗锯齿 */
                // The first three children set no Source, so they resolve against this layer's
                // DataContext, which is inherited from the panel. Binding both the addresses and
                // the whole Selected object makes the mask recalculate when either address reports
                // a change or the object is replaced.
                SelectLine.SetBinding(ClipProperty, new MultiBinding()
                {
                    Mode = BindingMode.OneWay,
                    Converter = new GenerateSynthesizeSelectMask(hRulerProperties),
                    Bindings =
                    { /* <  StartAddressProperty  > */
                        new Binding()
                        {
                            Path = new PropertyPath("Selected.StartAddress"),
                            Mode = BindingMode.OneWay
                        },
                        /* <  EndAddressProperty  > */
                        new Binding()
                        {
                            Path = new PropertyPath("Selected.EndAddress"),
                            Mode = BindingMode.OneWay
                        },
                        /* < 整个类 > */
                        new Binding()
                        {
                            Path = new PropertyPath(nameof(Selected)),
                            Mode = BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(UserControlSize.Value)),
                            Source=UserControlSize,
                            Mode=BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(SamplePointCollection)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                // Added after the full waveform, so inside the clipped region the white layer
                // covers it.
                ContainerGrid.Children.Add(SelectLine);
            }
            #endregion

            #region 遮罩选中部分
            {
                // Draws a second rendering of the same element list, produced by the foreground
                // converter instead of the background one.
                UserControl Waveform = new UserControl();
                Waveform.SetValue(Control.BackgroundProperty, Brushes.Transparent);
                Waveform.SetBinding(ContentProperty, new MultiBinding()
                {
                    Mode = BindingMode.OneWay,
                    Converter = new GenerateSynthesizeWaveformForegroundContent(hRulerProperties, UserControlSize.Value),
                    Bindings =
                    {
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(FrameworkElementCollection)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                // Uses the same converter type and the same five inputs as the white layer's clip,
                // so both clips follow the same selection, size and sample points.
                Waveform.SetBinding(ClipProperty, new MultiBinding()
                {
                    Mode = BindingMode.OneWay,
                    Converter = new GenerateSynthesizeSelectMask(hRulerProperties),
                    Bindings =
                    { /* <  StartAddressProperty  > */
                        new Binding()
                        {
                            Path = new PropertyPath("Selected.StartAddress"),
                            Mode = BindingMode.OneWay
                        },
                        /* <  EndAddressProperty  > */
                        new Binding()
                        {
                            Path = new PropertyPath("Selected.EndAddress"),
                            Mode = BindingMode.OneWay
                        },
                        /* < 整个类 > */
                        new Binding()
                        {
                            Path = new PropertyPath(nameof(Selected)),
                            Mode = BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(UserControlSize.Value)),
                            Source=UserControlSize,
                            Mode=BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(SamplePointCollection)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                // Added after the white layer, so within the shared clip this drawing appears on
                // top of the white.
                ContainerGrid.Children.Add(Waveform);
            }
            #endregion

            #region Cue标志
            {
                // This is the topmost layer, so cue markers draw over the waveform and both
                // selection layers.
                UserControl CueDesign = new UserControl();
                CueDesign.SetValue(Control.BackgroundProperty, Brushes.Transparent);
                // Shows or hides the layer from DisplayCue through
                // QuanenoBooleanToVisibilityConverter; DisplayCue starts as false.
                CueDesign.SetBinding(VisibilityProperty, new Binding()
                {
                    Mode = BindingMode.OneWay,
                    Converter = new QuanenoBooleanToVisibilityConverter(),
                    Path = new PropertyPath(nameof(DisplayCue)),
                    Source = this,
                });
                // Regenerated when the cue points, size, DisplayCue or horizontal range change;
                // the CuePoints input is null until cue points are assigned.
                CueDesign.SetBinding(ContentProperty, new MultiBinding()
                {
                    Mode = BindingMode.OneWay,
                    Converter = new GenerateSynthesizeCueContent(hRulerProperties),
                    Bindings =
                    {
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(CuePoints)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(UserControlSize.Value)),
                            Source=UserControlSize,
                            Mode=BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Mode = BindingMode.OneWay,
                            Path = new PropertyPath(nameof(DisplayCue)),
                            Source = this
                        },
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(Linear_RulerProperties.Range)),
                            Source=hRulerProperties,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                // The cue clip is recomputed only on resize, from the size alone, so changing the
                // range or the cue points leaves it unchanged.
                CueDesign.SetBinding(ClipProperty, new MultiBinding()
                {
                    Mode = BindingMode.OneWay,
                    Converter = new GenerateSynthesizeCueMask(),
                    Bindings =
                    {
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(UserControlSize.Value)),
                            Source=UserControlSize,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                // Like the white selection layer, the cue markers render with aliased edges.
                CueDesign.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                ContainerGrid.Children.Add(CueDesign);
            }
            #endregion

            #endregion

            #region 贴上去
            // The grid with all six layers becomes the panel's content.
            Content = ContainerGrid;
            #endregion

            // Pushing the laid-out size into UserControlSize re-runs the element collection,
            // rulers, selection and cue bindings that read it. Until the first SizeChanged they
            // see Size.Empty, whose Width and Height are negative infinity.
            SizeChanged += (sender, e) =>
            {
                Size NewSize = e.NewSize;
                UserControlSize.Value = NewSize;
            };
        }
        #endregion
    }
}
