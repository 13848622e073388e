/*
 * Holds one display string for each ErrorCode in a single culture, built from the localized
 * ErrorCode resources. The constructor loads those resources and then assigns the thread's current
 * culture. That assignment runs the setter, which fills the dictionary before first use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Quaneno.Globalization;
using Quaneno.OTP_Writing_Times.Core.Factory;
using Quaneno.Util;

namespace Quaneno.OTP_Writing_Times.Core.Collection
{
    internal class MessageCollection : Dictionary<ErrorCode, string>
    {
        readonly Quaneno.Globalization.MessageCollection COLLECTION;
        /// <summary>
        /// Gives "Quaneno.OTP_Writing_Times.Core.Collection.ErrorCode.", the exact key
        /// MessageFactory expects.
        /// </summary>
        readonly string ERROR_CODE_COLLECTION_KEY_NAME = typeof(ErrorCode).FullName + ".";
        internal CultureInfo CultureInfo
        {
            get { return COLLECTION.CultureInfo; }
            set
            {
                // Rebuilds when the counts differ, when no culture is loaded, or when the LCID has
                // changed. If the resource set's item count differs from the 32 enum members, even
                // an assignment of the same culture rebuilds. A null value throws
                // NullReferenceException.
                if (COLLECTION.Items.Count != Count || COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != value.LCID)
                {
                    Clear();
                    COLLECTION.ChangeCulture(new CultureInfo(value.LCID));
                    foreach (ErrorCode message_code in Enum.GetValues(typeof(ErrorCode)))
                        Add(message_code, COLLECTION.Items.ContainsKey(message_code.ToString()) ? COLLECTION.Items[message_code.ToString()] : message_code.GetDescription());
                }
            }
        }

        public MessageCollection()
        {
            COLLECTION = new Quaneno.Globalization.MessageCollection(ERROR_CODE_COLLECTION_KEY_NAME.GetResourcesString());
            CultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
        }
    }
}
