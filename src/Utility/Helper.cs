/*
 * Extension that sets a property with no index arguments.
 */
using System.Reflection;

namespace Fenratro.Utility
{
	internal static class Helper
	{
		public static void SetValue(this PropertyInfo prop, object obj, object value) =>
			prop.SetValue(obj, value, null);
	}
}
