// Stands in for the phone's System.Windows.Controls, Navigation and Threading: only what ReactionTimer
// and its .xaml use. It is not the app.
using System.Collections.Generic;
using Microsoft.Phone.Controls;

namespace System.Windows.Controls
{
    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class ButtonBase : ContentControl
    {
        // A colour's name: nothing is drawn.
        public string Background { get; set; }
        public event RoutedEventHandler Click;

        internal void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class Button : ButtonBase { }

    public class HyperlinkButton : ButtonBase { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Panel : FrameworkElement
    {
        public List<FrameworkElement> Children { get; } = new List<FrameworkElement>();
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }

    public class NavigationFailedEventArgs : EventArgs { }

    public class NavigationService
    {
        readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame) => this.frame = frame;

        public bool CanGoBack => frame.CanGoBack;

        public bool Navigate(Uri source) => frame.Navigate(source);

        public void RemoveBackEntry() => frame.RemoveBackEntry();
    }
}

namespace System.Windows.Threading
{
    // The one UI thread. The phone runs frames: each runs the work queued before it, then ticks each
    // running timer once.
    public class Dispatcher
    {
        internal static Dispatcher Current;
        readonly List<Action> queue = new List<Action>();
        internal readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();

        public void BeginInvoke(Action action) => queue.Add(action);

        internal void RunFrame()
        {
            var work = queue.ToArray();
            queue.Clear();
            foreach (var action in work)
                Run(action);
            foreach (var timer in timers.ToArray())
                if (timers.Contains(timer))
                    Run(timer.OnTick);
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception) when (Application.Current.Handle(exception))
            {
            }
        }
    }

    // Ticks once a frame, as a 1 ms timer does on the phone: the app starts no other kind.
    public class DispatcherTimer
    {
        readonly Dispatcher dispatcher = Dispatcher.Current;

        /// <summary>
        /// Interval is stored but never read: each running timer ticks once a frame whatever it
        /// holds, unlike the phone's DispatcherTimer, which ticks once per Interval.
        /// </summary>
        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;

        public void Start()
        {
            if (!dispatcher.timers.Contains(this))
                dispatcher.timers.Add(this);
        }

        public void Stop() => dispatcher.timers.Remove(this);

        internal void OnTick() => Tick?.Invoke(this, EventArgs.Empty);
    }
}

namespace System.IO.IsolatedStorage
{
    // Kept in a file in the working directory, read back when the app starts again.
    public class IsolatedStorageSettings
    {
        const string Path = "IsolatedStorageSettings.txt";
        internal static IsolatedStorageSettings loaded;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings => loaded ??= Load();

        public object this[string key]
        {
            get => values[key];
            set => values[key] = value;
        }

        public bool Contains(string key) => values.ContainsKey(key);

        public void Add(string key, object value) => values.Add(key, value);

        /// <summary>
        /// Each setting becomes one tab-separated line of key, type name and invariant text, and
        /// Load rebuilds it with Convert.ChangeType, while the phone's IsolatedStorageSettings
        /// serializes the values into the app's isolated storage.
        /// </summary>
        public void Save()
        {
            var lines = new List<string>();
            foreach (var pair in values)
                lines.Add(pair.Key + "\t" + pair.Value.GetType() + "\t" + Convert.ToString(pair.Value, Globalization.CultureInfo.InvariantCulture));
            File.WriteAllLines(Path, lines);
        }

        static IsolatedStorageSettings Load()
        {
            var settings = new IsolatedStorageSettings();
            if (File.Exists(Path))
                foreach (var line in File.ReadAllLines(Path))
                {
                    var fields = line.Split('\t');
                    settings.values[fields[0]] = Convert.ChangeType(fields[2], Type.GetType(fields[1]), Globalization.CultureInfo.InvariantCulture);
                }
            return settings;
        }
    }
}
