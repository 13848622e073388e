namespace Quaneno.QCode.Wpf.Service
{
    public enum ConductMode
    {
        /// <summary>
        /// The default value, also used for cancel and open.
        /// </summary>
        None, // none or cancel, or open

        Run, // run or start
        Pause, // pause
        Reset, // reset

        Step, // Step Into
        Stop, // stop or close

        UsbExecusing, // a USB device's own action, reported with the device's message
    }
}
