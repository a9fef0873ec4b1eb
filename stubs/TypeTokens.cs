// Stand-in for the obfuscator's type-token tables. The program names some types by metadata token
// and resolves them through these helpers; the tables are not in the sources, so every token gives
// typeof(object), except a TypeDef token (0x02xxxxxx, a type of this assembly): that gives a type
// of this assembly, so that Properties/Resources.cs still finds its own assembly's resources.

namespace RuntimeHandles
{
    using System;

    public static class MetadataResolver
    {
        public static RuntimeTypeHandle GetTypeHandle(int token)
        {
            return (token >> 24) == 0x02 ? typeof(MetadataResolver).TypeHandle : typeof(object).TypeHandle;
        }
    }
}

namespace ResourceHolder
{
    using System;

    public static class ResourceTypeHolder
    {
        public static RuntimeTypeHandle GetTypeHandle(int token)
        {
            return RuntimeHandles.MetadataResolver.GetTypeHandle(token);
        }
    }
}
