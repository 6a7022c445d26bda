using Microsoft.Win32;
using System;

namespace EVTEZO.Client.Service.Lib
{
    internal static class RegistryKeyExtensions
    {
        public static void SetValue<T>(this RegistryKey baseKey, string path, string name, T value)
        {
            RegistryValueKind valueKind = RegistryValueKind.Unknown;
            TypeCode typeCode = Type.GetTypeCode(typeof(T));
            switch (typeCode)
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                    valueKind = RegistryValueKind.Binary;
                    break;
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Single:
                case TypeCode.Double:
                    valueKind = RegistryValueKind.DWord;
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
            using (var pathKey = baseKey.OpenSubKey(path, true))
            {
                if (pathKey == null)
                {
                    using (var pathsubKey = baseKey.CreateSubKey(path))
                    {
                        pathsubKey.SetValue(name, value, valueKind);
                    }
                }
                else
                    pathKey.SetValue(name, value, valueKind);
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
                        return (T)(key.GetValue(name) ?? defaultValue);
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

                key.DeleteValue(valueName, false);
            }
        }
    }
}
