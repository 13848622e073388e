using System;
using System.Threading;
using System.Windows;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Converter;

namespace Quaneno.QCode.Wpf.Service
{
    /// <summary>
    /// Converts a Q-Code file for another chip on a worker thread, as the build service builds;
    /// Busy holds while a conversion runs and OnConverComplete reports the result on the UI
    /// thread.
    /// </summary>
    public class QCConverterService
    {
        public bool Busy { get; private set; }

        public event System.Action<QcConvertResult> OnConverComplete;

        public void Convert(QcConvertConfig config)
        {
            // A request while a conversion runs is ignored, like a second build.
            if (Busy)
            {
                return;
            }
            Busy = true;
            config.Lang = CultureService.CurrentCulture;
            var thread = new Thread(() =>
            {
                QcConvertResult result;
                try
                {
                    result = new QcConverter().Convert(config);
                }
                catch (Exception)
                {
                    result = new QcConvertResult { Result = CompileResultCode.Exception };
                }
                finally
                {
                    Busy = false;
                }
                Application.Current.Dispatcher.Invoke(new System.Action(() => OnConverComplete?.Invoke(result)));
            })
            {
                CurrentCulture = CultureService.CultureInfo,
                CurrentUICulture = CultureService.CultureInfo,
            };
            thread.Start();
        }
    }
}
