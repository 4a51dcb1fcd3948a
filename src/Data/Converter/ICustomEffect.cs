/*
 * Enum-keyed effect contract: Create builds an instance from a type and optional string parts, and
 * ToText renders it.
 */
namespace Fenratro.Data.Converter
{
    public interface ICustomEffect<TEnum>
    {
        ICustomEffect<TEnum> Create(TEnum type);
        ICustomEffect<TEnum> Create(TEnum type, string[] from);

        string ToText();
    }
}
