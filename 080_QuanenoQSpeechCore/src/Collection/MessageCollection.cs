/*
 * Holds the localized message text for every ErrorCode and rebuilds it from a
 * Quaneno.Globalization.MessageCollection whenever the culture changes. The constructor loads the
 * resource entries under the ErrorCode prefix, then sets CultureInfo to the thread's culture, and
 * that setter fills this dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Quaneno.Globalization;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core.Collection {
  class MessageCollection : Dictionary<ErrorCode, string> {

    private readonly Quaneno.Globalization.MessageCollection COLLECTION;

    internal CultureInfo CultureInfo {
      get { return COLLECTION.CultureInfo; }
      set {
        // The setter rebuilds when the counts differ, when no culture is set yet, or when the LCID
        // changes, so setting the same culture again does nothing.
        if (COLLECTION.Items.Count != this.Count || COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != value.LCID) {
          this.Clear();
          COLLECTION.ChangeCulture(new CultureInfo(value.LCID));
          foreach (ErrorCode item in Enum.GetValues(typeof(ErrorCode))) {
            // Source keys are the enum names, so an ErrorCode with no resource entry falls back to
            // its GetDescription() text.
            this.Add(item, COLLECTION.Items.ContainsKey(string.Format("{0}", item)) ? COLLECTION.Items[string.Format("{0}", item)] : item.GetDescription());
          }
        }
      }
    }

    /// <summary>
    /// The field initializer runs before the constructor body, so this prefix is ready when the
    /// constructor reads it.
    /// </summary>
    private readonly string ERROR_CODE_COLLECTION_KEY_NAME = string.Concat(typeof(ErrorCode).FullName, ".");

    public MessageCollection() {
      COLLECTION = new Quaneno.Globalization.MessageCollection(MessageFactory.GetResourcesString(ERROR_CODE_COLLECTION_KEY_NAME));
      // This must follow the COLLECTION assignment, because the setter reads COLLECTION.
      CultureInfo = Thread.CurrentThread.CurrentCulture;
    }
  }
}
