namespace Quaneno.Assembly.UI.Properties
{
    /// <summary>
    /// Texts of the front end, read from Properties/Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Quaneno.Assembly.UI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string SelectOutDirCommand_Execute_SelectOutputPath => ResourceManager.GetString("SelectOutDirCommand_Execute_SelectOutputPath");
    }
}
