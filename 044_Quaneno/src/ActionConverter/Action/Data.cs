/*
 * A byte list type returned by the NY1 code builders.
 */
using System.Collections.Generic;

namespace Quaneno.ActionConverter.Action
{
    public class Data : List<byte>
    {
    }
}
