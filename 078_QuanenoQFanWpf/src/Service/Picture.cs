/*
 * An editable LED picture bound to one DataItem. It changes colour cells through PictureBase and,
 * after each change, raises OnDataChanged and marks the project as changed. Create fills it from
 * FAS data or a Vixen file. PaintBucket flood-fills, Shift rotates cells along the resolution
 * axis, and Clone copies the cell data.
 */
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Files.CSV;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service.UndoRedo;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.Service
{
    public class Picture : PictureBase
    {
        public LogService Log { get; } = new LogService();

        public Picture(DataItem item)
        {
            Current = item;
        }

        public static Picture Create(DataItem item,IPictureData pic)
        {            
            Picture pi=new Picture(item);
            if(pic is FasData fd)
            {
                pi.Data = fd.Data;
            }
            if(pic is VixenData vd)
            {
                var reader = new VixenReader();
                reader.Read(vd.FilePath, item, vd.RGB, out var r, null);
                pi.Vixen = r;                
            }            
            return pi;
        }

        public DataItem Current { get; }

        public event Action<Picture> OnDataChanged;

        void RiseDataChanged()
        {
            OnDataChanged?.Invoke(this);
            Current?.RaiseProjectChange();
        }


        /// <summary>
        /// Applies every cell through the base method, which bypasses the override below. As a
        /// result, one change event fires per call instead of one per cell.
        /// </summary>
        public void Modify(params Coordinate[] array)
        {
            foreach (var item in array)
            {
                base.ModifyData(item.LED, item.Resolution, item.Color);
            }
            RiseDataChanged();
        }

        public List<Coordinate> PaintBucket(Coordinate center, Color org)
        {
            List<Coordinate> list = new List<Coordinate>() { center };
            base.ModifyData(center.LED, center.Resolution, center.Color);
            // Filling with the colour already present is skipped. Otherwise recoloured cells would
            // still match org and the recursion would never end.
            if (center.Color != org)
            {
                GetEdge(center, org, list);
            }
            RiseDataChanged();
            return list;
        }

        /// <summary>
        /// Depth-first search over the eight neighbours in resolution and LED. Each cell that
        /// matches org is recoloured before recursing, so it no longer matches and is added to list
        /// only once.
        /// </summary>
        void GetEdge(Coordinate center, Color org, List<Coordinate> list)
        {
            for (int ioffset = -1; ioffset <= 1; ioffset++)
            {
                for (int joffset = -1; joffset <= 1; joffset++)
                {
                    if ((ioffset != 0 || joffset != 0))
                    {
                        var i = center.Resolution + ioffset;
                        var j = center.LED + joffset;
                        if (Current.PicService.ValidLED(j) && Current.PicService.ValidResolution(i) && this[i, j] == org)
                        {
                            Coordinate gray = new Coordinate()
                            {
                                LED = j,
                                Resolution = i,
                                Color = center.Color
                            };
                            list.Add(gray);
                            base.ModifyData(gray.LED, gray.Resolution, gray.Color);
                            GetEdge(gray, org, list);
                        }
                    }
                }
            }
        }

        protected override bool ModifyData(int led, int res, Color color)
        {
            if (base.ModifyData(led, res, color))
            {
                RiseDataChanged();
                return true;
            }
            return false;
        }

        public Color Invert(int resolution, int led)
        {
            var color = this[resolution, led];
            // Example: (10, 200, 255) inverts to (245, 55, 0).
            return Color.FromRgb((byte)(255 - color.R), (byte)(255 - color.G), (byte)(255 - color.B));
        }

        public void Shift(int length, int resolution)
        {
            if (length != 0)
            {
                foreach (var item in Data)
                {
                    // Wraps around the resolution: with resolution 8, an offset of 3 moves 6 to 1,
                    // and an offset of -2 moves 1 to 7.
                    int v = item.Resolution + length;
                    if (v < 0)
                    {
                        v += resolution;
                    }
                    if (v > resolution - 1)
                    {
                        v = v % resolution;
                    }
                    item.Resolution = v;
                }
                RiseDataChanged();
            }
        }

        public Picture Clone()
        {
            // Copies every cell through its own Clone. Vixen is assigned as is, and OnDataChanged
            // subscribers are not carried over.
            Picture pic = new Picture(Current);
            foreach (var item in this.Data)
            {
                pic.Data.Add(item.Clone());
            }
            pic.Vixen = Vixen;
            return pic;
        }        
    }
}
