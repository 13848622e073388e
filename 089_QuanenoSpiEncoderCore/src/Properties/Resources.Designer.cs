using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Quaneno.SpiEncoder.Core.Properties
{
    /// <summary>
    /// Language documents of the option texts and messages, one per culture.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Quaneno.SpiEncoder.Core.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Quaneno_SpiEncoder_Core_ChipSeries_Message_en_US => ResourceManager.GetString("Quaneno_SpiEncoder_Core_ChipSeries_Message_en_US", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_ChipSeries_Message_zh_CN => ResourceManager.GetString("Quaneno_SpiEncoder_Core_ChipSeries_Message_zh_CN", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_ChipSeries_Message_zh_TW => ResourceManager.GetString("Quaneno_SpiEncoder_Core_ChipSeries_Message_zh_TW", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_SPIFlashSize_Message_en_US => ResourceManager.GetString("Quaneno_SpiEncoder_Core_SPIFlashSize_Message_en_US", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_SPIFlashSize_Message_zh_CN => ResourceManager.GetString("Quaneno_SpiEncoder_Core_SPIFlashSize_Message_zh_CN", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_SPIFlashSize_Message_zh_TW => ResourceManager.GetString("Quaneno_SpiEncoder_Core_SPIFlashSize_Message_zh_TW", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_ItemType_Message_en_US => ResourceManager.GetString("Quaneno_SpiEncoder_Core_ItemType_Message_en_US", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_ItemType_Message_zh_CN => ResourceManager.GetString("Quaneno_SpiEncoder_Core_ItemType_Message_zh_CN", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_ItemType_Message_zh_TW => ResourceManager.GetString("Quaneno_SpiEncoder_Core_ItemType_Message_zh_TW", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_Collection_ErrorCode_Message_en_US => ResourceManager.GetString("Quaneno_SpiEncoder_Core_Collection_ErrorCode_Message_en_US", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_Collection_ErrorCode_Message_zh_CN => ResourceManager.GetString("Quaneno_SpiEncoder_Core_Collection_ErrorCode_Message_zh_CN", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_Collection_ErrorCode_Message_zh_TW => ResourceManager.GetString("Quaneno_SpiEncoder_Core_Collection_ErrorCode_Message_zh_TW", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_ExportTypes_Message_en_US => ResourceManager.GetString("Quaneno_SpiEncoder_Core_ExportTypes_Message_en_US", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_ExportTypes_Message_zh_CN => ResourceManager.GetString("Quaneno_SpiEncoder_Core_ExportTypes_Message_zh_CN", resourceCulture);

        internal static string Quaneno_SpiEncoder_Core_ExportTypes_Message_zh_TW => ResourceManager.GetString("Quaneno_SpiEncoder_Core_ExportTypes_Message_zh_TW", resourceCulture);
    }
}
