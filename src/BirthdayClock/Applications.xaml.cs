/*
 * Builds a fixed list of product entries, binds it to the list box, and opens the Marketplace
 * detail page for the entry the user taps. CreateProductItem fills each entry. The tap handler
 * maps the tapped element back to an entry in PList by text or image tag, so PList must already be
 * built, which the constructor does before any tap can arrive. The icon and menu back commands
 * share GoBack, which falls back to the main page when there is no history.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using LorbeRio.Classes;
using System.Collections.ObjectModel;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace BirthdayClock
{
    public partial class Applications : PhoneApplicationPage
    {
        Microsoft.Phone.Marketplace.LicenseInformation lic = new Microsoft.Phone.Marketplace.LicenseInformation();
        MarketplaceDetailTask market = new MarketplaceDetailTask();
        /// <summary>
        /// PList is the single source both for the list box and for resolving taps back to a
        /// product; each ProductsList call replaces it with a new collection rather than appending.
        /// </summary>
        ObservableCollection<ProductItem> PList;
        public Applications()
        {
            InitializeComponent();
            ProductsList();
        }

        private void ProductsList()
        {
            PList = new ObservableCollection<ProductItem>();
            // The third argument becomes DeepLink, the Marketplace ContentIdentifier shown when
            // this entry is tapped; the file name is resolved under the Products folder by
            // ProductItem.ImageSource.
            PList.Add(CreateProductItem("Whereabouts", "Whereabouts.png", "00000000-0000-0000-0000-000000000001", "Whereabouts remembers where you can't!"));
            PList.Add(CreateProductItem("Steel Avenger", "SteelAvenger.png", "00000000-0000-0000-0000-000000000002", "Arcade style car shooter"));
            PList.Add(CreateProductItem("GPS compass", "Compass.png", "00000000-0000-0000-0000-000000000003", "Calculate direction from GPS"));
            PList.Add(CreateProductItem("Audio Phone 7", "AudioPhone7.png", "00000000-0000-0000-0000-000000000004", "App for Audio recording"));
            PList.Add(CreateProductItem("Life clock", "LifeClock.png", "00000000-0000-0000-0000-000000000005", "How long have I lived!"));
            PList.Add(CreateProductItem("Calc percentage", "CalcPercentage.png", "00000000-0000-0000-0000-000000000006", "FREE app for calculating percentages"));
            PList.Add(CreateProductItem("Ninja clock", "NinjaClock.png", "00000000-0000-0000-0000-000000000007", "Show your martial arts friends"));
            PList.Add(CreateProductItem("Calc tips 7", "CalcTips7.png", "00000000-0000-0000-0000-000000000008", "FREE app for calculating tips"));
            PList.Add(CreateProductItem("GPS calorie count", "GPScaloriecount.png", "00000000-0000-0000-0000-000000000009", "Keep track of distance"));
            PList.Add(CreateProductItem("Calc Fraction 7", "CalcFraction7.png", "00000000-0000-0000-0000-000000000010", "Calculate Fractions quickly and easily"));



            // Binding happens after all ten entries are added, so the list box receives the filled
            // collection at once.
            this.lstProducts.ItemsSource = PList;
        }

        /// <summary>
        /// Copies the four strings into a new ProductItem; ID stays Guid.Empty.
        /// </summary>
        ProductItem CreateProductItem(string ProductName, string FileName, string DeepLink, string Description)
        {
            ProductItem newItem = new ProductItem();
            newItem.ImageFileName = FileName;
            newItem.ProductName = ProductName;
            newItem.DeepLink = DeepLink;
            newItem.Description = Description;
            return newItem;
        }

        /// <summary>
        /// The tapped element decides. SelectedItem still holds an earlier tap's product here, so it
        /// decides only when no element was tapped. A TextBlock is matched on its text against
        /// Description or ProductName. An Image is matched on its Tag, which the template binds to
        /// ProductName.
        /// </summary>
        private void lstProducts_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource == null && lstProducts.SelectedItem is ProductItem)
            {
                ProductItem p = (ProductItem)lstProducts.SelectedItem;
                MarketplaceDetailTask mdt = new MarketplaceDetailTask();
                mdt.ContentIdentifier = p.DeepLink;
                mdt.Show();
            }
            else if (e.OriginalSource != null)
            {
                if (e.OriginalSource is TextBlock)
                {
                    TextBlock tb = (TextBlock)e.OriginalSource;
                    foreach (ProductItem p in PList)
                    {
                        // The first match wins through break, so tapping the text "Arcade style
                        // car shooter" opens the Steel Avenger entry; text matching no entry opens
                        // nothing.
                        if ((p.Description == tb.Text) || (p.ProductName == tb.Text))
                        {
                            MarketplaceDetailTask mdt = new MarketplaceDetailTask();
                            mdt.ContentIdentifier = p.DeepLink;
                            mdt.Show();
                            break;
                        }
                    }
                }

                // Both type checks run, but a TextBlock is never an Image, so at most one branch
                // acts per tap.
                if (e.OriginalSource is Image)
                {
                    Image i = (Image)e.OriginalSource;
                    foreach (ProductItem p in PList)
                    {
                        // i.Tag as String gives null for a non-string Tag; since every ProductName
                        // here is non-null, such a tap opens nothing.
                        if ((p.ProductName == (i.Tag as String)))
                        {
                            MarketplaceDetailTask mdt = new MarketplaceDetailTask();
                            mdt.ContentIdentifier = p.DeepLink;
                            mdt.Show();
                            break;
                        }
                    }
                }
            }
        }

        private void icoBack_Click(object sender, EventArgs e)
        {
            GoBack();
        }

        private void mnuBack_Click(object sender, EventArgs e)
        {
            GoBack();
        }

        /// <summary>
        /// Returns to the previous page when the back stack has one; otherwise navigates to the
        /// main page, so both back commands still lead somewhere when this page was opened without
        /// history.
        /// </summary>
        private void GoBack()
        {
            if(this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
            else
            {
                this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
        }
    }
}
