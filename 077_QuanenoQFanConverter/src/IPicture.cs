/*
 * A picture with an Id, a resolution and an LED count, indexed by x and y into dots that report
 * whether they are lit.
 */
using System;

namespace Quaneno.QFan.Converter {
    public interface IPicture {
        int Id { get; set; }

        int Resolution { get; }

        int LedCount { get; }

        IPictureDot this[int x, int y] { get; set; }
    }

    public interface IPictureDot {
        bool IsLight { get; }
    }
}
