/*
 * Holds the settings of one I/O expander as read by IOExpanderCodeGenerator; Direct is never null,
 * while the two matrix lists may be.
 */
using Quaneno.QCode.Core;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command.IOExpander.CodeGenerator
{
    class IOExpanderItem
    {
        public bool Enabled { get; set; }
        public bool PowerOnTrigger { get; set; }
        public int HW_PWM_FrameRate { get; set; }
        public Dictionary<IoPin, DirectProperty> Direct { get; } = new Dictionary<IoPin, DirectProperty>();
        public IList<IoPin> Matrix_Input { get; set; }
        public IList<IoPin> Matrix_Output { get; set; }
    }
}
