/*
 * Prefixes the NY4/NY5 document title with "Q-Speech -- " only for Q-Speech configurations outside
 * internal confirm tables; otherwise the tool name is empty.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny45
{
    using Quaneno.Bin.Html.Core.ProjectOption;

    internal class Ny45DocTitleField : DocTitleField
    {
        private readonly IConfigImp _config;

        public Ny45DocTitleField(IConfigImp config)
            : base(config)
        {
            this._config = config;
        }

        protected override string GetToolName()
        {
            if (this._config.IsQSpeech && this._config.DocType != DocType.InternalConfirmTable)
                return "Q-Speech -- ";

            return string.Empty;
        }
    }
}
