/*
 * Observable dictionary that holds one Column per ColumnType value, with localized title and
 * tooltip text. Two MessageCollections are keyed by the ColumnType full name plus "." and plus
 * ".ToolTip.", and load their text from GuiFactory resources under those names. Each enum value
 * looks up its own name in both collections and falls back to its description when that name is
 * missing. The constructor builds the dictionary for the current thread culture.
 * ChangeSectionColumn reads Thread.CurrentThread.CurrentCulture, so a language switch must set
 * that culture before calling it.
 */
namespace Quaneno.OTP_Writing_Times.Core
{
  using System;
  using System.Collections.Generic;
  using System.Threading;
  using System.Windows;
  using Quaneno.OTP_Writing_Times.Factory;
  using Globalization;
  using Util;

  public class SectionColumnDictionary : ObservableDictionary<ColumnType, Column>
  {
    /// <summary>
    /// Holds the title collection and the tooltip collection, each stored under the prefix string
    /// it was loaded from.
    /// </summary>
    private readonly Dictionary<string, MessageCollection> _collections;

    /// <summary>
    /// Used both as the resource name for the title text and as the dictionary key for its
    /// collection.
    /// </summary>
    private readonly string COLUME_TYPE_COLLECTION_KEY_NAME = typeof (ColumnType).FullName + '.';

    private readonly string COLUME_TOOLTIP_TYPE_COLLECTION_KEY_NAME = typeof (ColumnType).FullName + @".ToolTip.";

    public SectionColumnDictionary()
    {
      this._collections =
        new Dictionary<string, MessageCollection>
          {
            {this.COLUME_TYPE_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(this.COLUME_TYPE_COLLECTION_KEY_NAME))},
            {this.COLUME_TOOLTIP_TYPE_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(this.COLUME_TOOLTIP_TYPE_COLLECTION_KEY_NAME))}
          };

      // The constructor loads both collections for the current culture unconditionally, before any
      // column reads them.
      foreach (var collection in this._collections)
        collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);

      // For a member named X, the title text and tooltip come from key "X" in their collections,
      // or from X.GetDescription() when that key is missing. Every column starts Visible.
      var all = Enum.GetValues(typeof(ColumnType));

      // 將目前 ColumnType 加入到字典中
      foreach (ColumnType value in all)
        base.Add
          (
           value,
           new Column
             {
               Title =
                 {
                   Value = value,
                   Text =
                     this._collections[this.COLUME_TYPE_COLLECTION_KEY_NAME].Items
                      .ContainsKey(value.ToString())
                       ? this._collections[this.COLUME_TYPE_COLLECTION_KEY_NAME].Items[value.ToString()]
                       : value.GetDescription()
                 },
               ToolTip =
                 {
                   Value = this._collections[this.COLUME_TOOLTIP_TYPE_COLLECTION_KEY_NAME].Items
                              .ContainsKey(value.ToString())
                             ? this._collections[this.COLUME_TOOLTIP_TYPE_COLLECTION_KEY_NAME].Items[value.ToString()]
                             : value.GetDescription()
                 },
              Visibility = {Value = Visibility.Visible}
             }
          );
    }

    internal void ChangeSectionColumn()
    {
      foreach (var collection in this._collections)
      {
        // Reloads only when a collection has no culture yet or its LCID differs from the current
        // thread's. Cultures that share an LCID count as unchanged.
        if (collection.Value.CultureInfo == null ||
            collection.Value.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
          collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);
      }

      // Existing keys get a brand-new Column rather than an update, so per-column state such as
      // Visibility resets to Visible and holders of the old Column see no new text. Missing keys
      // are added.
      var all = Enum.GetValues(typeof(ColumnType));

      // 將目前 ColumnType 加入到字典中
      foreach (ColumnType value in all)
        if (this.ContainsKey(value))
          this[value] = new Column
                          {
                            Title =
                              {
                                Value = value,
                                Text =
                                  this._collections[this.COLUME_TYPE_COLLECTION_KEY_NAME].Items
                                   .ContainsKey(value.ToString())
                                    ? this._collections[this.COLUME_TYPE_COLLECTION_KEY_NAME].Items[value.ToString()]
                                    : value.GetDescription()
                              },
                            ToolTip =
                              {
                                Value = this._collections[this.COLUME_TOOLTIP_TYPE_COLLECTION_KEY_NAME].Items
                                           .ContainsKey(value.ToString())
                                          ? this._collections[this.COLUME_TOOLTIP_TYPE_COLLECTION_KEY_NAME].Items[
                                              value.ToString()]
                                          : value.GetDescription()
                              },
                            Visibility = {Value = Visibility.Visible}
                          };
        else
          base.Add
            (
             value,
             new Column
               {
                 Title =
                   {
                     Value = value,
                     Text =
                       this._collections[this.COLUME_TYPE_COLLECTION_KEY_NAME].Items
                        .ContainsKey(value.ToString())
                         ? this._collections[this.COLUME_TYPE_COLLECTION_KEY_NAME].Items[value.ToString()]
                         : value.GetDescription()
                   },
                 ToolTip =
                   {
                     Value = this._collections[this.COLUME_TOOLTIP_TYPE_COLLECTION_KEY_NAME].Items
                                .ContainsKey(value.ToString())
                               ? this._collections[this.COLUME_TOOLTIP_TYPE_COLLECTION_KEY_NAME].Items[value.ToString()]
                               : value.GetDescription()
                   },
                Visibility = {Value = Visibility.Visible}
               }
            );
    }
  }
}
