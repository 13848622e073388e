namespace Quaneno.Bin.UpdateableResource.Data.Version
{
    /// <summary>
    /// Pairs a name with a System.Version number.
    /// </summary>
    public class VersionData
    {
        /// <summary>
        /// 名稱
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 版號
        /// </summary>
        public System.Version Version { get; set; }
    }
}
