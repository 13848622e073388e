/*
 * Keeps the register set: registers are added, looked up by name and listed, and user registers
 * can be cleared. It also validates register operands and stores register pages with their
 * assigned page numbers.
 */
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IRegisterService
    {
        void ClearUserRegisters();

        void Add(Register reg);

        Register GetRegisterByName(string name);

        IEnumerable<Register> Registers { get; }

        void ValidateRegister(IServiceProvider provider, Operand op);

        void AddPage(RegisterPage page, int assignedPage);

        IEnumerable<Tuple<RegisterPage, int>> RegisterPages { get; }
    }
}
