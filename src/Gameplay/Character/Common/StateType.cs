/*
 * Names the three states a character can be in: idle, moving or talking.
 */
namespace Gameplay.Character.Common
{
    public enum StateType
    {
        Idle,
        Move,
        Talk
    }
}
