/*
 * Multi-value converter that turns a collection of sample points and an available Size into
 * drawable elements. It always returns a polyline through the points flagged PolylinePoint, and it
 * adds a marker for every point when the ruler is zoomed in far enough and no two neighbouring
 * points are crowded. Each call stores both inputs on the instance. Bad input or any exception
 * returns DefaultValue, the empty list passed to the base.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;

using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO.Gui
{
    internal class GenerateSamplePointFrameworkElementCollection : IMultiValueConverters<List<IElement>>
    {
        protected Linear_RulerProperties RulerProperties { get; }
        protected Size Size { get; private set; }
        protected ObservableCollection<PointStatus> EditSamplePointCollection { get; private set; }

        public GenerateSamplePointFrameworkElementCollection(Linear_RulerProperties rulerProperties) : base(2, new List<IElement>())
        {
            RulerProperties = rulerProperties;
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!(VerifyValues(values) && values[0].GetType() == typeof(ObservableCollection<PointStatus>)
                      && values[1].GetType() == typeof(Size)))
                {
                    return DefaultValue;
                }

                EditSamplePointCollection = (ObservableCollection<PointStatus>)values[0];
                Size = (Size)values[1];
                List<IElement> returnList = new List<IElement>();
                System.Windows.Media.PointCollection points = new System.Windows.Media.PointCollection();

                foreach (PointStatus pointStatus in EditSamplePointCollection.Where(pointStatus => pointStatus.PolylinePoint))
                {
                    points.Add(pointStatus.Point);
                }

                returnList.Add(new PolylineElement() { Points = points });

                // Markers are added only while the whole part of (Range + 1) per pixel of usable
                // width is at most 1. Example: Range 99 over a width of 300 minus an offset of 50
                // gives 0.4, which truncates to 0, so markers are drawn. Range 999 over 500 gives
                // 2, doubled to 4, so only the polyline is drawn.
                if ((int)((RulerProperties.Range + 1) / (Size.Width - RulerProperties.TotalOffset)) * 2 <= 2)
                {
                    for (int elementIndex = 1; elementIndex < EditSamplePointCollection.Count; elementIndex++)
                    {
                        // Every point is checked here, flagged or not, and any neighbours less
                        // than 4 apart in X remove all markers.
                        if (Math.Abs(EditSamplePointCollection[elementIndex - 1].Point.X - EditSamplePointCollection[elementIndex].Point.X) < 4)
                        {
                            return returnList;
                        }
                    }
                    // Subtracting 2 from each coordinate moves the element so it sits around its
                    // point.
                    returnList.AddRange(EditSamplePointCollection.Select(pointStatus => new EllipseElement() { X = pointStatus.Point.X - 2, Y = pointStatus.Point.Y - 2 }));
                }

                return returnList;
            }
            catch { return DefaultValue; }
        }
    }
}
