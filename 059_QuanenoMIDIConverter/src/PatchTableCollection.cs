/*
 * A list of IDB patches that works as both IPatchCollection and non-generic IList. Every member
 * delegates to one inner List. The non-generic members accept only IdbFileV2Patch and throw
 * ArgumentException for anything else, null included. Lookup by id is a linear scan.
 */
using System.Collections;
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Core;
using IPatchCollection = Quaneno.MIDIConverter.Core.IPatchCollection;

namespace Quaneno.MIDIConverter
{
	public class PatchTableCollection : IPatchCollection, IList
	{
		private readonly List<IdbFileV2Patch> _innerList = new List<IdbFileV2Patch>();

		public IEnumerator<IdbFileV2Patch> GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}

		///<summary>追加</summary>
		public void Add(IdbFileV2Patch item)
		{
			_innerList.Add(item);
		}

		public int IndexOf(IdbFileV2Patch item)
		{
			return _innerList.IndexOf(item);
		}

		public void Insert(int index, IdbFileV2Patch item)
		{
			_innerList.Insert(index, item);
		}

		public IdbFileV2Patch this[int index]
		{
			get { return _innerList[index]; }
			set { _innerList[index] = value; }
		}

		public void CopyTo(IdbFileV2Patch[] array, int arrayIndex)
		{
			_innerList.CopyTo(array, arrayIndex);
		}

		public bool Remove(IdbFileV2Patch item)
		{
			return _innerList.Remove(item);
		}

		public void CopyTo(System.Array array, int index)
		{
			((ICollection)_innerList).CopyTo(array, index);
		}

		public int Count
		{
			get { return _innerList.Count; }
		}

		/// <summary>
		/// The explicit ICollection&lt;T&gt;.Count returns the same value as Count.
		/// </summary>
		int ICollection<IdbFileV2Patch>.Count
		{
			get { return Count; }
		}

		public bool IsReadOnly
		{
			get { return ((ICollection<IdbFileV2Patch>)_innerList).IsReadOnly; }
		}

		/// <summary>指定した値が存在するか返却する</summary>
		/// <param name="item">IdbPatchのインスタンス</param>
		/// <returns>true アイテムが存在する false アイテムが存在しない</returns>
		public bool Contains(IdbFileV2Patch item)
		{
			return _innerList.Contains(item);
		}

		public void Clear()
		{
			_innerList.Clear();
		}

		public void RemoveAt(int index)
		{
			_innerList.RemoveAt(index);
		}
		/// <summary>
		/// Uses the list's equality check, not an id comparison.
		/// </summary>
		public bool ContainsItem(IdbFileV2Patch item)
		{
			return Contains(item);
		}

		/// <summary>指定した数がインデックスの範囲内か返却する</summary>
		/// <param name="index">行のインデックス</param>
		/// <returns>true 指定した行のインデックスが範囲内である false  指定した行のインデックスが範囲外である</returns>
		public bool ContainsIndex(int index)
		{
			// Valid indexes are 0 to Count-1; an empty table accepts none.
			if (index >= 0 && index < _innerList.Count)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>IDBパッチを取得する</summary>
		/// <param name="id">音色ID</param>
		/// <param name="isPercussion">true:打楽器 false正規の楽器</param>
		public bool TryGetPatch(int id, bool isPercussion, out IdbFileV2Patch outPatch)
		{
			foreach (IdbFileV2Patch curPatch in _innerList)
			{
				// Both id and percussion flag must match, so a general patch and a percussion
				// patch with the same Id are told apart; the first match in list order wins.
				if (curPatch.Id == id && curPatch.IsPercussion == isPercussion)
				{
					outPatch = curPatch;
					return true;
				}
			}

			outPatch = null;
			return false;
		}

		/// <summary>
		/// 対象パッチに含まれるサブパッチのインデックスを取得する
		/// </summary>
		/// <param name="item">対象が含まれるパッチ</param>
		/// <returns>インデックス</returns>
		public int GetSubPatchIndex(IdbFileV2Patch item)
		{
			// Always throws.
			throw new System.NotSupportedException();
		}

		#region コレクション宣言
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		int System.Collections.IList.Add(object value)
		{
			// A null value fails the type test and throws ArgumentException.
			if (value is IdbFileV2Patch)
			{
				Add((IdbFileV2Patch)value);
				// Returns the position found by IndexOf after adding.
				return IndexOf((IdbFileV2Patch)value);
			}
			else
			{
				throw new System.ArgumentException();
			}
		}

		bool System.Collections.IList.Contains(object value)
		{
			if (value is IdbFileV2Patch)
			{
				return Contains((IdbFileV2Patch)value);
			}
			else
			{
				throw new System.ArgumentException();
			}
		}

		int System.Collections.IList.IndexOf(object value)
		{
			if (value is IdbFileV2Patch)
			{
				return IndexOf((IdbFileV2Patch)value);
			}
			else
			{
				throw new System.ArgumentException();
			}
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			if (value is IdbFileV2Patch)
			{
				Insert(index, (IdbFileV2Patch)value);
			}
			else
			{
				throw new System.ArgumentException();
			}
		}

		void System.Collections.IList.Remove(object value)
		{
			if (value is IdbFileV2Patch)
			{
				// The removal result is dropped, so removing an item that is absent does nothing.
				Remove((IdbFileV2Patch)value);
			}
			else
			{
				throw new System.ArgumentException();
			}
		}

		object System.Collections.IList.this[int index]
		{
			get
			{
				// No type check is needed on read; an index out of range throws from the inner
				// list.
				return this[index];
			}
			set
			{
				if (value is IdbFileV2Patch)
				{
					this[index] = (IdbFileV2Patch)value;
				}
				else
				{
					throw new System.ArgumentException();
				}
			}
		}

		/// <summary>
		/// These members report the inner List's values, so the table is writable, resizable and
		/// not synchronized.
		/// </summary>
		bool System.Collections.IList.IsReadOnly
		{
			get { return ((IList)_innerList).IsReadOnly; }
		}

		bool System.Collections.IList.IsFixedSize
		{
			get { return ((IList)_innerList).IsFixedSize; }
		}

		object System.Collections.ICollection.SyncRoot
		{
			get { return ((IList)_innerList).SyncRoot; }
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get { return ((IList)_innerList).IsSynchronized; }
		}
		#endregion
	}
}
