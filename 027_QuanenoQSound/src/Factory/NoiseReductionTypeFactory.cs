/*
 * Maps noise reduction types to display labels by enum value, so the label order must match the
 * enum order; GetItems returns the same label array.
 */
using Quaneno.Audio.Encode;
using Quaneno.QSound.Util;
using System;

namespace Quaneno.QSound.Factory
{
    class NoiseReductionTypeFactory
    {
        static readonly String[] context = { "Low", "Middle", "High", "Ultra"};
        public static string GetString(NoiseReductionType type)
        {
            return context[(int)type];
        }

        public static object[] GetItems()
        {
            return context;
        }
    }
}
