/*
 * Builds a black grid that stacks a vertical ruler, a horizontal ruler and a qio content layer,
 * and drives all three through one-way data bindings. The enable flags in SyncsEnabled produce
 * SelectIndexs. SelectIndexs, the panel size, the horizontal ruler range, SampleDatas and the
 * inherited Syncs and SyncCount together produce SyncsPointCollection. That collection is turned
 * into FrameworkElementCollection, which is what the qio layer renders. The SizeChanged handler
 * pushes the real size into UserControlSize, and a ViewModel arriving as data context gets a
 * context menu tied to this panel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO.Gui
{
    public class ViewqioPanel : QioPanel
    {
        // 使用 Size.Empty 初始化，而不是默认的 Size(0,0)
        // 以便 .QMK 文件载入的时候更加准确。
        private readonly BaseOption<Size> UserControlSize
            = new BaseOption<Size>(Size.Empty, true);

        /// <summary>
        /// Holds the result of the CalculateSyncsPointCollection multi-binding set up in the
        /// constructor: point lists keyed by int. It is the single input of the
        /// FrameworkElementCollection binding.
        /// </summary>
        internal static readonly DependencyProperty SyncsPointCollectionProperty
            = DependencyProperty.Register(
                name: nameof(SyncsPointCollection),
                propertyType: typeof(Dictionary<int, ObservableCollection<PointStatus>>),
                ownerType: typeof(ViewqioPanel),
                typeMetadata: new PropertyMetadata(new Dictionary<int, ObservableCollection<PointStatus>>()));

        internal Dictionary<int, ObservableCollection<PointStatus>> SyncsPointCollection
        {
            get { return (Dictionary<int, ObservableCollection<PointStatus>>)GetValue(SyncsPointCollectionProperty); }
            set { SetValue(SyncsPointCollectionProperty, value); }
        }

        /// <summary>
        /// This is bound by property path, so the sync points are recalculated when a new array is
        /// assigned here; writing into the existing array's elements raises no notification.
        /// </summary>
        public static DependencyProperty SampleDatasProperty
            = DependencyProperty.Register(
                name: nameof(SampleDatas),
                propertyType: typeof(short[]),
                ownerType: typeof(ViewqioPanel),
                typeMetadata: new PropertyMetadata(new short[0]));

        public short[] SampleDatas
        {
            get { return (short[])GetValue(SampleDatasProperty); }
            set { SetValue(SampleDatasProperty, value); }
        }

        /// <summary>
        /// Defaults to 32 entries, matching the 32 indexed bindings added in the constructor; the
        /// whole collection and each entry feed SelectIndexs.
        /// </summary>
        public static DependencyProperty SyncsEnabledProperty
            = DependencyProperty.Register(
                name: nameof(SyncsEnabled),
                propertyType: typeof(ObservableCollection<bool>),
                ownerType: typeof(ViewqioPanel),
                typeMetadata: new PropertyMetadata(new ObservableCollection<bool>(new bool[32])));

        public ObservableCollection<bool> SyncsEnabled
        {
            get { return (ObservableCollection<bool>)GetValue(SyncsEnabledProperty); }
            set { SetValue(SyncsEnabledProperty, value); }
        }

        /// <summary>
        /// Holds visual elements per key, rebuilt from SyncsPointCollection; the qio layer's
        /// content binding reads only this property.
        /// </summary>
        internal static readonly DependencyProperty FrameworkElementCollectionProperty
            = DependencyProperty.Register(
                name: nameof(FrameworkElementCollection),
                propertyType: typeof(Dictionary<int, List<IElement>>),
                ownerType: typeof(ViewqioPanel),
                typeMetadata: new PropertyMetadata(new Dictionary<int, List<IElement>>()));

        internal Dictionary<int, List<IElement>> FrameworkElementCollection
        {
            get { return (Dictionary<int, List<IElement>>)GetValue(FrameworkElementCollectionProperty); }
            set { SetValue(FrameworkElementCollectionProperty, value); }
        }

        // ViewqioPanel 是我们用用来查看Qio文件的控件，
        // BindingMode.OneWay
        public static DependencyProperty SelectIndexsProperty = DependencyProperty.Register(
            name: nameof(SelectIndexs),
            propertyType: typeof(ObservableCollection<int>),
            ownerType: typeof(ViewqioPanel),
            typeMetadata: new PropertyMetadata(new ObservableCollection<int>(new int[] { 0 })));

        /// <summary>
        /// Derived from SyncsEnabled by SyncsEnabledToSelectIndexsConverter and itself an input of
        /// SyncsPointCollection, so toggling a flag flows through to the drawn points; the default
        /// holds the single value 0.
        /// </summary>
        public ObservableCollection<int> SelectIndexs
        {
            get { return (ObservableCollection<int>)GetValue(SelectIndexsProperty); }
            set { SetValue(SelectIndexsProperty, value); }
        }

        #region Constructor
        /// <summary>
        /// The two ruler settings objects are shared with the converters. A change to either Range
        /// redraws the matching ruler, and the horizontal Range also recalculates the sync points.
        /// stopBinding goes to the two converters that compute SelectIndexs and
        /// SyncsPointCollection.
        /// </summary>
        internal ViewqioPanel(BaseOption<bool> stopBinding,
                              Linear_RulerProperties vRulerProperties,
                              Linear_RulerProperties hRulerProperties)
        {
            // Collects the SelectIndexs and SyncsPointCollection binding expressions added below;
            // the FrameworkElementCollection binding is not part of the group.
            BindingGroup = new BindingGroup();

            #region 第 1 层

            #region ContainerGrid
            // Layers are added without row or column settings, so they share one cell and each
            // later child draws over the earlier ones on this black background.
            Grid ContainerGrid = new Grid();
            ContainerGrid.SetValue(Grid.BackgroundProperty, Brushes.Black);
            #endregion

            #region 参数区域
            // SyncsPointCollection is the only bound input here, so the elements are rebuilt
            // whenever that property receives a new value; the horizontal ruler settings and a
            // size reach the converter as constructor arguments.
            SetBinding(FrameworkElementCollectionProperty, new MultiBinding()
                    {
                        Mode = BindingMode.OneWay,
                        Converter = new GenerateSyncsPointFrameworkElementCollection(
                                                    hRulerProperties, UserControlSize.Value),
                        Bindings =
                        {
                            new Binding()
                            {
                                Path=new PropertyPath(nameof(SyncsPointCollection)),
                                Source=this,
                                Mode=BindingMode.OneWay
                            }
                        }
                    }); ;
            // The first child fires when SyncsEnabled is replaced by another collection; the
            // indexed children added in the loop below fire when one entry changes in place.
            MultiBinding SelectIndexsMultiBinding = new MultiBinding()
            {
                Converter = new SyncsEnabledToSelectIndexsConverter(stopBinding),
                Mode = BindingMode.OneWay,
                Bindings =
                {
                    new Binding()
                    {
                        Path=new PropertyPath(nameof(SyncsEnabled)),
                        Source=this,
                        Mode=BindingMode.OneWay
                    }
                }
            };

            // 逐个绑定，任何改变，都响应
            for (int i = 0; i < 32; i++)
            {
                //                    设置这个绑定
                SelectIndexsMultiBinding.Bindings.Add(new Binding()
                {
                    Path = new PropertyPath(path: "SyncsEnabled[" + i + "]"),
                    Source = this,
                    Mode = BindingMode.OneWay,
                });
            }

            // After the loop the multi-binding has 33 children: the whole SyncsEnabled collection
            // plus entries 0 through 31. SetBinding returns the expression, which goes into the
            // BindingGroup.
            BindingGroup.BindingExpressions.Add(SetBinding(SelectIndexsProperty, SelectIndexsMultiBinding));
            // Recalculated when any of six inputs changes: size, horizontal ruler range, the
            // inherited Syncs, SampleDatas, SelectIndexs and the inherited SyncCount; its output
            // in turn drives FrameworkElementCollection and so the qio layer.
            BindingGroup.BindingExpressions.Add(SetBinding(SyncsPointCollectionProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new CalculateSyncsPointCollection(stopBinding, hRulerProperties, vRulerProperties),
                Bindings =
                {
                        new Binding()
                        {
                            // nameof(UserControlSize.Value) evaluates to just "Value", so this
                            // path reads the Value property of the BaseOption set as Source; the
                            // same holds for the Range paths below.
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
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(Syncs)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(SampleDatas)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(SelectIndexs)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        },
                        new Binding()
                        {
                            Path=new PropertyPath(nameof(SyncCount)),
                            Source= this,
                            Mode=BindingMode.OneWay
                        }
                }
            }));
            #endregion

            #endregion

            #region 第 2 层

            #region 垂直轴
            // This is the bottom layer; its content is regenerated from the current size and the
            // vertical ruler range.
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
            // Uses the same pattern as the vertical ruler but with the horizontal settings, and
            // its transparent background lets the layer beneath show through.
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

            #region qio部分
            // This is the top layer, and its content depends only on FrameworkElementCollection. A
            // resize therefore reaches it through SyncsPointCollection and the element collection,
            // not directly.
            UserControl Editqio = new UserControl();
            Editqio.SetValue(Control.BackgroundProperty, Brushes.Transparent);
            Editqio.SetBinding(ContentProperty, new MultiBinding()
            {
                Mode = BindingMode.OneWay,
                Converter = new GenerateSynthesizeEditqioContent(hRulerProperties, UserControlSize.Value),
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
            ContainerGrid.Children.Add(Editqio);
            #endregion

            #endregion

            #region 贴上去

            // The panel's single child is the grid holding the three layers.
            Content = ContainerGrid;
            #endregion

            // Writing the new size into UserControlSize re-runs every binding that reads its
            // Value: both rulers and the sync-point calculation, which then cascades into the
            // element collection.
            SizeChanged += (sender, e) =>
            {
                Size NewSize = e.NewSize;
                UserControlSize.Value = NewSize;
            };

            DataContextChanged += (sender, args) =>
            {
                // A null or non-ViewModel data context returns early and leaves any earlier
                // context menu in place.
                if (!(args.NewValue is ViewModel viewModel))
                {
                    return;
                }

                // Each new ViewModel gets a fresh menu built for it and for this panel.
                ContextMenu = new EditQioContextMenu(viewModel, this);
            };
        }
        #endregion
    }
}
