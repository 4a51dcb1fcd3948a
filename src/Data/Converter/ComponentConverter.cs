/*
 * Restricts the ObjectJsonConverter base so it converts only the types the base accepts that also
 * carry SerializableAttribute, checked through HasAttribute with false as its argument.
 */
using System;
using System.Collections.Generic;
using Artemis;
using MessagePack;
using Newtonsoft.Json;
using Fenratro.Utility;
using Fenratro.Flow;

namespace Fenratro.Data.Converter
{
    [SerializableAttribute]
    public class ComponentConverter : ObjectJsonConverter
    {
        public ComponentConverter(Type baseType, Type assmblyType, Dictionary<int, Type> typeMapping = null)
            : base(baseType, assmblyType, typeMapping)
        {

        }

        public override bool CanConvert(Type objectType)
        {
            // Both conditions must hold. A type the base accepts but that lacks the attribute
            // falls through to other converters or to default handling.
            return base.CanConvert(objectType) && objectType.HasAttribute<SerializableAttribute>(false);
        }
    }
}
