/*
 * Shows the binary file's client name, or a single space when it is null or empty, which keeps the
 * row because the info table drops empty values.
 */
namespace Quaneno.Bin.Html.ProjectOption
{
    internal class Client : AbstractProjectOption
    {
        public Client(ConfigData config):base(config)
        {}

        /// <summary> 获取客户端信息
        /// </summary>
        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            if (string.IsNullOrEmpty(binfile.Client)) return " ";

            return binfile.Client;
        }
    }
}
