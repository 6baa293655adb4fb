// Stand-in for the host members the Cloos part calls: the named event property flag and the host's shared-files settings.
using System.Configuration;

namespace Raltevio.Rise.Event
{
    public partial class MetEventPropertyAttribute
    {
        public MetEventPropertyAttribute(bool isVisible = true, bool isUserProperty = false)
        {
            IsVisible = isVisible;
            IsUserProperty = isUserProperty;
        }

        public bool IsUserProperty { get; }
    }
}

namespace Raltevio.Rise
{
    /// <summary>The host's shared files: the shared folder and its catalogue folder. A scene sets them as settings (Options/Setting).</summary>
    public sealed partial class SharedFilesSettings : ApplicationSettingsBase
    {
        public static SharedFilesSettings Default { get; } = (SharedFilesSettings)Synchronized(new SharedFilesSettings());

        [UserScopedSetting, DefaultSettingValue("")]
        public string SharedDir
        {
            get => (string)this[nameof(SharedDir)];
            set => this[nameof(SharedDir)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("Catalogue")]
        public string CatalogueDirName
        {
            get => (string)this[nameof(CatalogueDirName)];
            set => this[nameof(CatalogueDirName)] = value;
        }
    }
}
