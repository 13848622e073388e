/*
 * Builds a VioModelCollection with one VioModel per action-file entry of the program, using the
 * entry key as name, the file's maximum time in milliseconds and its label strings in order.
 */
namespace Quaneno.QCode.Explorer.Models
{
    using Quaneno.QCode.Compiler;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.NY9T.Model.Files;
    using Quaneno.QCode.Compiler.NY9T.Model.Paths;
    using System.Linq;

    class ActionFilesLoader
    {
        public static VioModelCollection Load(QCodeProgram prog)
        {
            var c = new VioModelCollection();
            // Output order follows the enumeration order of ActionFileList.
            foreach (var pair in prog.ActionFileList)
            {
                var name = pair.Key;
                var af = pair.Value;
                // convert to new VioModel
                var vio = new VioModel(name, af.MaxTimeInMs, af.Labels.Select((item) => { return item.Label; }).ToArray());
                c.Add(vio);
            }

            return c;
        }
    }
}
