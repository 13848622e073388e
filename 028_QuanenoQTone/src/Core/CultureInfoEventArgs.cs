/*
 * Event data carrying one CultureInfo, set only at construction because the setter is private.
 */
using System.Globalization;
using System.Security.AccessControl;
using System.Windows;
using Quaneno.QTone.Factory;
using Quaneno.Util;
using System;

namespace Quaneno.QTone.Core
{
    public class CultureInfoEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// 語系資訊
        /// </summary>
        public CultureInfo CultureInfo { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="cultureInfo">語系資訊</param>
        public CultureInfoEventArgs(CultureInfo cultureInfo)
        {
            // Stored as given; null is not rejected.
            CultureInfo = cultureInfo;
        }

        #endregion
    }
}
