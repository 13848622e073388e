/*
 * Scale identified by an integer ID, together with its raw byte table.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
  interface IScale
  {
    int ID { get; }
    byte[] Table { get; }
  }
}
