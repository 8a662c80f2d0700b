/*
 * Reads and writes public static properties by name through reflection, throwing ArgumentException
 * when the type has no such property.
 */
using System;
using System.Reflection;

namespace TorlaVex.Tool.Utils
{
    public class ReflectionHelper
    {
        public static T GetStaticPropertyValue<T>(Type type, string propertyName)
        {
            PropertyInfo? propertyInfo = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Static);

            if (propertyInfo == null)
            {
                throw new ArgumentException($"Property '{propertyName}' not found in type '{type.FullName}'.");
            }

            // The target is null because the property is static; the returned object is cast to T.
            return (T?)propertyInfo.GetValue(null)!;
        }

        /// <summary>
        /// The value must be assignable to the property's type, or reflection's SetValue throws.
        /// </summary>
        public static void SetStaticPropertyValue<T>(Type type, string propertyName, T value)
        {
            PropertyInfo? propertyInfo = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Static);

            if (propertyInfo == null)
            {
                throw new ArgumentException($"Property '{propertyName}' not found in type '{type.FullName}'.");
            }

            propertyInfo.SetValue(null, value);
        }
    }
}
