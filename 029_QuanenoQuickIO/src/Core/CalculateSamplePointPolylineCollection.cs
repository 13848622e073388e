/*
 * Turns a block of 16-bit audio samples into the points of a waveform polyline for a WPF
 * multi-binding. Convert takes the control size and the sample array and checks that some plot
 * area is left after the ruler offsets. It then walks the samples that fall inside the horizontal
 * ruler's window. When several samples share a pixel, each chunk is reduced to a max point and a
 * min point; otherwise each sample gives one point. Bad input, a set StopBinding flag or any
 * exception yields DefaultValue instead of a partial collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
namespace Quaneno.Quick_IO.Core
{
    internal class CalculateSamplePointPolylineCollection : IMultiValueConverters<ObservableCollection<PointStatus>>
    {
        protected Linear_RulerProperties HRulerProperties { get; }
        protected Linear_RulerProperties VRulerProperties { get; }
        protected Size Size { get; private set; }
        protected short[] SampleDatas { get; private set; }
        protected BaseOption<bool> StopBinding { get; }
        public CalculateSamplePointPolylineCollection(BaseOption<bool> stopBinding, Linear_RulerProperties hRulerProperties,
                                                                                    Linear_RulerProperties vRulerProperties)
                                                                                                     : base(3 ,new ObservableCollection<PointStatus>())
        {
            HRulerProperties = hRulerProperties;
            VRulerProperties = vRulerProperties;
            StopBinding = stopBinding;
        }
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // values[1] is only type-checked as an int; its value is not read here.
                if (!VerifyValues(values) || values[0].GetType() != typeof(Size)
                                          || values[1].GetType() != typeof(int)
                                          || values[2].GetType() != typeof(short[]))
                    return DefaultValue;
                if (StopBinding.Value)
                    return DefaultValue;
                Size = (Size)values[0];
                SampleDatas = (short[])values[2];
                if (Size.IsEmpty || SampleDatas.Length == 0)
                    return DefaultValue;
                // temRange is HRulerProperties.Range plus one, so a range of 4000 covers 4001
                // samples; min is the index of the first sample in the window.
                int temRange = HRulerProperties.Range + 1;
                int min = HRulerProperties.Minimum;
                if (Size == Size.Empty || Math.Round(VRulerProperties.TotalOffset - Size.Height, 4, MidpointRounding.AwayFromZero) >= 0
                    || Math.Round(HRulerProperties.TotalOffset - Size.Width, 4, MidpointRounding.AwayFromZero) >= 0)
                    return DefaultValue;
                ObservableCollection<PointStatus> col = new ObservableCollection<PointStatus>();
                // positionY is the distance from the top of the plot to the zero line: pixels per
                // vertical unit times VRulerProperties.Maximum. For a 200-pixel plot with Range
                // 200 and Maximum 100 it is 100.
                double positionY = ((Size.Height - VRulerProperties.TotalOffset) / VRulerProperties.Range * VRulerProperties.Maximum);
                // count is samples per pixel, truncated, then doubled. For example, 4001 samples
                // over a 400-pixel plot gives 10.0025, truncated to 10, so count is 20; at 2 or
                // less no chunking happens.
                int count = (int)((temRange) / (Size.Width - HRulerProperties.TotalOffset)) * 2;
                // From here temRange is the exclusive end index, clipped so reads never pass the
                // end of SampleDatas; idxMax is the number of samples actually drawn.
                temRange = temRange + min;
                if (temRange > SampleDatas.Length)
                    temRange = SampleDatas.Length;
                int i = 0;
                int idxMax = temRange - min;
                while (i < idxMax)
                {
                    short[] temData = new short[0];
                    double[] tempOffset;
                    int tempI;
                    if (count > 2)
                    {
                        // In the chunked path the last sample is always emitted on its own.
                        if (i == idxMax - 1)
                        {
                            temData = new short[] { SampleDatas[i + min] };
                            tempI = 1;
                        }
                        else if(i + count < idxMax - 1) 
                        {
                            tempI = count;
                            temData = new short[count];
                            // BlockCopy counts bytes, hence the factor 2 for each short.
                            Buffer.BlockCopy(SampleDatas, (i + min) * 2, temData, 0, tempI * 2);
                        }
                        else
                        {
                            // The remainder chunk stops one short of the end, leaving the final
                            // sample for the single-sample branch above.
                            tempI = (idxMax - i) - 1;
                            temData = new short[tempI];
                            Buffer.BlockCopy(SampleDatas, (i + min) * 2, temData, 0, tempI * 2);
                        }
                        if (temData.Length == 1)
                            tempOffset = new double[] { (temData[0] >= 0 ? temData[0] / (double)short.MaxValue * 100 : temData[0] / (double)short.MinValue * -100) };
                        else
                        {
                            short max = short.MinValue, minSample = short.MaxValue;
                            foreach (short item in temData)
                            {
                                if (item < minSample)
                                    minSample = item;
                                if (item > max)
                                    max = item;
                                // Stops scanning once both full-scale extremes have been found,
                                // since no later sample can widen the range.
                                if (max == short.MaxValue && minSample == short.MinValue)
                                    break;
                            }
                            tempOffset = new double[] { (max >= 0 ? max / (double)short.MaxValue * 100 : max / (double)short.MinValue * -100) ,
                                                        (minSample >= 0 ? minSample / (double)short.MaxValue * 100 : minSample / (double)short.MinValue * -100) };
                        }
                    }
                    else
                    {
                        tempOffset = new double[] { (SampleDatas[i + min] >= 0 ? SampleDatas[i + min] / (double)short.MaxValue * 100 : SampleDatas[i + min] / (double)short.MinValue * -100) };
                        tempI = 1;
                    }
                    for(int j = 0; j < tempOffset.Length; j++)
                    {
                        // tempY subtracts the scaled percent from the zero line, so positive
                        // samples go up; with the example above, 50 percent lands 50 pixels above
                        // it before StartOffset is added.
                        double tempY = positionY - (Size.Height - VRulerProperties.TotalOffset) / VRulerProperties.Range * tempOffset[j] + VRulerProperties.StartOffset;
                        // tempX puts j = 0 at the chunk's first sample and j = 1 at its midpoint,
                        // half of temData.Length further on.
                        double tempX = ((Size.Width + 2 - HRulerProperties.TotalOffset) / HRulerProperties.Range) * (i + (int)(temData.Length / 2d) * j) + HRulerProperties.StartOffset - 1;
                        // Points outside the band between StartOffset and Height minus EndOffset
                        // are dropped, not clamped.
                        if (Math.Round(tempY - VRulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0)
                            if (Math.Round(Size.Height - VRulerProperties.EndOffset - tempY, 4, MidpointRounding.AwayFromZero) >= 0)
                                col.Add(new PointStatus(new Point(tempX, tempY), true));
                    }
                    i += tempI;
                }
                return col;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
