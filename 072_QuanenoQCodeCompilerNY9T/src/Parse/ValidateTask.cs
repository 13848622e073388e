/*
 * Runs two validation stages over the program taken from the service provider. First the program's
 * own validate checks property errors, then an NY9TValidator built from its Context checks logic
 * errors. Both stages write into the same IErrorCollect, and progress is reported at 0, 50 and
 * 100.
 */
namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    using System;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.Service;

    /// <summary>
    /// 檢查任務。此任務檢查基礎的錯誤。
    /// </summary>
    internal class ValidateTask : IExecutionTask
    {
        public ValidateTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        #region IExecutionTask 成員

        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public void Execute()
        {
            this.Progress.ProgressChange(0);

            // 檢查性質錯誤
            QCodeProgram qcodeProgram = provider.GetService<QCodeProgram>();
            var ec = provider.GetService<IErrorCollect>();
            qcodeProgram.validate(ec);

            this.Progress.ProgressChange(50);

            // 檢查邏輯錯誤
            Validators.NY9TValidator validator = new Validators.NY9TValidator(qcodeProgram.Context);
            validator.Validate(ec, qcodeProgram);

            IMessageProvider msgProvider = provider.GetService<IMessageProvider>();

            // The provider must also supply an IMessageProvider, which gives the closing message
            // sent with the final progress report.
            this.Progress.ProgressChange(100, msgProvider.GetMessage(QCodeLogId.InfoValidateed));
        }

        #endregion

        #region data

        private IServiceProvider provider;

        #endregion
    }
}
