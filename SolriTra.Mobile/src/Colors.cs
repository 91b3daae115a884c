/*
 * Supplies the app's colors and font names as static values. Three getters read the branding
 * colors from the first UI configuration entry on each access and fall back to built-in hex
 * values, while the other colors are fixed when the class first initializes.
 */
using Xamarin.Forms;
using Albevo.Mobile.Domain.State;
using GalaSoft.MvvmLight.Ioc;
using System.Linq;

namespace SolriTra.Mobile
{
    public static class Colors
    {
        /// <summary>
        /// The configuration is resolved from the container on every read, so each color getter
        /// looks it up several times and always sees the current configuration.
        /// </summary>
        private static IModelState<Configuration> Config
        {
            get { return SimpleIoc.Default.GetInstance<IModelState<Configuration>>(); }
        }

        public static Color PrimaryApplicationColor
        {
            // The first UIConfig entry wins; if the configuration does not exist, has no Modules
            // or has an empty UIConfig list, the fixed primary color is used instead.
            get { return Config.Exists &&
                Config.Current.Modules != null &&
                Config.Current.Modules.UIConfig.Any() ?
                Color.FromHex(Config.Current.Modules.UIConfig[0].Values.ColorPrimary) :
                Color.FromHex("#009cde"); }
        }

        public static Color HighlightApplicationColor
        {
            get
            {
                // Shares its fallback value with AccentApplicationColor, so without configuration
                // the two look the same.
                return Config.Exists &&
                    Config.Current.Modules != null &&
                    Config.Current.Modules.UIConfig.Any() ?
                    Color.FromHex(Config.Current.Modules.UIConfig[0].Values.ColorHighlight) :
                    Color.FromHex("#e57200");
            }
        }

        public static Color AccentApplicationColor
        {
            get
            {
                return Config.Exists &&
                    Config.Current.Modules != null &&
                    Config.Current.Modules.UIConfig.Any() ?
                    Color.FromHex(Config.Current.Modules.UIConfig[0].Values.ColorAccent) :
                    Color.FromHex("#e57200");
            }
        }

        public static Color HamburgerWhite = Color.White;
        public static Color HamburgerBlack = Color.Black;

        public static Color SearchWhite = Color.White;
        public static Color SearchBlack = Color.Black;

        public static Color H1White = Color.White;
        public static Color H1Hex = Color.FromHex("#454040");
        public static Color H2Active = Color.FromHex("#0E2C30");
        /// <summary>
        /// The eight-digit form puts alpha first, so this is H2Active's color made partly
        /// transparent; H6 is partly transparent white in the same way.
        /// </summary>
        public static Color H2Inactive = Color.FromHex("#730E2C30");
        public static Color H3 = Color.FromHex("#7E7575");
        public static Color H4 = Color.White;
        public static Color H5 = Color.FromHex("#454040");
        public static Color H6 = Color.FromHex("#B3FFFFFF");

        public static Color TabsBottomBorderSelected = Color.FromRgb(249, 182, 62);
        public static Color TabsBottomBorderDeselected = Color.FromRgb(16, 44, 48);
        public static Color TabsButtonSelected = Color.FromRgb(16, 44, 48);
        public static Color TabsButtonDeselected = Color.FromRgb(164, 175, 177);
        public static Color TableSeparator = Color.FromRgb(16, 44, 48);

        // Color #009cde is used for the header in the main screen by default.
        public static Color PrimaryApplicationColorAlphaOveraly = PrimaryApplicationColor.MultiplyAlpha(0.9);
        public static Color LineSeparater = Color.Gray;
        public static Color MainMenuBackgroundColor = Color.FromHex("#242121");
        /// <summary>
        /// Static field initializers run in source order, so this line must stay below
        /// MainMenuBackgroundColor, or it would read an uninitialized color. MultiplyAlpha(0.9)
        /// turns an opaque color into one with alpha 0.9. The primary overlay field above is also
        /// computed once, at class initialization, so it keeps the primary color seen then and does
        /// not follow later configuration changes.
        /// </summary>
        public static Color MainMenuBackgroundColorAlphaOveraly = MainMenuBackgroundColor.MultiplyAlpha(0.9);
        public static Color TitleForegroundColor = Color.White;
        public static Color LightGrey = Color.FromHex("#A6ABAC");
        public static Color DarkGrey = Color.FromRgb(31, 29, 29);
        public static Color DefaultiOSBackgroundColor = Color.FromHex("#EFEFF4");
        public static Color DefaultLinkButton = Color.FromHex("#3AB0EF");
        public static Color PlaceholderGray = Color.FromHex("#DBDDDE");
    }

    /// <summary>
    /// Font family names by text role; H1, H3 and H5 name the same face.
    /// </summary>
    public static class Fonts
    {
        // Font for title, Medium, regular, black
        public static string H1 = "SegoePro";

        public static string H1Bold = "SegoePro-Bold";

        // Font for footer, Semi bold, black/white
        public static string H2 = "SegoePro-Semibold";

        // Font for content, regular, dark grey/black
        public static string H3 = "SegoePro";

        // Font for button text, semi bold, white
        public static string H4 = "SegoePro-Semibold";

        // Font for footer version, regular, white
        public static string H5 = "SegoePro";

        // Font for copyright text, light, white
        public static string H6 = "SegoePro-Semilight";
    }
}
