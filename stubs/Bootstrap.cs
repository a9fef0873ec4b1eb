// Stand-in for the obfuscator's start-up hook (Bootstrap.Initializer). It prepared the hidden
// tables, which are not in the sources, so here it does nothing.

namespace Bootstrap
{
    public static class Initializer
    {
        public static void Initialize()
        {
        }
    }
}
