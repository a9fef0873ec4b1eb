using System.Reflection;

namespace Ixranix.Tests
{
    /// <summary>Reads private fields and calls private methods of the program's classes.</summary>
    static class Priv
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Get<T>(object owner, string name) => (T)owner.GetType().GetField(name, All).GetValue(owner);

        public static object Call(object owner, string name, params object[] args) => owner.GetType().GetMethod(name, All).Invoke(owner, args);
    }
}
