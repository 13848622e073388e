/*
 * Converts one action file's voice resource with NoMarkVioConvertConfig and records where the
 * usable voice file is. Create returns a Task that has not been started, and the Task runs
 * Execute. On success the converted output is copied into outputDirectory under the action file's
 * own name, and that copy is registered. On failure the original user file that was found is
 * registered instead, so a result is recorded either way.
 */
using System;
using Quaneno.QCode.Compiler.NY45.QcConverter.Resources;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Resources;
using System.IO;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.Service;
using System.Threading;
using Quaneno.QCode.Compiler.Model;
using System.Threading.Tasks;

namespace Quaneno.QCode.Compiler.NY45.QcConverter {
  internal class StripActionMarkEncodeTask {
    private QCodeActionFile file;
    private IServiceProvider provider;
    private CancellationToken cancel;
    private string outputDirectory;
    /// <summary>
    /// The caller must start the returned Task. If the token is already cancelled when the Task
    /// starts, Execute does not run.
    /// </summary>
    public static Task Create(QCodeActionFile file, string outputDirectory, IServiceProvider provider, CancellationToken cancel) {
      return new Task(
        new StripActionMarkEncodeTask(file, outputDirectory, provider, cancel).Execute, cancel);
    }
    private StripActionMarkEncodeTask(QCodeActionFile file, string outputDirectory, IServiceProvider provider, CancellationToken cancel) {
      this.file = file;
      this.outputDirectory = outputDirectory;
      this.provider = provider;
      this.cancel = cancel;
    }
    private void Execute() {
        var ffs = provider.GetService<IFindUserFileService>();
        var converter = provider.GetService<IResourceConverter>();
        var convertResultService = provider.GetService<IConvertResultService>();
        var fromFile = ffs.FindUserFile(file.FileName);
        var resource = new SingleFileResource(fromFile);

        var c = new NoMarkVioConvertConfig();
        var context = new ConvertContext() { Provider = provider, Cancel = cancel};
        var src = converter.ConvertOrGetResult(resource, c, context) as SingleOutputConvertResult;
        if (src.Success) {
            var fs = provider.GetService<IFsService>();
            var outFileName = Path.Combine(outputDirectory, Path.GetFileName(file.FileName));
            // The copy overwrites any existing file with the same name in the output directory.
            fs.FileCopy(src.OutputFileName, outFileName, true);
            convertResultService.Add(file, new ConvertedVioInfo(outFileName));
        } else {
            convertResultService.Add(file, new ConvertedVioInfo(fromFile));
        }
    }
  }
}
