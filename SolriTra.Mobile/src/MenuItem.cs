/*
 * Describes one navigation menu entry: its label, its icon, the navigation key to open and an
 * optional parameter, built through the Create helper.
 */
namespace SolriTra.Mobile
{

    public class MenuItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public string NavigationKey { get; set; }
        public object Parameter { get; set; }

        public static MenuItem Create(string title, string navigationKey, string icon = null, object parameter = null)
        {
            return new MenuItem {Title = title, NavigationKey = navigationKey, IconSource = icon, Parameter = parameter};
        }
    }
}
