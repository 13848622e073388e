/*
 * A bounded list of resource snapshots whose operations lock on the list itself. Add replaces any
 * entry with the same path and parameters, ignoring time and hash, and drops the oldest entry once
 * the limit is passed. Search rehashes the current file and looks for an entry whose time and hash
 * still match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QSpeech.Core
{
	public class ResourceLog<T> : List<ResourceInformation<T>>
	{
		private int MaxSourceRecordCount { get; }

		internal ResourceLog(int maxSourceRecordCount)
		{
			MaxSourceRecordCount = maxSourceRecordCount;
		}

		public new void Add(ResourceInformation<T> information, T source)
		{
			lock (this)
			{
				// Iterates an array copy, so removing items from the list does not disturb the
				// loop.
				foreach (ResourceInformation<T> item in base.ToArray().Where((ResourceInformation<T> item) => item.Compare(information, complete: false)))
				{
					Remove(item);
				}
				information.Source = source;
				Add(information);
				// One removal per add holds Count at the limit; for example, with a limit of 3, a
				// fourth distinct add drops the first entry.
				if (Count > MaxSourceRecordCount)
				{
					RemoveAt(0);
				}
			}
		}

		internal void Add(string filePath, T source, params object[] parameters)
		{
			Add(new ResourceInformation<T>(filePath, source, parameters), source);
		}

		public Tuple<ResourceInformation<T>, ResourceInformation<T>> Search(string filePath, params object[] parameters)
		{
			if (!File.Exists(filePath))
			{
				return new Tuple<ResourceInformation<T>, ResourceInformation<T>>(null, null);
			}
			ResourceInformation<T> information = new ResourceInformation<T>(filePath, default(T), parameters);
			lock (this)
			{
				return new Tuple<ResourceInformation<T>, ResourceInformation<T>>(information, this.FirstOrDefault((ResourceInformation<T> item) => item.Compare(information)));
			}
		}
	}
}
