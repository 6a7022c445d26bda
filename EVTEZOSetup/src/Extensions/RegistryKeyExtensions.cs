using Microsoft.Win32;

namespace EVTEZOSetup.Extensions
{
    /// <summary>
    /// Provides extensions methods for the <see cref="RegistryKey"/> class.
    /// </summary>
    internal static class RegistryKeyExtensions
    {
        /// <summary>
        /// Sets the specified value. The existence of the registery key will be checked and, if not exists, created.
        /// </summary>
        /// <param name="baseKey">A previously opened registry key.</param>
        /// <param name="path">The key name/path.</param>
        /// <param name="name">The name of the value to set.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="kind">The <see cref="RegistryValueKind"/> of the value.</param>
        public static void SetValue(this RegistryKey baseKey, string path, string name, string value, RegistryValueKind kind)
        {
            // Opened writable so the existing key can be updated in place; a null result means the
            // key is missing or the path resolves to nothing under this base key.
            using (var key = baseKey.OpenSubKey(path, true))
            {
                if (key == null)
                {
                    // CreateSubKey creates every missing key along the path, so nested paths need
                    // no separate creation step.
                    using (var subKey = baseKey.CreateSubKey(path))
                    {
                        subKey.SetValue(name, value, kind);
                        // The return keeps the fall-through write from running against the null
                        // key.
                        return;
                    }
                }
                key.SetValue(name, value, kind);
            }
        }

        /// <summary>
        /// Gets the of value of the specified name in the specified registry key.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="baseKey">A previously opened registry key.</param>
        /// <param name="path">The key name/path.</param>
        /// <param name="name">The name of the value to retrieve.</param>
        /// <param name="defaultValue">The default value to return in case the key is not found.</param>
        /// <returns>The value or <paramref name="defaultValue"/> if not found.</returns>
        public static T GetValue<T>(this RegistryKey baseKey, string path, string name, T defaultValue)
        {
            // Opened read-only, since reading needs no write access.
            using (var key = baseKey.OpenSubKey(path))
            {
                if (key != null)
                {
                    // A missing value falls back to the default, but a present value of another
                    // registry type makes the cast throw, for example a DWORD read as string.
                    return (T)(key.GetValue(name) ?? defaultValue);
                }
            }
            return defaultValue;
        }
    }
}
