using System.Collections.Generic;

namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// 解析树的节点
    /// </summary>
    public interface INode : IElement
    {
        /// <summary>
        /// 子节点
        /// </summary>
        IEnumerable<IElement> Children { get; }


        /// <summary>
        /// 后代
        /// 在Children 基础上递归返回全部后代
        /// </summary>
        IEnumerable<IElement> Descendant();

        /// <summary>
        /// 附加元素
        /// </summary>
        void AppendChildren(IElement element);

        /// <summary>
        /// 将一个元素插入到指定的位置
        /// </summary>
        void InsertChildrenAt(int index, IElement element);

        /// <summary>
        /// 移除指定的子节点
        /// </summary>
        void RemoveChild(IElement element);

        /// <summary>
        /// 移除指定位置子节点
        /// </summary>
        void RemoveChildAt(int index);

        /// <summary>
        /// 将src替换成target
        /// </summary>
        /// <param name="src">src必须是该节点的直接子节点</param>
        void ReplaceChild(IElement src, IElement target);
    }
}
