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
    public partial class _3Times : PhoneApplicationPage
    {
        private const string hasBenloadedKey = "hasBenloadedKey";

        private DispatcherTimer t;
        /// <summary>
        /// Start times 500 to 699; counting begins again from 0 after each hit.
        /// </summary>
        private int[] startTimes = new int[3];
        private int[] total = new int[3];
        private int stopwatch;
        private int posistion;
        private bool loaded;

        public _3Times()
        {
            posistion = 0;

            Random randomNumber = new Random();

            startTimes[0] = randomNumber.Next(200) + 500;

            startTimes[1] = randomNumber.Next(200) + 500;

            startTimes[2] = randomNumber.Next(200) + 500;


            loaded = true;

            t = new DispatcherTimer();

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


            // Only an exact match shows the button, and posistion goes no higher than 2 while the
            // timer runs.
            if (stopwatch == startTimes[posistion])
            {
                this.Dispatcher.BeginInvoke(() =>
                {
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

            //posistion is ther index to the next test, if it is not less than the total amount o f input(3 here) start a new button there and log the time
            posistion++;

            //if its the last click, the user just came from the last one, navigate back to main page
            if (posistion == 3)
            {
                // Integer division, e.g. 250, 260, 281 give 791 / 3 = 263.
                int _3Timesavg = (total[0] + total[1] + total[2]) / 3;

                //sets the 3 times time to the current average time
                IsolatedStorageSettings ISSetting = IsolatedStorageSettings.ApplicationSettings;
                ISSetting["3TimesPrev"] = _3Timesavg;


                //sets the best time to the current time if it is faster or the same as the record
                int checker = (int)ISSetting["3TimesBest"];
                if (checker > _3Timesavg)
                    ISSetting["3TimesBest"] = _3Timesavg;

                ISSetting.Save();

                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                    
            }
            else 
            {
                //this is started here cos the method should end when the user hits the last button, 
                //and if this was not here it would stop it going on and user wouldnt see the end of the test
                //looking back it makes little sense, but who cars cos it works, and was hard to do!
                t.Start();
                // Unlike the other tests, the count restarts at 0, so the 3 2 1 Go countdown shows
                // again before each button.
                stopwatch = 0;
            }            
        }


        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            //sees if this page is the one that started, so the user can't come here again, only navigate to.

            if (State.ContainsKey(hasBenloadedKey) && (bool)State[hasBenloadedKey])
            {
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
