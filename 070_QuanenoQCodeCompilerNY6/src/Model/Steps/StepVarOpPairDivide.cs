/*
 * Compiles a divide step in two shapes, chosen by operand count. With three operands it builds
 * target = dividend / divisor. With four it builds a two-variable target assigned from dividend /
 * divisor. Either expression goes to the divide implementation service, whose matched commands
 * then handle information collection, validation and code generation. collectInformation also sets
 * the VAROP_DIVIDE configuration flag, and the step declares a fixed set of path types in which it
 * is forbidden. impls is assigned only in collectInformation, so that call must precede validate
 * and codegen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepVarOpPairDivide : AbstractStepVarOp
    {
        /// <summary>
        /// Four-operand form: two target variables first, then dividend and divisor.
        /// </summary>
        public StepVarOpPairDivide(ITextLocation loc, Operand op1, Operand op2, Operand op3, Operand op4) : base(loc)
        {
            Operands.Add(op1);
            Operands.Add(op2);
            Operands.Add(op3);
            Operands.Add(op4);
        }

        /// <summary>
        /// Three-operand form: one target, then dividend and divisor.
        /// </summary>
        public StepVarOpPairDivide(ITextLocation loc, Operand op1, Operand op2, Operand op3) : base(loc)
        {
            Operands.Add(op1);
            Operands.Add(op2);
            Operands.Add(op3);
        }

        /// <summary>
        /// Commands matched for whichever expression shape the operand count selected.
        /// </summary>
        private IEnumerable<IOperandCommand> impls;

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            base.collectInformation(serviceProvider);
            var s=  serviceProvider.GetService<IVariableDivideImplementService>();
            // The operand count alone decides the expression shape, so the constructor used
            // determines which form the service sees.
            if(Operands.Count == 4)
            {
                // Operands[0] and Operands[1] are added to the MultipleVariableExpression in that
                // order, and Operands[2] / Operands[3] form the right-hand side.
                impls = s.FindImplements(serviceProvider, new AssignExpression
                                                            {
                                                                Lhs = new MultipleVariableExpression()
                                                                          .Add(Operands[0])
                                                                          .Add(Operands[1]),
                                                                Rhs = new DivideExpression
                                                                          {
                                                                              Lhs = Operands[2],
                                                                              Rhs = Operands[3]
                                                                          }
                                                            });
                
                foreach(var scmd in impls)
                {
                    scmd.CollectInformation(serviceProvider);
                }
            }else if(Operands.Count == 3)
            {
                // Here the shape matches the modulo and add steps: one target at index 0, with
                // indexes 1 and 2 divided.
                impls = s.FindImplements(serviceProvider, new AssignExpression
                                                              {
                                                                  Lhs = new SingleVariableExpression
                                                                            {
                                                                                Op = Operands[0]
                                                                            },
                                                                  Rhs = new DivideExpression
                                                                            {
                                                                                Lhs = Operands[1],
                                                                                Rhs = Operands[2]
                                                                            }
                                                              });
                foreach(var scmd in impls)
                {
                    scmd.CollectInformation(serviceProvider);
                }
            }
            // The configuration flag is set after either branch, regardless of whether commands
            // were found.
            var conf = serviceProvider.GetService<IProgramConfigService>();
            conf.Set(ConfigId.VAROP_DIVIDE);
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            base.validate(ec, serviceProvider);
            // An empty match gives one UNSUPPORTED_OPERATION error. Otherwise each command
            // validates itself.
            if(impls.Any())
            {
                foreach(var scmd in impls)
                {
                    scmd.Validate(ec, serviceProvider);
                }
            }else{
                ec.Add(Location, QCodeErrorId.UNSUPPORTED_OPERATION);
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            var codes = new List<INyasmCode>(impls.Select(o => o.Codegen(serviceProvider)));
            if(codes.Count > 1)
            {
                // The comment text follows the operand count. For example, operands q, a, b give
                // "q=a/b", and operands q, r, a, b give "[q,r]=a/b".
                codes.Insert(0, new NyasmComment(Operands.Count == 3 ? string.Format("{0}={1}/{2}", Operands[0], Operands[1], Operands[2]) : string.Format("[{0},{1}]={2}/{3}", Operands[0],Operands[1],Operands[2],Operands[3])));
                codes.Insert(1, NyasmBeginGroupCode.Instance);
                codes.Add(NyasmEndGroupCode.Instance);
            }
            return new NyasmCodeCollection().AddCode(codes);
        }

        /// <summary>
        /// Overrides the base member with eight interrupt, timer and prioritized-interrupt path
        /// types. A new array is built on every read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { PathType.INTERRUPT, PathType.XINTERRUPT, PathType.DIRECT_TIMER, PathType.DIRECT_PRIORITIZED_INTERRUPT, PathType.INTERRUPT_FROM_0X08, PathType.INTERRUPT_FROM_0X10, PathType.XINTERRUPT_FROM_0X06, PathType.XINTERRUPT_FROM_0X07 };
            }
        }
    }
}
