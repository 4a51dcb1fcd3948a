/*
 * Json.NET contract resolver that stops float properties named "x" or "y" declared on OutputNode
 * from being serialized. Every other property keeps the default behaviour.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Fenratro.Flow
{
    public class IgnoreContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty prop = base.CreateProperty(member, memberSerialization);

            if (prop.DeclaringType == typeof(OutputNode) && prop.PropertyType == typeof(float))
            {
                prop.ShouldSerialize = x => prop.PropertyName != "x" && prop.PropertyName != "y";
            }

            return prop;
        }
    }
}
