/*
 * Supplies the note as the message stored under one fixed message code, independent of the config
 * and file.
 */
namespace Quaneno.Bin.Html.ProjectOption
{
    internal class NoteTextField : AbstractProjectOption
    {
        public NoteTextField(ConfigData config) : base(config)
        {
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            return MessageFactory.GetText(MessageCode.M0001);
        }
    }
}
