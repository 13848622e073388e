using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.NY9T
{
    /// <summary>
    /// Pin list for the NY9T001A, which lists its detect pins as well; a detect pin keeps its
    /// mode and takes no settings.
    /// </summary>
    internal class NY9T001ADirectViewModel : NY9TDirectViewModel
    {
        public static new NY9T001ADirectViewModel CreateViewModelCollection(IProject project)
        {
            return Create<NY9T001ADirectViewModel>(project, IOPinUsedType.GpioInput, IOPinUsedType.GpioOutput, IOPinUsedType.Touch, IOPinUsedType.PWM, IOPinUsedType.Detect, IOPinUsedType.None);
        }
    }
}
