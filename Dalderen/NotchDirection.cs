/*
 * Four notch directions; DOWN is zero, so it is the default value.
 */
namespace Dalderen
{
    public enum NotchDirection { DOWN, LEFT, RIGHT, UP }
}
