/*
 * Validates paths and macro steps by walking the program model with a visitor whose callbacks
 * change between two passes. The first pass walks the program and runs every path rule on each
 * path and macro it reaches. The second walks each macro and validates only its steps. The
 * collector and service provider are stored on the instance in Validate so that the callbacks,
 * which take only the visited node, can reach them.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Validators.PathRules;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    internal class PathValidator : INy6Validator
    {
        /// <summary>
        /// Set at the start of each Validate call and read by the callbacks, so an instance serves
        /// one validation at a time.
        /// </summary>
        private IErrorCollect ec;

        private IServiceProvider provider;

        private List<IPathValidateRule> rules = new List<IPathValidateRule>();

        /// <summary>
        /// Walker that calls an optional hook before descending; with a null hook only the base
        /// traversal runs.
        /// </summary>
        private class PathVisitor : NY6ModelWalker
        {
            public Action<IQCodePath> PathAction { get; set; }

            public Action<IQCodeStep> StepAction { get; set; }

            public override void VisitPath(IQCodePath path)
            {
                Action<IQCodePath> pathAction = PathAction;
                if (pathAction != null)
                {
                    pathAction(path);
                }
                base.VisitPath(path);
            }

            public override void VisitMacro(IQCodePath path)
            {
                Action<IQCodePath> pathAction = PathAction;
                if (pathAction != null)
                {
                    pathAction(path);
                }
                base.VisitMacro(path);
            }

            public override void VisitStep(IQCodeStep step)
            {
                Action<IQCodeStep> stepAction = StepAction;
                if (stepAction != null)
                {
                    stepAction(step);
                }
                base.VisitStep(step);
            }
        }

        /// <summary>
        /// Every path gets these rules, in the order they are added here.
        /// </summary>
        public PathValidator()
        {
            rules.Add(new SpecialPathAsBgPathRule());
            rules.Add(new SpecialPathStepSupportValidateRule());
            rules.Add(new PathNameValidateRule());
            rules.Add(new SpecialPathOptionValidateRule());
            rules.Add(new SpecialPathSupportValidateRule());
        }

        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            this.ec = ec;
            provider = prog.Context.ServiceProvider;
            var visitor = new PathVisitor();
            visitor.PathAction = validateSingle;
            prog.Accept(visitor);
            // Clearing the path hook keeps the path rules out of the macro walk, which then runs
            // step validation only.
            visitor.PathAction = null;
            visitor.StepAction = validateStep;
            foreach (var macro in prog.Macros.Select((KeyValuePair<string, QCodeMacro> kvp) => kvp.Value))
            {
                macro.Accept(visitor);
            }
        }

        private void validateSingle(IQCodePath path)
        {
            foreach (var rule in rules)
            {
                rule.ValidatePath(path, ec, provider);
            }
        }

        /// <summary>
        /// Each step reports through its own validate method, using the stored collector and
        /// provider.
        /// </summary>
        private void validateStep(IQCodeStep step)
        {
            (step as Step).validate(ec, provider);
        }
    }
}
