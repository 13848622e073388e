/*
 * Holds pin-to-number assignments and hardware PWM pins with frame rates. Table keys compare by
 * port and number, so equal pins share one entry.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    public class QIOData
    {
        public Dictionary<IoPin, int> Table { get; } = new Dictionary<IoPin, int>();

        public IList<IoPin> HW_PWMIO { get; } = new List<IoPin>();

        public int PWM_FrameRate { get; set; } =7812;

        public int PB_PWM_FrameRate { get; set; } = 7800;

        public int PD_PWM_FrameRate { get; set; } = 7800;
    }
}
