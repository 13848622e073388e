/*
 * Represents an operand of the NY9T compiler as a base operand plus an NY9T-specific kind
 * (NY9TType), which decides how width, text and resolution behave. Operands are built from
 * numbers, ports, pins, names, labels, PWM selections or serial modes, or converted from a base
 * operand by CreateFrom, where register names start out as unresolved kinds. Resolve then passes
 * unresolved operands to the IOperandService taken from the service provider. For name sets it
 * also splits byte registers into high/low pairs, and it retypes the set as a register set once
 * every member has resolved to a register kind. Sets keep their members in identifierList with the
 * first-added as the highest part, and BitWidth, ToString and both enumerators read that order.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY9T.Builders.StepCreators;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.NY9T.Model
{
    /// <summary>
    /// NY9TType is kept apart from the base Type, and the two can differ: a dotted name sets Type
    /// to REGISTER_BIT but NY9TType to UNKNOWN_BIT.
    /// </summary>
    internal class NY9TOperand : Operand
    {
        /// <summary>
        /// 生成标签类型的NY9T操作数
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>
        /// 　NY9TOperand
        /// </returns>
        public static NY9TOperand AsLabel(string value)
        {
            // Goes through the name constructor, so the text is first matched against the
            // dotted-bit pattern; whatever kind that chose is then replaced by LABEL.
            NY9TOperand op = new NY9TOperand(value);
            op.NY9TType = NY9TSymbolType.LABEL;
            return op;
        }

        /// <summary>
        /// 生成未知变量集合
        /// </summary>
        /// <param name="values">未知变量名集合</param>
        /// <returns>
        ///　NY9TOperand
        /// </returns>
        public static NY9TOperand AsIdentifierSet(params string[] values)
        {
            NY9TOperand op = new NY9TOperand();
            op.NY9TType = NY9TSymbolType.UNKNOWN_SET;
            // Each name becomes its own child through the name constructor, so "a.2" yields an
            // UNKNOWN_BIT child and "a" an UNKNOWN one; with no names the set is empty.
            foreach (string s in values)
            {
                op.identifierList.Add(new NY9TOperand(s));
            }
            return op;
        }

        /// <summary>
        /// 生成PWM脉冲宽度选择位类型的NY9T操作数
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>
        /// 　NY9TOperand
        /// </returns>
        public static NY9TOperand AsPwmPxEn(string value)
        {
            NY9TOperand op = new NY9TOperand(value);
            op.NY9TType = NY9TSymbolType.NY9T_PWM_PXEN;
            // The values that Utility.ConvertPWMPinTypes returns for the same text are stored here
            // and read back later through PwmPxEn.
            op.pxen.AddRange(Builders.StepCreators.Utility.ConvertPWMPinTypes(value));
            return op;
        }

        /// <summary>
        /// 生成串口制式类型的NY9T操作数
        /// </summary>
        /// <param name="mode">Value</param>
        /// <returns>
        /// 　NY9TOperand
        /// </returns>
        public static NY9TOperand AsScMode(SerialControlMode mode)
        {
            // Built on the private placeholder constructor, with the kind and mode set in the
            // object initializer right after it runs.
            return (new NY9TOperand { NY9TType = NY9TSymbolType.SC_MODE, ScMode = mode });
        }

        /// <summary>
        /// Stays at the cast -1 default unless a mode is assigned, as AsScMode does; ToString reads
        /// it only for SC_MODE operands.
        /// </summary>
        public SerialControlMode ScMode { get; set; } = (SerialControlMode)(-1);

        /// <summary>
        /// A single shared instance serves every use of DONT_CARE, and ToString prints its enum
        /// name.
        /// </summary>
        public static NY9TOperand DONT_CARE = new NY9TOperand { NY9TType = NY9TSymbolType.DONT_CARE };

        /// <summary>
        /// ID takes the non-empty text before the first dot and BIT takes everything after it, so
        /// "abc.3" gives ID "abc" and BIT "3"; a name with no dot, or one starting with a dot, does
        /// not match. Instance field initializers run before the base constructor, so the pattern
        /// is ready in the string constructor's body.
        /// </summary>
        private Regex unknownBitRegex = new Regex(@"^(?<ID>[^\.]+)\.(?<BIT>.*)$");

        private List<QCodeOutputStateValueType> pxen = new List<QCodeOutputStateValueType>();

        /// <summary>
        /// Children of a name set or register set, highest part first; the list is empty for single
        /// operands.
        /// </summary>
        private List<NY9TOperand> identifierList = new List<NY9TOperand>();

        /// <summary>
        /// The set, DONT_CARE and SC_MODE factories use this constructor and assign NY9TType
        /// themselves right after construction.
        /// </summary>
        private NY9TOperand() : base("unknown")
        {
        }

        /// <summary>
        /// 生成数字类型的NY9T操作数
        /// </summary>
        /// <param name="number">数值</param>
        public NY9TOperand(int number)
            : base(number)
        {
            NY9TType = NY9TSymbolType.NUMBER;
        }

        /// <summary>
        /// 生成端口类型的NY9T操作数
        /// </summary>
        /// <param name="port">微型引脚端口代码</param>
        public NY9TOperand(MicronPort port)
            : base(port)
        {
            NY9TType = NY9TSymbolType.PORT;
        }

        /// <summary>
        /// 生成引脚类型的NY9T操作数
        /// </summary>
        /// <param name="port">微型引脚端口代码</param>
        /// <param name="feet">引脚编号</param>
        public NY9TOperand(MicronPort port, int feet)
            : base(PinName.Get(port, feet))
        {
            // PinName.Get combines port and pin number into the base pin value; PIN operands count
            // as 1 bit wide in BitWidth.
            NY9TType = NY9TSymbolType.PIN;
        }

        /// <summary>
        /// 生成未知标识类型的NY9T操作数
        /// </summary>
        /// <param name="reg">寄存器名称</param>
        public NY9TOperand(string reg)
            : base(reg)
        {
            // Example: "abc.3" sets RegisterValue "abc", RegisterBitValue 3, base Type
            // REGISTER_BIT and kind UNKNOWN_BIT, while "abc" stays UNKNOWN. int.Parse throws
            // FormatException when the text after the first dot is not an integer, as in "a.b".
            Match m = unknownBitRegex.Match(reg);
            if (m.Success)
            {
                string id = m.Groups["ID"].Value;
                int bit = int.Parse(m.Groups["BIT"].Value);
                RegisterValue = id;
                RegisterBitValue = bit;
                Type = SymbolType.REGISTER_BIT;
                NY9TType = NY9TSymbolType.UNKNOWN_BIT;
            }
            else
            {
                NY9TType = NY9TSymbolType.UNKNOWN;
            }
        }

        /// <summary>
        /// 生成未知标识位类型的NY9T操作数
        /// </summary>
        /// <param name="reg">寄存器名称</param>
        /// <param name="bit">寄存器二进制位</param>
        public NY9TOperand(string reg, int bit)
            : base(reg, bit)
        {
            // Name and bit arrive separately, so no pattern matching happens here, unlike in the
            // single-string constructor.
            NY9TType = NY9TSymbolType.UNKNOWN_BIT;
        }

        /// <summary>
        /// 获得此操作数的NY9T符号类型
        /// </summary>
        public NY9TSymbolType NY9TType { get; set; }

        /// <summary>
        /// 标签名称（标记名称）
        /// </summary>
        public string LabelValue
        {
            // Labels store their name through the string constructor, so it is read back from
            // RegisterValue.
            get { return RegisterValue; }
        }

        /// <summary>
        /// 未知变量类型的操作数添加新的子变量
        /// </summary>
        /// <param name="id">id</param>
        public void AddIdentifier(string id)
        {
            // Example: an UNKNOWN operand "a" given "b" becomes UNKNOWN_SET with children [a, b];
            // the first child is rebuilt from the operand's own name, and any earlier list is
            // replaced.
            if (NY9TType == NY9TSymbolType.UNKNOWN)
            {
                this.identifierList = (new List<NY9TOperand>());
                this.identifierList.Add(new NY9TOperand(this.RegisterValue));
            }
            else if (NY9TType != NY9TSymbolType.UNKNOWN && NY9TType!=NY9TSymbolType.UNKNOWN_SET)
            {
                // Every kind other than UNKNOWN and UNKNOWN_SET is rejected, so labels, numbers
                // and registers cannot be turned into sets.
                throw new ArgumentException("non-identifier Operand.AddIdentifier()");
            }
            NY9TType = NY9TSymbolType.UNKNOWN_SET;
            // New names are appended at the end, which is the low end in IdentifiersLowToHigh.
            identifierList.Add(new NY9TOperand(id));
        }

        /// <summary>
        /// PWM脉冲宽度选择位枚举
        /// </summary>
        public IEnumerable<QCodeOutputStateValueType> PwmPxEn
        {
            get
            {
                // Yielding each item hands callers an iterator rather than the private list
                // itself.
                foreach (QCodeOutputStateValueType o in pxen)
                {
                    yield return o;
                }
            }
        }

        /// <summary>
        /// 从高位向低位枚举未知变量集合操作数中的变量名
        /// </summary>
        public IEnumerable<NY9TOperand> IdentifiersHighToLow
        {
            get
            {
                foreach (NY9TOperand o in this.identifierList)
                {
                    yield return o;
                }
            }
        }

        /// <summary>
        /// 从低位向高位枚举未知变量集合操作数中的变量名
        /// </summary>
        public IEnumerable<NY9TOperand> IdentifiersLowToHigh
        {
            get
            {
                List<NY9TOperand> l = this.identifierList;
                // The explicit type argument selects LINQ's Enumerable.Reverse, which yields a
                // reversed sequence and leaves identifierList in place; the parameterless
                // List.Reverse() would reorder the stored list itself.
                foreach (NY9TOperand i in l.Reverse<NY9TOperand>())
                {
                    yield return i;
                }
            }
        }

        /// <summary>
        /// 测试此操作数的符号类型是否属于参数预定义类型集合中
        /// </summary>
        /// <param name="types">预定义类型集合</param>
        /// <returns>
        /// 　bool
        /// </returns>
        public bool IsAnyOf(params NY9TSymbolType[] types)
        {
            // An empty argument list matches nothing and returns false.
            foreach (NY9TSymbolType x in types)
            {
                if (NY9TType== x)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获得一个值，该值指示该操作数是否包含未知标识
        /// </summary>
        public bool NeedsResolve
        {
            get
            {
                // These are exactly the kinds Resolve acts on; Resolve leaves every other kind
                // untouched.
                return NY9TType == NY9TSymbolType.UNKNOWN||NY9TType==NY9TSymbolType.UNKNOWN_BIT||NY9TType==NY9TSymbolType.UNKNOWN_SET;
            }
        }

        /// <summary>
        /// 获得此操作数的二进制位宽度
        /// </summary>
        public override int BitWidth
        {
            get
            {
                switch (NY9TType)
                {
                    case NY9TSymbolType.NUMBER:
                        // Zero and negative values also count as 1 bit. Examples: 1 gives 1, 15
                        // gives 4, 16 gives 8, 255 gives 8, and 256 or more gives -1.
                        if (this.NumberValue <= 1)
                        {
                            return 1;
                        }
                        else if (this.NumberValue < 16)
                        {
                            return 4;
                        }
                        else if (this.NumberValue < 256)
                        {
                            return 8;
                        }
                        return -1;
                    case NY9TSymbolType.PIN:
                        return 1;
                    case NY9TSymbolType.PORT:
                        return 4;
                    case NY9TSymbolType.REGISTER:
                        return 4;
                    case NY9TSymbolType.REGISTER_BIT:
                        return 1;
                    case NY9TSymbolType.REGISTER8:
                        return 8;
                    case NY9TSymbolType.REGISTER8_BIT:
                        return 1;
                    case NY9TSymbolType.STATUS:
                        return 4;
                    case NY9TSymbolType.SYSVAR:
                        // The width depends on the variable's name: the listed four-bit names give
                        // 4, "random" gives 8, and any other name gives 0.
                        switch (this.RegisterValue)
                        {
                            case "pam":
                            case "pbm":
                            case "pcm":
                            case "pdm":
                            case "pem":
                            case "pfm":
                            case "randoml":
                            case "randomh":
                                return 4;
                            case "random":
                                return 8;
                            default:
                                return 0;
                        }
                    case NY9TSymbolType.SYSVAR_BIT:
                        return 1;
                    case NY9TSymbolType.REGISTER_SET:
                        // Sums the children's widths recursively: two 4-bit REGISTER members give
                        // 8, and a nested REGISTER_SET adds its own sum.
                        return this.identifierList.Sum(o => { return o.BitWidth; });
                    default:
                        // Unresolved kinds, labels and any other kind not listed above report 0.
                        return 0;
                }
            }
        }

        /// <summary>
        /// 返回此操作数值的字符表示形式。
        /// </summary>
        /// <returns>
        ///　字符串
        ///</returns>
        public override string ToString()
        {
            switch (NY9TType)
            {
                case NY9TSymbolType.NUMBER:
                    return this.NumberValue.ToString();
                case NY9TSymbolType.PIN:
                    return this.PinValue.ToString();
                case NY9TSymbolType.PORT:
                    return this.PortValue.ToString();
                case NY9TSymbolType.SYSVAR:
                case NY9TSymbolType.STATUS:
                case NY9TSymbolType.REGISTER:
                case NY9TSymbolType.REGISTER8:
                case NY9TSymbolType.UNKNOWN:
                case NY9TSymbolType.LABEL:
                case NY9TSymbolType.NY9T_PWM_PXEN:
                    return this.RegisterValue;
                case NY9TSymbolType.SC_MODE:
                    return this.ScMode.ToString();
                case NY9TSymbolType.DONT_CARE:
                    return this.NY9TType.ToString();
                case NY9TSymbolType.SYSVAR_BIT:
                case NY9TSymbolType.REGISTER_BIT:
                case NY9TSymbolType.REGISTER8_BIT:
                case NY9TSymbolType.UNKNOWN_BIT:
                    // Bit kinds print as name and bit joined by a dot, such as "abc.3", the same
                    // form the string constructor parses.
                    return string.Format("{0}.{1}", this.RegisterValue, this.RegisterBitValue);
                case NY9TSymbolType.REGISTER_SET:
                case NY9TSymbolType.UNKNOWN_SET:
                    // Children are listed high to low, each through its own ToString, so nested
                    // sets print as nested brackets, such as "[[xh,xl],y]".
                    return "[" + string.Join<NY9TOperand>(",", this.IdentifiersHighToLow) + "]";
                default:
                    throw new ArgumentException("unknown operand type");
            }
        }

        public static void Resolve(IServiceProvider provider, NY9TOperand op)
        {
            // Only name sets, single names and bit names are handled; already-resolved kinds pass
            // through unchanged.
            if (op.NY9TType == NY9TSymbolType.UNKNOWN_SET)
            {
                for (int i = 0; i < op.identifierList.Count; i++)
                {
                    // Each child is resolved first so that its final kind can be checked straight
                    // after.
                    NY9TOperand.Resolve(provider, op.identifierList[i]);
                    if (op.identifierList[i].NY9TType == NY9TSymbolType.REGISTER8)
                    {
                        IOperandService oservice = provider.GetService<IOperandService>();
                        // A byte-register child becomes a pair of halves: for name "x", the
                        // operands "xh" and then "xl" are created and looked up, so high-to-low
                        // order puts the high half first.
                        op.identifierList[i].NY9TType = NY9TSymbolType.REGISTER_SET;
                        NY9TOperand h = new NY9TOperand(op.identifierList[i].RegisterValue + "h");
                        oservice.findOperand(h);
                        NY9TOperand l = new NY9TOperand(op.identifierList[i].RegisterValue + "l");
                        oservice.findOperand(l);
                        op.identifierList[i].identifierList.Add(h);
                        op.identifierList[i].identifierList.Add(l);
                    }
                }
                // The set becomes REGISTER_SET only if every child ended up as a register kind;
                // otherwise it stays UNKNOWN_SET. An empty list also passes this test and becomes
                // REGISTER_SET.
                if(op.identifierList.TrueForAll(delegate (NY9TOperand o)
                {
                    return o.NY9TType == NY9TSymbolType.REGISTER || o.NY9TType == NY9TSymbolType.REGISTER8 || o.NY9TType == NY9TSymbolType.REGISTER_SET;
                }))
                {
                    op.NY9TType = NY9TSymbolType.REGISTER_SET;
                }
            }
            else if (op.NY9TType == NY9TSymbolType.UNKNOWN || op.NY9TType == NY9TSymbolType.UNKNOWN_BIT)
            {
                IOperandService oservice = provider.GetService<IOperandService>();
                // findOperand returns nothing here, so any resolution is whatever that service
                // changes on op itself.
                oservice.findOperand(op);
            }
        }

        public static NY9TOperand CreateFrom(Operand op)
        {
            if (op != null)
            {
                // Each base kind maps to the matching constructor, and the source location is
                // copied. REGISTER becomes UNKNOWN, or UNKNOWN_BIT for a dotted name, and
                // REGISTER_BIT becomes UNKNOWN_BIT, all left for Resolve to settle.
                switch (op.Type)
                {
                    case SymbolType.NUMBER:
                        return new NY9TOperand(op.NumberValue)
                        {
                            Location = op.Location
                        };
                    case SymbolType.PIN:
                        return new NY9TOperand(op.PinValue.Port, op.PinValue.Feet)
                        {
                            Location = op.Location
                        };
                    case SymbolType.PORT:
                        return new NY9TOperand(op.PortValue)
                        {
                            Location = op.Location
                        };
                    case SymbolType.REGISTER:
                        return new NY9TOperand(op.RegisterValue)
                        {
                            Location = op.Location
                        };
                    case SymbolType.REGISTER_BIT:
                        return new NY9TOperand(op.RegisterValue, op.RegisterBitValue)
                        {
                            Location = op.Location
                        };
                    default:
                        // Base kinds other than these five throw.
                        throw new ArgumentException("unknown operand type");
                }
            }
            // A null input gives null rather than an exception.
            return null;
        }
    }
}
