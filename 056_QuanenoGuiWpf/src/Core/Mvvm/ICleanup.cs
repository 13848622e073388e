/*
 * Single-method contract for releasing an object's resources or registrations through Cleanup.
 */
namespace Quaneno.Gui.Wpf.Core.Mvvm
{
    internal interface ICleanup
    {
        void Cleanup();
    }
}
