namespace SelvaTro.Properties
{
    /// <summary>
    /// The application settings that ContextMenuExtensions reads and saves by key
    /// (the designer class of the project's Settings.settings, which holds no setting yet).
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());
    }
}
