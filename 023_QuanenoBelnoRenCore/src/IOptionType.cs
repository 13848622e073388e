/*
 * Describes configurable options as one or more (address, start bit, bit length) fields, together
 * with a lookup that turns a raw byte into a typed value. Option<T> holds a single field and
 * MultiOption<T> holds a params list of them. Both resolve values the same way, through Collection
 * with a fallback to DefaultValue.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core
{
    #region 选项的泛型实现

    /// <summary>
    /// 用于描述选项的地址、位、值信息，可通过获得的字节值获得泛型化的选项值
    /// </summary>
    /// <typeparam name="T"></typeparam>
    class Option<T> : IOption where T : struct
    {
        #region 构造函数

        internal Option(int address, byte startBit, byte bitLength, T? defaultValue, Dictionary<byte, T> collection)
        {
            // The single field is still wrapped in an array of length one, so callers of Options
            // can treat both option classes alike.
            this.Options = new Tuple<int, byte, byte>[] { Tuple.Create(address, startBit, bitLength) };
            this.DefaultValue = defaultValue;
            this.Collection = collection;
        }
        #endregion

        #region 类型成员

        internal T? DefaultValue { get; }

        internal Dictionary<byte, T> Collection { get; }
        #endregion

        #region 接口成员

        public Tuple<int, byte, byte>[] Options { get; }

        public object GetValue(byte value)
        {
            // A byte with no mapping yields DefaultValue; when that is null, the boxed result is a
            // null reference rather than default(T).
            return Collection.ContainsKey(value) ? Collection[value] : DefaultValue;
        }

        #endregion
    }

    class MultiOption<T> : IOption where T : struct
    {
        #region 构造函数

        internal MultiOption(T? defaultValue, Dictionary<byte, T> collection, params Tuple<int, byte, byte>[] options)
        {
            this.Options = options;
            this.DefaultValue = defaultValue;
            this.Collection = collection;
        }
        #endregion

        #region 接口成员

        public Tuple<int, byte, byte>[] Options { get; }
        #endregion

        #region 类型成员

        internal T? DefaultValue { get; }

        internal Dictionary<byte, T> Collection { get; }
        #endregion

        #region 类型方法

        public object GetValue(byte value)
        {
            return Collection.ContainsKey(value) ? Collection[value] : DefaultValue;
        } 
        #endregion
    }
    #endregion
}
