/*
 * Reads reflection attributes on enum fields to give family types, enable flags and display
 * strings, with an IC body as an optional search key. GetDescriptionDisplayAttributes collects
 * attributes into per-type dictionaries keyed by IC body. GetDescriptionValue picks a list from
 * these by search condition, and GetDescription falls back to the enum's own description. The
 * lookups return defaults instead of throwing.
 */
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Quaneno.BelnoRen.Core
{
    class IConstant
    {

        /// <summary>
        /// Returns the FamilyType of the first ChipInformationAttribute on the enum field; no
        /// attribute or any exception (such as a value with no named field) gives null.
        /// </summary>
        internal static FamilyType? ToFamilyType(Enum type)
        {
            try
            {
                object[] Attributes = type.GetType().GetField(type.ToString()).GetCustomAttributes(typeof(ChipInformationAttribute), false);
                return (from attribute in Attributes.Cast<ChipInformationAttribute>().ToList() select attribute.FamilyType as FamilyType?).ToList().Count > 0 ? ((from attribute in Attributes.Cast<ChipInformationAttribute>().ToList() select attribute.FamilyType as FamilyType?).ToList())[0] : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the Enable flag of the first ChipInformationAttribute; with no attribute, or on
        /// any exception, the chip counts as enabled.
        /// </summary>
        internal static bool ToChipEnable(Enum type)
        {
            try
            {
                object[] Attributes = type.GetType().GetField(type.ToString()).GetCustomAttributes(typeof(ChipInformationAttribute), false);
                return (from c in Attributes.Cast<ChipInformationAttribute>().ToList() where c != null select c.Enable as bool?).ToList().Count > 0 ? ((from c in Attributes.Cast<ChipInformationAttribute>().ToList() where c != null select c.Enable as bool?).ToList())[0] ?? false : true;
            }
            catch
            {
                return true;
            }
        }

        internal static string ToFirstString(Enum type)
        {
            return ToString(type)[0];
        }

        /// <summary>
        /// A null value gives a one-item list holding an empty string; otherwise the
        /// NameDisplayAttribute values with no search condition.
        /// </summary>
        internal static List<string> ToString(Enum type)
        {
            return type != null ? GetDescription(type, null) : new List<string>() { string.Empty };
        }

        protected static string GetFirstDescription(Enum value, object searchCondition)
        {
            return GetDescription(value, searchCondition)[0];
        }

        /// <summary>
        /// When the attribute lookup gives null or a single null entry, it uses the enum's EnumEx
        /// description instead.
        /// </summary>
        protected static List<string> GetDescription(Enum value, object searchCondition)
        {
            List<string> Description = GetDescriptionValue(value, typeof(NameDisplayAttribute), searchCondition);
            return Description?.Count == 1 && Description[0] == null ? new List<string>() { Quaneno.Util.EnumEx.GetDescription(value) } : (Description != null ? Description : new List<string>() { Quaneno.Util.EnumEx.GetDescription(value) });
        }

        protected static string GetFirstDescriptionValue(Enum value, Type attributeType, object searchCondition)
        {
            return GetDescriptionValue(value, attributeType, searchCondition)[0];
        }

        /// <summary>
        /// A non-empty search condition selects that key's list, then falls back to the
        /// empty-string key, then to a list holding "". A null or empty condition uses only the
        /// empty-string key. Example: searching for an absent body while a "" key exists returns
        /// the "" values.
        /// </summary>
        protected static List<string> GetDescriptionValue(Enum value, Type attributeType, object searchCondition)
        {
            try
            {
                Dictionary<object, List<string>> AttributeValues = GetDescriptionDisplayAttribute(value, attributeType);
                return searchCondition != null && !(searchCondition as string == string.Empty) ? (AttributeValues.ContainsKey(searchCondition) ? AttributeValues[searchCondition] : (AttributeValues.ContainsKey(string.Empty) ? AttributeValues[string.Empty] : new List<string>() { string.Empty })) : (AttributeValues.ContainsKey(string.Empty) == false ? new List<string>() { string.Empty } : (AttributeValues.ContainsKey(string.Empty) ? AttributeValues[string.Empty] : new List<string>() { string.Empty }));
            }
            catch
            {
                return new List<string>() { string.Empty };
            }
        }

        protected static Dictionary<object, List<string>> GetDescriptionDisplayAttribute(Enum value, Type attributeType)
        {
            try
            {
                Dictionary<Type, Dictionary<object, List<string>>> AttributeDic = GetDescriptionDisplayAttributes(value, attributeType);
                return AttributeDic.ContainsKey(attributeType) ? AttributeDic[attributeType] : new Dictionary<object, List<string>>();
            }
            catch
            {
                return new Dictionary<object, List<string>>();
            }
        }

        /// <summary>
        /// Groups attributes by their runtime type and maps each IC body in their IcBodys to a copy
        /// of DisplayValues. The caller looks up by attributeType itself, so it finds only
        /// attributes of exactly that type.
        /// </summary>
        protected static Dictionary<Type, Dictionary<object, List<string>>> GetDescriptionDisplayAttributes<T>(Enum value, T attributeType) where T : System.Type
        {
            Dictionary<Type, Dictionary<object, List<string>>> myDisplayDic = new Dictionary<Type, Dictionary<object, List<string>>>();

            try
            {
                foreach (object attribute in value.GetType().GetField(value.ToString()).GetCustomAttributes(attributeType, false))
                {
                    if (!myDisplayDic.ContainsKey(attribute.GetType()))
                    {
                        myDisplayDic.Add(attribute.GetType(), new Dictionary<object, List<string>>());
                    }
                    NameDisplayAttribute Display = attribute as NameDisplayAttribute;
                    if (Display != null)
                    {
                        foreach (object icBody in Display.IcBodys)
                        {
                            // A body that appears twice for one attribute type makes Add throw,
                            // and the catch returns the entries added up to that point.
                            myDisplayDic[attribute.GetType()].Add(icBody, Display.DisplayValues.ToList());
                        }
                    }
                    ParsKeyAttribute Pars = attribute as ParsKeyAttribute;
                    if (Pars != null)
                    {
                        foreach (object icBody in Pars.IcBodys)
                        {
                            myDisplayDic[attribute.GetType()].Add(icBody, Pars.DisplayValues.ToList());
                        }
                    }
                }

                return myDisplayDic;
            }
            catch
            {
                return myDisplayDic;
            }
        }
    }
}
