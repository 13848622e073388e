/*
 * Wraps an operand service, passing lookups and validation through while tracking the highest
 * register index the compiled program uses. It then hands out temporary registers above that
 * index. Registers come in groups where 8-bit Xn overlaps 4-bit R(2n) and R(2n+1), so a register
 * is only handed out while its overlapping partner in the same group is not in use. Release
 * returns a register to the free set for reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.QCode.Compiler.Resources;
using System.Diagnostics;
using Quaneno.QCode.Compiler.Service;

using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax.Transform;

using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services.details;
using Quaneno.QCode.Compiler.NY45.QcConverter.ToIxbeZo;
using Quaneno.QCode.Compiler.QcConverter;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    internal class RecordedOperandService : IOperandService, ITemporaryRegisterService
    {
        /// <summary>
        /// Both sets are ordered by register name, so requests pick the first free register in name
        /// order.
        /// </summary>
        private readonly SortedSet<TemporaryRegister> freeRegSet;
        private readonly SortedSet<TemporaryRegister> usedRegSet;
        private readonly IOperandService target;
        /// <summary>
        /// Highest index seen, counted in 4-bit units, with -1 meaning none yet.
        /// </summary>
        private int maxUsed = -1;
        private System.Text.RegularExpressions.Regex riRegex = new System.Text.RegularExpressions.Regex(@"^r(?<NUM>[0-9]+)$",System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        private System.Text.RegularExpressions.Regex xiRegex = new System.Text.RegularExpressions.Regex(@"^x(?<NUM>[0-9]+)(l|h)?$",System.Text.RegularExpressions.RegexOptions.IgnoreCase);


        public RecordedOperandService(IOperandService target)
        {
            this.target = target;
            
            var tempRegSetComparer = new TemporaryRegisterComparer();
            freeRegSet = new SortedSet<TemporaryRegister>(tempRegSetComparer);
            usedRegSet = new SortedSet<TemporaryRegister>(tempRegSetComparer);
        }

        public Operand findOperand(Operand op)
        {
            // The value returned by the wrapped service is not used. The same operand is inspected
            // and returned.
            target.findOperand(op);
            if (op.Type == SymbolType.RI || op.Type == SymbolType.PI || op.Type == SymbolType.ERI || op.Type == SymbolType.XI) {
                var regvalue = op.RegisterValue;
                if (riRegex.IsMatch(regvalue)) {
                    var value = Quaneno.Core.StringUtils.ParseInteger(riRegex.Match(regvalue).Groups["NUM"].Value,1024);
                    if (value>maxUsed){
                        maxUsed=value;
                    }
                }else if(xiRegex.IsMatch(regvalue)) {
                    var value = Quaneno.Core.StringUtils.ParseInteger(xiRegex.Match(regvalue).Groups["NUM"].Value,1024);
                    // For example, X3 covers R6 and R7, so it counts as 3*2+1 = 7.
                    value = value*2 + 1; // .8bit self
                    if (value>maxUsed){
                        maxUsed=value;
                    }
                }else{
                    // Any register-typed operand whose name is not rN, xN, xNl or xNh throws.
                    throw new ArgumentException("register operand, but not recognized!");
                }
            }
            return op;
        }

        public void validateOperand(IErrorCollect ec, Operand operand)
        {
            target.validateOperand(ec,operand);
        }
        /// <summary>
        /// Index of the last allocated X group, with -1 meaning none allocated yet.
        /// </summary>
        private int current = -1;

        /// <summary>
        /// Releasing a register that is not in use does nothing.
        /// </summary>
        private void Release(TemporaryRegister register) {
            if (usedRegSet.Contains(register)) {
                usedRegSet.Remove(register);
                freeRegSet.Add(register);
            }
        }

        /// <summary>
        /// Takes the first free 4-bit register whose X register is not in use, and allocates a new
        /// group only when none fits. In a new group, R1 and X0 stay free for later requests.
        /// </summary>
        public Quaneno.QCode.Syntax.Transform.ITemporaryRegister Request4Bit()
        {
            TemporaryRegister reg = null;
            foreach(var reg1 in freeRegSet){
                if (reg1.BitWidth == 4 && !CheckRelative8BitIsUsed(reg1) ){
                    reg = reg1;
                    break;
                }
            }
            if (reg != null){
                return SetRegisterAsUsed(reg);
            }

            var result = AllocateNewRegister();
            return SetRegisterAsUsed(result.R0);
        }
        /// <summary>
        /// Works like Request4Bit, but an 8-bit register qualifies only while neither of its 4-bit
        /// halves is in use.
        /// </summary>
        public Quaneno.QCode.Syntax.Transform.ITemporaryRegister Request8Bit(){
            TemporaryRegister reg = null;
            foreach(var reg1 in freeRegSet){
                if (reg1.BitWidth == 8 && !CheckRelative4BitIsUsed(reg1) ){
                    reg = reg1;
                    break;
                }
            }
            if (reg != null){
                return SetRegisterAsUsed(reg);
            }

            var result = AllocateNewRegister();
            return SetRegisterAsUsed(result.X0);
        }

        /// <summary>
        /// A register handed out to the transform, whose Release puts it back in the manager's free
        /// set.
        /// </summary>
        [DebuggerDisplay("TemporaryRegister Name={Name}")]
        private class TemporaryRegister : Quaneno.QCode.Syntax.Transform.ITemporaryRegister
        {
            public int BitWidth;
            public TraditionalRegister Parent;
            private RecordedOperandService manager;

            public TemporaryRegister(string name, int bitWidth, TraditionalRegister parent, RecordedOperandService manager){
                this.Name = name;
                this.BitWidth = bitWidth;
                this.Parent = parent;
                this.manager = manager;
            }

            public string Name { get ; set ; }
            
            public void Release(){
                manager.Release(this);
            }
        }

        /// <summary>
        /// One group made of Xn and the two 4-bit registers it overlaps.
        /// </summary>
        [DebuggerDisplay("TraditionalRegister X={X0.Name}")]
        private class TraditionalRegister
        {
            public readonly TemporaryRegister R0;
            public readonly TemporaryRegister R1;
            public readonly TemporaryRegister X0;
            public TraditionalRegister(int xIndex,RecordedOperandService manager) {
                // xIndex will starts with zero 
                var rIndex = xIndex * 2;
                this.X0 = new TemporaryRegister($"X{xIndex}",8,this,manager);
                this.R0 = new TemporaryRegister($"R{rIndex}",4,this,manager);
                this.R1 = new TemporaryRegister($"R{rIndex+1}",4,this,manager);
            }
        }
        private TraditionalRegister AllocateNewRegister()
        {
            // The first group starts at the pair above maxUsed, rounding up. For example, maxUsed
            // -1 gives X0, maxUsed 7 gives (8+1)/2 = X4, and maxUsed 4 gives (5+1)/2 = X3, which
            // skips R5. After that, operands found later do not move current.
            if (current==-1) {
               current = ((maxUsed+1) +1)/2;
            }else{
                current++;
            }
            var n = new TraditionalRegister(current,this);
            freeRegSet.Add(n.R0);
            freeRegSet.Add(n.R1);
            freeRegSet.Add(n.X0);
            return n;
        }

        private bool CheckRelative4BitIsUsed(TemporaryRegister reg)
        {
            return 
                    usedRegSet.Contains(reg.Parent.R0)  
                ||  usedRegSet.Contains(reg.Parent.R1);
        }

        private bool CheckRelative8BitIsUsed (TemporaryRegister reg)
        {
            return usedRegSet.Contains(reg.Parent.X0);
        }

        /// <summary>
        /// Moves the register from the free set to the used set and returns it.
        /// </summary>
        private TemporaryRegister SetRegisterAsUsed (TemporaryRegister reg)
        {
            usedRegSet.Add(reg);
            freeRegSet.Remove(reg);
            return reg;
        }

        private class TemporaryRegisterComparer : IComparer<TemporaryRegister> 
        {
            /// <summary>
            /// Compares by name only, so "R10" sorts before "R2", and two registers with the same
            /// name count as one.
            /// </summary>
            public int Compare(TemporaryRegister x, TemporaryRegister y)
            {
                return x.Name.CompareTo(y.Name);
            }
        }
    }
}
