// Stands in for the Resource.designer.cs an Android build generates from Resources/: the ids of the drawables, views and layouts 004 uses.
namespace SolriTra.Mobile.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int add = 0x7f02000c;
            public const int add_white = 0x7f02000d;
            public const int announcement = 0x7f02000e;
            public const int atm = 0x7f02000f;
            public const int attraction = 0x7f020010;
            public const int attractions = 0x7f020011;
            public const int banks = 0x7f020012;
            public const int bars = 0x7f020013;
            public const int check = 0x7f020000;
            public const int check_no_fill = 0x7f020014;
            public const int coffee = 0x7f020015;
            public const int document_link = 0x7f02000b;
            public const int document_link_icon = 0x7f020016;
            public const int dot = 0x7f020017;
            public const int etandoNavigationLogo = 0x7f020001;
            public const int eval_radio_unselected = 0x7f020018;
            public const int evaluation_icon = 0x7f020019;
            public const int external_link = 0x7f02001a;
            public const int fav_hero_locked = 0x7f020002;
            public const int fav_selected = 0x7f020003;
            public const int help = 0x7f020004;
            public const int hospital = 0x7f02001b;
            public const int hotel = 0x7f02001c;
            public const int ic_launcher = 0x7f020005;
            public const int info_color = 0x7f02001d;
            public const int info_color_small = 0x7f020006;
            public const int info_white = 0x7f02001e;
            public const int location = 0x7f02001f;
            public const int location_icon = 0x7f020020;
            public const int mail_mask = 0x7f020021;
            public const int mandatory = 0x7f020022;
            public const int museum = 0x7f020023;
            public const int new_conversation_mask = 0x7f020007;
            public const int new_convo_dock = 0x7f020024;
            public const int new_convo_dock_white = 0x7f020025;
            public const int one_note = 0x7f020026;
            public const int parking = 0x7f020027;
            public const int phone_mask = 0x7f020028;
            public const int plus = 0x7f020008;
            public const int poll_icon = 0x7f020029;
            public const int privacy = 0x7f020009;
            public const int recommend_unfill = 0x7f02002a;
            public const int resources = 0x7f02000a;
            public const int restaraunts = 0x7f02002b;
            public const int restaurant = 0x7f02002c;
            public const int search = 0x7f02002d;
            public const int silhouette = 0x7f02002e;
            public const int tag_mask = 0x7f02002f;
        }

        public partial class Id
        {
            public const int iconImageLeft = 0x7f050000;
            public const int iconImageRight = 0x7f050001;
            public const int iconLabel = 0x7f050002;
            public const int iconSubLabel = 0x7f050003;
            public const int itemLocation = 0x7f050004;
            public const int itemSubtitle = 0x7f050005;
            public const int itemTime = 0x7f050006;
            public const int itemTitle = 0x7f050007;
            public const int mainImageButton = 0x7f050008;
            public const int mainProgressBar = 0x7f050009;
            public const int trackLayout = 0x7f05000a;
        }

        public partial class Layout
        {
            public const int IconView = 0x7f030000;
            public const int ScheduleItemView = 0x7f030001;
        }
    }
}
