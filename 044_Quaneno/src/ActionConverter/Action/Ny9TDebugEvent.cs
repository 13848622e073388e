/*
 * Plain data holder for one debug event, with its timing, level, raw bytes, type, name, label and
 * extension all settable by callers.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.ActionConverter.Action
{
    class Ny9TDebugEvent
    {
        public double Time { get; set; }
        public double Length { get; set; }
        public double Level { get; set; }
        /// <summary>
        /// Starts null because, unlike the strings, no default list is created.
        /// </summary>
        public List<byte> Data { get; set; }
        public Ny9TDebugEventType Type { get; set; } = Ny9TDebugEventType.PWM;
        public String Name { get; set; } = String.Empty;
        public String Label { get; set; } = String.Empty;
        public int Extension { get; set; } = 1;
    }
}
