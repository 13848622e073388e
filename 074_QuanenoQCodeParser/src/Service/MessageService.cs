/*
 * Serves localized message lookups from one static MessageCollection that all callers share.
 * Setting CurrentCulture reloads the collection only when the value changes. GetMessage loads the
 * en-US resource on first use if nothing has been loaded yet, then returns the item for a numeric
 * key, or null when the key is absent.
 */
using Quaneno.QCode.Parser.Util.Message;
using System;
using System.Linq;

namespace Quaneno.QCode.Parser.Service
{
    //============================================================
    // Class: MessageService
    //------------------------------------------------------------
    // 說明：提供訊息查詢的服務
    //============================================================
    public class MessageService
    {
        //============================================================
        // 函式：CurrentCulture
        // 屬性：文化
        //============================================================
        static string _CurrentCulture;
        public static string CurrentCulture
        {
            get
            {
                return _CurrentCulture;
            }
            set
            {
                // Assigning the culture that is already set does not reload. The field is updated
                // even when Load then finds no matching resource.
                if (_CurrentCulture != value)
                {
                    _CurrentCulture = value;
                    Collection.Load(value);
                }
            }
        }
        //============================================================
        // 函式：Collection
        // 屬性：集合
        //============================================================
        static MessageCollection Collection
        {
            get;
        } = new MessageCollection();
        //============================================================
        // 函式：GetMessage
        //============================================================
        public static MessageItem GetMessage(int key)
        {
            // An empty collection falls back to en-US without changing CurrentCulture, so a later
            // set to en-US still triggers a reload.
            if (Collection.Count <= 0) Collection.Load("en-US");
            if (!Collection.ContainKey(key))
                return null;
            return Collection[key];
        }
    }
}
