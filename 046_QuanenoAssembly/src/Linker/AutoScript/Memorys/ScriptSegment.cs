/*
 * A named section in a linker script, with the memory it loads into and runs from, an optional
 * start address, a type and flags. Write renders it as one line and leaves out fields at their
 * defaults, so run appears only when it differs from load and start only when it is nonzero.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys
{
    internal class ScriptSegment : IScriptSegment, IWriteScript
    {
        /// <summary>
        /// Define defaults to true here, unlike the memory regions. Run starts equal to Load, and
        /// Offset stays 0 because only this constructor sets it.
        /// </summary>
        public ScriptSegment(string name, string loadMem, int start = 0)
        {
            Name = name;
            Define = true;
            Load = loadMem;
            Run = loadMem;
            Offset = 0;
            Start = start;
            Type = ScriptMemType.Ro;
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否定义
        /// </summary>
        public bool Define
        {
            get;
            set;
        }

        /// <summary>
        /// 加载到指定内存
        /// </summary>
        public string Load
        {
            get;
            set;
        }

        /// <summary>
        /// 偏移量
        /// </summary>
        public int Offset
        {
            get;
            private set;
        }

        /// <summary>
        /// 运行时指定的内存
        /// </summary>
        public string Run
        {
            get;
            set;
        }

        /// <summary>
        /// 起始地址
        /// </summary>
        public int Start
        {
            get;
            private set;
        }

        public bool Omission
        {
            get;
            set;
        }

        /// <summary>
        /// 类型
        /// </summary>
        public ScriptMemType Type
        {
            get;
            set;
        }

        public override string ToString()
        {
            return Name;
        }

        public void Write(TextWriter writer)
        {
            // A fresh segment named text loading into prog writes "    text: load=prog,
            // define=True;". Define appears because it defaults to true.
            writer.Write("    {0}: ", Name);
            writer.Write("load={0}", Load);
            if (Run != Load)
            {
                writer.Write(", run={0}", Run);
            }
            if (Start != 0)
            {
                writer.Write(", start=${0:X}", Start);
            }
            if (Type != ScriptMemType.Ro)
            {
                writer.Write(", type={0}", Type.GetDescription());
            }
            if (Define)
            {
                writer.Write(", define={0}", Define);
            }
            if (Omission)
            {
                writer.Write(", omission={0}", Omission);
            }
            writer.Write(";");
            writer.WriteLine();
        }
    }
}
