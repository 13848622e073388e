using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// Nyasm Rom标记服务
    /// </summary>
    interface INyasmRomMarkService
    {

        /// <summary>
        /// 标记项目
        /// </summary>
        /// <param name="type">项目类型</param>
        /// <param name="displayName">显示名</param>
        /// <param name="startLabel">开始label</param>
        /// <param name="endLabel">结束标签</param>
        void MarkItem(ResourceType type,string displayName, string startLabel, string endLabel);

        /// <summary>
        /// 设置指定的nyasm标签为值
        /// </summary>
        void SetLabelAddress(string nyasm_label, int address);
        
        /// <summary>
        /// 获取所有地址
        /// </summary>
        IEnumerable<NyasmRomMarkItem> AllItems { get;}
        
        /// <summary>
        /// Clears marked items and label addresses before a new build, so entries from the previous
        /// build are not reused.
        /// </summary>
        void Reset();
    }
}
