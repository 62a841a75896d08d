// Stand-in for the phone that runs the app: launches the app's MainLauncher activity on the Android
// stand-in, then takes one command a line and prints the screen after each.
// Start: dotnet run --project stubs/Device [DATA_DIR]   (the service comes from QUALATO_API_URL)
using System;
using System.IO;
using System.Reflection;
using AndroidStub;

Phone.Install(Assembly.Load("Qualato.Droid"), args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "qualato-device"));
Phone.Start();
Console.Write(Phone.Screen());
Console.WriteLine("commands: screen, type ID TEXT, tap ID, item N, drawer G C, search TEXT, rotate, quit");
for (var line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
{
    var words = line.Trim().Split(' ', 3);
    try
    {
        switch (words[0])
        {
            case "screen":
                break;
            case "type":
                Phone.Type(words[1], words.Length > 2 ? words[2] : "");
                break;
            case "tap":
                Phone.Tap(words[1]);
                break;
            case "item":
                Phone.Item(int.Parse(words[1]));
                break;
            case "drawer":
                Phone.Drawer(int.Parse(words[1]), int.Parse(words[2]));
                break;
            case "search":
                Phone.Search(line.Trim().Substring(7));
                break;
            case "rotate":
                Phone.Rotate();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                continue;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }

    Console.Write(Phone.Screen());
}
