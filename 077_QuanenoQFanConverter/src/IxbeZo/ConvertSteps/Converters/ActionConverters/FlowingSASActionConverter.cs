
namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters.ActionConverters
{
    partial class FlowingSASActionConverter : IActionConverter
    {
    }
}
