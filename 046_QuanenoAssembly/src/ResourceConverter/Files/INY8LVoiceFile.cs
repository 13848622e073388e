/*
 * Voice file variant exposing two scale tables, ScaleL and ScaleH.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
  interface INY8LVoiceFile : IVoiceFile
  {
    IScale ScaleL { get; }
    IScale ScaleH { get; }
  }
}
