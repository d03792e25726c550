// Stands in for the phone's System.Windows: only what ReactionTimer and its .xaml use. It is not the app.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace System.Windows
{
    public class Application
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            // A new Application is a new start of the app: a UI thread of its own, settings read anew.
            Current = this;
            Dispatcher.Current = new Dispatcher();
            IsolatedStorageSettings.loaded = null;
        }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public FrameworkElement RootVisual { get; set; }
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal bool Handle(Exception exception)
        {
            // These args carry no exception, unlike the phone's
            // ApplicationUnhandledExceptionEventArgs, whose ExceptionObject holds the thrown
            // exception.
            var e = new ApplicationUnhandledExceptionEventArgs();
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }

        // The app embeds each .xaml under its file name: "/ReactionTimer;component/MainPage.xaml" and
        // "/MainPage.xaml" both name MainPage.xaml. Null when there is none.
        internal static XElement Xaml(Assembly assembly, Uri uri)
        {
            using var stream = assembly.GetManifestResourceStream(uri.OriginalString.Split('/').Last());
            return stream == null ? null : XElement.Load(stream);
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Fill(component, Xaml(component.GetType().Assembly, resourceLocator), component);
        }

        static void Fill(object target, XElement element, object root)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name")
                {
                    ((FrameworkElement)target).Name = attribute.Value;
                    ((FrameworkElement)root).names[attribute.Value] = target;
                }
                else if (attribute.Name.Namespace == X)
                    continue;
                else if (target.GetType().GetEvent(name) is EventInfo handler)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, attribute.Value));
                else
                {
                    var property = target.GetType().GetProperty(name);
                    property.SetValue(target, Value(attribute.Value, property.PropertyType));
                }
            }
            foreach (var child in element.Elements())
            {
                var name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    var list = (IList)target.GetType().GetProperty(name.Split('.')[1]).GetValue(target);
                    foreach (var item in child.Elements())
                        list.Add(Create(item, root));
                    continue;
                }
                var created = Create(child, root);
                if (target is Panel panel)
                    panel.Children.Add((FrameworkElement)created);
                else if (target is Pivot pivot)
                    pivot.Items.Add(created);
                else
                    ((ContentControl)target).Content = created;
            }
        }

        static object Create(XElement element, object root)
        {
            var space = element.Name.NamespaceName;
            space = space.StartsWith("clr-namespace:") ? space.Substring(14).Split(';')[0] : "System.Windows.Controls";
            var created = Activator.CreateInstance(typeof(Application).Assembly.GetType(space + "." + element.Name.LocalName, true));
            Fill(created, element, root);
            return created;
        }

        static object Value(string text, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type == typeof(Thickness))
            {
                // Only four comma-separated numbers are read here, while phone XAML also accepts a
                // Thickness written as one or two values.
                var sides = text.Split(',').Select(side => double.Parse(side, CultureInfo.InvariantCulture)).ToArray();
                return new Thickness(sides[0], sides[1], sides[2], sides[3]);
            }
            return type == typeof(object) ? text : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public enum Visibility { Visible, Collapsed }

    public enum HorizontalAlignment { Left, Center, Right, Stretch }

    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }
    }

    public class FrameworkElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public string Name { get; set; }
        public Visibility Visibility { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public object DataContext { get; set; }
        public Dispatcher Dispatcher => Dispatcher.Current;
        public event RoutedEventHandler Loaded;

        /// <summary>
        /// Only the root handed to LoadComponent records names, so FindName on any other element
        /// gives null, while the phone's FindName searches the namescope the element belongs to.
        /// </summary>
        public object FindName(string name) => names.TryGetValue(name, out var element) ? element : null;

        internal void OnLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

// Only so the pages' usings resolve: the pages use nothing from these.
namespace System.Windows.Ink
{
    public class Stroke { }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard { }
}
