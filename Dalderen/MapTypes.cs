/*
 * Three map kinds with int values: Bin 0, Count 1, Parametric 2.
 */
namespace Dalderen
{
    public enum MapTypes : int { Bin, Count, Parametric };
}
