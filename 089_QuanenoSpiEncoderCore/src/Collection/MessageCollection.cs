/*
 * Holds one display string per ErrorCode, read from a localized resource set keyed by ErrorCode's
 * full name plus a dot. Setting CultureInfo rebuilds the whole table when the culture or the entry
 * count has changed. The constructor runs this setter once for the thread's current culture.
 */
using Quaneno.Globalization;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Quaneno.SpiEncoder.Core.Collection
{
    class MessageCollection : Dictionary<ErrorCode, String>
    {
        private readonly Globalization.MessageCollection COLLECTION;
        private readonly String ERROR_CODE_COLLECTION_KEY_NAME = $"{typeof(ErrorCode).FullName}.";
        
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:命名樣式", Justification = "<暫止>")]
        internal CultureInfo CultureInfo
        {
            get => this.COLLECTION.CultureInfo;
            set
            {
                // A count mismatch also forces a rebuild. If the resource set and the enum hold
                // different counts, the table is rebuilt on every set.
                if (this.COLLECTION.Items.Count != this.Count || this.COLLECTION.CultureInfo == null || this.COLLECTION.CultureInfo.LCID != value.LCID)
                {
                    this.Clear();
                    this.COLLECTION.ChangeCulture(new CultureInfo(value.LCID));
                    foreach (ErrorCode code in Enum.GetValues(typeof(ErrorCode)))
                    {
                        // Codes missing from the resources take their enum description.
                        this.Add(code, this.COLLECTION.Items.ContainsKey(code.ToString()) ? this.COLLECTION.Items[code.ToString()] : code.GetDescription());
                    }
                }
            }
        }

        public MessageCollection()
        {
            this.COLLECTION = new Globalization.MessageCollection(MessageFactory.GetResourcesString(ERROR_CODE_COLLECTION_KEY_NAME));
            this.CultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
        }
    }
}
