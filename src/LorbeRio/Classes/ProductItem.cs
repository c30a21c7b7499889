/*
 * A plain data record for one product entry, whose ImageSource builds an image from the Products
 * folder on demand.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace LorbeRio.Classes
{
    public class ProductItem
    {
        public Guid ID { get; set; }
        public String ProductName { get; set; }
        public string DeepLink { get; set; }
        public String ImageFileName { get; set; }
        public string Description { get; set; }

        public ProductItem()
        {
            this.ID = Guid.Empty;
        }

        public BitmapImage ImageSource
        {
            // A new BitmapImage is created on each read, so "Compass.png" becomes
            // Products\Compass.png; the setter discards its value.
            get { return new BitmapImage(new Uri("Products\\" + this.ImageFileName, UriKind.Relative)); }
            set { ; }
        }
    }
}
