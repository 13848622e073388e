/*
 * Callback that reports a player position as an integer.
 */
namespace Quaneno.QSound.Service
{
    internal delegate void PlayerPositionEventHandle(int position);
}
