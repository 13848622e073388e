namespace Quaneno.QCode.Compiler.IxbeZo.Properties
{
    /// <summary>
    /// The compiler's embedded resources, read by name (the built-in kernel is the "IxbeZo" entry).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Quaneno.QCode.Compiler.IxbeZo.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
