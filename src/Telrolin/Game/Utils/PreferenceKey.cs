/*
 * Enum with one member, AddKeys, whose underlying value is 0.
 */
namespace Telrolin.Game.Utils
{
    public enum PreferenceKey
    {
        AddKeys
    }
}
