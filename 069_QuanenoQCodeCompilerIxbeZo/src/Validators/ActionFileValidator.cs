using System;
using System.IO;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    /// <summary>
    /// Every included action file must exist once resolved through the user file search; a
    /// missing one is reported by its file name only.
    /// </summary>
    internal class ActionFileValidator : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var files = provider.GetService<IActionFileService>();
            var finder = provider.GetService<IFindUserFileService>();

            foreach (var item in files.ActionFiles)
            {
                var file = item.Item2;
                var path = finder != null ? finder.FindUserFile(file.FileName) : file.FileName;
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    ec.Add(file.Location, QCodeErrorId.VoiceActionFileNotFound, Path.GetFileName(file.FileName));
                }
            }
        }
    }
}
