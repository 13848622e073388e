/*
 * Supplies the note text from the fixed message code M0001 and ignores both config and binary.
 */
namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal class NoteTextField : AbstractProjectOption
    {
        public NoteTextField(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            return MessageFactory.GetText(MessageCode.M0001);
        }
    }
}
