/*
 * Creates resource conversion configs and resources from voice, instrument and action files. An
 * action file has two config builders, Vix and Vdx, but only one CreateResource overload, like the
 * other file kinds.
 */
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.NY45.Resources
{
    using Resource = Quaneno.Resources.Resource;
    interface IResourceFactory
    {
        ResourceConvertConfig CreateConfig(IQCodeVoiceFile file);
        ResourceConvertConfig CreateConfig(IQCodeInstrumentFile file);
        ResourceConvertConfig CreateVixConfig(QCodeActionFile file);
        ResourceConvertConfig CreateVdxConfig(QCodeActionFile file);

        Resource CreateResource(IQCodeVoiceFile file);
        Resource CreateResource(IQCodeInstrumentFile file);
        Resource CreateResource(QCodeActionFile file);
    }
}
