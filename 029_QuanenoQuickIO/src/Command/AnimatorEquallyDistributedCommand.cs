/*
 * Spaces the animator points between the two outermost focused edit polygons at equal sample
 * intervals, keeping the two end points in place. InternalCanExecute gathers the focused points
 * into SelectPoints and every view-model point within their sample range into EditPoints, both
 * sorted, and Execute relies on those lists being current. Execute rewrites the Sample of each
 * interior EditPoints entry in place. It then rebuilds the bound collection from the same items
 * and refocuses the polygons at the two ends.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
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
    /// 調整動畫時間定距指令
    /// </summary>
    internal class AnimatorEquallyDistributedCommand : AbstractMenuItemCommand
    {
        /// <summary>
        /// 動畫窗口
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }

        /// <summary>
        /// 選取的錨點
        /// </summary>
        protected List<AnimatorPoint> SelectPoints { get; private set; }

        /// <summary>
        /// 編輯錨點
        /// </summary>
        protected List<AnimatorPoint> EditPoints { get; private set; }

        /// <summary>
        /// 調整動畫時間定距指令建構
        /// </summary>
        /// <param name="viewModel">檢視綁定模型</param>
        internal AnimatorEquallyDistributedCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorEquallyDistributed, true)
        { }

        public override void Execute(object parameter)
        {
            #region 進行編輯錨點時間定距處理
            int initial = SelectPoints[0].Sample;
            // The span is divided by the number of gaps between edit points. Selected ends 0 and
            // 90 with four edit points give 30, so the two interior points move to 30 and 60.
            double average = (double)(SelectPoints[SelectPoints.Count - 1].Sample - initial) / (EditPoints.Count - 1);
            // The loop skips the first and last EditPoints entries, so only interior points
            // change.
            for (int i = 1; i < EditPoints.Count - 1; i++)
            {
                EditPoints[i].Sample = Convert.ToInt32(Math.Round(initial + i * average, MidpointRounding.AwayFromZero));
            }

            // The items are the same objects with changed samples; the bound collection is
            // replaced by a new copy holding them in their existing order.
            ObservableCollection<AnimatorPoint> collection = new ObservableCollection<AnimatorPoint>();
            foreach (AnimatorPoint point in ViewModel.AnimatorViewModel.Points.Value)
            {
                collection.Add(point);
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
                        // Ends are matched by Sample value; matching polygons are refocused and
                        // raised to ZIndex 1, and the first end becomes the window's FocusPoint.
                        if (tag.Sample == SelectPoints[0].Sample || tag.Sample == SelectPoints[SelectPoints.Count - 1].Sample)
                        {
                            editPolygon.IsFocus = true;
                            editPolygon.SetValue(Panel.ZIndexProperty, 1);
                            if (AnimatorWindow != null)
                            {
                                if (tag.Sample == SelectPoints[0].Sample)
                                {
                                    AnimatorWindow.FocusPoint = tag;
                                    AnimatorEditPanel animatorEditPanel = AnimatorWindow.GetFirstChildOfTypes<AnimatorEditPanel>();
                                    if (animatorEditPanel != null)
                                    {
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

        protected override bool InternalCanExecute(object parameter)
        {
            // Recomputed on every call, so Execute works from the latest selection this evaluated.
            AnimatorWindow = Window as AnimatorWindow;    //動畫窗口
            SelectPoints = new List<AnimatorPoint>(); //選取的錨點
            EditPoints = new List<AnimatorPoint>();   //編輯的錨點

            #region 獲取選取以及編輯的錨點
            List<AnimatorEditPolygon> editPolygonList = Window?.GetChildOfTypes<AnimatorEditPolygon>();
            if (editPolygonList != null)
            {
                foreach (AnimatorPoint point in editPolygonList.Where((editPolygon) => editPolygon.IsFocus).Select((editPolygon) => editPolygon.GetValue(FrameworkElement.TagProperty)).OfType<AnimatorPoint>())
                {
                    SelectPoints.Add(point);
                }
                // Sorting makes index 0 and Count - 1 the range ends that bound EditPoints and
                // Execute's spacing.
                SelectPoints.Sort();
            }

            // EditPoints is filled only with at least two selected points, because it needs both
            // ends.
            if (SelectPoints.Count >= 2)
            {
                // Bounds are inclusive, so points at the end samples are included as well. The
                // enable check needs the span to be at least EditPoints.Count, which keeps the
                // interval above 1.
                foreach (AnimatorPoint point in ViewModel.AnimatorViewModel.Points.Value.Where((point) => point.Sample >= SelectPoints[0].Sample && point.Sample <= SelectPoints[SelectPoints.Count - 1].Sample))
                {
                    EditPoints.Add(point);
                }
                EditPoints.Sort();
            }
            #endregion

            //動畫窗口存在 且 存在播放檔 且 播放時間禁止使用 且 取樣資料不為空 且 選取集合長度不為0 且 焦點錨點存在 且 動畫錨點集合存在 且 擁有該錨點 且 至少選取兩個錨點 且 選取範圍不小於編輯錨點數
            return AnimatorWindow != null && ViewModel.TelrevanFile != null && !ViewModel.AnimatorViewModel.PlayTime.Enabled && ViewModel.TelrevanFile.SampleDatas.Length != 0 && ViewModel.Selected.Length != 0 && AnimatorWindow.FocusPoint != null && ViewModel.AnimatorViewModel.Points.Value != null && ViewModel.AnimatorViewModel.Points.Value.IndexOf(AnimatorWindow.FocusPoint) != -1 && SelectPoints.Count >= 2 && (SelectPoints[SelectPoints.Count - 1].Sample - SelectPoints[0].Sample) >= EditPoints.Count;
        }

    }

}
