// Stand-in for the Windows Phone SDK (Microsoft.Phone), the Marketplace and the advertising SDK:
// the frame and its pages, the app's lifetime, the app bar, the launchers and the licence.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
        public ApplicationBar ApplicationBar { get; set; }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }
    }

    /// <summary>
    /// Shows one page at a time, built from the XAML that the app embeds under the page's path.
    /// The pages it leaves are kept for GoBack.
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        public bool Navigate(Uri source)
        {
            Assembly app = Application.Current.GetType().Assembly;
            string pageClass = (string)XamlLoader.Read(app, source)?.Attribute(XamlLoader.X + "Class");
            Type type = pageClass == null ? null : app.GetType(pageClass);
            if (type == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return false;
            }
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(type);
            page.NavigationService = new NavigationService(this);
            if (Content is PhoneApplicationPage left)
                backStack.Push(left);
            Show(page);
            return true;
        }

        public void GoBack()
        {
            Show(backStack.Pop());
        }

        void Show(PhoneApplicationPage page)
        {
            (Content as PhoneApplicationPage)?.OnNavigatedFrom(new NavigationEventArgs());
            Content = page;
            page.RaiseLoaded();
            Navigated?.Invoke(this, new NavigationEventArgs());
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The app's lifetime. This phone launches and closes the app; it never sends it to the
    /// background, so Activated and Deactivated are not raised.
    /// </summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        public void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        public void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public class ApplicationBar
    {
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;

        public void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
    }
}

namespace Microsoft.Phone.Tasks
{
    // Show() is where the phone leaves the app for the Marketplace, the browser or mail; here it
    // says where it goes.

    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }

        public void Show()
        {
            Console.WriteLine("Marketplace: opens " + (ContentIdentifier ?? "this app"));
        }
    }

    public class WebBrowserTask
    {
        public string URL { get; set; }

        public void Show()
        {
            Console.WriteLine("Browser: opens " + URL);
        }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }

        public void Show()
        {
            Console.WriteLine("Mail: composes to " + To);
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>
    /// The licence of an app that no one has bought: always a trial.
    /// </summary>
    public class LicenseInformation
    {
        /// <summary>
        /// Set by a test's own call only.
        /// </summary>
        internal static bool Purchased;

        public bool IsTrial()
        {
            return !Purchased;
        }
    }
}

namespace Microsoft.Advertising.Mobile.UI
{
    /// <summary>
    /// The advert's place on the page; it shows no advert.
    /// </summary>
    public class AdControl : FrameworkElement
    {
        public AdControl(string applicationId, string adUnitId, bool isAutoRefreshEnabled)
        {
        }
    }
}
