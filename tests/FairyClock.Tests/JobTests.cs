/*
 * Drives the app through PhoneHost's Launch and Tap, then checks the page tree, the hands' angles,
 * the trial layout and what the launchers print. The constructor sends Console to this test's own
 * StringWriter, so Opened returns only lines printed during that test. Dispose restores the
 * console and resets Purchased, so the next test starts as a trial. Helpers find elements by
 * x:Name through the shown page's FindName, and read MainPage's private ClockTimer by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using LorbeRio.Classes;
using Microsoft.Advertising.Mobile.UI;
using Microsoft.Phone.Marketplace;
using PhoneHost;
using Xunit;

// The phone's state is static (Application.Current, the licence), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FairyClock.Tests
{
    /// <summary>
    /// The app's jobs, run as the phone runs them: App and its RootFrame, tapped as PhoneHost taps.
    /// </summary>
    public class JobTests : IDisposable
    {
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;

        public JobTests()
        {
            Console.SetOut(output);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            LicenseInformation.Purchased = false;
        }

        /// <summary>
        /// The lines that the phone's launchers printed.
        /// </summary>
        string[] Opened()
        {
            // RemoveEmptyEntries drops the empty piece after the last WriteLine, so one launcher
            // call gives a one-element array.
            return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        static T Find<T>(App app, string name)
        {
            // Searches the page shown at the time of the call, so after a navigation it finds
            // names on the new page; a name it lacks gives null.
            return (T)((FrameworkElement)app.RootFrame.Content).FindName(name);
        }

        static App MoreApps()
        {
            App app = Phone.Launch();
            // The reveal tap comes first because the More apps label stays collapsed until then,
            // and Tap matches only visible elements.
            Phone.Tap(app, "Tap to reveal");
            Phone.Tap(app, "More apps");
            return app;
        }

        static bool ClockRunning(MainPage page)
        {
            // ClockTimer is private, so it is read by reflection; if that field is renamed,
            // GetField returns null and the test throws.
            FieldInfo timer = typeof(MainPage).GetField("ClockTimer", BindingFlags.Instance | BindingFlags.NonPublic);
            return ((DispatcherTimer)timer.GetValue(page)).IsEnabled;
        }

        [Fact]
        public void LaunchShowsMainPageInTheFrame()
        {
            App app = Phone.Launch();

            Assert.IsType<MainPage>(app.RootFrame.Content);
            Assert.Same(app.RootFrame, app.RootVisual);
        }

        // UpdateClockTime's rule: 30 degrees an hour, plus Minute/2 whole degrees; 6 a minute or second.
        static string Angles(DateTime t)
        {
            // At 15:40:05 the hour is 3, giving 3/12*360 + 40/2 = 110, a minute hand of 240 and a
            // second hand of 30. Minute/2 is integer division, and noon keeps hour 12, so the hour
            // hand reads 360 rather than 0.
            int hour = t.Hour > 12 ? t.Hour - 12 : t.Hour;
            return ((double)hour / 12 * 360 + t.Minute / 2) + " " + t.Minute * 6 + " " + t.Second * 6;
        }

        static string Hands(App app)
        {
            return string.Join(" ", new[] { "Hours", "Minutes", "Seconds" }.Select(h => Find<RotateTransform>(app, h + "Transform").Angle));
        }

        [Fact]
        public void ClockShowsTheTimeAtOnceAndMovesEachSecond()
        {
            DateTime before = DateTime.Now;
            App app = Phone.Launch();
            string shown = Hands(app);

            // Either time may be shown, because the second can change between reading before and
            // the page setting its hands.
            Assert.Contains(shown, new[] { Angles(before), Angles(DateTime.Now) });
            // Polls for up to 2.5 seconds, long enough for the one-second timer to tick at least
            // once.
            Assert.True(SpinWait.SpinUntil(() => Hands(app) != shown, 2500));
        }

        [Fact]
        public void TrialShowsTheAdvertAndBuyNowAndMovesTheClockDown()
        {
            App trial = Phone.Launch();
            LicenseInformation.Purchased = true;
            // The first app is built while Purchased is false, so it keeps the trial layout, and
            // the second is built as bought.
            App purchased = Phone.Launch();

            // canMain's first nine children are the XAML's; the trial adds its own after them.
            string[] Added(App app) => Find<Canvas>(app, "canMain").Children.Skip(9)
                .Select(c => (c as TextBlock)?.Text ?? (c as HyperlinkButton)?.Content ?? c.GetType().Name).Cast<string>().ToArray();
            // The double cast needs Canvas.Top to be set on each of these elements; an unset value
            // reads as null and throws.
            double[] Tops(App app) => new[] { "canClock", "imgTitle", "lblVersion" }
                .Select(n => (double)Find<UIElement>(app, n).GetValue(Canvas.TopProperty)).ToArray();
            Assert.Equal(new[] { nameof(AdControl), "Advert will disappear on purchase (clock move up)", "Buy now" }, Added(trial));
            // The trial moves the clock and title down by 125 and the version by 110 (280 against
            // 170).
            Assert.Equal(new[] { 125.0, 125.0, 280.0 }, Tops(trial));
            Assert.Empty(Added(purchased));
            Assert.Equal(new[] { 0.0, 0.0, 170.0 }, Tops(purchased));
        }

        [Fact]
        public void BuyNowOpensThisAppsMarketplacePage()
        {
            Assert.True(Phone.Tap(Phone.Launch(), "Buy now"));

            // With no ContentIdentifier set, the Marketplace launcher prints "this app".
            Assert.Equal(new[] { "Marketplace: opens this app" }, Opened());
        }

        static string Revealed(App app)
        {
            return string.Join(" ", new[] { "imgTitle", "lblVersion", "lblEmail", "hypWebsite", "lblMoreApps" }
                .Where(n => Find<UIElement>(app, n).Visibility == Visibility.Visible)) + " | " + Find<TextBlock>(app, "lbltap").Text;
        }

        [Fact]
        public void EachRevealTapShowsTheExtrasAndTheNextHidesThem()
        {
            App app = Phone.Launch();
            // Before any tap every extra is collapsed, so the joined names are empty and the
            // string starts with the separator.
            Assert.Equal(" | Tap to reveal", Revealed(app));

            Phone.Tap(app, "Tap to reveal");
            // lblEmail stays hidden in a trial; it shows only in the purchased launch below.
            Assert.Equal("imgTitle lblVersion hypWebsite lblMoreApps | Tap to hide", Revealed(app));
            // The fairy image and the background toggle as well, so this tap hides and the next
            // shows again.
            Phone.Tap(app, "imgFairy");
            Assert.Equal(" | Tap to reveal", Revealed(app));
            Phone.Tap(app, "Background");
            Assert.Equal("imgTitle lblVersion hypWebsite lblMoreApps | Tap to hide", Revealed(app));

            LicenseInformation.Purchased = true;
            app = Phone.Launch();
            Phone.Tap(app, "lbltap");
            Assert.Equal("imgTitle lblVersion lblEmail hypWebsite lblMoreApps | Tap to hide", Revealed(app));
        }

        [Fact]
        public void WebsiteOpensTheBrowser()
        {
            App app = Phone.Launch();
            Phone.Tap(app, "lbltap");

            Assert.True(Phone.Tap(app, "Website"));
            Assert.Equal(new[] { "Browser: opens http://www.clockapps.example" }, Opened());
        }

        [Fact]
        public void EmailComposesMailWhenPurchased()
        {
            LicenseInformation.Purchased = true;
            App app = Phone.Launch();
            Phone.Tap(app, "lbltap");

            Assert.True(Phone.Tap(app, "Email us"));
            Assert.Equal(new[] { "Mail: composes to support@clockapps.example" }, Opened());
        }

        [Fact]
        public void MoreAppsListsTheTenProductsInOrder()
        {
            App app = MoreApps();
            UIElementCollection items = Find<ListBox>(app, "lstProducts").Containers;

            // Each container is a panel whose first child is the image, with the product's name in
            // its Tag, and whose second child is a panel holding the name and description.
            Assert.Equal(new[] { "Whereabouts", "Steel Avenger", "GPS compass", "Audio Phone 7", "Life clock", "Calc percentage",
                "Ninja clock", "Calc tips 7", "GPS calorie count", "Calc Fraction 7" }, items.Select(i => ((Image)((Panel)i).Children[0]).Tag));
            Image image = (Image)((Panel)items[9]).Children[0];
            Assert.Equal("Products\\CalcFraction7.png", ((BitmapImage)image.Source).UriSource.OriginalString);
            Assert.Equal(new[] { "Calc Fraction 7", "Calculate Fractions quickly and easily" },
                ((Panel)((Panel)items[9]).Children[1]).Children.Select(t => ((TextBlock)t).Text));
        }

        [Fact]
        public void TappingAProductOpensItsMarketplacePage()
        {
            App app = MoreApps();
            Assert.True(Phone.Tap(app, "Steel Avenger"));
            // The first tap leaves its product selected; the next tap's product still opens.
            Assert.True(Phone.Tap(app, "GPS compass"));

            // In this data each id is the product's place in the list plus one, so Steel Avenger,
            // the second product, opens ...002.
            Assert.Equal(new[] { "Marketplace: opens 00000000-0000-0000-0000-000000000002",
                "Marketplace: opens 00000000-0000-0000-0000-000000000003" }, Opened());
        }

        [Fact]
        public void EachWayToAProductOpensItsDeepLink()
        {
            App app = MoreApps();
            ListBox list = Find<ListBox>(app, "lstProducts");
            Image image = (Image)((Panel)list.Containers[2]).Children[0];
            // Raises only the list's MouseLeftButtonDown with the image as source, so the stub's
            // MouseLeftButtonUp selection never runs.
            void TapImage() => list.RaiseMouseLeftButtonDown(new MouseButtonEventArgs { OriginalSource = image });

            Phone.Tap(app, "Arcade style car shooter");
            TapImage();
            image.Tag = 3;
            TapImage();
            list.SelectedItem = list.ItemsSource.Cast<ProductItem>().ElementAt(4);
            // The test expects three launcher lines from these four taps. The last tap sets
            // SelectedItem to the fifth product and raises with no source, and it opens the id
            // ending in 5.
            list.RaiseMouseLeftButtonDown(new MouseButtonEventArgs());

            Assert.Equal(new[] { "00000000-0000-0000-0000-000000000002", "00000000-0000-0000-0000-000000000003",
                "00000000-0000-0000-0000-000000000005" }.Select(id => "Marketplace: opens " + id), Opened());
        }

        [Fact]
        public void BackReturnsToMainPageAndRestartsItsClock()
        {
            App app = Phone.Launch();
            MainPage main = (MainPage)app.RootFrame.Content;
            Phone.Tap(app, "lbltap");
            Phone.Tap(app, "More apps");
            // The test expects the clock to stop once MainPage is left.
            Assert.False(ClockRunning(main));

            Assert.True(Phone.Tap(app, "icoBack"));
            // GoBack shows the same MainPage instance from the back stack and raises its Loaded
            // again. The test expects the clock restarted and the extras hidden.
            Assert.Same(main, app.RootFrame.Content);
            Assert.True(ClockRunning(main));
            Assert.Equal(" | Tap to reveal", Revealed(app));
        }

        [Fact]
        public void BackWithNoPageBehindNavigatesToMainPage()
        {
            // There is no Launch here: the app is sent straight to Applications.xaml, so the frame
            // has no page behind it and CanGoBack is false.
            App app = new App();
            app.RootFrame.Navigate(new Uri("/Applications.xaml", UriKind.Relative));

            // The test expects mnuBack to open MainPage; the frame's GoBack would throw here,
            // since popping its empty back stack throws.
            Assert.True(Phone.Tap(app, "mnuBack"));
            Assert.IsType<MainPage>(app.RootFrame.Content);
        }
    }
}
