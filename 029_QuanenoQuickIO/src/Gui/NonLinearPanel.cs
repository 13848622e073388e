/*
 * Builds an editor for a curve of nodes, each node having a sample position and a level, laid out
 * on a grid. A sample ruler sits below the drawing area, a time ruler above it, and a level ruler
 * to its right. Every layer in the central cell is a UserControl whose Content comes from a
 * MultiBinding converter. Each converter is fed by that layer's size, which SizeChanged copies
 * into a BaseOption<Size>, and by a ruler's Range. Mouse handlers on the topmost layer turn pixel
 * positions into nodes through GetCoordinate. They report the Sample and Percentage under the
 * cursor, add nodes on a left click and delete them on a right click. During a drag they publish a
 * preview collection that only the polyline layer reads, and MouseHookMouseUp commits it.
 * Assigning Selected rescales the horizontal ruler.
 */
using Quaneno.Quick_IO.Core;
using MouseHook = Quaneno.Gui.Wpf.Core.MouseHook;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Binding = System.Windows.Data.Binding;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// 非线性编辑面板[UI]
    /// </summary>
    public class NonLinearPanel : NotifyUserControl{
        /// <summary>
        /// 标尺属性参照物（垂直标尺）
        /// </summary>
        private readonly Linear_RulerProperties _synthesizeVRulerProperties;
        /// <summary>
        /// 标尺属性参照物（水平标尺）
        /// </summary>
        private readonly Linear_RulerProperties _synthesizeHRulerProperties;
        /// <summary>
        /// 椭圆内容参照物
        /// </summary>
        private readonly BaseOption<Size> _synthesizeEllipseContentSize;
        /// <summary>
        /// 编辑区域宽度
        /// </summary>
        internal double EditWidth => _synthesizeEllipseContentSize.Value.Width - _synthesizeHRulerProperties.TotalOffset;
        /// <summary>
        /// 编辑区域高度
        /// </summary>
        internal double EditHeight => _synthesizeEllipseContentSize.Value.Height- _synthesizeVRulerProperties.TotalOffset;
        /// <summary>
        /// 选中的起止音频地址
        /// </summary>
        public Selected Selected
        {
            // Assigning a new value raises AnyChange, which recomputes the horizontal ruler's
            // scale from the new start address, end address and length.
            get => (Selected)GetValue(SelectedProperty);
            set => SetValue(SelectedProperty, value);
        }
        /// <summary>
        /// 采样频率
        /// </summary>
        public int SampleRate
        {
            // Only the time ruler's MultiBinding reads this value, so changing it redraws just
            // that ruler.
            get => (int)GetValue(SampleRateProperty);
            set => SetValue(SampleRateProperty, value);
        }
        /// <summary>
        /// 采样
        /// </summary>
        public int Sample
        {
            // MouseMove writes the sample under the cursor here, or -1 when the pointer is outside
            // the edit margins; -1 is also the registered default.
            get => (int)GetValue(SampleProperty);
            set => SetValue(SampleProperty, value);
        }
        /// <summary>
        /// 百分比
        /// </summary>
        public sbyte Percentage
        {
            // Holds the level under the cursor cast to sbyte, or -1 outside the edit area,
            // matching the -1 default.
            get => (sbyte)GetValue(PercentageProperty);
            set => SetValue(PercentageProperty, value);
        }
        /// <summary>
        /// 节点集合
        /// </summary>
        public ObservableCollection<TelrevanNode> CoordinateCollection
        {
            // Holds the committed nodes drawn by the ellipse and polyline layers. The add, delete
            // and mouse-up paths assign a collection to this property instead of editing it in
            // place. The bindings follow this property path, so only a property change, not a
            // change inside the collection, re-runs their converters.
            get => (ObservableCollection<TelrevanNode>)GetValue(CoordinateCollectionProperty);
            set => SetValue(CoordinateCollectionProperty, value);
        }
        /// <summary>
        /// 非线性类型
        /// </summary>
        public NonLinearType NonLinearType
        {
            // Passed only to the polyline converter; the registered default is Sin.
            get => (NonLinearType)GetValue(NonLinearTypeProperty);
            set => SetValue(NonLinearTypeProperty, value);
        }
        /// <summary>
        /// 节点集合
        /// </summary>
        private ObservableCollection<TelrevanNode> CoordinateCollectionTemp
        {
            // Has only a setter: MouseMove writes a preview collection during a drag. Only the
            // polyline binding reads it, so the line follows the cursor while the ellipses stay
            // bound to the committed CoordinateCollection.
            set => SetValue(CoordinateCollectionTempProperty, value);
        }
        /// <summary>
        /// SelectedProperty属性[绑定属性]
        /// </summary>
        public static DependencyProperty SelectedProperty = DependencyProperty.Register(nameof(Selected), typeof(Selected), typeof(NonLinearPanel), new PropertyMetadata(new Selected(), AnyChange));
        /// <summary>
        /// SampleRateProperty属性[绑定属性]
        /// </summary>
        public static DependencyProperty SampleRateProperty=DependencyProperty.Register(nameof(SampleRate),typeof(int),typeof(NonLinearPanel),new PropertyMetadata(0));
        /// <summary>
        /// SampleProperty属性[绑定属性]
        /// </summary>
        public static readonly DependencyProperty SampleProperty=DependencyProperty.Register(nameof(Sample),typeof(int),typeof(NonLinearPanel),new PropertyMetadata(-1));
        /// <summary>
        /// PercentageProperty属性[绑定属性]
        /// </summary>
        public static readonly DependencyProperty PercentageProperty = DependencyProperty.Register(nameof(Percentage), typeof(sbyte), typeof(NonLinearPanel), new PropertyMetadata((sbyte)-1));
        /// <summary>
        /// CoordinateCollectionProperty属性[绑定属性]
        /// </summary>
        public static DependencyProperty CoordinateCollectionProperty = DependencyProperty.Register(nameof(CoordinateCollection), typeof(ObservableCollection<TelrevanNode>), typeof(NonLinearPanel), new PropertyMetadata(new ObservableCollection<TelrevanNode>{new TelrevanNode(0, 100),new TelrevanNode(100, 100)}));
        /// <summary>
        /// CoordinateCollectionTempProperty属性[绑定属性]
        /// </summary>
        private static readonly DependencyProperty CoordinateCollectionTempProperty = DependencyProperty.Register(nameof(CoordinateCollectionTemp), typeof(ObservableCollection<TelrevanNode>), typeof(NonLinearPanel), new PropertyMetadata(new ObservableCollection<TelrevanNode>{new TelrevanNode(0, 100),new TelrevanNode(100, 100)}));
        /// <summary>
        /// NonLinearTypeProperty属性[绑定属性]
        /// </summary>
        public static readonly DependencyProperty NonLinearTypeProperty = DependencyProperty.Register(nameof(NonLinearType), typeof(NonLinearType), typeof(NonLinearPanel), new PropertyMetadata(NonLinearType.Sin));

        /// <summary>
        /// MouseDown点击事件公共属性
        /// </summary>
        private readonly EllipseAction _ellipseAction=new EllipseAction();
        /// <summary>
        /// 非线性编辑面板[UI]
        /// </summary>
        public NonLinearPanel(){
            // Columns are 20, 2, star, 2 and 35 pixels wide, and rows are 24, 2, star, 2 and 24
            // pixels high. Every drawing layer shares the star cell (column 2, row 2). The time
            // ruler goes in row 0, the sample ruler in row 4 and the level ruler in column 4.
            Grid containerGid = new Grid();
            containerGid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            containerGid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            containerGid.ColumnDefinitions.Add(new ColumnDefinition());
            containerGid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            containerGid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });
            containerGid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24)});
            containerGid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2)});
            containerGid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star)});
            containerGid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2)});
            containerGid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24)});
            //水平标尺
            {
                // Keeps this ruler's last rendered size; the SizeChanged handler below writes it,
                // and the binding on its Value re-runs the converter.
                BaseOption<Size>synthesizeSampleHRulerSize=new BaseOption<Size>(Size.Empty, true);
                // This object is shared by both horizontal rulers, the horizontal grid lines, the
                // polyline and ellipse converters, and GetCoordinate. StartOffset and EndOffset
                // are pixel margins at the left and right of the edit area, and Minimum/Maximum
                // define the sample range that pixels map onto.
                _synthesizeHRulerProperties=new Linear_RulerProperties{StartOffset = 6,EndOffset = 7,Minimum = 0,Maximum = 100,Incremental = 100,RangeLock = true};
                UserControl synthesizeSampleHRuler=new UserControl();
                synthesizeSampleHRuler.SizeChanged+=(sender, e)=>synthesizeSampleHRulerSize.Value=e.NewSize;
                synthesizeSampleHRuler.SetBinding(ContentProperty,new MultiBinding
                {
                    Mode = BindingMode.OneWay,
                    Converter=new GenerateSynthesizeNonLinearSampleHRulerContent(_synthesizeHRulerProperties),
                    Bindings={
                        new Binding
                        {
                            // nameof here yields just "Value", so the path resolves against the
                            // BaseOption given as Source.
                            Path=new PropertyPath(nameof(synthesizeSampleHRulerSize.Value)),
                            Source=synthesizeSampleHRulerSize,
                            Mode=BindingMode.OneWay
                        },new Binding
                        {
                            Path=new PropertyPath(nameof(_synthesizeHRulerProperties.Range)),
                            Source=_synthesizeHRulerProperties,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                // Bottom row, directly under the drawing cell, so the ruler's width matches the
                // edit area's width.
                synthesizeSampleHRuler.SetValue(Grid.ColumnProperty, 2);
                synthesizeSampleHRuler.SetValue(Grid.RowProperty, 4);
                containerGid.Children.Add(synthesizeSampleHRuler);
            }
            {
                BaseOption<Size>synthesizeTimeHRulerSize=new BaseOption<Size>(Size.Empty, true);
                UserControl synthesizeTimeHRuler=new UserControl();
                synthesizeTimeHRuler.SizeChanged+=(sender, e)=>synthesizeTimeHRulerSize.Value=e.NewSize;
                // The time ruler binds the same horizontal ruler properties plus this control's
                // SampleRate, so its labels follow both the selection scale and the rate.
                synthesizeTimeHRuler.SetBinding(ContentProperty,new MultiBinding
                {
                    Mode = BindingMode.OneWay,
                    Converter=new GenerateSynthesizeNonLinearTimeHRulerContent(_synthesizeHRulerProperties),
                    Bindings={
                        new Binding
                        {
                            Path=new PropertyPath(nameof(synthesizeTimeHRulerSize.Value)),
                            Source=synthesizeTimeHRulerSize,
                            Mode=BindingMode.OneWay
                        },new Binding
                        {
                            Path=new PropertyPath(nameof(_synthesizeHRulerProperties.Range)),
                            Source=_synthesizeHRulerProperties,
                            Mode=BindingMode.OneWay
                        },new Binding
                        {
                            Path=new PropertyPath(nameof(SampleRate)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                synthesizeTimeHRuler.SetValue(Grid.ColumnProperty, 2);
                // Top row, above the drawing cell.
                synthesizeTimeHRuler.SetValue(Grid.RowProperty, 0);
                containerGid.Children.Add(synthesizeTimeHRuler);
            }
            //垂直标尺
            {
                BaseOption<Size>synthesizeVRulerSize=new BaseOption<Size>(Size.Empty, true);
                // The level ruler uses Incremental 10 where the horizontal ruler uses 100, over
                // the same initial 0 to 100 range.
                _synthesizeVRulerProperties=new Linear_RulerProperties{StartOffset = 6,EndOffset = 7,Minimum = 0,Maximum = 100,Incremental = 10,RangeLock = true};
                UserControl synthesizeVRuler=new UserControl();
                synthesizeVRuler.SizeChanged+=(sender, e)=>synthesizeVRulerSize.Value=e.NewSize;
                synthesizeVRuler.SetBinding(ContentProperty,new MultiBinding
                {
                    Mode = BindingMode.OneWay,
                    Converter=new GenerateSynthesizeNonLinearVRulerContent(_synthesizeVRulerProperties),
                    Bindings={
                        new Binding
                        {
                            Path=new PropertyPath(nameof(synthesizeVRulerSize.Value)),
                            Source=synthesizeVRulerSize,
                            Mode=BindingMode.OneWay
                        },new Binding
                        {
                            Path=new PropertyPath(nameof(_synthesizeVRulerProperties.Range)),
                            Source=_synthesizeVRulerProperties,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                synthesizeVRuler.SetValue(Grid.ColumnProperty, 4);
                synthesizeVRuler.SetValue(Grid.RowProperty, 2);
                containerGid.Children.Add(synthesizeVRuler);
            }
            //背景
            {
                UserControl synthesizeBackgroundContent=new UserControl();
                // Added to the shared cell first, so it draws beneath every later layer; WPF
                // renders children of the same cell in the order they were added.
                synthesizeBackgroundContent.SetValue(BackgroundProperty,Brushes.Black);
                synthesizeBackgroundContent.SetValue(Grid.ColumnProperty, 2);
                synthesizeBackgroundContent.SetValue(Grid.RowProperty, 2);
                containerGid.Children.Add(synthesizeBackgroundContent);
            }
            //水平线
            {
                BaseOption<Size> synthesizeHLineContentSize = new BaseOption<Size>(Size.Empty, true);
                UserControl synthesizeHLineContent=new UserControl();
                synthesizeHLineContent.SizeChanged+=(sender, e)=>synthesizeHLineContentSize.Value=e.NewSize;
                // A Transparent background, unlike a null one, makes the layer hit-testable in
                // WPF; each overlay in this cell sets it.
                synthesizeHLineContent.SetValue(BackgroundProperty,Brushes.Transparent);
                synthesizeHLineContent.SetValue(Grid.ColumnProperty, 2);
                synthesizeHLineContent.SetValue(Grid.RowProperty, 2);
                synthesizeHLineContent.SetBinding(ContentProperty,new MultiBinding
                {
                    Mode = BindingMode.OneWay,
                    Converter = new GenerateSynthesizeNonLinearHLineContent(_synthesizeHRulerProperties),
                    Bindings={
                        new Binding
                        {
                            Path=new PropertyPath(nameof(synthesizeHLineContentSize.Value)),
                            Source=synthesizeHLineContentSize,
                            Mode=BindingMode.OneWay
                        },new Binding
                        {
                            Path=new PropertyPath(nameof(_synthesizeHRulerProperties.Range)),
                            Source=_synthesizeHRulerProperties,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                containerGid.Children.Add(synthesizeHLineContent);
            }
            //垂直线
            {
                BaseOption<Size> synthesizeVLineContentSize = new BaseOption<Size>(Size.Empty, true);
                UserControl synthesizeVLineContent=new UserControl();
                synthesizeVLineContent.SizeChanged+=(sender, e)=>synthesizeVLineContentSize.Value=e.NewSize;
                synthesizeVLineContent.SetValue(BackgroundProperty,Brushes.Transparent);
                synthesizeVLineContent.SetValue(Grid.ColumnProperty, 2);
                synthesizeVLineContent.SetValue(Grid.RowProperty, 2);
                synthesizeVLineContent.SetBinding(ContentProperty,new MultiBinding
                {
                    Mode = BindingMode.OneWay,
                    Converter=new GenerateSynthesizeFFTVLineContent(_synthesizeVRulerProperties,Brushes.Gray),
                    Bindings={
                        new Binding
                        {
                            Path=new PropertyPath(nameof(synthesizeVLineContentSize.Value)),
                            Source=synthesizeVLineContentSize,
                            Mode=BindingMode.OneWay
                        },new Binding
                        {
                            Path=new PropertyPath(nameof(_synthesizeVRulerProperties.Range)),
                            Source=_synthesizeVRulerProperties,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                containerGid.Children.Add(synthesizeVLineContent);
            }
            //线节点
            {
                BaseOption<Size> synthesizePolylineContentSize = new BaseOption<Size>(Size.Empty, true);
                UserControl synthesizePolylineContent=new UserControl();
                synthesizePolylineContent.SizeChanged += (sender, e) => synthesizePolylineContentSize.Value = e.NewSize;
                synthesizePolylineContent.SetValue(BackgroundProperty,Brushes.Transparent);
                synthesizePolylineContent.SetValue(Grid.ColumnProperty, 2);
                synthesizePolylineContent.SetValue(Grid.RowProperty, 2);
                // The polyline binds both CoordinateCollection and CoordinateCollectionTemp, so it
                // redraws on a committed change and on every drag preview.
                synthesizePolylineContent.SetBinding(ContentProperty,new MultiBinding
                {
                    Mode = BindingMode.OneWay,
                    Converter=new GenerateSynthesizeNonLinearPanelPolylineContent(_ellipseAction,_synthesizeHRulerProperties,_synthesizeVRulerProperties),
                    Bindings={
                        new Binding
                        {
                            Path=new PropertyPath(nameof(CoordinateCollection)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        },new Binding
                        {
                            Path=new PropertyPath(nameof(synthesizePolylineContentSize.Value)),
                            Source=synthesizePolylineContentSize,
                            Mode=BindingMode.OneWay
                        },new Binding
                        {
                            Path=new PropertyPath(nameof(NonLinearType)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        },new Binding
                        {
                            Path=new PropertyPath(nameof(CoordinateCollectionTemp)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                // Added before the ellipse layer, so nodes draw on top of the line.
                containerGid.Children.Add(synthesizePolylineContent);
            }
            //椭圆内容
            {
                // This field backs EditWidth, EditHeight, the bounds checks and GetCoordinate, so
                // every pixel-to-node conversion depends on this layer's size being current.
                _synthesizeEllipseContentSize=new BaseOption<Size>(Size.Empty, true);
                UserControl synthesizeEllipseContent=new UserControl();
                synthesizeEllipseContent.SetValue(BackgroundProperty,Brushes.Transparent);
                synthesizeEllipseContent.SetValue(Grid.ColumnProperty, 2);
                synthesizeEllipseContent.SetValue(Grid.RowProperty, 2);
                synthesizeEllipseContent.SizeChanged += (sender, e) => _synthesizeEllipseContentSize.Value=e.NewSize;
                synthesizeEllipseContent.MouseMove+=(sender,args)=>{
                    Point point = args.GetPosition(synthesizeEllipseContent);
                    // Inside test: X must lie between the left StartOffset and Width minus
                    // EndOffset. Y must lie between the level ruler's EndOffset at the top and
                    // Height minus its StartOffset. Rounding to 4 decimals makes values that miss
                    // the edge by floating noise count as inside. For example, Width minus
                    // EndOffset minus X equal to -0.00001 rounds to 0 and passes.
                    if (Math.Round(point.X -_synthesizeHRulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0 && Math.Round((_synthesizeEllipseContentSize.Value.Width - _synthesizeHRulerProperties.EndOffset) - point.X, 4, MidpointRounding.AwayFromZero) >= 0 && Math.Round(point.Y - _synthesizeVRulerProperties.EndOffset, 4, MidpointRounding.AwayFromZero) >= 0 && Math.Round((_synthesizeEllipseContentSize.Value.Height - _synthesizeVRulerProperties.StartOffset) - point.Y, 4, MidpointRounding.AwayFromZero) >= 0)
                    {
                        // GetCoordinate truncates toward zero; a level from the 0 to 100 range
                        // fits in sbyte.
                        TelrevanNode coordinate=GetCoordinate(point);
                        Sample=(int)coordinate.Sample;
                        Percentage=(sbyte)coordinate.Level;
                    }else{
                        //数值框默认
                        Percentage=-1;
                        Sample=-1;
                    }
                    //编辑节点位置
                    if(_ellipseAction.MoveCoordinate!=null)
                    {
                        // The loop leaves i at the index of the node being dragged. Later steps
                        // index the collection and its neighbours with i, so they rely on nodeFound
                        // being true.
                        bool nodeFound=false;//节点修改标致
                        // End nodes keep their sample position and change only in level. This flag
                        // and the saved address below carry that rule to the point where the
                        // preview node is built.
                        bool isStartOrEnd=false;//是否为起始点或最终点
                        long startEndOrEndVal=0;//起始点或最终点原样本地址
                        int i;
                        //查找修改节点位置
                        for(i=0;i<CoordinateCollection.Count;i++)
                        {
                            // Match by TelrevanNode.Equals against the node captured when the drag
                            // started.
                            if(CoordinateCollection[i].Equals(_ellipseAction.MoveCoordinate))
                            {
                                nodeFound=true;
                                if(i==0||i==CoordinateCollection.Count - 1)
                                {
                                    isStartOrEnd=true;
                                    // The first node is pinned to the selection's start address
                                    // and the last one to its end address.
                                    startEndOrEndVal=i==0?Selected.StartAddress:Selected.EndAddress;
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        if(nodeFound)
                        {
                            //判断是否是起始节点或最终节点
                            if(!isStartOrEnd && Math.Round(point.X - _synthesizeHRulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0){
                                if(Math.Round((_synthesizeEllipseContentSize.Value.Width - _synthesizeHRulerProperties.EndOffset) - point.X, 4, MidpointRounding.AwayFromZero) >= 0)
                                {
                                    TelrevanNode movePoint=GetCoordinate(point);
                                    //移动节点必须在两节点中间
                                    if(movePoint.Sample>CoordinateCollection[i-1].Sample&&movePoint.Sample<CoordinateCollection[i+1].Sample)
                                    {
                                        _ellipseAction.X = point.X;
                                    }
                                }
                            }
                            // Any node, end nodes included, may change level. A Y outside the
                            // vertical margins is ignored, so the node stays at its last position
                            // inside them.
                            if (Math.Round(point.Y - _synthesizeVRulerProperties.EndOffset, 4, MidpointRounding.AwayFromZero) >= 0){
                                if(Math.Round((_synthesizeEllipseContentSize.Value.Height - _synthesizeVRulerProperties.StartOffset) - point.Y, 4, MidpointRounding.AwayFromZero) >= 0)
                                {
                                    _ellipseAction.Y = point.Y;
                                }
                            }
                            //生成临时集合
                            ObservableCollection<TelrevanNode> coordinateCollectionTemp=new ObservableCollection<TelrevanNode>();
                            //初始化临时集合
                            foreach(TelrevanNode telrevanNode in CoordinateCollection)
                            {
                                coordinateCollectionTemp.Add(telrevanNode);
                            }
                            // Converts the drag position tracked in _ellipseAction, built from the
                            // X and Y accepted above, back into sample and level.
                            TelrevanNode telrevanNodeX=GetCoordinate(_ellipseAction.MovePoint);
                            if(isStartOrEnd)
                            {
                                // Overrides the computed sample so an end node stays at the
                                // selection's start or end address.
                                telrevanNodeX.Sample=startEndOrEndVal;
                            }
                            telrevanNodeX.Copy(coordinateCollectionTemp[i]);
                            // Only the preview is published here; CoordinateCollection is replaced
                            // when the mouse button is released.
                            CoordinateCollectionTemp=coordinateCollectionTemp;
                        }
                    }
                };
                synthesizeEllipseContent.MouseDown+=(sender,args)=>{
                    // Only a single left click edits: a double click or another button never
                    // creates a node or starts a drag.
                    if(args.ClickCount == 1&&args.ChangedButton==System.Windows.Input.MouseButton.Left)//点到为止（编辑椭圆）
                    {
                        // When _ellipseAction has no focused node, the click creates a node.
                        // Otherwise StartMove records the drag over the current collection and
                        // receives MouseHookMouseUp as the callback that ends it.
                        if(_ellipseAction.IsNullFocus)//不是编辑点，生成点
                        {
                            TelrevanNode newCoordinate=GetCoordinate(args.GetPosition(synthesizeEllipseContent));
                            // The new node must fall inside both ruler ranges and must not share a
                            // sample with any existing node. For example, with the default nodes
                            // at 0 and 100, a click mapping to sample 100 is rejected.
                            if(newCoordinate.Sample>=_synthesizeHRulerProperties.Minimum&&newCoordinate.Sample<=_synthesizeHRulerProperties.Maximum&&newCoordinate.Level>=_synthesizeVRulerProperties.Minimum&&newCoordinate.Level<=_synthesizeVRulerProperties.Maximum&&CoordinateCollection.All(coordinate=>coordinate.Sample!=newCoordinate.Sample))
                            {
                                //坐标点集合排序
                                List<TelrevanNode>telrevanNodes=CoordinateCollection.ToList();
                                telrevanNodes.Add(newCoordinate);
                                // Sorting depends on TelrevanNode's own comparison. The drag code
                                // expects index order to follow sample order.
                                telrevanNodes.Sort();
                                //集合转换
                                ObservableCollection<TelrevanNode>temp=new ObservableCollection<TelrevanNode>();
                                foreach(TelrevanNode telrevanNode in telrevanNodes)
                                {
                                    temp.Add(telrevanNode);
                                }
                                // Assigning a new collection rather than inserting into the
                                // current one is what notifies the ellipse and polyline bindings.
                                SetValue(CoordinateCollectionProperty, temp);
                            }
                        }
                        else//编辑点
                        {
                            //鼠标按下设置编辑标志
                            _ellipseAction.StartMove(CoordinateCollection,MouseHookMouseUp);
                        }
                    }
                    
                    // A single right click replaces the collection with what _ellipseAction.Delete
                    // returns.
                    if(args.ClickCount == 1 && args.ChangedButton == System.Windows.Input.MouseButton.Right)//删除指定坐标
                    {
                        CoordinateCollection=_ellipseAction.Delete(CoordinateCollection);
                    }
                };
                // The ellipses bind only the committed collection and this layer's size, so they
                // do not follow the drag preview.
                synthesizeEllipseContent.SetBinding(ContentProperty,new MultiBinding
                {
                    Mode=BindingMode.OneWay,
                    Converter=new GenerateSynthesizeNonLinearEllipseContent(_ellipseAction,_synthesizeHRulerProperties,_synthesizeVRulerProperties),
                    Bindings={
                        new Binding
                        {
                            Path=new PropertyPath(nameof(CoordinateCollection)),
                            Source=this,
                            Mode=BindingMode.OneWay
                        },new Binding
                        {
                            Path=new PropertyPath(nameof(_synthesizeEllipseContentSize.Value)),
                            Source=_synthesizeEllipseContentSize,
                            Mode=BindingMode.OneWay
                        }
                    }
                });
                // Added last, so it is the topmost layer and receives the mouse events handled
                // above.
                containerGid.Children.Add(synthesizeEllipseContent);
            }
            Content=containerGid;
        }
        /// <summary>
        /// 任何Prop变化绑定
        /// </summary>
        /// <param name="sender">属性所有者</param>
        /// <param name="e">事件参数</param>
        private static void AnyChange(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Shared static callback; it ignores owners that are not a NonLinearPanel.
            if(!(sender is NonLinearPanel nonLinearPanel))
            {
                return;
            }
            // Of the properties registered here, only SelectedProperty uses this callback.
            if(e.Property==SelectedProperty)
            {
                nonLinearPanel.ChangeHRulerValueScales();
            }
        }
        /// <summary>
        /// 修改水平标尺值之间跨度
        /// </summary>
        private void ChangeHRulerValueScales()
        {
            // GetRulerDistance can return 0 for short selections (for example, a length of 5 gives
            // 0). Zero is replaced by 1 before it reaches SampleCahnge.
            int total = GetRulerDistance(0);
            _synthesizeHRulerProperties.SampleCahnge(Selected.StartAddress, Selected.EndAddress, total==0?1:total);
            // Raises the ruler's change notification so the bindings on Range re-run their
            // converters.
            _synthesizeHRulerProperties.OnPropertyChanged();
        }
        /// <summary>
        /// 获取标尺距离
        /// </summary>
        /// <param name="delta">取值次数</param>
        /// <returns></returns>
        private int GetRulerDistance(int delta)
        {
            // Finds the smallest power of ten, starting at 10, that is not below Length. For
            // example, a Length of 4800 grows the distance 10, 100, 1000, 10000.
            int distance = 10;
            while (Selected.Length > distance)
            {
                distance *= 10;
            }

            // Rounds Length down to a multiple of one tenth of that power, then takes a tenth of
            // the result. For 4800 this is 4800 / 1000 * 1000 = 4000, then 400. For 100 it gives
            // 100, then 10.
            distance = (Selected.Length / (distance / 10)) * (distance / 10);
            distance /= 10;
            // Halves the distance delta times with integer division, stopping early once it
            // reaches 1. For example, 400 with delta 2 becomes 200, then 100; a delta of 0 returns
            // the distance unchanged.
            for (int i = 0; i < delta && distance != 1; distance /= 2, i++)
            {
            }
            return distance;
        }
        /// <summary>
        /// 获取点坐标
        /// </summary>
        /// <param name="point">坐标</param>
        /// <returns>节点</returns>
        private TelrevanNode GetCoordinate(Point point)
        {
            // Maps pixels linearly onto ruler values: Sample = (X - StartOffset) / (Width -
            // TotalOffset) * (Max - Min) + Min. Level is inverted so the top margin maps to
            // Maximum. For example, if Width minus TotalOffset is 200, StartOffset is 6 and the
            // range is 0 to 100, then X = 106 gives sample 50. Both results are truncated by the
            // casts.
            return new TelrevanNode(0, 0)
            {
                //根据当前坐标计算出该点击坐标对应的样本和大气压
                Sample = (long)(((point.X - _synthesizeHRulerProperties.StartOffset) / (_synthesizeEllipseContentSize.Value.Width - _synthesizeHRulerProperties.TotalOffset)) * (_synthesizeHRulerProperties.Maximum - _synthesizeHRulerProperties.Minimum) + _synthesizeHRulerProperties.Minimum),
                Level = (int)(_synthesizeVRulerProperties.Maximum - ((point.Y - _synthesizeVRulerProperties.EndOffset) / (_synthesizeEllipseContentSize.Value.Height - _synthesizeVRulerProperties.TotalOffset)) * (_synthesizeVRulerProperties.Maximum - _synthesizeVRulerProperties.Minimum)),
            };
        }

        /// <summary>
        /// 编辑节点 - 鼠标键弹起
        /// </summary>
        private void MouseHookMouseUp(object sender,MouseHook.MouseEventArgs e)
        {
            // Returns without changes when no drag is in progress. Otherwise MouseUp receives the
            // collection, this handler and the final node built from the drag position, and its
            // result becomes the committed CoordinateCollection.
            if(_ellipseAction.IsNullMove)
            {
                return;
            }
            //鼠标弹起更新节点
            CoordinateCollection=_ellipseAction.MouseUp(CoordinateCollection,MouseHookMouseUp,GetCoordinate(_ellipseAction.MovePoint));
        }
    }
}
