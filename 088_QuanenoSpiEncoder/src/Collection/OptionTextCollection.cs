/*
 * Turns option values into display text per chip series. OptionTextCollection picks the series'
 * CollectionText. That object first tries a TextTree registered for the value's static type. For
 * enums it then tries a localized MessageCollection loaded from resources under the type's full
 * name plus a dot, and last the enum's Description; other values fall back to ToString. Localized
 * collections are cached per type and switched when the thread culture changes. For example, NX1
 * text for VoiceEncodingFactor.Factor_7_Modified is "7 M", while VALRATRA registers no trees and
 * always uses the resource path.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Markup;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.Util;
using MessageCollection = Quaneno.Globalization.MessageCollection;

namespace Quaneno.SpiEncoder.Collection
{
   internal class OptionTextCollection : Dictionary<ChipSeries, string>
   {
      /// <summary>
      /// Per-series text sources; a series missing here takes the fallback path in GetText below.
      /// </summary>
      private readonly Dictionary<ChipSeries, CollectionText> COLLECTION = new Dictionary<ChipSeries, CollectionText>();

      public OptionTextCollection()
      {
         COLLECTION[ChipSeries.NY6] = new CollectionText_NY6();
         COLLECTION[ChipSeries.VALRATRA] = new CollectionText_VALRATRA();
         COLLECTION[ChipSeries.NX1] = new CollectionText_NX1();
      }

      /// <summary>
      /// A series not in COLLECTION builds a fresh MessageCollection on every enum call, without
      /// the per-key cache that CollectionText keeps. A null value throws at GetType.
      /// </summary>
      public string GetText<T>(ChipSeries series, T value)
      {
         if (COLLECTION.ContainsKey(series))
         {
            return COLLECTION[series].GetText(value);
         }

         if (value.GetType().IsEnum)
         {
            var messages = new MessageCollection(GuiFactory.GetResourcesString(typeof(T).FullName + "."));
            messages.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            return messages.Items.ContainsKey(value.ToString())
               ? messages.Items[value.ToString()]
               : EnumEx.GetDescription(value as Enum);
         }

         return value.ToString();
      }
   }

   /// <summary>
   /// Base for per-series text sources: subclasses fill collection in their constructors, and
   /// _collections caches localized resources keyed by type full name plus a dot.
   /// </summary>
   internal class CollectionText
   {
      private readonly Dictionary<string, MessageCollection> _collections;
      protected Dictionary<Type, iTextTree> collection = new Dictionary<Type, iTextTree>();

      internal CollectionText()
      {
         _collections = new Dictionary<string, MessageCollection>();
      }

      /// <summary>
      /// The lookup uses the static type T, not the runtime type, so an enum passed as object skips
      /// its tree and goes to the resource path.
      /// </summary>
      public string GetText<T>(T value)
      {
         if (collection.ContainsKey(typeof(T)))
         {
            return collection[typeof(T)].GetText(value);
         }

         if (value.GetType().IsEnum)
         {
            var key = typeof(T).FullName + ".";
            MessageCollection messages;
            if (_collections.ContainsKey(key))
            {
               // Reuses the cached collection and only re-cultures it when no culture is set or
               // its LCID differs from the current thread's.
               if (_collections[key].CultureInfo == null ||
                   _collections[key].CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                  _collections[key].ChangeCulture(Thread.CurrentThread.CurrentCulture);

               messages = _collections[key];
            }
            else
            {
               messages = new MessageCollection(GuiFactory.GetResourcesString(key));
               messages.ChangeCulture(Thread.CurrentThread.CurrentCulture);
               _collections.Add(key, messages);
            }

            return messages.Items.ContainsKey(value.ToString())
               ? messages.Items[value.ToString()]
               : EnumEx.GetDescription(value as Enum);
         }

         return value.ToString();
      }
   }

   /// <summary>
   /// Fixed texts for one value type; a value without an entry falls back to ToString for non-enums
   /// and EnumEx.GetDescription for enums.
   /// </summary>
   internal class TextTree<T> : Dictionary<T, string>, iTextTree
   {
      public string GetItemText(T value)
      {
         if (ContainsKey(value))
         {
            return this[value];
         }

         if (!value.GetType().IsEnum)
         {
            return value.ToString();
         }

         return EnumEx.GetDescription(value as Enum);
      }

      /// <summary>
      /// GetText reaches this overload because its argument is object; casting to T throws
      /// InvalidCastException when the value cannot be cast to T.
      /// </summary>
      private string GetItemText(object value)
      {
         if (ContainsKey((T)value))
         {
            return this[(T)value];
         }

         if (!value.GetType().IsEnum)
         {
            return value.ToString();
         }

         return EnumEx.GetDescription(value as Enum);
      }

      public string GetText<V>(V value)
      {
         return GetItemText((object)value);
      }
   }

   internal class CollectionText_NY6 : CollectionText
   {
      public CollectionText_NY6()
      {
         collection[typeof(NoiseFilterEqOptimizerType)] = new TextTree_NoiseFilterEqOptimizerType();
      }


      /// <summary>
      /// NY6 names only Sharp and Smooth, so Normal or any other member falls through to
      /// EnumEx.GetDescription.
      /// </summary>
      private class TextTree_NoiseFilterEqOptimizerType : TextTree<NoiseFilterEqOptimizerType>
      {
         public TextTree_NoiseFilterEqOptimizerType()
         {
            this[NoiseFilterEqOptimizerType.Sharp] = @"+1 Sharp";
            this[NoiseFilterEqOptimizerType.Smooth] = @"-1 Smooth";
         }
      }
   }

   internal class CollectionText_VALRATRA : CollectionText
   {
      public CollectionText_VALRATRA()
      {
      }
   }

   internal class CollectionText_NX1 : CollectionText
   {
      public CollectionText_NX1()
      {
         collection[typeof(VoiceEncodingFactor)] = new TextTree_VoiceEncodingFactor();
         collection[typeof(NoiseFilterEqOptimizerType)] = new TextTree_NoiseFilterEqOptimizerType();
      }

      private class TextTree_VoiceEncodingFactor : TextTree<VoiceEncodingFactor>
      {
         public TextTree_VoiceEncodingFactor()
         {
            this[VoiceEncodingFactor.Factor_1] = @"1";
            this[VoiceEncodingFactor.Factor_6] = @"6";
            this[VoiceEncodingFactor.Factor_7_Modified] = @"7 M";
            this[VoiceEncodingFactor.Factor_12] = @"12";
         }
      }


      /// <summary>
      /// Unlike the NY6 tree, this one also maps Normal and gives Sharp and Smooth bare "+1" and
      /// "-1" labels.
      /// </summary>
      private class TextTree_NoiseFilterEqOptimizerType : TextTree<NoiseFilterEqOptimizerType>
      {
         public TextTree_NoiseFilterEqOptimizerType()
         {
            this[NoiseFilterEqOptimizerType.Sharp] = @"+1";
            this[NoiseFilterEqOptimizerType.Normal] = @"+0 Default";
            this[NoiseFilterEqOptimizerType.Smooth] = @"-1";
         }
      }
   }
}
