using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using System.IO.IsolatedStorage;

namespace ReactionTimer
{
    public partial class Jumping5 : PhoneApplicationPage
    {
        /// <summary>
        /// State is per page instance, so this flag only marks that this page instance was left
        /// once; coming back to it sends the user to the main page instead of resuming a half-run
        /// test.
        /// </summary>
        private const string hasBenloadedKey = "hasBenloadedKey";

        private DispatcherTimer t;
        /// <summary>
        /// Tick counts at which each button appears, 500 to 599 here, so the first button comes
        /// after the "Go" text at 400 is cleared at 470.
        /// </summary>
        private int[] startTimes = new int[5];
        private int[] total = new int[5];
        private int stopwatch;
        private int posistion;
        private bool loaded;

        Random randomNumber = new Random();

        public Jumping5()
        {
            posistion = 0;

            startTimes[0] = randomNumber.Next(100) + 500;

            startTimes[1] = randomNumber.Next(100) + 500;

            startTimes[2] = randomNumber.Next(100) + 500;

            startTimes[3] = randomNumber.Next(100) + 500;

            startTimes[4] = randomNumber.Next(100) + 500;

            loaded = true;

            t = new DispatcherTimer();

            // Each tick adds one to stopwatch, but a DispatcherTimer does not promise 1 ms ticks,
            // so the stored times are tick counts, not exact milliseconds.
            t.Interval = TimeSpan.FromMilliseconds(1);
            t.Tick += new EventHandler(t_tick);
            t.Start();

            InitializeComponent();
        }

        public void t_tick(object sender, EventArgs e)
        {

            stopwatch++;

            if (stopwatch == 100)
            {
                timerTextBoxChanger("3");
            }
            else if (stopwatch == 170)
            {
                timerTextBoxChanger("");
            }
            else if (stopwatch == 200)
            {
                timerTextBoxChanger("2");
            }
            else if (stopwatch == 270)
            {
                timerTextBoxChanger("");
            }
            else if (stopwatch == 300)
            {
                timerTextBoxChanger("1");
            }
            else if (stopwatch == 370)
            {
                timerTextBoxChanger("");
            }
            else if (stopwatch == 400)
            {
                timerTextBoxChanger("Go");
            }
            else if (stopwatch == 470)
            {
                timerTextBoxChanger("");
            }


            // Equality, not greater-or-equal, so the button is shown on exactly one tick;
            // posistion never reaches 5 here because the click handler navigates away first.
            if (stopwatch == startTimes[posistion])
            {
                // Ticks already run on the UI thread, so BeginInvoke only queues the change rather
                // than being required.
                this.Dispatcher.BeginInvoke(() =>
                {
                    //puts the button somewhere (with a random move also)
                    hitMeButton.Margin = new Thickness(randomNumber.NextDouble() * randomNumber.Next(380), randomNumber.NextDouble() * randomNumber.Next(640), 0, 0);
                    hitMeButton.Visibility = System.Windows.Visibility.Visible;
                });  
            }
        }
        //simple method to assist in showing 3 2 1 go after pressing the start button
        //sometimes throws an exception if not on dispatch thrad, so call from dispatch thread ONLY!!!
        public void timerTextBoxChanger(string textToChangeTo)
        {
            
            this.Dispatcher.BeginInvoke(() =>
            {
                changingText.Text = textToChangeTo;
            });
            
        }

        private void hitMeButton_Click(object sender, RoutedEventArgs e)
        {
            //stop it cos it might make some exceptions and break
            t.Stop();


            //logs the time
            total[posistion] = stopwatch - startTimes[posistion];
            //this next it used because to trigger the method the big blue button has to be visble and removing it here to test the time is near imposible
            this.Dispatcher.BeginInvoke(() =>
            {
                hitMeButton.Visibility = System.Windows.Visibility.Collapsed;
            });

            //posistion is ther index to the next test, if it is not less than the total amount o f input(5 here) start a new button there and log the time
            posistion++;

            //if its the last click, the user just came from the last one, navigate back to main page
            if (posistion == 5)
            {
                // Integer division truncates, e.g. totals 250, 260, 270, 280, 291 give 1351 / 5 =
                // 270.
                int _5Timesavg = (total[0] + total[1] + total[2] + total[3] + total[4]) / 5;

                //sets the jumping 5 time to the current average time
                IsolatedStorageSettings ISSetting = IsolatedStorageSettings.ApplicationSettings;
                ISSetting["jumping5Prev"] = _5Timesavg;


                //sets the best time to the current time if it is faster or the same as the record
                int checker = (int)ISSetting["jumping5Best"];
                // Strictly greater, so an equal average leaves the record as it is.
                if (checker > _5Timesavg)
                    ISSetting["jumping5Best"] = _5Timesavg;

                ISSetting.Save();

                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                    
            }
            else 
            {
                t.Start();
                // Restarting at 499 puts the count just below the next start time of 500 to 599
                // and past the countdown checks, so the next button comes after a random 1 to 100
                // ticks without showing 3 2 1 again.
                stopwatch = 499;
            }          
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            //sees if this page is the one that started, so the user can't come here again, only navigate to.

            if (State.ContainsKey(hasBenloadedKey) && (bool)State[hasBenloadedKey])
            {
                // The page still runs base.OnNavigatedTo after asking to leave, so the redirect
                // happens after this method returns.
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            //so that movign off this page stops the test from going on and so it wont crash if the begin part starts and the user isnt here to do it
            //so that when they navigate away a new one will be loaded and the user will have to wait for the new one again
            t.Stop();

            //used next time to register that it has been loaded already, it is not needed cos this is always true at this point
            State[hasBenloadedKey] = loaded;
            base.OnNavigatedFrom(e);
        }
    }
}
