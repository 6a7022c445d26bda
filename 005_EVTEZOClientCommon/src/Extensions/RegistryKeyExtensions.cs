using Microsoft.Win32;
using System;

namespace EVTEZO.Client.Common.Extensions
{
    internal static class RegistryKeyExtensions
    {
        /// <summary>
        /// The value kind comes from the static type T, not the runtime value. Unsupported types
        /// such as bool throw before the registry is touched.
        /// </summary>
        public static void SetValue<T>(this RegistryKey baseKey, string path, string name, T value)
        {
            var kind = RegistryValueKind.Unknown;
            TypeCode typeCode = Type.GetTypeCode(typeof(T));
            switch (typeCode)
            {
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                // Single and Double map to DWord. The registry API then has to convert the value
                // to a 32-bit integer.
                case TypeCode.Single:
                case TypeCode.Double:
                    kind = RegistryValueKind.DWord;
                    break;

                case TypeCode.Int64:
                case TypeCode.UInt64:
                // Decimal maps to QWord and goes through the same conversion.
                case TypeCode.Decimal:
                    kind = RegistryValueKind.QWord;
                    break;

                case TypeCode.SByte:
                case TypeCode.Byte:
                    kind = RegistryValueKind.Binary;
                    break;

                case TypeCode.Char:
                case TypeCode.String:
                    kind = RegistryValueKind.String;
                    break;

                default:
                    break;
            }

            if (kind == RegistryValueKind.Unknown)
                throw new Exception(string.Format("{0} type is not support.", typeof(T)));

            // A missing key is created rather than failing, so a first write builds the path.
            using (var key = baseKey.OpenSubKey(path, true))
            {
                if (key == null)
                {
                    using (var newKey = baseKey.CreateSubKey(path))
                    {
                        newKey.SetValue(name, value
                            , kind
                            );
                    }
                }
                else
                {
                    key.SetValue(name, value
                        , kind
                        );
                }
            }
        }

        public static T GetValue<T>(this RegistryKey baseKey, string path, string name, T defaultValue)
        {
            using (var key = baseKey.OpenSubKey(path))
            {
                if (key != null)
                {
                    // The unboxing cast requires the stored kind to match T. A DWORD read as
                    // string, or a string read as int, throws InvalidCastException.
                    return (T)(key.GetValue(name) ?? defaultValue);
                }
            }
            return defaultValue;
        }

        public static void DeleteValue(this RegistryKey baseKey, string path, string valueName)
        {
            using (var key = baseKey.OpenSubKey(path, true))
            {
                if (key != null)
                {
                    // false makes a missing value a silent no-op.
                    key.DeleteValue(valueName, false);
                }
            }
        }
    }
}
