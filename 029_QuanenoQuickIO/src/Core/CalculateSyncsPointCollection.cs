/*
 * Builds one point collection per selected sync curve, turning each curve's node levels into
 * polyline points over the horizontal ruler's window. Convert drops selected indexes that are not
 * below SyncCount, sorts the rest in descending order and looks each one up in Syncs. A missing
 * key, bad input, a set StopBinding flag or any exception returns DefaultValue rather than a
 * partial dictionary. Levels are fetched through AlgorithmUtil, reduced to a min and a max per
 * chunk when several samples share a pixel, and plotted directly as vertical units. Inside runs of
 * equal levels, the inner points are marked with PolylinePoint false.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
namespace Quaneno.Quick_IO.Core
{
    internal class CalculateSyncsPointCollection : IMultiValueConverters<Dictionary<int, ObservableCollection<PointStatus>>>
    {
        protected Linear_RulerProperties HRulerProperties { get; }
        protected Linear_RulerProperties VRulerProperties { get; }
        protected Size Size { get; private set; }
        protected Dictionary<int, List<TelrevanNode>> Syncs { get; private set; }
        protected short[] SampleDatas { get; private set; }
        protected List<int> SelectIndexs { get; private set; }
        protected BaseOption<bool> StopBinding { get; }
        protected int SyncCount { get; private set; }
        public CalculateSyncsPointCollection(BaseOption<bool> stopBinding, Linear_RulerProperties hRulerProperties,
                                                                                    Linear_RulerProperties vRulerProperties) 
                                                                                                    : base(6, new Dictionary<int, ObservableCollection<PointStatus>>())
        {
            StopBinding = stopBinding;
            HRulerProperties = hRulerProperties;
            VRulerProperties = vRulerProperties;
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(Size)
                                          || values[1].GetType() != typeof(int)
                                          || values[2].GetType() != typeof(Dictionary<int, List<TelrevanNode>>)
                                          || values[3].GetType() != typeof(short[])
                                          || values[4].GetType() != typeof(ObservableCollection<int>)
                                          || values[5].GetType() != typeof(int))
                    return DefaultValue;
                if (StopBinding.Value)
                    return DefaultValue;
                Size = (Size)values[0];
                Syncs = (Dictionary<int, List<TelrevanNode>>)values[2];
                SampleDatas = (short[])values[3];
                ObservableCollection<int> selectIndexs = (ObservableCollection<int>)values[4];
                SyncCount = (int)values[5];
                // Indexes at or above SyncCount are dropped, and the rest are sorted then
                // reversed, so curves are built and added in descending index order. A duplicate
                // index makes cols.Add throw, and the catch turns that into DefaultValue.
                SelectIndexs = new List<int>();
                foreach (int idx in selectIndexs)
                    if (idx < SyncCount)
                        SelectIndexs.Add(idx);
                SelectIndexs.Sort();
                SelectIndexs.Reverse();
                if (Size.IsEmpty || SampleDatas.Length == 0)
                    return DefaultValue;
                int temRange = HRulerProperties.Range + 1;
                int min = HRulerProperties.Minimum;
                if (Size == Size.Empty || Math.Round(VRulerProperties.TotalOffset - Size.Height, 4, MidpointRounding.AwayFromZero) >= 0
                    || Math.Round(HRulerProperties.TotalOffset - Size.Width, 4, MidpointRounding.AwayFromZero) >= 0)
                    return DefaultValue;
                Dictionary<int, ObservableCollection<PointStatus>> cols = new Dictionary<int, ObservableCollection<PointStatus>>();
                // StartOffset is folded into positionY here, so tempY below does not add it again.
                double positionY = ((Size.Height - VRulerProperties.TotalOffset) / VRulerProperties.Range * VRulerProperties.Maximum) + VRulerProperties.StartOffset;
                // count is the truncated samples per pixel, doubled; for example, 4001 samples
                // over 400 pixels gives 20, and only values above 2 chunk the levels.
                int count = (int)((temRange) / (Size.Width - HRulerProperties.TotalOffset)) * 2;
                temRange = temRange + min;
                int rangeEnd = temRange;
                foreach (int selectIndex in SelectIndexs)
                {
                    if (!Syncs.ContainsKey(selectIndex))
                        return DefaultValue;
                    List<TelrevanNode> sync = Syncs[selectIndex];
                    ObservableCollection<PointStatus> col = new ObservableCollection<PointStatus>();
                    // The window is clipped to one past the last node's sample. temRange is
                    // reset for each curve, so one curve's clip does not shorten the others.
                    temRange = rangeEnd;
                    // An empty node list throws on this index and falls through to the catch.
                    // Example: a window end of 5000 with a last node at sample 3999 clips temRange
                    // to 4000.
                    if (temRange >= sync[sync.Count - 1].Sample)
                        temRange = (int)(sync[sync.Count - 1].Sample + 1);
                    // preVal holds the last level processed, even if its point was dropped;
                    // peakSample records whether that level repeated the one before it.
                    byte preVal = 0;
                    bool peakSample = false;
                    int i = 0;
                    int idxMax = temRange - min;
                    // In the chunked path the last two indexes are always emitted one level each,
                    // and the remainder chunk stops just before them.
                    int[] indexMaxes = new int[] { idxMax - 1, idxMax - 2 };
                    while (i < idxMax)
                    {
                        byte[] tempOffsets;
                        int tempI;
                        if (count > 2)
                        {
                            List<TelrevanNode> tempData;
                            if (i == indexMaxes[0] || i == indexMaxes[1])
                            {
                                tempData = AlgorithmUtil.GetDataList(sync, i + min, 1);
                                tempI = 1;
                            }
                            else if (i + count < indexMaxes[1])
                            {
                                tempI = count;
                                tempData = AlgorithmUtil.GetDataList(sync, i + min, tempI);
                            }
                            else
                            {
                                // tempI is at least 1 here, because i can be at most idxMax - 3 in
                                // this branch.
                                tempI = (idxMax - i) - 2;
                                tempData = AlgorithmUtil.GetDataList(sync, i + min, tempI);
                            }
                            if (tempData.Count == 1)
                                tempOffsets = new byte[] { (byte)tempData[0].Level };
                            else
                            {
                                byte max = 0, minLevel = 255;
                                int maxI = 0, minI = 0;
                                for(int j = 0; j < tempData.Count; j++)
                                {
                                    if (tempData[j].Level < minLevel)
                                    {
                                        minLevel = (byte)tempData[j].Level;
                                        minI = j;
                                    }
                                    if (tempData[j].Level > max)
                                    {
                                        max = (byte)tempData[j].Level;
                                        maxI = j;
                                    }
                                    if (max == 100 && minLevel == 0)
                                        break;
                                }
                                // The extremes are emitted in the order they occur in the chunk,
                                // so a falling chunk gives max then min and a rising one gives min
                                // then max.
                                tempOffsets = maxI < minI ? new byte[] { max, minLevel } :
                                                            new byte[] { minLevel, max };
                            }
                        }
                        else
                        {
                            tempOffsets = new byte[] { (byte)(AlgorithmUtil.GetData(sync, i + min, true)) };
                            tempI = 1;
                        }
                        for (int j = 0; j < tempOffsets.Length; j++)
                        {
                            // Inside a run of equal levels only the first and last points stay
                            // polyline points. For levels 5, 5, 5, 5, the second and third points
                            // get PolylinePoint false when the third and fourth arrive.
                            if (col.Count > 0 && preVal == tempOffsets[j])
                            {
                                if (peakSample)
                                    col[col.Count - 1].PolylinePoint = false;
                                peakSample = true;
                            }
                            else
                                peakSample = false;
                            // Levels are plotted as vertical ruler units without rescaling, so
                            // level 50 on a 200-pixel plot with Range 100 sits 100 pixels above
                            // positionY.
                            double tempY = positionY - (Size.Height - VRulerProperties.TotalOffset) / VRulerProperties.Range * tempOffsets[j];
                            // The chunk midpoint uses half of tempI, the number of indexes stepped
                            // over.
                            double tempX = ((Size.Width + 2 - HRulerProperties.TotalOffset) / HRulerProperties.Range) * (i + (int)(tempI / 2d) * j) + HRulerProperties.StartOffset - 1;
                            // The window's final index is pinned to Width - EndOffset + 1 rather
                            // than to its computed position.
                            if(temRange >= 2 && i == temRange - min - 1)
                                tempX = Size.Width - HRulerProperties.EndOffset + 1;
                            // Out-of-band points are skipped but still update preVal below, so a
                            // later equal level can still mark the last point that was added.
                            if (Math.Round(tempY - VRulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0)
                                if (Math.Round(Size.Height - VRulerProperties.EndOffset - tempY, 4, MidpointRounding.AwayFromZero) >= 0)
                                    col.Add(new PointStatus(new Point(tempX, tempY), true) { Level = tempOffsets[j] });
                            preVal = tempOffsets[j];
                        }
                        i += tempI;
                    }
                    cols.Add(selectIndex, col);
                }
                return cols;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
