using System;
using System.Collections;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.QColor
{
    /// <summary>
    /// Represents the class containing the SelectedColor collection of QColorWheelControl.
    /// <br />一个包含QColorWheelControl的已选中颜色集合的类。
    /// </summary>
    public class QColorWheelControlSelectedColorPointCollection : BaseCollection, IList
    {
        #region Fields (1)

        /// <summary>
        /// This same list is handed to BaseCollection through List, so the base Count and
        /// enumeration read these items.
        /// </summary>
        private readonly ArrayList items = new ArrayList();

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Only code in the same assembly can create this collection, and only it can add or clear
        /// items.
        /// </summary>
        internal QColorWheelControlSelectedColorPointCollection()
        {
        }

        #endregion Constructors

        #region Methods (8)

        // Public Methods (8) 

        internal void Add(QColorWheelControlColorPoint qColorWheelControlColorPoint) =>
            items.Add(qColorWheelControlColorPoint);

        /// <summary>
        /// Returns a value indicating whether the collection contains a specified BaseItem.
        /// <br />返回一个值，该值指示集合是否包含指定的BaseItem。
        /// </summary>
        /// <param name="value">An <see cref="T:System.Object" /> that represents the BaseItem to locate in the collection.<br />要在集合中定位的BaseItem。</param>
        public bool Contains(object value) => items.Contains(value);

        /// <summary>
        /// Searches for the specified BaseItem and returns the zero-based index of the first occurrence within the entire collection
        /// <br/> 搜索指定的BaseItem，并返回整个集合中第一个匹配项的从零开始的索引
        /// </summary>
        /// <param name="value">An <see cref="Object" /> that represents the BaseItem to locate in the collection.<br />要在集合中定位的BaseItem。</param>
        /// <returns>An <see cref="int" /> representing the zero-based index of the first occurrence of the BaseItem parameter within the collection. If the BaseItem parameter is not found in the collection, the method returns -1.<br />一个<see cref="int" />值，表示集合中BaseItem参数的第一个匹配项的从零开始的索引。如果在集合中未找到BaseItem参数，则此方法返回-1。</returns>
        public int IndexOf(object value) => items.IndexOf(value);

        /// <summary>
        /// This method is not supported.
        /// </summary>
        /// <exception cref="T:System.NotSupportedException">This method is not supported.</exception>
        public int Add(object value) => throw new NotSupportedException();

        /// <summary>
        /// This method is not supported.
        /// </summary>
        /// <exception cref="T:System.NotSupportedException">This method is not supported.</exception>
        public void Insert(int index,
                           object value) => throw new NotSupportedException();

        /// <summary>
        /// This method is not supported.
        /// </summary>
        /// <exception cref="T:System.NotSupportedException">This method is not supported.</exception>
        public void Remove(object value) => throw new NotSupportedException();

        /// <summary>
        /// This method is not supported.
        /// </summary>
        /// <exception cref="T:System.NotSupportedException">This method is not supported.</exception>
        public void RemoveAt(int index) => throw new NotSupportedException();

        #endregion Methods

        #region Indexers (1)

        /// <summary>
        /// Gets or sets the item of the specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public QColorWheelControlColorPoint this[int index]
        {
            // Items are stored untyped and cast back on read. Writes are internal, so outside
            // callers can only read.
            get => (QColorWheelControlColorPoint) items[index];
            internal set => items[index] = value;
        }

        #endregion Indexers

        #region IList Members

        #region Properties (5)

        /// <summary>
        /// Gets a value indicating whether the System.Collections.IList has a fixed size.
        /// </summary>
        bool IList.IsFixedSize => true;

        /// <summary>
        /// Gets the number of elements contained in the System.Collections.ICollection
        /// <br/> 获取包含在<see cref="T:System.Collections.ICollection" />中的元素数
        /// </summary>
        int ICollection.Count => items.Count;

        ///<summary>Gets a value indicating whether access to the <see cref="T:System.Collections.ICollection"/> is synchronized (thread safe).</summary>
        ///<returns><c>true</c> if access to the <see cref="T:System.Collections.ICollection"/> is synchronized (thread safe); otherwise, <c>false</c>.</returns>
        bool ICollection.IsSynchronized => false;

        /// <summary>
        /// Gets the object that can be used to synchronize access to the collection.
        /// </summary>
        /// <returns>
        /// An object that can be used to synchronize access
        /// <br>to the <see cref="T:System.Collections.ICollection"/>.</br>
        /// 可用于同步对<see cref="T:System.Collections.ICollection"/>的访问的对象。
        /// </returns>
        object ICollection.SyncRoot => this;

        /// <summary>
        /// Gets or sets the element of the specific index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        object IList.this[int index]
        {
            // Reads go through the IList view, but writes through it always throw.
            get => items[index];
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// BaseCollection builds its Count and enumerator from this list. Returning anything other
        /// than items would desynchronise them.
        /// </summary>
        protected override ArrayList List => items;

        /// <summary>
        /// Gets a value indicating whether the System.Collections.IList is read-only.
        /// </summary>
        bool IList.IsReadOnly => IsReadOnly;

        #endregion Properties

        #region Methods (2)

        // Explicit Interface Implementations (2) 

        /// <summary>
        /// Removes all items from the <see cref="QColorWheelControlSelectedColorPointCollection" />.
        /// <br/>从<see cref="T:System.Collections.IList" />中移除所有项目。
        /// </summary>
        void IList.Clear()
        {
            // Clearing through IList always throws. The internal Clear is how the owner empties
            // this collection.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// <br/>返回循环访问集合的枚举数。
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion Methods

        #endregion IList Members

        #region ICollection Members

        #region Methods (1)

        // Internal Methods (1) 

        internal void Clear() => items.Clear();

        #endregion Methods

        #endregion ICollection Members
    }
}
