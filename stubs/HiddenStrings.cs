// Stand-in for the obfuscator's string tables. The program's texts were kept in tables that are
// not in the sources; these helpers decode nothing and hold no text of the program's: each
// returns a placeholder "S" + index, the same text for the same index.

namespace StringTable
{
    public static class StringTable
    {
        public static void Initialize()
        {
        }

        public static string Lookup(int index)
        {
            return "S" + index;
        }

        public static string Get(int index)
        {
            return Lookup(index);
        }
    }
}

namespace StringResources
{
    public static class StringTable
    {
        public static string GetString(int index)
        {
            return global::StringTable.StringTable.Lookup(index);
        }

        public static string mDKWwM2ogx(int index)
        {
            return global::StringTable.StringTable.Lookup(index);
        }
    }
}

namespace LocalizedStrings
{
    public static class StringLookup
    {
        public static string Lookup(int index)
        {
            return global::StringTable.StringTable.Lookup(index);
        }
    }
}

namespace EcgRVuwQUZGhGU1Q6h
{
    public static class K4B4nNNAVuEq61xYa5
    {
        public static string TyPcZpUiug(int index)
        {
            return global::StringTable.StringTable.Lookup(index);
        }
    }
}

public static class StaticInitializer
{
    public static string unByEvG68C(int index)
    {
        return global::StringTable.StringTable.Lookup(index);
    }
}
