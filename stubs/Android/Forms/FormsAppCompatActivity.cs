// Stands in for the Forms Android FormsAppCompatActivity: loads the Forms Application, runs its start, sleep and resume with the activity, and shows pages (appearing and disappearing) with no renderer.
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool started;
        bool paused;
        List<Page> shown = new List<Page>();

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
            // A new main page gets a new platform: the modal pages of the old one are gone.
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    for (int i = application.NavigationProxy.ModalStack.Count; i > 0; i--)
                    {
                        application.NavigationProxy.PopModalAsync(false);
                    }
                }
            };
            MainThread.Current.Idle += ShowPages;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application != null && !started)
            {
                started = true;
                application.SendStart();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (application != null)
            {
                paused = true;
                application.SendSleep();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (application != null && paused)
            {
                paused = false;
                application.SendResume();
            }
        }

        // The pages on screen: the top modal (or the main page) and the current pages inside it.
        public static List<Page> PagesOnScreen(Application application)
        {
            var pages = new List<Page>();
            var page = application?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? application?.MainPage;
            while (page != null)
            {
                pages.Add(page);
                page = page is IPageContainer<Page> container ? container.CurrentPage
                    : page is FlyoutPage flyout ? flyout.Detail
                    : null;
            }
            return pages;
        }

        // What a renderer does when its page is attached or detached: the page becomes able to show
        // alerts and gets Appearing, the one it replaces gets Disappearing.
        void ShowPages()
        {
            if (application == null || Application.Current != application)
            {
                return;
            }
            var now = PagesOnScreen(application);
            var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
            var come = now.Where(p => !shown.Contains(p)).ToList();
            shown = now;
            foreach (var page in gone)
            {
                page.SendDisappearing();
            }
            foreach (var page in come)
            {
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }
        }
    }
}
