using System.Windows.Media;

namespace Quaneno.QFan.Wpf.Core
{
    /// <summary>
    /// A place on a picture: the column round the fan (Resolution) and the LED. Two places are
    /// equal when both numbers are, so a place can key a dictionary.
    /// </summary>
    public class CoordinateBase
    {
        public int Resolution { get; set; }

        public int LED { get; set; }

        public override bool Equals(object obj)
        {
            return obj is CoordinateBase other && other.Resolution == Resolution && other.LED == LED;
        }

        public override int GetHashCode()
        {
            return (Resolution << 8) ^ LED;
        }
    }

    /// <summary>
    /// A lit place of a picture and its colour.
    /// </summary>
    public class Coordinate : CoordinateBase
    {
        public Color Color { get; set; }

        public Coordinate Clone()
        {
            return new Coordinate() { Resolution = Resolution, LED = LED, Color = Color };
        }
    }
}
