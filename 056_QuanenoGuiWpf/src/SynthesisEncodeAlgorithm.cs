/*
 * Defines four key types, each holding a head and a tail VoiceEncodingAlgorithm that both start as
 * IpLfsr17. They implement ISynthesisEncodeAlgorithm and override equality, so two instances are
 * equal only when the other object is of the same class and has the same Head and Tail. This lets
 * them serve as dictionary keys, such as those in the window's MappingEncodeAlgorithms. Every
 * GetHashCode returns 0, so all instances share one hash and lookups are decided by Equals alone.
 */
using Quaneno.Core;

namespace Quaneno.Gui.Wpf
{
    /// <summary> Synthesis Ny5d encode algorithm </summary>
    internal class Ny5dEncodeAlgorithm : ISynthesisEncodeAlgorithm
    {
        /// <summary> Head encode algorithm </summary>
        public VoiceEncodingAlgorithm Head { get; set; } = VoiceEncodingAlgorithm.IpLfsr17;

        /// <summary> Tail encode algorithm </summary>
        public VoiceEncodingAlgorithm Tail { get; set; } = VoiceEncodingAlgorithm.IpLfsr17;

        /// <inheritdoc />
        public override bool Equals(object encodeAlgorithm)
        {
            var result = false;
            var em5dEncodeAlgorithm = encodeAlgorithm as Ny5dEncodeAlgorithm;
            // A null argument or one of another class makes the cast yield null, so the ?.
            // comparison sets null against Head and is false, and && stops before Tail is read.
            // This means an Ny6EncodeAlgorithm with equal Head and Tail is still not equal to this
            // one.
            if (em5dEncodeAlgorithm?.Head == Head && em5dEncodeAlgorithm.Tail == Tail)
            {
                result = true;
            }

            return result;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Returns 0 for every instance, which stays consistent with Equals. Because the hash
            // ignores Head and Tail, changing them on a key already in a dictionary does not leave
            // the entry under a stale hash.
            return default;
        }
    }

    /// <summary> Synthesis Ny6 encode algorithm </summary>
    internal class Ny6EncodeAlgorithm : ISynthesisEncodeAlgorithm
    {
        /// <summary> Head encode algorithm </summary>
        public VoiceEncodingAlgorithm Head { get; set; } = VoiceEncodingAlgorithm.IpLfsr17;

        /// <summary> Tail encode algorithm </summary>
        public VoiceEncodingAlgorithm Tail { get; set; } = VoiceEncodingAlgorithm.IpLfsr17;

        /// <inheritdoc />
        public override bool Equals(object encodeAlgorithm)
        {
            var result = false;
            var nbxe0904EncodeAlgorithm = encodeAlgorithm as Ny6EncodeAlgorithm;
            // Same null and type handling as Ny5dEncodeAlgorithm.Equals.
            if (nbxe0904EncodeAlgorithm?.Head == Head && nbxe0904EncodeAlgorithm.Tail == Tail)
            {
                result = true;
            }

            return result;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return default;
        }
    }

    /// <summary> Synthesis Valratra encode algorithm </summary>
    internal class Ny7EncodeAlgorithm : ISynthesisEncodeAlgorithm
    {
        /// <summary> Head encode algorithm </summary>
        public VoiceEncodingAlgorithm Head { get; set; } = VoiceEncodingAlgorithm.IpLfsr17;

        /// <summary> Tail encode algorithm </summary>
        public VoiceEncodingAlgorithm Tail { get; set; } = VoiceEncodingAlgorithm.IpLfsr17;

        /// <inheritdoc />
        public override bool Equals(object encodeAlgorithm)
        {
            var result = false;
            var nbxe03BxEncodeAlgorithm = encodeAlgorithm as Ny7EncodeAlgorithm;
            if (nbxe03BxEncodeAlgorithm?.Head == Head && nbxe03BxEncodeAlgorithm.Tail == Tail)
            {
                result = true;
            }

            return result;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return default;
        }
    }

    /// <summary> NX1 Encode algorithm </summary>
    internal class Nx1EncodeAlgorithm : ISynthesisEncodeAlgorithm
    {
        /// <summary> Head encode algorithm </summary>
        public VoiceEncodingAlgorithm Head { get; set; } = VoiceEncodingAlgorithm.IpLfsr17;

        /// <summary> Tail encode algorithm </summary>
        public VoiceEncodingAlgorithm Tail { get; set; } = VoiceEncodingAlgorithm.IpLfsr17;

        /// <inheritdoc />
        public override bool Equals(object encodeAlgorithm)
        {
            var result = false;
            var nxxxxEncodeAlgorithm = encodeAlgorithm as Nx1EncodeAlgorithm;
            if (nxxxxEncodeAlgorithm?.Head == Head && nxxxxEncodeAlgorithm.Tail == Tail)
            {
                result = true;
            }

            return result;
        }

        /// <inheritdoc />
        protected bool Equals(Nx1EncodeAlgorithm other)
        {
            // Typed overload that compares the same two fields without the cast; calls from inside
            // this class with an Nx1EncodeAlgorithm argument bind here instead of to
            // Equals(object).
            return Head == other.Head && Tail == other.Tail;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return default;
        }
    }
}
