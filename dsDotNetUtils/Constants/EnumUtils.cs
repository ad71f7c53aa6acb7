using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace dsDotNetUtils.Constants.Utils
{
    public static class EnumUtils
    {
        /// <summary>
        /// The display name of an enum member, looked up in its resource type when one is given;
        /// the member name when it has no display attribute.
        /// </summary>
        public static string GetDisplayValue(this Enum value)
        {
            var display = value.GetType().GetField(value.ToString())?.GetCustomAttribute<DisplayAttribute>();
            return display?.GetName() ?? value.ToString();
        }

        public static string GetLocalizedDisplayValue(this Enum value, params object[] formatValues)
        {
            return string.Format(GetDisplayValue(value), formatValues ?? new object[0]);
        }
    }
}
