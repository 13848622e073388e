/*
 * Abstract base for exceptions thrown by conversion states; it only forwards the standard
 * Exception constructors, including the serialization one.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
  using System;
  using System.Runtime.Serialization;

  [Serializable]
  internal abstract class ConversionStateException : Exception
  {
    internal ConversionStateException()
    {
    }

    internal ConversionStateException(string message) : base(message)
    {
    }

    internal ConversionStateException(string message, Exception inner) : base(message, inner)
    {
    }

    internal ConversionStateException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }
}
