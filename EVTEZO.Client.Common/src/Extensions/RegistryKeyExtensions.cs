using Microsoft.Win32;
using System;
using System.Globalization;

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
            object data = value;
            TypeCode typeCode = Type.GetTypeCode(typeof(T));
            switch (typeCode)
            {
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                    kind = RegistryValueKind.DWord;
                    break;

                // A DWord keeps the value's 32 bits, so values above int.MaxValue are stored too.
                case TypeCode.UInt32:
                    kind = RegistryValueKind.DWord;
                    data = unchecked((int)(uint)data);
                    break;

                // Single and Double are stored as invariant text, which GetValue parses back, so
                // no fraction is lost.
                case TypeCode.Single:
                case TypeCode.Double:
                    kind = RegistryValueKind.String;
                    data = ((IFormattable)data).ToString("R", CultureInfo.InvariantCulture);
                    break;

                case TypeCode.Int64:
                case TypeCode.UInt64:
                // Decimal maps to QWord and goes through the registry's conversion to a 64-bit
                // integer.
                case TypeCode.Decimal:
                    kind = RegistryValueKind.QWord;
                    break;

                // Binary takes a byte array: the one byte, an sbyte by its bits.
                case TypeCode.SByte:
                case TypeCode.Byte:
                    kind = RegistryValueKind.Binary;
                    data = new[] { unchecked((byte)Convert.ToInt16(data)) };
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
                        newKey.SetValue(name, data
                            , kind
                            );
                    }
                }
                else
                {
                    key.SetValue(name, data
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
                    // string, or a string read as int, throws InvalidCastException. Single and
                    // Double come back from the text SetValue stores them as.
                    object stored = key.GetValue(name);
                    if (stored is string text && (typeof(T) == typeof(float) || typeof(T) == typeof(double)))
                        return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                    return (T)(stored ?? defaultValue);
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
