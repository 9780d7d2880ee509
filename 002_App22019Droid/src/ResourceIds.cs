// Resource ids of the layouts, theme and notification icons in Resources/ that the code names.
namespace App2_2019.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int ic_alarm = 2130837595;

            public const int ic_notification = 2130837672;
        }

        public partial class Layout
        {
            public const int Tabbar = 2130903040;

            public const int Toolbar = 2130903041;
        }

        public partial class Style
        {
            public const int MainTheme = 2131165184;
        }
    }
}
