/*
 * Shows the file name set in the config, or the binary file's own name when the config value is
 * null or empty.
 */
namespace Quaneno.Bin.Html.ProjectOption
{
    internal class Filename : AbstractProjectOption
    {
        public Filename(ConfigData config) : base(config)
        {
        }

        /// <summary> 取得档案名称 (若无修改档名,会取得未锁定前的输入档名)
        /// </summary>
        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            if (string.IsNullOrEmpty(config.FileName))
            {
                return binfile.FileName;
            }

            return config.FileName;
        }
    }
}
