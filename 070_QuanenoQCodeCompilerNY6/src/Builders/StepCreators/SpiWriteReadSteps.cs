/*
 * Turns SPI-related commands into compiled step objects. SpiBeCreator only supplies the StepSpiBe
 * instance and its address and count setters to its base class. Each other creator reads the
 * command's argument list, checks the argument count, creates its step with the command's
 * location, and converts arguments into operands. An argument may be a register tuple, whose
 * primitive elements become operands in order, or a single primitive; an argument of any other
 * kind adds no operands, yet the step is still returned. Single-argument creators put operands
 * into targets, while two-argument creators split them into address or index from the first
 * argument and targets from the second.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators
{
    /// <summary>
    /// Be Creator
    /// </summary>
    internal class SpiBeCreator : AbstractStepCreatorSpiErase
    {
        /// <summary>
        /// Gives the base class a fresh StepSpiBe for each step it creates.
        /// </summary>
        protected override IQCodeStep CreateInstance()
        {
            return new StepSpiBe();
        }
        /// <summary>
        /// Throws ArgumentException when the step is not a StepSpiBe, so it only works with
        /// instances from CreateInstance.
        /// </summary>
        protected override void AddAddressOps(IQCodeStep step, params Operand[] parameters)
        {
            if (!(step is StepSpiBe))
            {
                throw new System.ArgumentException("not StepSpiBe");
            }
            (step as StepSpiBe).Add(parameters);
        }
        /// <summary>
        /// Uses the same type check as AddAddressOps before storing the count operand.
        /// </summary>
        protected override void SetCount(IQCodeStep step, Operand num)
        { 
            if (!(step is StepSpiBe))
            {
                throw new System.ArgumentException("not StepSpiBe");
            }
            (step as StepSpiBe).Count = num;
        }
    }
    /// <summary>
    /// Rdp Creator
    /// </summary>
    class SpiRdpCreator : ICommandStepCreator
    {
        /// <summary>
        /// Reads one argument and adds each of its primitive operands as a target of a
        /// StepSystemFunctionSpiRdp.
        /// </summary>
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var parameters = node.Expressions;
            // Only the single-argument form is taken; any other argument count returns null so
            // another creator or handler can take the command.
            if (parameters.Count() != 1) { return null; }
            StepSystemFunctionSpiRdp step = new StepSystemFunctionSpiRdp() 
            {
                Location = node.Location,
            };
            // A tuple such as three primitive registers adds three targets in tuple order; tuple
            // elements that are not primitive are skipped.
            var param = parameters.First();
            if (param is RegTupleExpression)
            {
                var tuppleExp = param as RegTupleExpression;
                //PrimitiveExpression
                foreach (var o in tuppleExp.Expressions.OfType<PrimitiveExpression>())
                {
                    step.AddTarget(StepCreatorUtil.CreateOperand(o));
                }
            }
            else if (param is PrimitiveExpression)
            {
                step.AddTarget(StepCreatorUtil.CreateOperand(param as PrimitiveExpression));
            }
            return step;
        }
    }

    /// <summary>
    /// Wrsr Creator
    /// </summary>
    class SpiWrsrCreator : ICommandStepCreator
    {
        /// <summary>
        /// Needs exactly one argument; any other count returns null.
        /// </summary>
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var parameters = node.Expressions;
            if (parameters.Count() != 1) { return null; }
            var param = parameters.First();
            var step = new StepSpiWrSr() 
            {
                Location = node.Location,
            };
            // Operands from a tuple are added one by one, so a tuple with no primitive elements
            // leaves the step with no operands.
            if (param is RegTupleExpression)
            {
                var tuppleExp = param as RegTupleExpression;
                //PrimitiveExpression
                foreach (var o in tuppleExp.Expressions.OfType<PrimitiveExpression>())
                {
                    step.Add(StepCreatorUtil.CreateOperand(o));
                }
            }
            else if (param is PrimitiveExpression)
            {
                step.Add(StepCreatorUtil.CreateOperand(param as PrimitiveExpression));
            }
            return step;
        }
    }
    /// <summary>
    /// Rdsr Creator
    /// </summary>
    class SpiRdSrCreator : ICommandStepCreator
    {
        /// <summary>
        /// Reads one argument the same way as the write creator above, but builds a StepSpiRdSr.
        /// </summary>
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var parameters = node.Expressions;
            if (parameters.Count() != 1) { return null; }
            var param = parameters.First();
            var step = new StepSpiRdSr()
            {
                Location = node.Location,
            };
            // A single primitive argument adds one operand; an argument that is neither tuple nor
            // primitive adds none, and the step is still returned.
            if (param is RegTupleExpression)
            {
                var tuppleExp = param as RegTupleExpression;
                //PrimitiveExpression
                foreach (var o in tuppleExp.Expressions.OfType<PrimitiveExpression>())
                {
                    step.Add(StepCreatorUtil.CreateOperand(o));
                }
            }
            else if (param is PrimitiveExpression)
            {
                step.Add(StepCreatorUtil.CreateOperand(param as PrimitiveExpression));
            }
            return step;
        }
    }
    /// <summary>
    /// Takes two arguments: the first becomes the address operands and the second the target
    /// operands.
    /// </summary>
    class SpiWrdCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var parameters = node.Expressions;
            // Exactly two arguments are required; one or three return null before any step is
            // created.
            if (parameters.Count() != 2) { return null; }
            var param = parameters.First();
            var step = new StepSpiWrd()
            {
                Location = node.Location,
            };
            // All of a tuple's primitive operands go to AddAddress as one array in a single call,
            // while a lone primitive is passed as one operand.
            if (param is RegTupleExpression)
            {
                var tuppleExp = param as RegTupleExpression;
                //PrimitiveExpression
                step.AddAddress(tuppleExp.Expressions.OfType<PrimitiveExpression>().Select(o => StepCreatorUtil.CreateOperand(o)).ToArray());
            }
            else if (param is PrimitiveExpression)
            {
                step.AddAddress(StepCreatorUtil.CreateOperand(param as PrimitiveExpression));
            }
            // The second argument is read by position and handled the same way, feeding the
            // targets.
            param = parameters.ElementAt(1);
            if (param is RegTupleExpression)
            {
                var tuppleExp = param as RegTupleExpression;
                //PrimitiveExpression
                step.AddTarget(tuppleExp.Expressions.OfType<PrimitiveExpression>().Select(o => StepCreatorUtil.CreateOperand(o)).ToArray());
            }
            else if (param is PrimitiveExpression)
            {
                step.AddTarget(StepCreatorUtil.CreateOperand(param as PrimitiveExpression));
            }
            return step;
        }
    }
    /// <summary>
    /// Matches the write creator in shape: the first argument gives addresses and the second
    /// targets, but the result is a StepSpiRdd.
    /// </summary>
    class SpiRddCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var parameters = node.Expressions;
            if (parameters.Count() != 2) { return null; }
            var param = parameters.First();
            var step = new StepSpiRdd()
            {
                Location = node.Location,
            };
            if (param is RegTupleExpression)
            {
                var tuppleExp = param as RegTupleExpression;
                //PrimitiveExpression
                step.AddAddress(tuppleExp.Expressions.OfType<PrimitiveExpression>().Select(o => StepCreatorUtil.CreateOperand(o)).ToArray());
            }
            else if (param is PrimitiveExpression)
            {
                step.AddAddress(StepCreatorUtil.CreateOperand(param as PrimitiveExpression));
            }
            param = parameters.ElementAt(1);
            if (param is RegTupleExpression)
            {
                var tuppleExp = param as RegTupleExpression;
                //PrimitiveExpression
                step.AddTarget(tuppleExp.Expressions.OfType<PrimitiveExpression>().Select(o => StepCreatorUtil.CreateOperand(o)).ToArray());
            }
            else if (param is PrimitiveExpression)
            {
                step.AddTarget(StepCreatorUtil.CreateOperand(param as PrimitiveExpression));
            }
            return step;
        }
    }
    /// <summary>
    /// Takes two arguments: the first fills the index operands and the second the targets of a
    /// StepSpiGetAddr.
    /// </summary>
    class SpiGetAddrCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var parameters = node.Expressions;
            if (parameters.Count() != 2) { return null; }
            var param = parameters.First();
            var step = new StepSpiGetAddr()
            {
                Location = node.Location,
            };
            if (param is RegTupleExpression)
            {
                var tuppleExp = param as RegTupleExpression;
                //PrimitiveExpression
                step.AddIndex(tuppleExp.Expressions.OfType<PrimitiveExpression>().Select(o => StepCreatorUtil.CreateOperand(o)).ToArray());
            }
            else if (param is PrimitiveExpression)
            {
                step.AddIndex(StepCreatorUtil.CreateOperand(param as PrimitiveExpression));
            }
            // An argument that is neither tuple nor primitive leaves that part of the step empty
            // without raising an error.
            param = parameters.ElementAt(1);
            if (param is RegTupleExpression)
            {
                var tuppleExp = param as RegTupleExpression;
                //PrimitiveExpression
                step.AddTarget(tuppleExp.Expressions.OfType<PrimitiveExpression>().Select(o => StepCreatorUtil.CreateOperand(o)).ToArray());
            }
            else if (param is PrimitiveExpression)
            {
                step.AddTarget(StepCreatorUtil.CreateOperand(param as PrimitiveExpression));
            }
            return step;
        }
    }
}
