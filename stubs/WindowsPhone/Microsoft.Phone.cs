// Stands in for the phone's Microsoft.Phone assemblies: only what ReactionTimer and its .xaml use. It is
// not the app.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
        public NavigationService NavigationService { get; internal set; }

        /// <summary>
        /// The frame and the console phone pass empty NavigationEventArgs, while the phone's carry
        /// the Uri, the navigation mode and the content.
        /// </summary>
        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        readonly NavigationService navigationService;

        public PhoneApplicationFrame() => navigationService = new NavigationService(this);

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool CanGoBack => backStack.Count > 0;

        public void RemoveBackEntry() => backStack.Pop();

        // Queued, as on the phone: the page changes in a later frame.
        public bool Navigate(Uri source)
        {
            Dispatcher.BeginInvoke(() => Open(source));
            return true;
        }

        /// <summary>
        /// The page changes at once here, while the phone's frame, as with Navigate above, goes
        /// back asynchronously.
        /// </summary>
        public void GoBack()
        {
            ((PhoneApplicationPage)Content).OnNavigatedFrom(new NavigationEventArgs());
            Show(backStack.Pop());
        }

        void Open(Uri source)
        {
            var assembly = Application.Current.GetType().Assembly;
            var xaml = Application.Xaml(assembly, source);
            if (xaml == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return;
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(xaml.Attribute(Application.X + "Class").Value));
            if (Content is PhoneApplicationPage left)
            {
                left.OnNavigatedFrom(new NavigationEventArgs());
                backStack.Push(left);
            }
            Show(page);
        }

        void Show(PhoneApplicationPage page)
        {
            Content = page;
            page.NavigationService = navigationService;
            page.OnNavigatedTo(new NavigationEventArgs());
            Navigated?.Invoke(this, new NavigationEventArgs());
            page.OnLoaded();
        }
    }

    public class Pivot : FrameworkElement
    {
        public List<object> Items { get; } = new List<object>();
        public int SelectedIndex { get; set; }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public class PhoneApplicationService
    {
        public PhoneApplicationService() => Current = this;

        public static PhoneApplicationService Current { get; private set; }
        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void Launch() => Launching?.Invoke(this, new LaunchingEventArgs());

        internal void Activate() => Activated?.Invoke(this, new ActivatedEventArgs());

        internal void Deactivate() => Deactivated?.Invoke(this, new DeactivatedEventArgs());

        internal void Close() => Closing?.Invoke(this, new ClosingEventArgs());
    }

    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public enum IdleDetectionMode { Enabled, Disabled }
}

namespace Microsoft.Phone.Tasks
{
    // The phone's mail app is not rebuilt: the mail it would open is printed.
    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }

        public void Show() => Console.WriteLine("mail to " + To + ", subject " + Subject);
    }
}
