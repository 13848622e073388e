/*
 * Applies one linker-script option to any target that implements ISetable.
 */
namespace Quaneno.Assembly.Linker.Script
{
  interface IOptionSetter
  {
    void Apply(ISetable target);
  }
}
