/*
 * Read-only view of what the device currently allows, with one flag per action plus the current
 * DeviceStatus.
 */
namespace Quaneno.QCode
{
    interface IEmulationState
    {
        bool CanDownload { get; }

        bool CanRun { get; }

        bool CanReset { get; }

        bool CanPause { get; }

        bool CanStop { get; }

        bool CanStep { get; }

        bool CanStepOver { get; }

        bool CanStepOut { get; }

        bool CanToggleBreakpoint { get; }

        DeviceStatus Status { get; }
    }
}
