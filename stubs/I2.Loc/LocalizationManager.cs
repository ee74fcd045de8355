// Stand-in for I2 Localization: the current language, that the scripts set and compare.
namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; set; } = "French";
    }
}
