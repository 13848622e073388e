/*
 * Turns option values into display text. A per-type table of fixed strings is checked first. For
 * enums with no table, a localized resource set keyed by the enum's full name is used, then the
 * enum's description. Any other value falls back to ToString. Resource sets are built once per
 * enum type and cached, and each later lookup re-localizes the cached set when the thread's
 * culture has changed. Subclasses add or replace tables in their constructors, which run after
 * this one.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Core.Collection
{
	class CollectionText
	{
		private readonly Dictionary<String, Globalization.MessageCollection> _collections;
		/// <summary>
		/// Keyed by the static type T, not the runtime type, so a value passed as Object or Enum
		/// misses its table.
		/// </summary>
		protected Dictionary<Type, iTextTree> collection = new Dictionary<Type, iTextTree>();

		internal CollectionText()
		{
			this._collections = new Dictionary<string, Globalization.MessageCollection>();
			this.collection[typeof(NoiseFilterEqOptimizerType)] = new TextTree_NoiseFilterEqOptimizerType();
		}

		#region public class TextTree_...
		class TextTree_NoiseFilterEqOptimizerType : TextTree<NoiseFilterEqOptimizerType>
		{
			public TextTree_NoiseFilterEqOptimizerType()
			{
				this[NoiseFilterEqOptimizerType.Plus1Smooth] = "+1 Sharp";
				this[NoiseFilterEqOptimizerType.Minus1Sharp] = "-1 Smooth";
			}
		}
		#endregion public class TextTree_...

		public String GetText<T>(T value)
		{
			if (this.collection.ContainsKey(typeof(T)))
			{
				return this.collection[typeof(T)].GetText(value);
			}
			else if (value.GetType().IsEnum)
			{
				// For an enum Foo.Bar the key is "Foo.Bar." with a trailing dot, the same form
				// MessageCollection uses for ErrorCode.
				String CollectionKey = $"{typeof(T).FullName}.";
				Globalization.MessageCollection collection = null;
				if (this._collections.ContainsKey(CollectionKey))
				{
					// A cached set is re-localized only when it has no culture or its LCID differs
					// from the current thread's.
					if (this._collections[CollectionKey].CultureInfo == null || this._collections[CollectionKey].CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
					{
						this._collections[CollectionKey].ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
					}
					collection = this._collections[CollectionKey];
				}
				else
				{
					var MessageResource = MessageFactory.GetResourcesString(CollectionKey);
					collection = new Globalization.MessageCollection(MessageResource);
					collection.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
					this._collections.Add(CollectionKey, collection);
				}
				// Resource text wins; a name missing from the set falls back to the enum's
				// description.
				return (collection.Items.ContainsKey(value.ToString()) ? collection.Items[value.ToString()] : (value as Enum).GetDescription());
			}
			else
			{
				return value.ToString();
			}
		}
	}
}
