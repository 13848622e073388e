/*
 * Linker-script option kinds, and the interface that receives each option as a kind plus an
 * untyped object value.
 */
namespace Quaneno.Assembly.Linker.Script
{
  enum ScriptOptionType
  {
    Name,
    Define,
    Load,
    Run,
    File,
    Fill,
    FillVal,
    PageSize,
    Size,
    Start,

    Type,
    Output,
    Offset,
    Id,
    AddrSize,
    Value,
    Omission
  }

  interface ISetable
  {
    void Set(ScriptOptionType option, object value);
  }
}
