/*
 * Gives Feeling display text: a value becomes its enum's first description, null becomes empty
 * text, and a title is the config type's description for the body.
 */
using System;
using Quaneno.Tools;
namespace Quaneno.BelnoRen.Core.Feeling
{
    internal class Constant : IConstant
    {
        
        internal static string GetValueString(object data)
        {
            return data == null ? string.Empty : IConstant.ToFirstString((Enum)data);
            
        }


        internal static string GetTitleString(ConfigTypes type, IcBodyTypes icBodyType)
        {
            return IConstant.GetFirstDescription(type, icBodyType);

        }
    }
}
