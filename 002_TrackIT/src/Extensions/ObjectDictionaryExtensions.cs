/*
 * Reflection helpers that map between objects and dictionaries keyed by property name, in both
 * directions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TrackIT.Extensions
{
    public static class ObjectDictionaryExtensions
	{
		public static T ToObject<T>(this IDictionary<string, object> source)
			where T : class, new()
		{
			var someObject = new T();
			var someObjectType = someObject.GetType();

			foreach (var item in source)
			{
				// Each key must name a public property of T: otherwise GetProperty returns null
				// and this call throws, as it does when the value's type does not fit the
				// property.
				someObjectType.GetProperty(item.Key).SetValue(someObject, item.Value, null);
			}

			return someObject;
		}

		public static Dictionary<string, object> AsDictionary(this object source , BindingFlags bindingAttr = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
		{
			
			// By default only public instance properties declared on the runtime type itself are
			// read, not inherited ones.
			return source.GetType().GetProperties(bindingAttr).ToDictionary
			(
				propInfo => propInfo.Name,
				propInfo => propInfo.GetValue(source, null)
			);

		}
	}
}
