/*
 * Maps values of one type T to text; values it lacks fall back to the enum description, then
 * ToString.
 */
using Quaneno.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Core.Collection
{
	class TextTree<T> : Dictionary<T, String>, iTextTree
	{
		public String GetItemText(T value)
		{
			if (this.ContainsKey(value))
			{
				return this[value];
			}
			else if (value.GetType().IsEnum)
			{
				return (value as Enum).GetDescription();
			}
			else
			{
				return value.ToString();
			}
		}

		private String GetItemText(Object value)
		{
			if (this.ContainsKey((T)value))
			{
				return this[(T)value];
			}
			else if (value.GetType().IsEnum)
			{
				return (value as Enum).GetDescription();
			}
			else
			{
				return value.ToString();
			}
		}

		/// <summary>
		/// V is not T at compile time, so this binds to the Object overload, whose cast to T throws
		/// if the value is not a T.
		/// </summary>
		public String GetText<V>(V value)
		{
			return this.GetItemText(value);
		}
	}
}
