/*
 * Marks DeviceEnum members with the DeviceType they stand for; GetDeviceType reads it, and Name
 * returns that type's description.
 */
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using System;

namespace Quaneno.QWriter.Core
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DeviceEnumAttribute : Attribute
    {
        public DeviceType DeviceType { get; set; } = DeviceType.Unknown;
        internal DeviceEnumAttribute()
        {
        }
        public string Name => DeviceType.GetDescription();
    }

}
