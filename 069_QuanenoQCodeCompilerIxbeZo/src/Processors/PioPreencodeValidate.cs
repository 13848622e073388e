/*
 * Validates PWM configurations before encoding, then stops code generation if the program model
 * says it cannot proceed. Single and multi configs are checked as separate groups, so a duplicate
 * is only detected between two configs of the same kind. Errors go to the shared error collector.
 * If QCodeProgram.CanCodeGen is false, its messages are copied into the result and the result is
 * marked CompileError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    class PioPreencodeValidate : IProcessor
    {
        #region IProcessor メンバ

        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var service = provider.GetService<IPioService>();
            var ec = provider.GetService<IErrorCollect>();

            // The Where filter is re-evaluated on each pass over configs inside validateConfigs,
            // so the service is asked IsSingle/IsMulti repeatedly.
            validateConfigs(ec, service.Configs.Where(config => service.IsSingle(config)), service);

            validateConfigs(ec, service.Configs.Where(config => service.IsMulti(config)), service);

            var program = provider.GetService<QCodeProgram>();
            // The result is changed only here; the boolean returned by validateConfigs does not
            // affect it.
            if (!program.CanCodeGen)
            {
                foreach (var msg in program.Messages)
                    result.AddMessage(msg);
                result.Result = CompileResultCode.CompileError;
                return;

            }
        }

        private bool validateConfigs(IErrorCollect ec, IEnumerable<Quaneno.QCode.Compiler.Model.PwmConfig> configs, IPioService service)
        {
            var result = true;
            var gone = new List<string>();

            foreach (var config in configs)
            {
                // Multi configs need at least two items and single configs at most one; an
                // item-count error does not stop the duplicate check below.
                if (service.IsMulti(config) && config.Items.Count() < 2)
                {
                    ec.Add(config.Location, QCodeErrorId.PwmMultiConfigNeedsMultipleItems);
                }
                else if (service.IsSingle(config) && config.Items.Count() > 1)
                {
                    ec.Add(config.Location, QCodeErrorId.PwmSingleConfigHasMultipleItems);
                }

                // Two configs count as duplicates when their keys match. For example, items (a.s1,
                // none, none) and (a.s1) both give "a.s1".
                var k = convertFrom(config.Items);

                // gone stops a pair from being reported twice. If A and B share a key, A reports
                // errors on both and records the key, and B is skipped later. With three equal
                // configs, A reports against B and C, and neither B nor C reports again.
                if (!gone.Contains(k))
                {
                    //さまざま項目は重複しないこと
                    foreach (var label in configs.Where(it => it != config))
                    {
                        var a = convertFrom(label.Items);
                        if (k.Equals(a))
                        {
                            result = false;
                            ec.Add(config.Location, QCodeErrorId.PwmConfigDuplicated, config.Label, label.Label);
                            ec.Add(label.Location, QCodeErrorId.PwmConfigDuplicated, label.Label, config.Label);
                        }
                    }
                    gone.Add(k);
                }
            }
            return result;

        }
        private string convertFrom(IEnumerable<Quaneno.QCode.Compiler.Model.PwmConfigItem> items)
        {
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(@"(,x)+$",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            // Each item with output becomes "file.signal" in lower case and each other item
            // becomes "x", joined by commas. Items (Main.Pwm1, none) give "main.pwm1,x".
            var name = string.Join(",", items.Select(item => item.HasOutput() ? (item.VioFile.Text + "." + item.SignalName.Text).ToLower() : "x"));

            // Only the trailing run of ",x" is removed: "main.pwm1,x,x" becomes "main.pwm1" and
            // "x,x" becomes "x", while a leading "x," stays, so position still counts.
            return re.Replace(name, "");

        }

        #endregion
    }
}
