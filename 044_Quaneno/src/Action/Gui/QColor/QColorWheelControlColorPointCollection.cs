using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Quaneno.Action.Gui.QColor
{
    ///<summary>
    ///Represents the class containing the collection of QColorWheelControlColorPoint
    ///<br/>一个包含QColorWheelControlColorPoint的集合的类
    ///</summary>
    public class QColorWheelControlColorPointCollection : IList<QColorWheelControlColorPoint>
    {
        #region Fields (2)

        /// <summary>
        /// The public methods that change the collection hand off to the owner, which reaches items
        /// through the internal methods below.
        /// </summary>
        private readonly QColorWheelControl owner;
        private readonly List<QColorWheelControlColorPoint> items = new List<QColorWheelControlColorPoint>();

        #endregion Fields

        #region Constructors (1)

        ///<summary>Initializes a new instance of the <see cref="QColorWheelControlColorPointCollection"/> class.</summary>
        internal QColorWheelControlColorPointCollection(QColorWheelControl owner) => this.owner = owner;

        #endregion Constructors

        #region Methods (20)

        // Public Methods (17) 

        /// <summary>
        /// Remove a point of the color according to the point of the colorWheel.
        /// <br />根据颜色轮上的点移除颜色角标。
        /// </summary>
        /// <param name="point"></param>
        public bool Remove(Point point)
        {
            // Points are tested in list order, so where boxes overlap the lowest index is removed.
            // The method returns right after the removal, so the loop never continues over a
            // changed list.
            foreach (var cp in items)
                if (cp.Region.IsVisible(point)) return Remove(cp);
            return false;
        }

        /// <summary>
        /// Return a value indicating index of a color point.
        /// <br />返回指定的颜色角标在当前控件中的索引。
        /// </summary>
        /// <param name="item">The color point you want to search.<br />要查询索引的颜色角标。</param>
        /// <returns></returns>
        public int IndexOf(QColorWheelControlColorPoint item) => items.IndexOf(item);

        /// <summary>
        /// Insert a color point at the specific position of the specified index
        /// <br/> 将指定的颜色角标插入在指定索引处
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, QColorWheelControlColorPoint item) => owner.InsertColorPoint(index, item);

        /// <summary>
        /// Remove the <see cref="QColorWheelControlColorPoint"/> at the specific index.
        /// <br/>移除指定索引处的<see cref="QColorWheelControlColorPoint"/>。
        /// </summary>
        public void RemoveAt(int index)
        {
            // An index out of range is ignored without an exception, unlike List<T>.RemoveAt.
            if (index < items.Count && index >= 0)
                Remove(items[index]);
        }

        /// <summary>
        /// Gets or sets  the element of the specific index.
        /// <br/>获取或设置指定索引处的元素。
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public QColorWheelControlColorPoint this[int index]
        {
            get => items[index];
            set
            {
                // The assignment is skipped without an error if the point lies outside
                // ColorRegion. Otherwise it replaces the slot directly: no owner call, no events,
                // and the new item's Index and owner are left untouched.
                if (owner.ColorWheel.ColorRegion.IsVisible(new Point(value.X, value.Y)))
                    items[index] = value;
            }
        }

        /// <summary>
        ///Add ColorPoint
        /// <br/> 将某项添加到当前控件中
        /// </summary>
        /// <param name="item"></param>
        public void Add(QColorWheelControlColorPoint item) => owner.AddColorPoint(item);

        /// <summary>
        /// Remove all the items.
        /// <br/>从<see cref="T:System.Collections.Generic.ICollection`1" />中移除所有项。
        /// </summary>
        public void Clear() => owner.ClearColorPoints();

        /// <summary>
        /// Return a value indicating whether the collection contains a specific value.
        /// <br/>返回指示集合中是否包含指定值的值。
        /// </summary>
        /// <param name="item">The object to locate in the collection.<br />要在集合中定位的值。</param>
        /// <returns>
        /// Returns <c>true</c> if the value exists in the collection; otherwise, <c>false</c>.
        /// <br/>如果值存在于集合中，则返回<c>true</c>，否则返回<c>false</c>。
        /// </returns>
        public bool Contains(QColorWheelControlColorPoint item) => items.Contains(item);

        /// <summary>
        /// Copies to an array starting at a particular System.Array index.
        /// <br/>从特定的<see cref="T:System.Array" />索引数组开始将<see cref="T:System.Collections.Generic.ICollection`1" />的元素复制到一个<see cref="T:System.Array" />中。
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="T:System.Array" /> that is the destination of the elements copied from <see cref="T:System.Collections.Generic.ICollection`1" />. The <see cref="T:System.Array" /> must have zero-based indexing.
        /// <br/>一维<see cref="T:System.Array" />，它是从<see cref="T:System.Collections.Generic.ICollection`1" />中复制的元素的目标位置。 <see cref="T:System.Array" />必须具有从零开始的索引。</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.<br />array中从零开始的索引，从此索引处开始进行复制。</param>
        /// <exception cref="T:System.ArgumentException">The number of elements in the source <see cref="T:System.Collections.Generic.ICollection`1" /> is greater than the available space from <paramref name="arrayIndex" /> to the end of the destination array.<br />-或-type <paramref name="T" /> cannot be cast automatically to the type of the destination <paramref name="array" />.<br />源<see cref="T:System.Collections.Generic.ICollection`1" />中的元素数目大于从<paramref name="arrayIndex" />到目标 <paramref name="array" />末尾可用的空间。<br />-或-无法自动将类型<paramref name="T" />强制转换为目标<paramref name="array" />的类型。</exception>
        public void CopyTo(QColorWheelControlColorPoint[] array,
                           int arrayIndex) => items.CopyTo(array, arrayIndex);

        ///<summary>Remove the specified item.</summary>
        ///<param name="item">The item to remove</param>
        ///<returns>A boolean value indicating whether or not the remove was successful. The method returns <c>true</c> if the remove operation was successful; otherwise, it returns <c>false</c>.</returns>
        public bool Remove(QColorWheelControlColorPoint item) => owner.RemoveColorPoint(item);

        #endregion Methods

        #region IList Members

        #region Properties (2)

        /// <summary>
        /// Gets the number of ColorPoint in this control.
        /// </summary>
        public int Count => items.Count;

        ///<summary>Gets a value indicating if the collection can be edited.</summary>
        ///<returns><c>true</c> if the collection is read-only, otherwise <c>false</c>.</returns>
        public bool IsReadOnly => false;

        #endregion Properties

        #region Methods (5)

        // Public Methods (2) 

        ///<summary> Returns an enumerator that iterates through the collection.</summary>
        ///<returns>An <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through the collection.</returns>
        public IEnumerator<QColorWheelControlColorPoint> GetEnumerator() => items.GetEnumerator();

        // Internal Methods (3) 

        internal QColorWheelControlColorPointStates GetColorPointState(int index)
        {
            // Only the Selected flag is reported. An unselected point gives None.
            if (index < 0 || index >= items.Count)
                throw new System.ArgumentOutOfRangeException(nameof(index));
            var state = QColorWheelControlColorPointStates.None;
            if (items[index].Selected)
                state |= QColorWheelControlColorPointStates.Selected;
            return state;
        }

        internal void SetColorPointState(int index,
                                         QColorWheelControlColorPointStates state,
                                         bool enabled)
        {
            // An index out of range throws from the List indexer before the switch runs.
            var cp = items[index];
            // state must be a single flag. A combined value matches no case and does nothing.
            switch (state)
            {
                case QColorWheelControlColorPointStates.Selected:
                    cp.SelectedInternal = enabled;
                    break;
            }
        }

        /// <summary>
        /// These four change storage only. They raise no events and do not update any point's Index
        /// or owner.
        /// </summary>
        internal void AddInternal(QColorWheelControlColorPoint item) => items.Add(item);

        internal void InsertInternal(int index,
                                     QColorWheelControlColorPoint item) => items.Insert(index, item);

        /// <summary>
        /// This returns false when the item is not present, and the list stays unchanged.
        /// </summary>
        internal bool RemoveInternal(QColorWheelControlColorPoint item) => items.Remove(item);

        internal void ClearInternal() => items.Clear();

        #endregion Methods

        #region IEnumerable Members

        // Explicit Interface Implementations (1) 

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// <br />返回循环访问集合的枚举数。
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion IEnumerable Members

        #endregion IList Members
    }
}
