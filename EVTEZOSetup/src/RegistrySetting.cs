/*
 * Carries one registry entry as plain data: the key path, value name, value text and
 * RegistryValueKind, all set by the constructor and still writable afterwards.
 */
using Microsoft.Win32;

namespace EVTEZOSetup
{
    class RegistrySetting
    {
        public string Path
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public string Value
        {
            get;
            set;
        }
        public RegistryValueKind Kind
        {
            get;
            set;
        }

        public RegistrySetting(string path, string name, string value, RegistryValueKind kind)
        {
            Path = path;
            Name = name;
            Value = value;
            Kind = kind;
        }
    }
}
