/*
 * xUnit tests that play each reaction game end to end through the Phone stub: a test starts the
 * app, queues commands with Do and moves time on only by calling Frame, so the expected times are
 * integer averages of the tick counts passed to Play. Start, Frames, Text and Play wrap the common
 * steps, and reflection reaches private fields to pin the random start times or to drop the view
 * model. Parallel runs are turned off because each test sets the process-wide working directory
 * and the stubs keep the app, its dispatcher and its settings in static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReactionTimer.Tests
{
    // Each test starts the app as the phone does, in a working directory of its own so that the saved
    // settings start fresh, and runs frames and commands as the console phone does: each frame is one tick
    // of a test page's timer.
    public class AppTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets an empty directory, no
        /// saved settings file, and therefore the 9999 placeholders.
        /// </summary>
        public AppTests() => Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);

        static Phone Start()
        {
            var phone = new Phone();
            // The Phone constructor only queues the navigation to MainPage, so Page is null until
            // this first frame opens it.
            phone.Frame();
            return phone;
        }

        static void Frames(Phone phone, int count)
        {
            for (int i = 0; i < count; i++)
                phone.Frame();
        }

        static string Text(Phone phone, string name) => ((TextBlock)phone.Page.FindName(name)).Text;

        // As when every draw of the page's Random is 0: each button's start time is the lowest, 500.
        static void LowestStartTimes(Phone phone) =>
            Array.Fill((int[])phone.Page.GetType().GetField("startTimes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(phone.Page), 500);

        // Taps start (unless the test already has), then each hit button the given number of ticks after it
        // shows, and comes back to a main page; returns the countdown texts in the order they showed.
        static string Play(Phone phone, string start, params int[] ticks)
        {
            var countdown = new List<string>();
            string previous = null;
            if (start != null)
                phone.Do("tap " + start);
            phone.Frame();
            foreach (var wait in ticks)
            {
                ButtonBase hit = null;
                // Only visible elements count through Shown, so a hidden hitMe button is not
                // found; the 1000-frame cap makes a game that never shows a button fail instead of
                // hang.
                for (int frame = 0; hit == null; frame++)
                {
                    Assert.True(frame < 1000, "no button showed");
                    phone.Frame();
                    var text = ((TextBlock)phone.Page.FindName("changingText"))?.Text;
                    // Only changes are recorded, so a countdown text held over many frames is
                    // listed once, and empty text between steps is skipped.
                    if (!string.IsNullOrEmpty(text) && text != previous)
                        countdown.Add(text);
                    previous = text;
                    hit = Phone.Shown(phone.Page).OfType<ButtonBase>().FirstOrDefault(button => button.Name.StartsWith("hitMe"));
                }
                // The queued tap runs at the start of the following frame, ahead of that frame's
                // tick, so a wait of 100 lands the tap in the 100th frame after the one where the
                // button showed.
                Frames(phone, wait - 1);
                phone.Do("tap " + hit.Name);
                phone.Frame();
            }
            // Navigate only queues the page change in the stub, so one more frame is needed before
            // the main page is shown.
            phone.Frame();
            Assert.IsType<MainPage>(phone.Page);
            return string.Join(" ", countdown);
        }

        [Fact]
        public void Start_shows_9999_for_each_test_its_start_button_and_the_support_link()
        {
            var phone = Start();
            foreach (var name in new[] { "Times3Last", "Times3Best", "Corner4Last", "Corner4Best", "Jumping5Last", "Jumping5Best" })
                Assert.Equal("9999", Text(phone, name));
            foreach (var button in new[] { "[start3Times: start]", "[startCorner4: start]", "[Jumping5startTimes: start]" })
            {
                // Shown yields only the selected pivot item, so each start button is checked on
                // its own item while the support link must be on every one; the queued swipe takes
                // effect in the next frame.
                Assert.Contains(button, phone.Screen());
                Assert.Contains("[hyperlinkButton1: support]", phone.Screen());
                phone.Do("swipe mainPivot");
                phone.Frame();
            }
        }

        [Fact]
        public void ThreeTimes_counts_down_before_each_button_and_saves_the_integer_average()
        {
            var phone = Start();
            var first = phone.Page;
            // 100 + 200 + 301 = 601, and 601 / 3 gives 200 in integer division.
            Assert.Equal("3 2 1 Go 3 2 1 Go 3 2 1 Go", Play(phone, "start3Times", 100, 200, 301));
            // The game returns by opening a new MainPage rather than going back to the first one.
            Assert.NotSame(first, phone.Page);
            Assert.Equal("200", Text(phone, "Times3Last"));
            Assert.Equal("200", Text(phone, "Times3Best"));
        }

        [Fact]
        public void Corner4_shows_a_corner_four_times_and_saves_its_average()
        {
            var phone = Start();
            phone.Do("swipe mainPivot");
            // The queued swipe and Play's queued tap run in that order in Play's first frame; 10 +
            // 20 + 30 + 43 = 103, and 103 / 4 gives 25.
            Assert.Equal("3 2 1 Go", Play(phone, "startCorner4", 10, 20, 30, 43));
            Assert.Equal("25", Text(phone, "Corner4Last"));
            Assert.Equal("25", Text(phone, "Corner4Best"));
            Assert.Equal("9999", Text(phone, "Times3Last"));

            phone.Do("tap startCorner4");
            // The tap only queues navigation, so the game page is opened and shown before its
            // startTimes field is overwritten; Play is then given no start button to tap again.
            Frames(phone, 2);
            LowestStartTimes(phone);
            Play(phone, null, 10, 10, 10, 10);
            Assert.Equal("10", Text(phone, "Corner4Best"));
        }

        [Fact]
        public void Jumping5_saves_its_average_and_the_main_page_comes_back_on_its_pivot_item()
        {
            var phone = Start();
            phone.Do("swipe mainPivot");
            phone.Do("swipe mainPivot");
            // Two swipes move the pivot to its third item; 10 + 20 + 30 + 40 + 54 = 154, and 154 /
            // 5 gives 30.
            Assert.Equal("3 2 1 Go", Play(phone, "Jumping5startTimes", 10, 20, 30, 40, 54));
            Assert.Equal("30", Text(phone, "Jumping5Last"));
            Assert.Equal("30", Text(phone, "Jumping5Best"));
            Assert.Equal(2, ((Pivot)phone.Page.FindName("mainPivot")).SelectedIndex);

            phone.Do("tap Jumping5startTimes");
            Frames(phone, 2);
            LowestStartTimes(phone);
            Play(phone, null, 10, 10, 10, 10, 10);
            Assert.Equal("10", Text(phone, "Jumping5Best"));
        }

        [Fact]
        public void A_slower_average_leaves_the_best_and_a_new_start_shows_the_saved_times()
        {
            var phone = Start();
            Play(phone, "start3Times", 100, 100, 100);
            Play(phone, "start3Times", 200, 200, 200);
            Assert.Equal("200", Text(phone, "Times3Last"));
            Assert.Equal("100", Text(phone, "Times3Best"));

            // A second Phone builds a new App, which clears the loaded settings, so these values
            // are read back from the file saved in this test's directory.
            var again = Start();
            Assert.Equal("200", Text(again, "Times3Last"));
            Assert.Equal("100", Text(again, "Times3Best"));
        }

        [Fact]
        public void Support_mail_is_composed_once_until_the_main_page_is_shown_again()
        {
            var phone = Start();
            var console = Console.Out;
            var printed = new StringWriter();
            // The mail task prints instead of opening mail, so capturing Console output counts the
            // mails composed.
            Console.SetOut(printed);
            phone.Do("tap hyperlinkButton1");
            // Both taps run in the same frame, and only one mail may result.
            phone.Do("tap hyperlinkButton1");
            phone.Frame();
            var once = printed.ToString();
            phone.Do("leave");
            phone.Do("return");
            phone.Do("tap hyperlinkButton1");
            phone.Frame();
            Console.SetOut(console);

            Assert.Equal("mail to support@mail.example, subject Support" + Environment.NewLine, once);
            Assert.Equal(once + once, printed.ToString());
        }

        [Fact]
        public void Leaving_a_test_stops_it_returning_lands_on_the_main_page_and_back_there_closes_the_app()
        {
            var phone = Start();
            phone.Do("tap start3Times");
            Frames(phone, 50);
            phone.Do("leave");
            Frames(phone, 1000);
            // After 1000 frames with the test left, the hit button is still collapsed, so the
            // game's timer no longer runs.
            Assert.Equal(Visibility.Collapsed, ((Button)phone.Page.FindName("hitMeButton")).Visibility);

            phone.Do("return");
            Frames(phone, 2);
            Assert.IsType<MainPage>(phone.Page);
            Assert.Equal("9999", Text(phone, "Times3Last"));

            // back closes the app only when the frame cannot go back, so this also checks that the
            // main page left no back entry.
            phone.Do("back");
            phone.Frame();
            Assert.True(phone.Closed);
        }

        [Fact]
        public void Returning_to_the_app_reloads_the_view_model_when_it_was_lost()
        {
            var phone = Start();
            // As when the phone drops the app's memory while it is away.
            typeof(App).GetField("viewModel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Both commands run in order in the frame at 863, raising Deactivated and then
            // Activated on the phone service.
            phone.Do("leave");
            phone.Do("return");
            phone.Frame();
            Assert.True(App.ViewModel.IsDataLoaded);
        }
    }
}
