/*
 * Declares an empty public Map class that has no members.
 */
namespace Dalderen
{
    public class Map
    {
    }
}
