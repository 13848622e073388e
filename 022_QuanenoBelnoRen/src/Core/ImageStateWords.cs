/*
 * Loads state-specific button images. A menu item type maps to a dictionary of resource names
 * keyed by image state. The name for the requested state is looked up, and that resource's bytes
 * are decoded into a BitmapImage. A separate helper converts a System.Drawing Icon into a WPF
 * ImageSource through its handle.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// ImageStateWords 影像狀態字詞類別
    /// </summary>
    static class ImageStateWords
    {
        #region 類別方法

        /// <summary>
        /// GetBitmapImage
        /// </summary>
        /// <param name="menuItemType">功能表圖格狀目錄類型</param>
        /// <param name="type">影像狀態類型</param>
        /// <returns></returns>
        internal static BitmapImage GetBitmapImage(MenuItemType menuItemType, ImageStateType type)
        {
            // The name dictionary is rebuilt for both the key check and the lookup. A menu type
            // with no entry gets an empty dictionary, so every state returns null. For example,
            // ConvertFile with Focus loads the "Convert_Focus" resource.
            return GetBitmapImage(menuItemType).ContainsKey(type) ? GetBitmapImage(GetBitmapImage(menuItemType)[type]) : null;
        }
        private static BitmapImage GetBitmapImage(string bitmapImageName)
        {
            // The result is null when the resource is missing or is not stored as a byte array.
            // That null passes through to the caller.
            byte[] byteArray = Quaneno.BelnoRen.Properties.Resources.ResourceManager.GetObject(bitmapImageName) as byte[];
            // 檢查
            if (byteArray != null)
            {
                // The stream is rewound to 0 so the decoder reads the image from its first byte.
                MemoryStream memoryStream = new MemoryStream(byteArray)
                {
                    Position = 0
                };
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                // The image decodes from the in-memory stream between BeginInit and EndInit. The
                // stream is not disposed here.
                bitmapImage.EndInit();

                return bitmapImage;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Only ConvertFile, ConvertFileAs and Open have image names. Each of those covers all four
        /// states, and any other type returns an empty dictionary.
        /// </summary>
        private static Dictionary<ImageStateType, string> GetBitmapImage(MenuItemType type)
        {
            switch (type)
            {
                case MenuItemType.ConvertFile:
                    return new Dictionary<ImageStateType, string>()
                    {
                        [ImageStateType.Disable] = "Convert_Dis",
                        [ImageStateType.Focus] = "Convert_Focus",
                        [ImageStateType.General] = "Convert_En",
                        [ImageStateType.Press] = "Convert_Press",
                    };
                case MenuItemType.ConvertFileAs:
                    return new Dictionary<ImageStateType, string>()
                    {
                        [ImageStateType.Disable] = "ConvertAs_Dis",
                        [ImageStateType.Focus] = "ConvertAs_Focus",
                        [ImageStateType.General] = "ConvertAs_En",
                        [ImageStateType.Press] = "ConvertAs_Press",
                    };
                case MenuItemType.Open:
                    return new Dictionary<ImageStateType, string>()
                    {
                        [ImageStateType.Disable] = "Open_En",
                        [ImageStateType.Focus] = "Open_Focus",
                        [ImageStateType.General] = "Open_En",
                        [ImageStateType.Press] = "Open_Press",
                    };
                default:
                    return new Dictionary<ImageStateType, string>();
            }
        }
        internal static ImageSource GetImageSource(Icon icon)
        {
            // Int32Rect.Empty takes the whole icon, and FromEmptyOptions keeps its native size.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle,
            System.Windows.Int32Rect.Empty,
            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
        #endregion
    }
}
