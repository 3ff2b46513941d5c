// The host's part: launches the app on the device stand-in and takes commands, one a line, from
// standard input (see README.md). It exits at the end of its input.
using System;
using Android.Host;

Device.Launch(typeof(Android_PsychicMiniGames.MainActivity).Assembly);
string strLine;
while ((strLine = Console.ReadLine()) != null)
{
    string[] strParts = strLine.Trim().Split(' ', 3);
    string strArg = strParts.Length > 1 ? strLine.Trim().Substring(strParts[0].Length + 1) : "";
    switch (strParts[0])
    {
        case "": break;
        case "tap": if (!Device.Tap(strArg)) Console.WriteLine("not tappable: " + strArg); break;
        case "type":
            string strText = strParts.Length > 2 ? strParts[2] : "";
            if (strParts[1] == "dialog") Device.TypeInDialog(strText); else Device.Type(strParts[1], strText);
            break;
        case "done": Device.Done(strArg); break;
        case "press": Device.Press(strArg); break;
        case "back": Device.Back(); break;
        case "wait": Device.Idle(int.Parse(strArg)); break;
        case "show": Console.WriteLine(Device.Show()); break;
        default: Console.WriteLine("unknown command: " + strLine); break;
    }
    Device.Idle(100);
}
