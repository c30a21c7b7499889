// Stand-in for the phone's Silverlight controls, shapes, media, input, timer and navigation types:
// the members the app sets and reads, with no layout or rendering.
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using Microsoft.Phone.Controls;

namespace System.Windows.Controls
{
    /// <summary>
    /// A panel's children; adding one makes the panel its parent.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
        readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            ((FrameworkElement)item).Parent = owner;
            base.InsertItem(index, item);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; }
    }

    public class Canvas : Panel
    {
        /// <summary>
        /// A Left or Top that was never set reads back as null in this stub, where Silverlight
        /// gives 0.
        /// </summary>
        public static readonly DependencyProperty LeftProperty = new DependencyProperty(typeof(double));
        public static readonly DependencyProperty TopProperty = new DependencyProperty(typeof(double));
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public double FontSize { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class ContentControl : FrameworkElement
    {
        object content;

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                if (value is FrameworkElement child)
                    child.Parent = this;
            }
        }
    }

    public class HyperlinkButton : ContentControl
    {
        public double FontSize { get; set; }
        public event RoutedEventHandler Click;

        public void RaiseClick(RoutedEventArgs e)
        {
            Click?.Invoke(this, e);
        }
    }

    public class ListBox : FrameworkElement
    {
        IEnumerable itemsSource;

        public DataTemplate ItemTemplate { get; set; }
        public object SelectedItem { get; set; }

        /// <summary>
        /// The items as the phone shows them: ItemTemplate built once for each item of ItemsSource.
        /// </summary>
        public UIElementCollection Containers { get; }

        public ListBox()
        {
            Containers = new UIElementCollection(this);
            // The phone selects the tapped item once the tap is done.
            MouseLeftButtonUp += (sender, e) =>
            {
                for (FrameworkElement o = e.OriginalSource as FrameworkElement; o != null; o = o.Parent as FrameworkElement)
                {
                    if (o.Parent == this)
                        SelectedItem = itemsSource.Cast<object>().ElementAt(Containers.IndexOf(o));
                }
            };
        }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                Containers.Clear();
                // A null ItemsSource or ItemTemplate throws here, whereas Silverlight's ListBox
                // accepts both.
                foreach (object item in value)
                    Containers.Add(ItemTemplate.Build(item));
            }
        }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
    }
}

namespace System.Windows.Media
{
    public class Transform : DependencyObject
    {
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
    }

    public class ImageSource : DependencyObject
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; }
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
    }
}

namespace System.Windows.Ink
{
    public class Stroke
    {
    }
}

namespace System.Windows.Input
{
    public class MouseButtonEventArgs : RoutedEventArgs
    {
    }

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}

namespace System.Windows.Threading
{
    /// <summary>
    /// Raises Tick every Interval from Start until Stop.
    /// </summary>
    public class DispatcherTimer
    {
        Timer timer;

        public TimeSpan Interval { get; set; }
        public bool IsEnabled
        {
            get { return timer != null; }
        }
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            // Tick runs on a thread-pool thread in this stub, unlike Silverlight, which raises it
            // on the UI thread, so handlers can run alongside test code.
            timer = new Timer(_ => Tick?.Invoke(this, EventArgs.Empty), null, Interval, Interval);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A page's way to its frame.
    /// </summary>
    public sealed class NavigationService
    {
        readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool CanGoBack
        {
            get { return frame.CanGoBack; }
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }
}
