using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;

namespace Quaneno.QFan.Wpf.Core
{
    /// <summary>
    /// A picture that is a Vixen sequence: projects keep only its file and channel order.
    /// </summary>
    public class VixenData : IPictureData
    {
        public static VixenData Create(Picture pic)
        {
            return new VixenData()
            {
                FilePath = pic.Vixen?.FilePath,
                RGB = pic.Vixen?.RGB ?? RGBType.RGB
            };
        }

        public bool PictureFile => false;

        public string FilePath { get; set; }

        public RGBType RGB { get; set; }
    }
}
