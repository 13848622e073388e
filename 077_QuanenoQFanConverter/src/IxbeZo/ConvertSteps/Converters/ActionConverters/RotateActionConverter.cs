
namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters.ActionConverters
{
    partial class RotateActionConverter : IActionConverter
    {
    }
}
