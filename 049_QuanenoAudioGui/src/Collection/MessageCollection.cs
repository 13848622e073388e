/*
 * Holds one localized message per ErrorCode value, loaded from the resource collection for the
 * ErrorCode prefix. Setting CultureInfo rebuilds the whole dictionary, and the constructor sets it
 * to the current thread culture so the map is filled before first use.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

using Quaneno.Audio.Gui.Factory;
using Quaneno.Globalization;
using Quaneno.Util;

namespace Quaneno.Audio.Gui.Collection
{
    #region MessageCollection
    internal class MessageCollection : Dictionary<ErrorCode, string>
    {
        #region Field
        private readonly Quaneno.Globalization.MessageCollection COLLECTION;
        private readonly string ERROR_CODE_COLLECTION_KEY_NAME = typeof(ErrorCode).FullName + ".";
        #endregion

        #region Property

        #region CultureInfo
        internal CultureInfo CultureInfo
        {
            get { return COLLECTION.CultureInfo; }
            set
            {
                // Rebuilds when the culture is unset or its LCID differs, and also when the
                // resource item count differs from this map's count. With five resource items and
                // six ErrorCode values, for example, every set rebuilds.
                if (COLLECTION.Items.Count != this.Count || COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != value.LCID)
                {
                    this.Clear();

                    COLLECTION.ChangeCulture(new CultureInfo(value.LCID));

                    foreach (ErrorCode code in System.Enum.GetValues(typeof(ErrorCode)))
                    {
                        // Add throws if two ErrorCode names share one value, since GetValues
                        // returns that value twice.
                        this.Add(code, COLLECTION.Items.ContainsKey(code.ToString()) ?
                            COLLECTION.Items[code.ToString()] : code.GetDescription());
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Constructor
        public MessageCollection()
        {
            COLLECTION = new Quaneno.Globalization.MessageCollection(
                MessageFactory.GetResourcesString(ERROR_CODE_COLLECTION_KEY_NAME));
            this.CultureInfo = Thread.CurrentThread.CurrentCulture;
        }
        #endregion
    }
    #endregion
}
