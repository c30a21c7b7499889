// Stand-in for the phone's part in running Fairy Clock: it launches the app on the page that the
// manifest names, taps what each argument names on the page shown, prints the page after each tap,
// and closes the app at the end.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using FairyClock;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    public static class Phone
    {
        static void Main(string[] args)
        {
            App app = Launch();
            Print(app);
            foreach (string arg in args)
            {
                Console.WriteLine("> tap " + arg);
                if (Tap(app, arg))
                    Print(app);
                else
                    Console.WriteLine(arg + ": no visible element has this name, text or content");
            }
            PhoneApplicationService.Current.RaiseClosing();
        }

        /// <summary>
        /// Creates the app, raises Launching and shows the first page that the manifest names.
        /// </summary>
        public static App Launch()
        {
            App app = new App();
            PhoneApplicationService.Current.RaiseLaunching();
            XElement task = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"))
                .Descendants().First(e => e.Name.LocalName == "DefaultTask");
            app.RootFrame.Navigate(new Uri("/" + (string)task.Attribute("NavigationPage"), UriKind.Relative));
            return app;
        }

        /// <summary>
        /// Taps the first visible element of the page shown whose x:Name, text or content is what:
        /// MouseLeftButtonDown, MouseLeftButtonUp, then Click, each on it and up through its parents.
        /// False where no visible element matches.
        /// </summary>
        public static bool Tap(App app, string what)
        {
            FrameworkElement page = (FrameworkElement)app.RootFrame.Content;
            object target = Visible(page).FirstOrDefault(o => o == page.FindName(what) || Text(o) == what);
            if (target == null)
                return false;
            MouseButtonEventArgs e = new MouseButtonEventArgs { OriginalSource = target };
            Action<object>[] events =
            {
                o => (o as UIElement)?.RaiseMouseLeftButtonDown(e),
                o => (o as UIElement)?.RaiseMouseLeftButtonUp(e),
                o =>
                {
                    (o as HyperlinkButton)?.RaiseClick(e);
                    (o as ApplicationBarMenuItem)?.RaiseClick();
                }
            };
            foreach (Action<object> raise in events)
            {
                for (object o = target; o != null; o = (o as FrameworkElement)?.Parent)
                    raise(o);
            }
            return true;
        }

        /// <summary>
        /// The element and its visible descendants, list items and app bar included.
        /// </summary>
        static IEnumerable<object> Visible(object element)
        {
            if ((element as UIElement)?.Visibility == Visibility.Collapsed)
                yield break;
            yield return element;
            IEnumerable<object> children = element switch
            {
                Panel panel => panel.Children,
                ListBox list => list.Containers,
                PhoneApplicationPage page when page.ApplicationBar != null => new[] { page.Content }
                    .Concat(page.ApplicationBar.Buttons.Cast<object>()).Concat(page.ApplicationBar.MenuItems.Cast<object>()),
                ContentControl control when control.Content is UIElement => new[] { control.Content },
                _ => Enumerable.Empty<object>()
            };
            foreach (object child in children)
            {
                foreach (object shown in Visible(child))
                    yield return shown;
            }
        }

        static string Text(object element)
        {
            return element switch
            {
                TextBlock text => text.Text,
                ContentControl control => control.Content as string,
                ApplicationBarMenuItem item => item.Text,
                _ => null
            };
        }

        /// <summary>
        /// Prints the page shown: its class, then each visible element with its name, text, image,
        /// place on its canvas and angle.
        /// </summary>
        public static void Print(App app)
        {
            Console.WriteLine(app.RootFrame.Content.GetType().FullName);
            foreach (object o in Visible(app.RootFrame.Content).Skip(1))
            {
                List<object> parts = new List<object> { o.GetType().Name, (o as FrameworkElement)?.Name };
                parts.Add(Text(o) == null ? null : "\"" + Text(o) + "\"");
                parts.Add(((o as Image)?.Source as BitmapImage)?.UriSource);
                if (o is DependencyObject d)
                {
                    parts.Add(d.GetValue(Canvas.LeftProperty) is double left ? "left " + left : null);
                    parts.Add(d.GetValue(Canvas.TopProperty) is double top ? "top " + top : null);
                }
                parts.Add((o as UIElement)?.RenderTransform is RotateTransform r ? "angle " + r.Angle : null);
                Console.WriteLine("  " + string.Join(" ", parts.Where(p => p != null)));
            }
        }
    }
}
