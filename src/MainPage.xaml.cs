using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;

namespace ReactionTimer
{
    public partial class MainPage : PhoneApplicationPage
    {
        private IsolatedStorageSettings ISSetting;

        private bool emailNotRunning = true;

        // Constructor
        public MainPage()
        {
            InitializeComponent();

            //initialize IS to use as good practice, and to not get erros with restore methods and adding values
            ISSetting = IsolatedStorageSettings.ApplicationSettings;
            // Must run before any test page reads these keys with a cast, which would throw on a
            // missing key.
            initAllIS();

            // Set the data context of the listbox control to the sample data
            DataContext = App.ViewModel;
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

        //init to stop errors
        private void initAllIS()
        {
            // 9999 is the starting value for both the last and best time, so any real average
            // beats it; existing values are never overwritten.
            if (!ISSetting.Contains("3TimesPrev"))
                ISSetting.Add("3TimesPrev", 9999);
            if (!ISSetting.Contains("3TimesBest"))
                ISSetting.Add("3TimesBest", 9999);
            if (!ISSetting.Contains("corner4Prev"))
                ISSetting.Add("corner4Prev", 9999);
            if (!ISSetting.Contains("corner4Best"))
                ISSetting.Add("corner4Best", 9999);
            if (!ISSetting.Contains("jumping5Prev"))
                ISSetting.Add("jumping5Prev", 9999);
            if (!ISSetting.Contains("jumping5Best"))
                ISSetting.Add("jumping5Best", 9999);

        }

        // Load data for the ViewModel Items
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!App.ViewModel.IsDataLoaded)
            {
                App.ViewModel.LoadData();
            }
        }

        private void start3Times_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/3Times.xaml", UriKind.Relative));
        }

        private void Jumping5startTimes_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Jumping5.xaml", UriKind.Relative));
        }

        private void startCorner4_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Corner4.xaml", UriKind.Relative));
        }

        const String pivotIndexforMainPage = "pivotIndexforMainPage";

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Runs on each return from a test, so the labels show the values just saved.
            restoreAllIS();

            if (PhoneApplicationService.Current.State.ContainsKey(pivotIndexforMainPage))
            {
                // Puts back the pivot tab chosen before leaving, kept in the app-wide state across
                // pages.
                mainPivot.SelectedIndex = (int)PhoneApplicationService.Current.State[pivotIndexforMainPage];
            }

            //used to stop bugs with the email sending to many off, cos the button does not disable itself sending another intent when it is sending one
            emailNotRunning = true;

            //remove back stack/ histroy so that when the user presses back it closes
            while (NavigationService.CanGoBack)
                NavigationService.RemoveBackEntry();
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            PhoneApplicationService.Current.State[pivotIndexforMainPage] = mainPivot.SelectedIndex;
            base.OnNavigatedFrom(e);
        }

        private void restoreAllIS()
        {
            Times3Last.Text = "" + ISSetting["3TimesPrev"];
            Times3Best.Text = "" + ISSetting["3TimesBest"];
            Corner4Last.Text = "" + ISSetting["corner4Prev"];
            Corner4Best.Text = "" + ISSetting["corner4Best"];
            Jumping5Last.Text = "" + ISSetting["jumping5Prev"];
            Jumping5Best.Text = "" + ISSetting["jumping5Best"];
        }




        private void hyperlinkButton1_Click(object sender, RoutedEventArgs e)
        {
            // Stops repeated taps from opening several compose screens before this page is left.
            if (emailNotRunning)
            {
                emailNotRunning = false;

                EmailComposeTask email1 = new EmailComposeTask();
                email1.To = "support@mail.example";
                email1.Subject = "Support";
                email1.Show();
            }
        }        
    }
}
