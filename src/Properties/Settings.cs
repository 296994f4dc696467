namespace VelviTra.Properties {

    internal sealed partial class Settings {

        public Settings() {
            // Mono saves a setting that was only read, never assigned, as an empty value;
            // assigning each setting its own value makes Save write it, default included.
            SettingsSaving += (sender, e) => {
                foreach (global::System.Configuration.SettingsProperty property in Properties) {
                    this[property.Name] = this[property.Name];
                }
            };
        }
    }
}
