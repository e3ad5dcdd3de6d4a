// Stand-in for the phone: starts the app, then reads inputs (menu, tap TEXT, type
// PLACEHOLDER=TEXT, pick TITLE=ITEM, back), one a line, and prints the screen after each.
using System;

var screen = Console.Out;
// What the app itself writes to the console is its log, as a phone's log is apart from its screen.
Console.SetOut(Console.Error);

var phone = Phone.Phone.Start();
screen.Write(phone.Screen);
string line;
while ((line = Console.ReadLine()) != null) {
    if (line.Trim().Length == 0) {
        continue;
    }
    screen.WriteLine($"> {line}");
    try {
        screen.Write(phone.Run(line));
    }
    catch (ArgumentException e) {
        screen.WriteLine(e.Message);
    }
}
