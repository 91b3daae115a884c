// Stands in for the Resource.designer.cs an Android build generates from Resources/: the ids of the drawables, views and layouts 004 uses.
namespace SolriTra.Mobile.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int check = 0x7f020000;
            public const int document_link = 0x7f02000b;
            public const int etandoNavigationLogo = 0x7f020001;
            public const int fav_hero_locked = 0x7f020002;
            public const int fav_selected = 0x7f020003;
            public const int help = 0x7f020004;
            public const int ic_launcher = 0x7f020005;
            public const int info_color_small = 0x7f020006;
            public const int new_conversation_mask = 0x7f020007;
            public const int plus = 0x7f020008;
            public const int privacy = 0x7f020009;
            public const int resources = 0x7f02000a;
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
