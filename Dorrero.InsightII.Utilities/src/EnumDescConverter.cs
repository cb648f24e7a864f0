using System;
using System.ComponentModel;
using System.Reflection;

namespace Dorrero.InsightII.Utilities
{
    /// <summary>
    /// Converts between enum values and the text of their <see cref="DescriptionAttribute"/>.
    /// </summary>
    public static class EnumDescConverter
    {
        /// <summary>
        /// Returns the description of the value, or its name if it has none.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (attribute != null)
                {
                    return attribute.Description;
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// Returns the name of the member of <paramref name="enumType"/> whose description is
        /// <paramref name="description"/>; text matching no description is returned as given.
        /// </summary>
        public static string GetEnumName(Type enumType, string description)
        {
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (attribute != null && attribute.Description == description)
                {
                    return field.Name;
                }
            }
            return description;
        }
    }
}
