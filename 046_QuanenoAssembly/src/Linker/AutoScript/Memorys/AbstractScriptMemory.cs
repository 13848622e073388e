/*
 * Base for one linker-script memory region. Subclass constructors set Start, Size, Type and the
 * flags, and the region owns a list of ScriptSegment entries. Segments come either from Initial,
 * which adds one per section name of the region's AutoSectionName, or from AddSegment calls in
 * subclass constructors. Write emits the region as a single script line, and GetSegmentList hands
 * the segments out read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Assembly.Linker.AutoScript.Util;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal abstract class AbstractScriptMemory : IScriptMemory, IWriteScript
    {
        private readonly AutoSectionName _name;

        /// <summary>
        /// The defaults are: not defined, filled, read-only type, output on, page size 0, and a
        /// fill value of all ones across the ROM bus width. For example, RomBusWidth 14 gives (1
        /// &lt;&lt; 14) - 1 = 0x3FFF.
        /// </summary>
        protected AbstractScriptMemory(IMicronMaskRom micron,
            AutoSectionName name)
        {
            _name = name;
            Name = name.GetDescription();
            Define = false;
            File = string.Empty;
            Fill = true;
            FillVal = (1 << micron.RomBusWidth) - 1;
            PageSize = 0;
            Type = ScriptMemType.Ro;
            ScriptSegments = new List<ScriptSegment>();
            Output = true;
        }

        /// <summary>
        /// 内存名
        /// </summary>
        public string Name
        {
            get;
            protected set;
        }

        /// <summary>
        /// 是否定义
        /// </summary>
        public bool Define
        {
            get;
            protected set;
        }

        /// <summary>
        /// 输出文件名
        /// </summary>
        /// <remarks>
        /// 为空时则使用Name作为文件名
        /// </remarks>
        public string File
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否填充
        /// </summary>
        public bool Fill
        {
            get;
            protected set;
        }

        /// <summary>
        /// 取得填充值
        /// </summary>
        public int FillVal
        {
            get;
            protected set;
        }

        /// <summary>
        /// 取得页面大小
        /// </summary>
        public int PageSize
        {
            get;
            set;
        }

        /// <summary>
        /// 内存大小
        /// </summary>
        public int Size
        {
            get;
            protected set;
        }

        /// <summary>
        /// 起始地址
        /// </summary>
        public int Start
        {
            get;
            protected set;
        }

        public bool Output
        {
            get;
            protected set;
        }

        public bool Omission
        {
            get;
            protected set;
        }

        /// <summary>
        /// 内存类型
        /// </summary>
        public ScriptMemType Type
        {
            get;
            protected set;
        }

        /// <summary>
        /// 脚本段
        /// </summary>
        public List<ScriptSegment> ScriptSegments
        {
            get;
            private set;
        }

        /// <summary>
        /// 取得脚本段
        /// </summary>
        /// <returns>无修改脚本段列表</returns>
        public IList<IScriptSegment> GetSegmentList()
        {
            // Builds a fresh read-only copy on each call. Segments added later appear only in
            // lists fetched after that, and callers cannot change ScriptSegments through the
            // result.
            return ScriptSegments.Select(x => (IScriptSegment)x).
                ToList().
                AsReadOnly();
        }

        /// <summary>
        /// 初始化脚本段
        /// </summary>
        /// <remarks>默认使用Name作为脚本段名称</remarks>
        public virtual void Initial()
        {
            // Each segment starts at 0 and copies Define, Type and Omission as they stand at this
            // moment. Constructors therefore set those before Initial runs. Overrides such as
            // TelteNixProgramMemory wrap this call to add segments before and after it.
            foreach (var subname in _name.GetSectionNames())
            {
                var segment = new ScriptSegment(subname, Name, 0)
                {
                    Define = Define,
                    Type = Type,
                    Omission = Omission
                };
                ScriptSegments.Add(segment);
            }
        }

        public void Write(TextWriter writer)
        {
            // Fields at their defaults are left out. A region with Start 0x800, Size 0x7800 and
            // nothing else writes "    name: start=$800, size=$7800;". Booleans print through bool
            // formatting, as in define=True or output=False.
            writer.Write("    {0}: ", Name);
            writer.Write("start=${0:X}", Start);
            writer.Write(", size=${0:X}", Size);
            if (PageSize != 0)
            {
                writer.Write(", pagesize=${0:X}", PageSize);
            }
            if (Type != ScriptMemType.Ro)
            {
                writer.Write(", type={0}", Type.GetDescription());
            }
            if (Define)
            {
                writer.Write(", define={0}", Define);
            }
            if (!Output)
            {
                writer.Write(", output={0}", Output);
            }
            if (Omission)
            {
                writer.Write(", omission={0}", Omission);
            }
            writer.Write(";");
            writer.WriteLine();
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Copies Define and Type from the region but not Omission, which stays false on these
        /// segments. The values are read at call time, so constructors set Define or Type before
        /// calling this.
        /// </summary>
        protected void AddSegment(string name, int startAddr)
        {
            var scriptSeg = new ScriptSegment(name, Name, startAddr)
            {
                Define = Define,
                Type = Type
            };
            ScriptSegments.Add(scriptSeg);
        }
    }
}
