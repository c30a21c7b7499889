/*
 * Shows an analog clock whose hand transforms are rotated from the current time once a second,
 * plus a panel of title, version and contact links that taps show or hide. The constructor reads
 * the license once: in trial mode it adds an ad banner and a buy link and shifts the clock down to
 * make room, and IsTrial later keeps the email label hidden. page_Loaded starts the one-second
 * DispatcherTimer that drives UpdateClockTime, and OnNavigatedFrom stops it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Advertising.Mobile.UI;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace FairyClock
{
    public partial class MainPage : PhoneApplicationPage
    {
        Microsoft.Phone.Marketplace.LicenseInformation lic = new Microsoft.Phone.Marketplace.LicenseInformation();
        MarketplaceDetailTask market = new MarketplaceDetailTask();
        /// <summary>
        /// Starts true but is overwritten in the constructor before any use.
        /// </summary>
        Boolean IsTrial = true;

        public MainPage()
        {
            InitializeComponent();

            IsTrial = lic.IsTrial();

            if(IsTrial)
            {
                try
                {
                    // The banner sits at the top and is 80 px tall; the buy text and link sit at
                    // 85, and the clock and title move to 125 so they clear both.
                    AdControl ad = new AdControl("YOUR_AD_APPLICATION_ID", "YOUR_AD_UNIT_ID", true);
                    ad.Width = 480;
                    ad.Height = 80;
                    canMain.Children.Add(ad);
                    ad.SetValue(Canvas.TopProperty, 0.0);
                    ad.SetValue(Canvas.LeftProperty, 0.0);

                    _txtBuy = new TextBlock();
                    canMain.Children.Add(_txtBuy);
                    _txtBuy.Text = "Advert will disappear on purchase (clock move up)";
                    _txtBuy.FontSize = 16;
                    _txtBuy.SetValue(Canvas.TopProperty, 85.0);
                    _txtBuy.SetValue(Canvas.LeftProperty, 5.0);

                    _hlbBuy = new HyperlinkButton();
                    canMain.Children.Add(_hlbBuy);
                    _hlbBuy.Content = "Buy now";
                    _hlbBuy.SetValue(Canvas.TopProperty, 85.0);
                    _hlbBuy.SetValue(Canvas.LeftProperty, 385.0);
                    _hlbBuy.FontSize = 16;
                    _hlbBuy.Click += new RoutedEventHandler(this.BuyNow_Click);

                    canClock.SetValue(Canvas.TopProperty, 125.0);
                    imgTitle.SetValue(Canvas.TopProperty, 125.0);
                    lblVersion.SetValue(Canvas.TopProperty, 280.0);
                }
                catch
                {
                }
            }
            // The More apps label is placed near the bottom whether or not trial mode is on.
            lblMoreApps.SetValue(Canvas.TopProperty, 742.0);
            lblMoreApps.SetValue(Canvas.LeftProperty, 111.0);

            // The panel starts collapsed, so the first tap reveals it.
            HideTitleVersion();

        }

        DispatcherTimer ClockTimer;
        TextBlock _txtBuy;
        HyperlinkButton _hlbBuy;


        private void page_Loaded(object sender, RoutedEventArgs e)
        {
            ClockTimer = new DispatcherTimer();
            // One-second ticks match the second hand's resolution, and each tick moves it 6
            // degrees.
            ClockTimer.Interval = TimeSpan.FromSeconds(1);
            ClockTimer.Tick += ClockTimer_Tick;
            ClockTimer.Start();                      
            
            // Updating immediately means the hands show the time before the first tick.
            UpdateClockTime();
            HideTitleVersion();
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Counter can stop when leaving current page
            ClockTimer.Stop();
            base.OnNavigatedFrom(e);
        }


        /// <summary>
        /// The shared market task is shown without a ContentIdentifier set on it.
        /// </summary>
        private void BuyNow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                market.Show();
            }
            catch
            {
            }
        }

        private void ClockTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                UpdateClockTime();
            }
            catch
            {
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateClockTime();
        }

        private void UpdateClockTime()
        {
            try
            {
                DateTime t = DateTime.Now;
                // Hours past 12 are folded onto a 12-hour dial at 30 degrees per hour, plus half a
                // degree per minute with integer division: at 14:35 this gives (2/12)*360 + 35/2 =
                // 60 + 17 = 77 degrees. Noon gives 360, the same position as 0.
                double hourAngle = (t.Hour > 12) ? ((double)(t.Hour - 12) / 12) * 360 + (t.Minute / 2)
                : (((double)t.Hour / 12) * 360 + (t.Minute / 2));

                // Six degrees per minute and per second, since 60 steps cover 360 degrees; at 15
                // minutes the hand sits at 90.
                double minuteAngle = t.Minute*6;
                double secondAngle = t.Second * 6;

                HoursTransform.Angle = hourAngle;
                MinutesTransform.Angle = minuteAngle;
                SecondsTransform.Angle = secondAngle;
            }
            catch {
            }
        }

        private void WebSite_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WebBrowserTask wt = new WebBrowserTask();
                wt.URL = ("http://www.clockapps.example");
                wt.Show();
            }
            catch
            { }
        }

        private void lblEmail_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            EmailComposeTask email = new EmailComposeTask();

            email.To = "support@clockapps.example";
            email.Show();
        }

        private void ShowTitleVersion()
        {
            imgTitle.Visibility = Visibility.Visible;
            lblVersion.Visibility=Visibility.Visible;
            // The email label appears only for non-trial licenses; HideTitleVersion collapses it
            // regardless.
            if (!IsTrial)
                lblEmail.Visibility = Visibility.Visible;
            hypWebsite.Visibility = Visibility.Visible;
            lblMoreApps.Visibility = Visibility.Visible;
            lbltap.Text = "Tap to hide";
        }
        private void HideTitleVersion()
        {
            imgTitle.Visibility = Visibility.Collapsed;
            lblVersion.Visibility = Visibility.Collapsed;
            lblEmail.Visibility = Visibility.Collapsed;
            hypWebsite.Visibility = Visibility.Collapsed;
            lblMoreApps.Visibility = Visibility.Collapsed;
            lbltap.Text = "Tap to reveal";
        }

        private void ToggleVis()
        {
            // lblVersion's visibility stands for the whole panel's state, since Show and Hide
            // always change it together.
            if (lblVersion.Visibility == Visibility.Collapsed)
                { ShowTitleVersion(); }
            else
                { HideTitleVersion(); }
        }

        /// <summary>
        /// Three tap targets share ToggleVis: this label, the fairy image and the background.
        /// </summary>
        private void lbltap_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ToggleVis();
        }

        private void imgFairy_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ToggleVis();
        }

        private void lblBackground_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ToggleVis();
        }

        private void lblMoreApps_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens the product list page, whose back commands return here.
            this.NavigationService.Navigate(new Uri("/Applications.xaml", UriKind.Relative));
        }
    }
}
