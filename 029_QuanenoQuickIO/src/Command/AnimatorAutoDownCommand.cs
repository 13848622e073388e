/*
 * Replaces the animator points lying between the two outermost focused edit polygons with a
 * stepped transition, then refocuses those two end points in the view. InternalCanExecute must run
 * first: it fills AnimatorWindow and Points from the Tag values of the focused polygons, and
 * Execute reads that stored Points list without rebuilding it. Execute copies the view model's
 * point collection and removes the points strictly between the two ends. It then inserts
 * CommonCount - 1 evenly spaced points whose coordinates slide the first end's pattern toward
 * higher common indices while the last end's pattern fills in from common 0. The rebuilt copy
 * replaces the bound collection as a whole.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.QFile;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// 動畫自動下降指令
    /// </summary>
    internal class AnimatorAutoDownCommand : AbstractMenuItemCommand
    {
        /// <summary>
        /// 動畫窗口
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }

        /// <summary>
        /// 錨點
        /// </summary>
        protected List<AnimatorPoint> Points { get; private set; }

        /// <summary>
        /// 動畫自動下降指令建構
        /// </summary>
        /// <param name="viewModel">檢視綁定模型</param>
        internal AnimatorAutoDownCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorAutoDown, true)
        { }

        public override void Execute(object parameter)
        {
            #region 進行自動下降
            // After sorting, the two range ends sit at index 0 and Count - 1, and every later step
            // reads only those two entries.
            Points.Sort();  //排序
            ObservableCollection<AnimatorPoint> collection = new ObservableCollection<AnimatorPoint>();
            foreach (AnimatorPoint point in ViewModel.AnimatorViewModel.Points.Value)
            {
                collection.Add(point);
            }

            // Each pass removes at initialIndex + 1, so the loop deletes finalIndex - initialIndex
            // - 1 points; ends at indexes 2 and 6 lose the three points at 3, 4 and 5, leaving the
            // last end at index 3.
            int initialIndex = collection.IndexOf(Points[0]);
            int finalIndex = collection.IndexOf(Points[Points.Count - 1]);
            for (int i = initialIndex + 1; i < finalIndex; i++)
            {
                collection.RemoveAt(initialIndex + 1);  //移除兩錨點間的錨點
            }

            // Spacing of the new points: ends at samples 0 and 10 with CommonCount 4 give 2.5, so
            // the loop creates samples 3, 5 and 8, because 2.5 and 7.5 round away from zero. With
            // CommonCount of 1 or less, no point is generated and the command only clears the
            // span.
            double distance = (double)(Points[Points.Count - 1].Sample - Points[0].Sample) / ViewModel.AnimatorViewModel.CommonCount.Value;   //距離
            for (int i = 1; i < ViewModel.AnimatorViewModel.CommonCount.Value; i++)
            {
                AnimatorPoint animatorPoint = new AnimatorPoint((int)Math.Round(Points[0].Sample + (distance * i), MidpointRounding.AwayFromZero));   //新生成的錨點
                for (int j = 0; j < ViewModel.AnimatorViewModel.SegmentCount.Value; j++)
                { //循環每一根分段
                    for (int k = 0; k < ViewModel.AnimatorViewModel.CommonCount.Value; k++)
                    { //循環每一根共用分段
                        // At step i, a common k below i copies the last end's common CommonCount -
                        // i + k, and the rest copy the first end's common k - i. With CommonCount
                        // 4 and i = 1, k = 0 takes the last end's common 3 and k = 1..3 take the
                        // first end's commons 0..2; each further step shifts one more row.
                        if (k < i)
                        { //尚未抵達分界點
                            if (Points[Points.Count - 1].Coordinates.Value.Any((coordinate) => coordinate.Common == ViewModel.AnimatorViewModel.CommonCount.Value - i + k && coordinate.Segment == j))
                            { //如果錨點座標存在共用值這應添加座標
                                animatorPoint.Coordinates.Value.Add(new AnimatorCoordinate(k, j));
                            }
                        }
                        else
                        {//已經抵達分界點
                            if (Points[0].Coordinates.Value.Any((coordinate) => coordinate.Common == k - i && coordinate.Segment == j))
                            { //如果錨點座標存在共用值這應添加座標
                                animatorPoint.Coordinates.Value.Add(new AnimatorCoordinate(k, j));
                            }
                        }
                    }
                }
                // Inserting at initialIndex + i keeps the new points in ascending order right
                // after the first end.
                collection.Insert(initialIndex + i, animatorPoint);
            }
            ViewModel.AnimatorViewModel.Points.Value = collection;
            #endregion

            #region 更新視覺圖面的編輯錨點位置
            AnimatorWindow = Window as AnimatorWindow;    //動畫窗口
            List<AnimatorEditPolygon> editPolygonList = Window?.GetChildOfTypes<AnimatorEditPolygon>();
            if (editPolygonList != null)
            {
                foreach (AnimatorEditPolygon editPolygon in editPolygonList)
                {
                    AnimatorPoint tag = editPolygon.GetValue(FrameworkElement.TagProperty) as AnimatorPoint;
                    if (tag != null)
                    {
                        // Matching is by Sample value rather than by reference, so any polygon
                        // whose point shares an end's sample is refocused and raised to ZIndex 1.
                        if (tag.Sample == Points[0].Sample || tag.Sample == Points[Points.Count - 1].Sample)
                        {
                            editPolygon.IsFocus = true;
                            editPolygon.SetValue(Panel.ZIndexProperty, 1);
                            if (AnimatorWindow != null)
                            {
                                if (tag.Sample == Points[0].Sample)
                                {
                                    // Only the first end becomes the window's FocusPoint.
                                    AnimatorWindow.FocusPoint = tag;
                                    AnimatorEditPanel animatorEditPanel = AnimatorWindow.GetFirstChildOfTypes<AnimatorEditPanel>();
                                    if (animatorEditPanel != null)
                                    {
                                        // UpdateTarget re-reads the bound source, so the edit
                                        // panel shows the replaced Points collection.
                                        BindingOperations.GetBindingExpression(animatorEditPanel, AnimatorEditPanel.PointsProperty)?.UpdateTarget();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Recomputes the window and the Points list on every call, so Execute acts on whatever
        /// selection this last saw.
        /// </summary>
        protected override bool InternalCanExecute(object parameter)
        {
            AnimatorWindow = Window as AnimatorWindow;    //動畫窗口
            Points = new List<AnimatorPoint>();

            #region 獲取範圍內的錨點 以及最小 與 最大錨點值
            // Despite their names, the comparisons below leave minPoint holding the largest sample
            // and maxPoint the smallest. This makes minPoint.Sample - maxPoint.Sample the
            // selection's span; samples 10, 25 and 40 give 40 - 10 = 30. The final check needs
            // that span to be at least CommonCount, which keeps the spacing in Execute at 1 or
            // more.
            AnimatorPoint minPoint = new AnimatorPoint(0);
            AnimatorPoint maxPoint = new AnimatorPoint(int.MaxValue);
            List<AnimatorEditPolygon> editPolygonList = Window?.GetChildOfTypes<AnimatorEditPolygon>();
            if (editPolygonList != null)
            {
                // Only focused polygons whose Tag is an AnimatorPoint contribute; other tags are
                // skipped by OfType.
                foreach (AnimatorPoint point in editPolygonList.Where((editPolygon) => editPolygon.IsFocus).Select((editPolygon) => editPolygon.GetValue(FrameworkElement.TagProperty)).OfType<AnimatorPoint>())
                {
                    Points.Add(point);
                    if (minPoint.Sample <= point.Sample)
                    {
                        minPoint = point;
                    }
                    if (maxPoint.Sample >= point.Sample)
                    {
                        maxPoint = point;
                    }
                }
            }
            #endregion

            //動畫窗口存在 且 存在播放檔 且 播放時間禁止使用 且 取樣資料不為空 且 選取集合長度不為0 且 焦點錨點存在 且 動畫錨點集合存在 且 擁有該錨點 且 至少選取兩個錨點 且 錨點範圍不小於共用數量
            return AnimatorWindow != null && ViewModel.TelrevanFile != null && !ViewModel.AnimatorViewModel.PlayTime.Enabled && ViewModel.TelrevanFile.SampleDatas.Length != 0 && ViewModel.Selected.Length != 0 && AnimatorWindow.FocusPoint != null && ViewModel.AnimatorViewModel.Points.Value != null && ViewModel.AnimatorViewModel.Points.Value.IndexOf(AnimatorWindow.FocusPoint) != -1 && Points.Count >= 2 && (minPoint.Sample - maxPoint.Sample) >= ViewModel.AnimatorViewModel.CommonCount.Value;
        }

    }

}
