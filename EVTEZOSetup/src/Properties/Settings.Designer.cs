namespace EVTEZOSetup.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public bool SET_ADDREMOVE {
            get {
                return ((bool)(this["SET_ADDREMOVE"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string INIT_SERVER_ENDPOINT {
            get {
                return ((string)(this["INIT_SERVER_ENDPOINT"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://aip.policyhost.example/EVTEZO/Policy")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string POLICY_SERVER_ENDPOINT {
            get {
                return ((string)(this["POLICY_SERVER_ENDPOINT"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public bool USE_LOGIN {
            get {
                return ((bool)(this["USE_LOGIN"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_TENANT_ID")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string TENANT_ID {
            get {
                return ((string)(this["TENANT_ID"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_CLIENT_ID")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string CLIENT_ID {
            get {
                return ((string)(this["CLIENT_ID"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://login.microsoftonline.com/common/oauth2/nativeclient")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string REDIRECT_URI {
            get {
                return ((string)(this["REDIRECT_URI"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public bool USE_PTA {
            get {
                return ((bool)(this["USE_PTA"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public bool USE_ICONOVERLAY {
            get {
                return ((bool)(this["USE_ICONOVERLAY"]));
            }
        }
    }
}
