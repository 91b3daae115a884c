/*
 * Holds shared toolbar icon file names as static members that can be changed. SearchIcon has no
 * initial value and stays null until some code sets it.
 */
namespace SolriTra.Mobile
{
	public static class ToolbarIcons
	{
		public static string SearchIcon { get; set; }
		public static string OneNote = "one_note.png";
        public static string Add = "add.png";
        public static string AddWhite = "add_white.png";
        public static string CheckNoFill = "check_no_fill.png";
        public static string NewConvoDock = "new_convo_dock.png";
        public static string NewConvoDockWhite = "new_convo_dock_white.png";
		public static string InfoWhite = "info_white.png";
	} 
}
