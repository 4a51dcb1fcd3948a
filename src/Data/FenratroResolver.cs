/*
 * Supplies MessagePack formatters by asking three resolvers in a fixed order and caching, once per
 * type, the first non-null formatter found.
 */
using MessagePack;
using MessagePack.Resolvers;
using MessagePack.Formatters;

namespace Fenratro.Data
{
    public class FenratroResolver : IFormatterResolver
    {
        public static IFormatterResolver Instance = new FenratroResolver();
        
        /// <summary>
        /// Order matters: the native DateTime and Unity resolvers are asked before the contractless
        /// one, so their formatters win for any type they handle.
        /// </summary>
        private static readonly IFormatterResolver[] resolvers = new IFormatterResolver[]
        {
            NativeDateTimeResolver.Instance,
            MessagePack.Unity.UnityResolver.Instance,
            ContractlessStandardResolver.Instance,
        };

        public IMessagePackFormatter<T> GetFormatter<T>() => FormatterCache<T>.formatter;

        private static class FormatterCache<T>
        {
            public static readonly IMessagePackFormatter<T> formatter;

            /// <summary>
            /// Runs once per T on first use; if no resolver returns a formatter, the cached field
            /// stays null.
            /// </summary>
            static FormatterCache()
            {
                for (int i = 0; i < resolvers.Length; i++)
                {
                    var f = resolvers[i].GetFormatter<T>();
                    if (f != null)
                    {
                        formatter = f;
                        return;
                    }
                }
            }
        }
    }
}
