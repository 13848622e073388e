/*
 * Maps an R, G, B triple to another triple of integers.
 */
using System;

namespace Quaneno.QFan.Converter.Services {
    interface IColorLedValueMapping {
        Tuple<int, int, int> Convert(int R, int G, int B);
    }
}
