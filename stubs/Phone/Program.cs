// The console phone: starts ReactionTimer.App, runs a frame about every millisecond, prints the screen
// whenever it changes and reads commands from standard input until it ends or the app closes. It stands
// in for the phone; it is not the app.
using System;
using System.Collections.Concurrent;
using System.Threading;

var phone = new Phone();
var commands = new BlockingCollection<string>();
new Thread(() =>
{
    for (string line; (line = Console.ReadLine()) != null;)
        commands.Add(line);
    commands.CompleteAdding();
}) { IsBackground = true }.Start();

string screen = null;
while (!phone.Closed && !commands.IsCompleted)
{
    while (commands.TryTake(out var command))
        phone.Do(command);
    phone.Frame();
    var shown = phone.Screen();
    if (shown != screen)
        Console.WriteLine(screen = shown);
    Thread.Sleep(1);
}
