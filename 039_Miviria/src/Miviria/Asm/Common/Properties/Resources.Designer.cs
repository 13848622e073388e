namespace Miviria.Asm.Common.Properties
{
    /// <summary>
    /// The message texts of the assembler tools, one language document (LangSettings) a culture.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Miviria.Asm.Common.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string Zennonix_Language_en_US => ResourceManager.GetString("Zennonix_Language_en_US");

        internal static string Zennonix_Language_zh_CN => ResourceManager.GetString("Zennonix_Language_zh_CN");

        internal static string Zennonix_Language_zh_TW => ResourceManager.GetString("Zennonix_Language_zh_TW");
    }
}
