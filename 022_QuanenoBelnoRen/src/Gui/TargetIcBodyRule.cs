using System.Globalization;
using System.Windows.Controls;
using Quaneno.Core;
using Quaneno.BelnoRen.Core;

namespace Quaneno.BelnoRen.Gui
{
    /// <summary>
    /// A target body is valid when it can be chosen, is offered for the opened file and its
    /// program ROM holds the source program.
    /// </summary>
    internal class TargetIcBodyRule : ValidationRule
    {
        public ViewModelWrapper ViewModelWrapper { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var viewModel = ViewModelWrapper?.ViewModel;
            if (!(value is MaskRomId id) || viewModel == null)
            {
                return new ValidationResult(false, null);
            }

            var binFile = viewModel.CodeConverterProject.BinFile;
            var body = MaskRomManager.GetBody(id);
            var isValid = BodyConstantService.GetMaskRomEnable(id)
                          && viewModel.MaskRomIds.ContainsKey(id)
                          && (binFile == null || (body != null && body.ProgramRomSizeInWord >= binFile.InstructionSize));
            return new ValidationResult(isValid, isValid ? null : MessageFactory.GetMaessage(ErrorCode.CODE60010));
        }
    }
}
