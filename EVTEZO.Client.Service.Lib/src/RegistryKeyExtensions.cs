/*
 * Extension methods read, write and delete named registry values under a subkey path relative to a
 * base key. SetValue picks the registry value kind from T's type code and reshapes bytes, uint and
 * floating values before writing. When OpenSubKey returns null, it creates the subkey. GetValue
 * opens the path read-only, parses invariant text back for float and double, and returns the
 * default when the key or value is missing or any step throws.
 */
using Microsoft.Win32;
using System;
using System.Globalization;

namespace EVTEZO.Client.Service.Lib
{
    internal static class RegistryKeyExtensions
    {
        public static void SetValue<T>(this RegistryKey baseKey, string path, string name, T value)
        {
            // Unknown remains only for types no case matches, such as Boolean or Object, and the
            // check after the switch rejects them.
            RegistryValueKind valueKind = RegistryValueKind.Unknown;
            object data = value;
            TypeCode typeCode = Type.GetTypeCode(typeof(T));
            switch (typeCode)
            {
                // Binary takes a byte array: the one byte, an sbyte by its bits.
                case TypeCode.SByte:
                case TypeCode.Byte:
                    valueKind = RegistryValueKind.Binary;
                    data = new[] { unchecked((byte)Convert.ToInt16(data)) };
                    break;
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                    valueKind = RegistryValueKind.DWord;
                    break;
                // A DWord keeps the value's 32 bits, so values above int.MaxValue are stored too.
                case TypeCode.UInt32:
                    valueKind = RegistryValueKind.DWord;
                    // For 4000000000u the cast gives -294967296, which has the same 32 bits.
                    data = unchecked((int)(uint)data);
                    break;
                // Stored as invariant text, which GetValue parses back, so no fraction is lost.
                case TypeCode.Single:
                case TypeCode.Double:
                    valueKind = RegistryValueKind.String;
                    // The invariant culture keeps '.' as the decimal separator whatever the
                    // machine's locale, so the text parses back the same way.
                    data = ((IFormattable)data).ToString("R", CultureInfo.InvariantCulture);
                    break;
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Decimal:
                    valueKind = RegistryValueKind.QWord;
                    break;
                case TypeCode.Char:
                case TypeCode.String:
                    valueKind = RegistryValueKind.String;
                    break;
            }
            if (valueKind == RegistryValueKind.Unknown)
            {
                throw new Exception(string.Format("{0} type is not support.", typeof(T)));
            }
            // Opened writable. A null result means the path is absent, so CreateSubKey builds it,
            // including any missing intermediate keys.
            using (var pathKey = baseKey.OpenSubKey(path, true))
            {
                if (pathKey == null)
                {
                    using (var pathsubKey = baseKey.CreateSubKey(path))
                    {
                        pathsubKey.SetValue(name, data, valueKind);
                    }
                }
                else
                    pathKey.SetValue(name, data, valueKind);
            }
        }

        public static T GetValue<T>(this RegistryKey baseKey, string path, string name, T defaultValue)
        {
            try
            {
                using (RegistryKey key = baseKey.OpenSubKey(path))
                {
                    if (key != null)
                    {
                        object stored = key.GetValue(name);
                        // Only float and double are parsed, because SetValue stores them as
                        // String. Other types are cast directly from the stored object.
                        if (stored is string text && (typeof(T) == typeof(float) || typeof(T) == typeof(double)))
                            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                        // A missing value gives null, so the default is returned. A stored object
                        // whose runtime type is not T throws in the cast and ends in the catch,
                        // which also returns the default.
                        return (T)(stored ?? defaultValue);
                    }
                }
            }
            catch
            {
                /* 관리자 권한이 없거나 해당 키가 없는 경우 */
            }
            return defaultValue;
        }

        public static void DeleteValue(this RegistryKey baseKey, string path, string valueName)
        {
            using (var key = baseKey.OpenSubKey(path, true))
            {
                if (key == null)
                    return;

                // Passing false makes a missing value a no-op instead of an exception.
                key.DeleteValue(valueName, false);
            }
        }
    }
}
