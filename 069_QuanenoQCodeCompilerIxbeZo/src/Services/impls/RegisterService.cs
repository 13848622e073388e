/*
 * Keeps the compiler's register table and checks register operands against it. Add records each
 * register and, for user registers, raises maxRegister to the highest number parsed from the name.
 * ClearUserRegisters drops user registers and resets that mark, so user registers must be added
 * again before validation is meaningful. ValidateRegister looks up "rN", "xNh"/"xNl" and "xN"
 * operands in the table and, on a miss, picks its error from maxRegister. Register pages live in
 * two separate stores: a dictionary set and read by SetRegisterPage and GetRegisterPage, and an
 * append-only list filled by AddPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Core;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// 寄存器服务实现
    /// </summary>
    class RegisterService : IRegisterService
    {
        /// <summary>
        /// Holds both user and non-user registers. Lookups on Name are case-insensitive and
        /// duplicates are not rejected, so the first match wins.
        /// </summary>
        List<Register> registers = new List<Register>();

        /// <summary>
        /// 清空用户寄存器
        /// </summary>
        public void ClearUserRegisters() {
            // Only registers flagged IsUserRegister are removed and the others stay. maxRegister
            // is reset because it describes user registers only.
            registers.RemoveAll(reg => reg.IsUserRegister);
            maxRegister = -1;
        }

        /// <summary>
        /// Exposes the live list itself, so callers see later Add and ClearUserRegisters changes.
        /// Modifying the list while a caller is enumerating it throws InvalidOperationException.
        /// </summary>
        public IEnumerable<Register> Registers => registers;

        /// <summary>
        /// Page assignments added by AddPage, in insertion order with duplicates allowed. This list
        /// is separate from the pages dictionary below.
        /// </summary>
        List<Tuple<RegisterPage, int>> registerPages = new List<Tuple<RegisterPage, int>>();

        public IEnumerable<Tuple<RegisterPage, int>> RegisterPages => registerPages;

        /// <summary>
        /// Highest user register number seen, or -1 when no user register has been added since
        /// construction or the last ClearUserRegisters. ValidateRegister chooses its error message
        /// from this value.
        /// </summary>
        int maxRegister = -1;
        /// <summary>
        /// 添加寄存器
        /// </summary>
        public void Add(Register register)
        {
            registers.Add(register);
            if (register.IsUserRegister) {
                // Every lowercase "r" is removed before parsing, so "r7" parses as 7. The mark
                // only rises here and falls only through ClearUserRegisters.
                int registerNumber = StringUtils.ParseInteger(register.Name.Replace("r", ""), 1024);
                if (registerNumber > maxRegister) {
                    maxRegister = registerNumber;
                }
            }
        }

        /// <summary>
        /// 通过名称获取寄存器
        /// </summary>
        public Register GetRegisterByName(string name)
        {
            // Case-insensitive match, so "R3" finds a register named "r3". Returns null when
            // nothing matches.
            return registers.FirstOrDefault(o => string.Compare(o.Name, name, true) == 0);
        }

        /// <summary>
        /// Current value for each page kind; a later SetRegisterPage for the same kind overwrites
        /// the earlier value.
        /// </summary>
        Dictionary<RegisterPage, int> pages = new Dictionary<RegisterPage, int>();

        /// <summary>
        /// 设置当前寄存器页面
        /// </summary>
        /// <param name="page">寄存器库类型</param>
        public void SetRegisterPage(RegisterPage page,int pageValue) {
            pages[page] = pageValue;
        }

        /// <summary>
        /// 获取寄存器当前页面
        /// </summary>
        /// <returns></returns>
        public int GetRegisterPage(RegisterPage page) {
            // Throws KeyNotFoundException if SetRegisterPage was never called for this page.
            return pages[page];
        }

        /// <summary>
        /// 验证寄存器使用是否合法
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="op"></param>
        public void ValidateRegister(IServiceProvider provider, Operand op)
        {
            // Problems are added to this collector rather than thrown, so one operand can yield
            // more than one error.
            var errcol = provider.GetService<IErrorCollect>();
            // Operand types other than the four register kinds below pass without any check.
            switch (op.Type)
            {
                case SymbolType.DFUREG4:
                case SymbolType.UFUREG4: {

                        // In this 4-bit case, operands that start with neither "r" nor an
                        // "x…h"/"x…l" form get no check at all.
                        if (op.RegisterValue.StartsWith("r", StringComparison.OrdinalIgnoreCase))
                        {
                            if (!registers.Any(o => string.Compare(o.Name,
                                op.RegisterValue, true) == 0))
                            {
                                // The error is chosen by maxRegister: -1 means no user registers
                                // exist, and 0 and 1 have their own messages. Above 1, both
                                // branches pass the highest R name and an X index equal to
                                // (maxRegister - 1) / 2 in integer division. For example, 6 gives
                                // "R6" and "X2", and 7 gives "R7" and "X3".
                                if (maxRegister == -1)
                                {
                                    errcol.Add(op.Location, QCodeErrorId.CanNotFindRegister, op.RegisterValue);
                                }
                                else if (maxRegister == 0)
                                {
                                    errcol.Add(op.Location, QCodeErrorId.LeastOneRegister, op.RegisterValue);
                                }
                                else if (maxRegister == 1)
                                {
                                    errcol.Add(op.Location, QCodeErrorId.Registers2OnlyR0, op.RegisterValue, "R" + maxRegister);
                                }
                                else if (maxRegister % 2 == 0)
                                {
                                    errcol.Add(op.Location, QCodeErrorId.Registers4, op.RegisterValue, "R" + maxRegister, "X" + ((maxRegister - 1) / 2));
                                }
                                else
                                {
                                    errcol.Add(op.Location, QCodeErrorId.Registers4, op.RegisterValue, "R" + maxRegister, "X" + (maxRegister / 2));
                                }
                            }
                            // The bit limit is checked even when the register was not found, so a
                            // missing register with bit 5 yields two errors. DFUREG4 operands have
                            // no bit check.
                            if (op.Type == SymbolType.UFUREG4 && op.RegisterBitValue > 3)
                            {
                                errcol.Add(op.Location, QCodeErrorId.RegisterShouldGTET, op.RegisterValue, "3");
                                break;
                            }
                            
                        }
                        else if (op.RegisterValue.StartsWith("x", StringComparison.OrdinalIgnoreCase)
                            && (op.RegisterValue.EndsWith("h", StringComparison.OrdinalIgnoreCase)
                            || op.RegisterValue.EndsWith("l", StringComparison.OrdinalIgnoreCase)))
                        {
                            // After lowercasing, every "x", "h" and "l" is stripped, so "X3H" and
                            // "X3l" both become 3.
                            var registerNumber = StringUtils.ParseInteger(op.RegisterValue.ToLower().Replace("x", "")
                                .Replace("h", "").Replace("l", ""), 1024);

                            // Only the low register r(2N) is checked, so "x3h" and "x3l" both pass
                            // as long as "r6" exists.
                            registerNumber *= 2;
                            if (!registers.Any(o => string.Compare(o.Name,
                                "r" + registerNumber, true) == 0))
                            {
                                // The error is chosen by maxRegister exactly as in the "r" branch
                                // above.
                                if (maxRegister == -1)
                                {
                                    errcol.Add(op.Location, QCodeErrorId.CanNotFindRegister, op.RegisterValue);
                                }
                                else if (maxRegister == 0)
                                {
                                    errcol.Add(op.Location, QCodeErrorId.LeastOneRegister, op.RegisterValue);
                                }
                                else if (maxRegister == 1)
                                {
                                    errcol.Add(op.Location, QCodeErrorId.Registers2OnlyR0, op.RegisterValue, "R" + maxRegister);
                                }
                                else if (maxRegister % 2 == 0)
                                {
                                    errcol.Add(op.Location, QCodeErrorId.Registers4, op.RegisterValue, "R" + maxRegister, "X" + ((maxRegister - 1) / 2));
                                }
                                else
                                {
                                    errcol.Add(op.Location, QCodeErrorId.Registers4, op.RegisterValue, "R" + maxRegister, "X" + (maxRegister / 2));
                                }
                            }
                            // Same bit limit of 3 as for "r" operands, again checked whatever the
                            // lookup result.
                            if (op.Type == SymbolType.UFUREG4 && op.RegisterBitValue > 3)
                            {
                                errcol.Add(op.Location, QCodeErrorId.RegisterShouldGTET, op.RegisterValue, "3");
                                break;
                            }
                        }
                        break;
                    }
                // An 8-bit operand "xN" is checked through its low register r(2N). Either case of
                // "x" is stripped here, so "X3" is checked as "r6".
                case SymbolType.DFUREG8:
                case SymbolType.UFUREG8: {

                        // Unlike the 4-bit case there is no prefix test here: any value has "x"
                        // stripped and is parsed.
                        var registerNumber = StringUtils.ParseInteger(op.RegisterValue.ToLower().Replace("x", ""), 1024);
                        registerNumber *= 2;
                        if (!registers.Any(o => string.Compare(o.Name,
                                "r" + registerNumber, true) == 0))
                        {
                            if (maxRegister == -1)
                            {
                                errcol.Add(op.Location, QCodeErrorId.CanNotFindRegister, op.RegisterValue);
                            }
                            else if (maxRegister == 0)
                            {
                                errcol.Add(op.Location, QCodeErrorId.LeastOneRegister, op.RegisterValue);
                            }
                            else if (maxRegister == 1)
                            {
                                errcol.Add(op.Location, QCodeErrorId.Registers2OnlyR0, op.RegisterValue, "R" + maxRegister);
                            }
                            else if (maxRegister % 2 == 0)
                            {
                                errcol.Add(op.Location, QCodeErrorId.Registers4, op.RegisterValue, "R" + maxRegister, "X" + ((maxRegister - 1) / 2));
                            }
                            else
                            {
                                errcol.Add(op.Location, QCodeErrorId.Registers4, op.RegisterValue, "R" + maxRegister, "X" + (maxRegister / 2));
                            }
                        }
                        // For UFUREG8, bit values above 7 are rejected. DFUREG8 has no bit check.
                        if (op.Type == SymbolType.UFUREG8 && op.RegisterBitValue > 7)
                        {
                            errcol.Add(op.Location, QCodeErrorId.RegisterShouldGTET, op.RegisterValue, "7");
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// 添加寄存器库分页
        /// </summary>
        /// <param name="page"></param>
        /// <param name="assignedPage"></param>
        public void AddPage(RegisterPage page, int assignedPage)
        {
            // Appends without looking for an existing entry for the same page, so RegisterPages
            // may list a page more than once.
            registerPages.Add(new Tuple<RegisterPage, int>(page,assignedPage));
        }

        /// <summary>
        /// Case-insensitive whole-string patterns: "r" plus digits, "x" plus digits followed by the
        /// letters "hl", and "x" plus digits.
        /// </summary>
        Regex riRegex = new Regex("^r[0-9]+$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        Regex xihlRegex = new Regex("^x[0-9]+(hl)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        Regex xiRegex = new Regex("^x[0-9]+$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
    }
}
