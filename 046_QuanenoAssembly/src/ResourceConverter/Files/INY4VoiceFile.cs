/*
 * Voice file variant exposing two scale tables, Bit4Table and Bit5Table.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
  interface INY4VoiceFile : IVoiceFile
  {
    IScale Bit4Table { get; }
    IScale Bit5Table { get; }
  }
}
