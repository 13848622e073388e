/*
 * Wraps a List of IViewItem as an ICollection and raises ViewItemsCountChanged after Add,
 * AddRange, Insert, Clear, Remove and RemoveAt. Each event carries an args object naming the
 * operation plus the item, items or index involved. RemoveAll and SetItemIndex change the list
 * without raising the event. ViewItemGroupControl subscribes to the event to recompute its item
 * size.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Action.Gui.ItemViewComponent.ItemView
{
    public class ViewItemCollection : ICollection<IViewItem>
    {
        /// <summary>
        /// Raised after the list has changed, so handlers see the new Count; it also fires for
        /// Remove calls that found nothing.
        /// </summary>
        public event EventHandler<ViewItemCollectionEventArgs> ViewItemsCountChanged;
         
        /// <summary>
        ///  ViewItem 陣列列表
        /// </summary>
        private readonly List<IViewItem> viewItems = new List<IViewItem>();

        public ViewItemCollection()
        {

        }
        #region ICollection<IViewItem>>成員
        /// <summary>
        /// 增加物件
        /// </summary>
        /// <param name="item">物件</param>
        public void Add(IViewItem item)
        {
            viewItems.Add(item);
            var tempArg = new ViewItemCollectionEventArgs()
            {
                Status = EventStatus.Add,
                Item = item
            };
            ViewItemsCountChanged?.Invoke(this, tempArg);
        }
        /// <summary>
        /// 增加物件
        /// </summary>
        /// <param name="collection">物件陣列</param>
        public void AddRange(IEnumerable<IViewItem> collection)
        {
            // An array argument is used as is; any other sequence is materialised once, so the
            // list and the event's Items hold the same elements without enumerating twice. A null
            // collection throws from ToArray before the list changes.
            var tempCollect = collection as IViewItem[] ?? collection.ToArray();
            viewItems.AddRange(tempCollect);
            var tempArg = new ViewItemCollectionEventArgs()
            {
                Status = EventStatus.Add,
                Items = tempCollect
            };
            ViewItemsCountChanged?.Invoke(this, tempArg);
        }
        /// <summary>
        /// 插入物件
        /// </summary>
        /// <param name="index">索引值</param>
        /// <param name="item">物件</param>
        public void Insert(int index, IViewItem item)
        {
            viewItems.Insert(index, item);
            var tempArg = new ViewItemCollectionEventArgs()
            {
                Status = EventStatus.Insert,
                Item = item
            };
            ViewItemsCountChanged?.Invoke(this, tempArg);
        }

        /// <summary>
        /// 清除所有物件
        /// </summary>
        public void Clear()
        {
            viewItems.Clear();
            var tempArg = new ViewItemCollectionEventArgs()
            {
                Status = EventStatus.Clear,
            };
            ViewItemsCountChanged?.Invoke(this, tempArg);
        }
        /// <summary>
        /// 檢查物件是否存在
        /// </summary>
        /// <param name="item">物件</param>
        public bool Contains(IViewItem item)
        {
            if (viewItems.Contains(item)) return true;
            return false;

        }
        /// <summary>
        /// 拷貝ViewItem物件
        /// </summary>
        /// <param name="array">陣列名稱</param>
        /// <param name="arrayIndex">索引值</param>
        public void CopyTo(IViewItem[] array, int arrayIndex)
        {
            viewItems.CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// 取得個數
        /// </summary>
        public int Count => viewItems.Count;
        /// <summary>
        /// 是否唯讀
        /// </summary>
        public bool IsReadOnly => false;
        /// <summary>
        /// Static, so shared by every instance; holds the position Remove found, or -1 when the
        /// item is absent.
        /// </summary>
        static int idx = -1;
        /// <summary>
        /// 移除指定物件
        /// </summary>
        /// <param name="item">指定物件</param>
        public bool Remove(IViewItem item)
        {
            // The index is taken before removal because afterwards the item is no longer in the
            // list; the event is raised even when Remove returns false.
            idx = viewItems.IndexOf(item);
            var rev2 = viewItems.Remove(item);
            var tempArg = new ViewItemCollectionEventArgs()
            {
                Status = EventStatus.Remove,
                Item = item,
                Index = idx
            };
            ViewItemsCountChanged?.Invoke(this, tempArg);
            return rev2;
        }
        /// <summary>
        /// 移除指定索引值物件
        /// </summary>
        /// <param name="index">索引值物件</param>
        public bool RemoveAt(int index)
        {
            // An out-of-range index throws here, before any event; otherwise the method returns
            // true and the event carries only the index.
            viewItems.RemoveAt(index);
            var tempArg = new ViewItemCollectionEventArgs()
            {
                Status = EventStatus.RemoveAt,
                Index = index
            };
            ViewItemsCountChanged?.Invoke(this, tempArg);
            return true;
        }
        /// <summary>
        /// Static name read by CompareItemName, because List.RemoveAll takes a one-argument
        /// predicate; RemoveAll stores the wanted name here just before the call, and every
        /// instance shares it.
        /// </summary>
        static string removeItemName = "";
        static bool CompareItemName(IViewItem item)
        {
            if (item.Name == removeItemName) return true;
            return false;
        }
        /// <summary>
        /// 依名稱移除物件
        /// </summary>
        /// <param name="Name">名稱</param>
        public bool RemoveAll(string Name)
        {
            // Removes every item whose Name equals Name and returns true whether or not anything
            // matched.
            removeItemName = Name;
            viewItems.RemoveAll(CompareItemName);
            return true;
        }
        /// <summary>
        /// 物件索引值 
        /// </summary>
        /// <param name="itemName">物件名稱</param>
        /// <param name="index">索引值</param>
        public bool SetItemIndex(string itemName, int index)
        {
            // Moves the first item with the given name to index, which must lie in 0..Count-1;
            // after RemoveAt the list holds Count-1 items, so Insert at that index still succeeds.
            // Example: [A,B,C] moving C to 0 gives t = 2, then [A,B], then [C,A,B].
            bool Flag = false;
            if (itemName == "" || itemName == string.Empty) return false;
            if (index < 0 || index >= viewItems.Count) return false;
            foreach (var v in viewItems)
            {
                if (v.Name == itemName)
                {
                    Flag = true;
                    var t = viewItems.IndexOf(v);
                    var item = viewItems[t];
                    viewItems.RemoveAt(t);
                    viewItems.Insert(index, item);
                    // Leaving the foreach right after changing the list avoids the
                    // InvalidOperationException its enumerator would throw on the next step.
                    break;
                }
            }
            return Flag;
        }
        #endregion

        #region IEnumerator<IViewItem>成員
        /// <summary>
        /// 迴圈功能
        /// </summary>
        public IEnumerator<IViewItem> GetEnumerator()
        {
            return viewItems.GetEnumerator();
        }
        /// <summary>
        /// 迴圈功能
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return viewItems.GetEnumerator();
        }
        /// <summary>
        /// 迴圈功能
        /// </summary>
        System.Collections.Generic.IEnumerator<IViewItem> System.Collections.Generic.IEnumerable<IViewItem>.GetEnumerator()
        {
            return viewItems.GetEnumerator();
        }
        #endregion
        /// <summary>
        /// 依索引值取得物件
        /// </summary>
        public IViewItem this[int index] => viewItems[index];
        /// <summary>
        /// 取得物件索引值
        /// </summary>
        public int IndexOf(IViewItem item)
        {
            return viewItems.IndexOf(item);
        }
    }
}
