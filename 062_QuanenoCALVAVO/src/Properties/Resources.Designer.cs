namespace Quaneno.CALVAVO.Properties
{
#pragma warning disable 1591

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.CALVAVO.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Icon AboutLogo
        {
            get
            {
                object obj = ResourceManager.GetObject("AboutLogo", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        internal static global::System.IO.UnmanagedMemoryStream Add
        {
            get
            {
                return ResourceManager.GetStream("Add", resourceCulture);
            }
        }

        internal static global::System.IO.UnmanagedMemoryStream Down
        {
            get
            {
                return ResourceManager.GetStream("Down", resourceCulture);
            }
        }

        internal static global::System.IO.UnmanagedMemoryStream Exit
        {
            get
            {
                return ResourceManager.GetStream("Exit", resourceCulture);
            }
        }

        internal static global::System.IO.UnmanagedMemoryStream History
        {
            get
            {
                return ResourceManager.GetStream("History", resourceCulture);
            }
        }

        internal static byte[] HistoryData
        {
            get
            {
                object obj = ResourceManager.GetObject("HistoryData", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static global::System.IO.UnmanagedMemoryStream Insert
        {
            get
            {
                return ResourceManager.GetStream("Insert", resourceCulture);
            }
        }

        internal static global::System.IO.UnmanagedMemoryStream Logo
        {
            get
            {
                return ResourceManager.GetStream("Logo", resourceCulture);
            }
        }

        internal static string Quaneno_CALVAVO_Core_MenuItemType_Message_en_US
        {
            get
            {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_MenuItemType_Message_en_US", resourceCulture);
            }
        }

        internal static string Quaneno_CALVAVO_Core_MenuItemType_Message_zh_CN
        {
            get
            {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_MenuItemType_Message_zh_CN", resourceCulture);
            }
        }

        internal static string Quaneno_CALVAVO_Core_MenuItemType_Message_zh_TW
        {
            get
            {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_MenuItemType_Message_zh_TW", resourceCulture);
            }
        }

        internal static string Quaneno_CALVAVO_Core_MenuItemType_ToolBarToolTip_Message_en_US
        {
            get
            {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_MenuItemType_ToolBarToolTip_Message_en_US", resourceCulture);
            }
        }

        internal static string Quaneno_CALVAVO_Core_MenuItemType_ToolBarToolTip_Message_zh_CN
        {
            get
            {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_MenuItemType_ToolBarToolTip_Message_zh_CN", resourceCulture);
            }
        }

        internal static string Quaneno_CALVAVO_Core_MenuItemType_ToolBarToolTip_Message_zh_TW
        {
            get
            {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_MenuItemType_ToolBarToolTip_Message_zh_TW", resourceCulture);
            }
        }

        internal static string Quaneno_CALVAVO_Core_MenuItemType_ToolTip_Message_en_US
        {
            get
            {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_MenuItemType_ToolTip_Message_en_US", resourceCulture);
            }
        }

        internal static string Quaneno_CALVAVO_Core_MenuItemType_ToolTip_Message_zh_CN
        {
            get
            {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_MenuItemType_ToolTip_Message_zh_CN", resourceCulture);
            }
        }

        internal static string Quaneno_CALVAVO_Core_MenuItemType_ToolTip_Message_zh_TW
        {
            get
            {
                return ResourceManager.GetString("Quaneno_CALVAVO_Core_MenuItemType_ToolTip_Message_zh_TW", resourceCulture);
            }
        }

        internal static string Quaneno_CALVAVO_Ui_Language_en_US
        {
            get
            {
                return ResourceManager.GetString("Quaneno_CALVAVO_Ui_Language_en_US", resourceCulture);
            }
        }

        internal static string Quaneno_CALVAVO_Ui_Language_zh_CN
        {
            get
            {
                return ResourceManager.GetString("Quaneno_CALVAVO_Ui_Language_zh_CN", resourceCulture);
            }
        }

        internal static string Quaneno_CALVAVO_Ui_Language_zh_TW
        {
            get
            {
                return ResourceManager.GetString("Quaneno_CALVAVO_Ui_Language_zh_TW", resourceCulture);
            }
        }

        internal static global::System.IO.UnmanagedMemoryStream Open
        {
            get
            {
                return ResourceManager.GetStream("Open", resourceCulture);
            }
        }

        internal static global::System.IO.UnmanagedMemoryStream Remove
        {
            get
            {
                return ResourceManager.GetStream("Remove", resourceCulture);
            }
        }

        internal static global::System.IO.UnmanagedMemoryStream RemoveAll
        {
            get
            {
                return ResourceManager.GetStream("RemoveAll", resourceCulture);
            }
        }

        internal static global::System.IO.UnmanagedMemoryStream Reopen
        {
            get
            {
                return ResourceManager.GetStream("Reopen", resourceCulture);
            }
        }

        internal static global::System.IO.UnmanagedMemoryStream Run
        {
            get
            {
                return ResourceManager.GetStream("Run", resourceCulture);
            }
        }

        internal static global::System.IO.UnmanagedMemoryStream Up
        {
            get
            {
                return ResourceManager.GetStream("Up", resourceCulture);
            }
        }
    }
#pragma warning restore 1591
}
