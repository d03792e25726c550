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
    public partial class Corner4 : PhoneApplicationPage
    {
        private const string hasBenloadedKey = "hasBenloadedKey";

        private DispatcherTimer t;
        private int[] startTimes = new int[4];
        private int[] total = new int[4];
        private int stopwatch;
        private int posistion;
        private bool loaded;

        Random randomNumber = new Random();

        public Corner4()
        {
            posistion = 0;

            // The first start time is 500 to 699; the later ones are 500 to 599, since they count
            // from the reset value of 499.
            startTimes[0] = randomNumber.Next(200) + 500;

            startTimes[1] = randomNumber.Next(100) + 500;

            startTimes[2] = randomNumber.Next(100) + 500;

            startTimes[3] = randomNumber.Next(100) + 500;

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

            // posistion stays below 4 while the timer runs, because the fourth click stops the
            // timer and navigates away instead of restarting it.
            if (stopwatch == startTimes[posistion])
            {
                //makes 1 of the 4 buttons visible randomly, for the user to hit.
                int corner = randomNumber.Next(4);

                if (corner == 0)
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        hitMeButtonRed.Visibility = System.Windows.Visibility.Visible;
                    });
                }
                else if (corner == 1)
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        hitMeButtonBlue.Visibility = System.Windows.Visibility.Visible;
                    });
                }
                else if (corner == 2)
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        hitMeButtonGreen.Visibility = System.Windows.Visibility.Visible;
                    });
                }
                else if (corner == 3)
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        hitMeButtonYellow.Visibility = System.Windows.Visibility.Visible;
                    });
                }
                //else if none work, set this one to vichidle, should never happen
                else
                {
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        hitMeButtonRed.Visibility = System.Windows.Visibility.Visible;
                    });
                }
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

        //to reduce the size of the code
        private void hitMeButton()
        {
            

            //posisition is ther index to the next test, if it is not less than the total amount o f input(4 here) start a new button there and log the time
            posistion++;

            //if its the last click, the user just came from the last one, navigate back to main page
            if (posistion == 4)
            {
                // Average of four hits with integer division, e.g. 300, 310, 320, 333 give 1263 /
                // 4 = 315.
                int _4Timesavg = (total[0] + total[1] + total[2] +total[3]) / 4;

                //sets the corner 4 time to the current average time
                IsolatedStorageSettings ISSetting = IsolatedStorageSettings.ApplicationSettings;
                ISSetting["corner4Prev"] = _4Timesavg;


                //sets the best time to the current time if it is faster or the same as the record
                int checker = (int)ISSetting["corner4Best"];
                if (checker > _4Timesavg)
                    ISSetting["corner4Best"] = _4Timesavg;

                ISSetting.Save();

                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));

            }
            else
            {
                //this is started here cos the method should end when the user hits the last button, 
                //and if this was not here it would stop it going on and user wouldnt see the end of the test
                //looking back it makes little sense, but who cars cos it works, and was hard to do!
                stopwatch = 499; //just under a second, will get messed up if its set to 0
                t.Start();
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

        private void hitMeButtonGreen_Click(object sender, RoutedEventArgs e)
        {
            //stop it cos it might make some exceptions and break
            t.Stop();
            //logs the time
            total[posistion] = stopwatch - startTimes[posistion];

            this.Dispatcher.BeginInvoke(() =>
            {
                hitMeButtonGreen.Visibility = System.Windows.Visibility.Collapsed;
            });

            hitMeButton();
        }

        private void hitMeButtonRed_Click(object sender, RoutedEventArgs e)
        {
            //stop it cos it might make some exceptions and break
            t.Stop();

            //logs the time
            total[posistion] = stopwatch - startTimes[posistion];

            //this next it used because to trigger the method the big blue button has to be visble and removing it here to test the time is near imposible
            this.Dispatcher.BeginInvoke(() =>
            {
                hitMeButtonRed.Visibility = System.Windows.Visibility.Collapsed;
            });

            hitMeButton();
        }

        private void hitMeButtonBlue_Click(object sender, RoutedEventArgs e)
        {
            //stop it cos it might make some exceptions and break
            t.Stop();

            //logs the time
            total[posistion] = stopwatch - startTimes[posistion];

            this.Dispatcher.BeginInvoke(() =>
            {
                hitMeButtonBlue.Visibility = System.Windows.Visibility.Collapsed;
            });

            hitMeButton();
        }

        private void hitMeButtonYellow_Click(object sender, RoutedEventArgs e)
        {
            //stop it cos it might make some exceptions and break
            t.Stop();

            //logs the time
            total[posistion] = stopwatch - startTimes[posistion];

            this.Dispatcher.BeginInvoke(() =>
            {
                hitMeButtonYellow.Visibility = System.Windows.Visibility.Collapsed;
            });

            hitMeButton();
        }

    }
}
