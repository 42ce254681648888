/*
 * Returns an enum value's [Description] text, or its name when it has none.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace VideoDownloader.Model {
    public static class EnumDescriptionExtension {

        public static string GetDescription(this Enum enumerable) {
            // For a flags combination or an undefined value, ToString names no single member. The
            // member array is then empty and the name fallback applies.
            var members = enumerable.GetType().GetMember(enumerable.ToString());
            if (members.Length > 0) {
                var attributes = members[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0) {
                    return ((DescriptionAttribute)attributes[0]).Description;
                }
            }

            return enumerable.ToString();
        }
    }
}
