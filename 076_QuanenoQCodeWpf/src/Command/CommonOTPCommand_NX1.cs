/*
 * Edits the NX1 common ROM code option in a dialog and writes it back as two option statements,
 * using a file path made relative to the project directory.
 */
using Quaneno.QCode.Parser;
using Quaneno.QCode.Wpf.ViewModel.COC;
using Quaneno.QCode.Wpf.View.COC;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Command.ActionOption;
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode.Wpf.Command
{
    internal class CommonOTPCommand_NX1 : SectionCommand
    {
        /// <summary>
        /// The flag for Common_ROM_Ref_Bin is true only when the feature is enabled and a path is
        /// given. For example, enabled with an empty path gives true for Common_ROM_Code but false
        /// for the path.
        /// </summary>
        public static VariableAssignStatementContent[] CreateStatements(bool enabled, string path)
        {
            return new VariableAssignStatementContent[]
            {
                new VariableAssignStatementContent("Common_ROM_Code","Enable",enabled),
                new VariableAssignStatementContent("Common_ROM_Ref_Bin",path,enabled&&!string.IsNullOrEmpty(path))
            };
        }

        public override void Run()
        {
            var model = new COCViewModel_NX1()
            {
                Enabled = CurrentProject.Options.COC.Enabled,
                FileName = CurrentProject.Options.COC.FileName
            };
            if (!ShowDialog<COCWindow>(model, true)) return;
            LayoutManager.ReplaceOptionStatements(CreateStatements(model.Enabled, QCodeUtil.GetRelativeFilePath(model.FileName, CurrentProject.Directory)));
        }
    }
}
