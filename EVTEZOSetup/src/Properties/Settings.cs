/*
 * Second partial half of the generated Settings class, adding a public constructor and empty
 * methods shaped like setting-changing and settings-saving event handlers.
 */
namespace EVTEZOSetup.Properties {
    
    internal sealed partial class Settings {
        
        public Settings() {
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
    }
}
