/*
 * Gathers sorting helpers: two comparison holders, a top-down merge sort of NormalizedErrorFrame
 * items over an inclusive index range by ascending NormalError, and a generic insertion sort
 * driven by a Comparison delegate.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Encode.NY4;
using Quaneno.Audio.Encode.NY5;

namespace Quaneno.Audio.Encode.Util
{
	internal class Sorter
	{
		internal class eeSortingClass : IComparable
		{
			/// <summary>
			/// Casts both arguments to NY4 FrameInfo, so anything else throws InvalidCastException,
			/// and compares y to x so that larger Error sorts first.
			/// </summary>
			public static int Compare(object x, object y)
			{
				return ((Quaneno.Audio.Encode.NY4.FrameInfo)y).Error.CompareTo(((Quaneno.Audio.Encode.NY4.FrameInfo)x).Error);
			}

			public int CompareTo(object obj)
			{
				return 1;
			}
		}

		internal class IndexSortingClass : IComparable
		{
			public static int Compare(int x, int y)
			{
				return x.CompareTo(y);
			}

			public int CompareTo(object obj)
			{
				return 1;
			}
		}

		/// <summary>
		/// Sorts list[left..right] inclusive; called with 0 and Count - 1, it returns at once for
		/// an empty or single-item list.
		/// </summary>
		internal static void MergeSort(List<NormalizedErrorFrame> list, int left, int right)
		{
			if (left >= right)
			{
				return;
			}
			int mid = (left + right) / 2;
			MergeSort(list, left, mid);
			MergeSort(list, mid + 1, right);
			Merge(list, left, mid, right);
		}

		private static void Merge(List<NormalizedErrorFrame> list, int left, int mid, int right)
		{
			NormalizedErrorFrame[] merged = new NormalizedErrorFrame[right - left + 1];
			int i = left;
			int j = mid + 1;
			int pos = 0;
			while (i <= mid && j <= right)
			{
				// Strict less-than sends the right half's item first on a tie, so equal
				// NormalError values may change order.
				if (list[i].NormalError < list[j].NormalError)
				{
					merged[pos] = list[i];
					i++;
					pos++;
					continue;
				}
				merged[pos] = list[j];
				j++;
				pos++;
			}
			while (i <= mid)
			{
				merged[pos] = list[i];
				i++;
				pos++;
			}
			while (j <= right)
			{
				merged[pos] = list[j];
				j++;
				pos++;
			}
			for (int k = 0; k < right - left + 1; k++)
			{
				list[left + k] = merged[k];
			}
		}

		internal static void InsertionSort<T>(IList<T> list, Comparison<T> comparison)
		{
			if (list == null)
			{
				throw new ArgumentNullException("list");
			}
			if (comparison == null)
			{
				throw new ArgumentNullException("comparison");
			}
			int count = list.Count;
			for (int i = 1; i < count; i++)
			{
				T val = list[i];
				int pos;
				// Only items that compare greater are shifted, so equal items keep their order.
				for (pos = i - 1; pos >= 0 && comparison(list[pos], val) > 0; pos--)
				{
					list[pos + 1] = list[pos];
				}
				list[pos + 1] = val;
			}
		}
	}
}
