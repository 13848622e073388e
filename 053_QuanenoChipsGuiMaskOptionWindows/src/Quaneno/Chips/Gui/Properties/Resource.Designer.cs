namespace Quaneno.Chips.Gui.Properties {

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resource() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quaneno.Chips.Gui.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   The message texts of the option windows for English users, as a LangSettings document.
        /// </summary>
        internal static string HwOptionMessage_en_US {
            get {
                return ResourceManager.GetString("HwOptionMessage_en_US", resourceCulture);
            }
        }

        /// <summary>
        ///   The message texts of the option windows for Simplified Chinese users, as a LangSettings document.
        /// </summary>
        internal static string HwOptionMessage_zh_CN {
            get {
                return ResourceManager.GetString("HwOptionMessage_zh_CN", resourceCulture);
            }
        }

        /// <summary>
        ///   The message texts of the option windows for Traditional Chinese users, as a LangSettings document.
        /// </summary>
        internal static string HwOptionMessage_zh_TW {
            get {
                return ResourceManager.GetString("HwOptionMessage_zh_TW", resourceCulture);
            }
        }
    }
}
