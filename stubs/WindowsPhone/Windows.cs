// Stand-in for the phone's Silverlight runtime (System.Windows): the element tree the app builds
// and reads, with no rendering. The phone's own input raises the events through the Raise methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class DependencyProperty
    {
        internal DependencyProperty(Type propertyType)
        {
            PropertyType = propertyType;
        }

        internal Type PropertyType { get; }
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public void SetValue(DependencyProperty dp, object value)
        {
            values[dp] = value;
        }

        /// <summary>
        /// The value set on this object, or null where none is.
        /// </summary>
        public object GetValue(DependencyProperty dp)
        {
            return values.TryGetValue(dp, out object value) ? value : null;
        }
    }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public Transform RenderTransform { get; set; }
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;

        public void RaiseMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            MouseLeftButtonDown?.Invoke(this, e);
        }

        public void RaiseMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            MouseLeftButtonUp?.Invoke(this, e);
        }
    }

    public class FrameworkElement : UIElement
    {
        /// <summary>
        /// The x:Name scope of the XAML that built this element, kept on its root.
        /// </summary>
        internal Dictionary<string, object> Names;

        public string Name { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public object Tag { get; set; }
        public DependencyObject Parent { get; internal set; }
        public event RoutedEventHandler Loaded;

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }

        public object FindName(string name)
        {
            for (FrameworkElement e = this; e != null; e = e.Parent as FrameworkElement)
            {
                if (e.Names != null && e.Names.TryGetValue(name, out object found))
                    return found;
            }
            return null;
        }
    }

    /// <summary>
    /// Keeps its XAML, and builds it once for each item of a list.
    /// </summary>
    public class DataTemplate
    {
        internal System.Xml.Linq.XElement Xaml;

        internal FrameworkElement Build(object item)
        {
            return (FrameworkElement)XamlLoader.Build(Xaml, null, new Dictionary<string, object>(), item);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public UIElement RootVisual { get; set; }
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Builds the XAML that the component's assembly embeds under the uri onto the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, XamlLoader.Read(component.GetType().Assembly, resourceLocator));
        }
    }
}
