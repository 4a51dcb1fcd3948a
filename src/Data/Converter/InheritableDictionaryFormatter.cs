/*
 * Lets MessagePack read and write a dictionary subclass as its own type. It creates the instance
 * with the parameterless constructor, adds each key-value pair directly (ignoring the index), and
 * returns that same instance without copying.
 */
using System;
using System.Collections.Generic;
using MessagePack.Formatters;

namespace Fenratro.Data.Converter
{
    public class InheritableDictionaryFormatter<TKey, TValue, TDictionary> : DictionaryFormatterBase<TKey, TValue, TDictionary, TDictionary>
        where TDictionary : class, IDictionary<TKey, TValue>, new()
    {
        protected override void Add(TDictionary collection, int index, TKey key, TValue value) => collection.Add(key, value);

        protected override TDictionary Complete(TDictionary intermediateCollection) => intermediateCollection;

        protected override TDictionary Create(int count) => new TDictionary();
    }
}
