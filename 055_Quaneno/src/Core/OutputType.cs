namespace Quaneno.Core
{
    /// <summary>
    /// Implicit values run from 0 to 5, and Unknown is -1.
    /// </summary>
    public enum OutputType
    {
        One_Pulse_30_MS,
        One_Pulse_0_5_MS,
        Toggle,
        Level_Hold,
        PWM_Output,
        Entrance_Light,
        Unknown = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        PushPull = 6
    }
}
