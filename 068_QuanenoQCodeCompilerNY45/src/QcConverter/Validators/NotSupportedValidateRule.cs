/*
 * Warns about program parts the conversion will drop: sections the target body does not support,
 * paths the remove-path setting marks, and steps that IRemoveCommandService reports. Sections are
 * checked first, by scanning every SectionId value present in the program. A model walker then
 * visits the program and checks each path and step it reaches, before handing back to the base
 * walk.
 */
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax.Transform;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.QcConverter.Validators
{
    class NotSupportedValidateRule : IQcConvertValidateRule
    {
        public void Validate(IQcConvertMessageCollector ec, Quaneno.Core.IMaskRom targetBody, IServiceProvider provider)
        {
            validateSection(ec, provider);
            var visitor = new MyVisitor(ec, provider);
            // The walker shares the same collector and provider, so section warnings and node
            // warnings end up in one list.
            provider.GetService<QCodeProgramOld>().Accept(visitor);
        }

        private static void validateSection(IQcConvertMessageCollector ec, IServiceProvider provider)
        {
            var cfg=provider.GetService<IQcConvertConfig>();
            var prog=provider.GetService<QCodeProgramOld>();
            var targetBody = cfg.TargetBody;
            // Only sections that exist in the program are tested. Each unsupported section is
            // reported once, at the section's location, with its QCode text.
            foreach (var section in System.Enum.GetValues(typeof(SectionId)).OfType<SectionId>().Where(o => prog.SectionExists(o)))
            {
                if (!section.Supports(targetBody))
                {
                    ec.Add(prog.GetSectionLocation(section), QcConvertMessageSeverity.Warning, QCodeConvInfoId.NotSupportedRemoveSection, section.QcText());
                }
            }
        }

        private static void validateSinglePath(IQCodePath path, IQcConvertMessageCollector ec, IServiceProvider provider)
        {
            var cfg=provider.GetService<IRemovePathSetting>();
            // Only QCodePath instances are checked; any other IQCodePath implementation passes
            // without a warning.
            var npath = path as QCodePath;
            if (npath != null && cfg.CheckRemove(npath.Name))
            {
                // The message argument is the path's type text, not its name.
                ec.Add(path.Location, QcConvertMessageSeverity.Warning, QCodeConvInfoId.NotSupportedRemovePath, npath.Type.QcText());
            }
        }

        private static void validateSingleStep(Step step, IQcConvertMessageCollector ec, IServiceProvider provider)
        {
            string name;
            // name is the display name the service returns, and it becomes the message argument.
            if (provider.GetService<IRemoveCommandService>().NeedRemove(step, out name))
            {
                ec.Add(step.Location, QcConvertMessageSeverity.Warning, QCodeConvInfoId.NotSupportedRemoveCommand, name);
            }
        }



        class MyVisitor : NY45ModelWalker
        {
            private IQcConvertMessageCollector ec;
            private IServiceProvider provider;

            public MyVisitor(IQcConvertMessageCollector ec, IServiceProvider provider)
            {
                this.ec = ec;
                this.provider = provider;
            }

            public override void VisitPath(IQCodePath path)
            {
                // The path is checked before the base walk continues past it.
                validateSinglePath(path, ec, provider);
                base.VisitPath(path);
            }

            public override void VisitStep(IQCodeStep step)
            {
                // The step is cast with as, so a step that is not a Step is passed on as null.
                validateSingleStep(step as Step, ec, provider);
                base.VisitStep(step);
            }
        }

    }
}
