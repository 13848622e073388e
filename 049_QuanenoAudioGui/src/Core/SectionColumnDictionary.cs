/*
 * Builds an observable map from every ColumnType value to a Column with a localized title and a
 * visibility. A column is visible only if the list for the current tool and chip family contains
 * its type. Titles come from a message collection keyed by the enum value's name, falling back to
 * the enum's description. The collection's culture follows the current thread culture.
 * ChangeColumn(family) reloads the culture only when it has changed, and then rebuilds every
 * entry.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.Tools;
using Quaneno.Util;
using System.Windows;
using System.Threading;

namespace Quaneno.Audio.Gui.Core
{
    public class SectionColumnDictionary :
        ObservableDictionary<ColumnType, Column>
    {
        /// <summary>
        /// Resource key prefix: the enum's full type name followed by a dot.
        /// </summary>
        private readonly string COLUME_TYPE_COLLECTION_KEY_NAME = typeof(ColumnType).FullName + ".";

        private ToolId Tool { get; }
        private readonly MessageCollection COLLECTION;
        public SectionColumnDictionary(ToolId tool, ChipFamily family)
        {
            this.Tool = tool;
            this.COLLECTION = new MessageCollection(MessageFactory.GetResourcesString(this.COLUME_TYPE_COLLECTION_KEY_NAME));
            this.COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            this.ChangeColumn(tool, family);
        }

        /// <summary>
        /// Every enum value gets an entry. Existing keys are replaced with a fresh Column and
        /// missing ones are added, so the map always covers all of ColumnType.
        /// </summary>
        private void ChangeColumn(ToolId tool, ChipFamily family)
        {
            var collection = this. GetItems(tool, family);
            foreach (ColumnType type in Enum.GetValues(typeof(ColumnType)))
            {
                if (this.ContainsKey(type) == true)
                {
                    this[type] = new Column()
                    {
                        Title =
                        {
                            Value = type,
                            Text = (this.COLLECTION.Items.ContainsKey(type.ToString()) == true ? this.COLLECTION.Items[type.ToString()] : type.GetDescription())
                        },
                        Visibility = { Value = collection.Exists( p=> p == type) ? Visibility.Visible : Visibility.Collapsed}
                    };
                }
                else
                {
                    this.Add(
                        type,
                        new Column()
                        {
                            Title =
                            {
                                Value = type,
                                Text = (this.COLLECTION.Items.ContainsKey(type.ToString()) == true ? this.COLLECTION.Items[type.ToString()] : type.GetDescription())
                            },
                            Visibility = { Value = collection.Exists(p => p == type) ? Visibility.Visible : Visibility.Collapsed }
                        }
                    );
                }
            }
        }
        /// <summary>
        /// Virtual, so a subclass can change which columns are visible for a tool and family.
        /// </summary>
        protected virtual List<ColumnType> GetItems(ToolId tool, ChipFamily family) => ColumnFactory.GetItems<ColumnType>(family, tool);
        /// <summary>
        /// Keeps the tool given at construction and changes only the family. The culture is
        /// reloaded only when it is unset or its LCID differs from the thread's.
        /// </summary>
        internal void ChangeColumn(ChipFamily family)
        {
            if (this.COLLECTION.CultureInfo == null || this.COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
            {
                this.COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
            this.ChangeColumn(this.Tool, family);
        }
    }
}
