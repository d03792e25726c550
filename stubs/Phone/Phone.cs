// The phone: starts ReactionTimer.App as the device does, runs its frames and takes a user's commands.
// It stands in for the phone; it is not the app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

public class Phone
{
    public Phone()
    {
        App = new ReactionTimer.App();
        PhoneApplicationService.Current.Closing += (sender, e) => Closed = true;
        PhoneApplicationService.Current.Launch();
        App.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
    }

    public ReactionTimer.App App { get; }
    public bool Closed { get; private set; }
    public PhoneApplicationPage Page => (PhoneApplicationPage)App.RootFrame.Content;

    // One frame: the work queued before it, then a tick of each running timer.
    public void Frame() => App.RootFrame.Dispatcher.RunFrame();

    // tap NAME, swipe NAME, back, leave (the Start key) and return (back to the app): each is queued and
    // runs in the next frame, as the phone's input does.
    public void Do(string command)
    {
        var words = command.Split(' ');
        var frame = App.RootFrame;
        var service = PhoneApplicationService.Current;
        Action action = words[0] switch
        {
            "tap" when words.Length == 2 => () => Tap(words[1]),
            "swipe" when words.Length == 2 && Page.FindName(words[1]) is Pivot pivot =>
                () => pivot.SelectedIndex = (pivot.SelectedIndex + 1) % pivot.Items.Count,
            "back" => () => { if (frame.CanGoBack) frame.GoBack(); else service.Close(); },
            "leave" => () => { Page.OnNavigatedFrom(new NavigationEventArgs()); service.Deactivate(); },
            "return" => () => { service.Activate(); Page.OnNavigatedTo(new NavigationEventArgs()); },
            _ => () => Console.WriteLine("commands: tap NAME, swipe NAME, back, leave, return"),
        };
        frame.Dispatcher.BeginInvoke(action);
    }

    void Tap(string name)
    {
        if (Shown(Page).OfType<ButtonBase>().FirstOrDefault(button => button.Name == name) is ButtonBase tapped)
            tapped.OnClick();
        else
            Console.WriteLine(name + " is not on the screen");
    }

    // What the user sees: the visible elements, and of a Pivot only its selected item.
    public static IEnumerable<FrameworkElement> Shown(object element)
    {
        if (!(element is FrameworkElement shown) || shown.Visibility != Visibility.Visible)
            yield break;
        yield return shown;
        var children = shown is Panel panel ? panel.Children
            : shown is Pivot pivot ? new[] { pivot.Items[pivot.SelectedIndex] }
            : shown is ContentControl control ? new[] { control.Content }
            : Enumerable.Empty<object>();
        foreach (var child in children)
            foreach (var inner in Shown(child))
                yield return inner;
    }

    // The screen as text: each TextBlock's text, each pivot item's header, each button's name and content.
    public string Screen() => string.Join(Environment.NewLine, Shown(Page).Select(element =>
        element is TextBlock text ? text.Text
        : element is PivotItem item ? "<" + item.Header + ">"
        : element is ButtonBase button ? "[" + button.Name + ": " + button.Content + "]"
        : null).Where(line => !string.IsNullOrEmpty(line)).Prepend("--- " + Page?.GetType().Name));
}
