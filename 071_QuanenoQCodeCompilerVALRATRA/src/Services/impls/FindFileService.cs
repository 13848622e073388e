/*
 * Resolves a user file name to an absolute path by calling the build environment's FindUserFile.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.Service;

    class FindFileService : IFindFileService
    {
        /// <summary>
        /// Captured from prog.Context once in the constructor, so a later change to prog.Context is
        /// not seen here.
        /// </summary>
        private BuildEnvironment context;

        public FindFileService(QCodeProgram prog)
        {
            context = prog.Context;
        }

        public string FindAbsoluteFileName(string filename)
        {
            return context.FindUserFile(filename);
        }
    }
}
