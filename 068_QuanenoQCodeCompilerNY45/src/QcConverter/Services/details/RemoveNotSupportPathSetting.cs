/*
 * Tells the transform to drop a path when PathTypeUtil reports that the parsed path type is not
 * supported by the target body given at construction.
 */
namespace Quaneno.QCode.Compiler.NY45.QcConverter.Services.details
{
    using Quaneno.QCode.Syntax.Transform;

    internal class RemoveNotSupportPathSetting : IRemovePathSetting
    {
        private Quaneno.Core.IMaskRom body;

        public RemoveNotSupportPathSetting(Quaneno.Core.IMaskRom body)
        {
            this.body = body;
        }

        public bool CheckRemove(string pathName)
        {
            var type = PathTypeUtil.ParsePathType(pathName);
            var supports = PathTypeUtil.Supports(type, this.body.Id);

            return !supports;
        }
    }

}
