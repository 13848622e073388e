/*
 * Key takes 0 implicitly after Unknown's -1, Pin takes 1, and Keypad is set explicitly to 2.
 */
namespace Quaneno.Core {
    public enum KeyStrobeType
    {
        Unknown = -1,
        Key,
        Pin,
        Keypad = 2
    }
}
