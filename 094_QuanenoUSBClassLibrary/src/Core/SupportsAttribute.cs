/*
 * Attribute that may appear several times on one field, each instance naming a ChipFamily through
 * Family.
 */
using Quaneno.Core;
using Quaneno.USBClassLibrary.NYDevices.OTP;
using Quaneno.USBClassLibrary.USBClassBase;
using System;

namespace Quaneno.USBClassLibrary.Core
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    internal class SupportsAttribute : Attribute
    {
        public SupportsAttribute()
        {
        }

        public ChipFamily Family { get; set; }
    }
}
