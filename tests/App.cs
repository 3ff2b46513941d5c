// Starts the app on the device stand-in from its launcher activity, as a player opens it.
using Android.Content;
using Android.Host;
using Android.Widget;
using Android_PsychicMiniGames;
using Firebase.Database;
using Plugin.InAppBilling;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class App
{
    // A fresh phone: empty storage, online, an empty store and database.
    public static void Install(bool boolOnline = true)
    {
        Device.Reset();
        StoreStandIn.Reset();
        DatabaseStandIn.Reset();
        Device.Online = boolOnline;
    }

    // Opens the app and waits for its start-up work (the connection check) to finish.
    public static void Open()
    {
        MainActivity.boolOnline = !Device.Online;
        Device.Launch(typeof(MainActivity).Assembly);
        Assert.True(Device.WaitFor(() => MainActivity.boolOnline == Device.Online));
        Device.Idle(300);
    }

    // A fresh install, opened, with the first-start name prompt answered.
    public static void Start(string strName = "Ann", bool boolOnline = true)
    {
        Install(boolOnline);
        Open();
        Assert.True(Device.Type("tboxName", strName));
        Assert.True(Device.Done("tboxName"));
        Device.Idle(100);
    }

    public static ISharedPreferences Prefs(string strName) => Android.App.Application.Context.GetSharedPreferences(strName, FileCreationMode.Private);

    public static int TotalPoints() => Prefs("Scores").GetInt("TotalPoints", 0);

    public static void WaitForDialog(string strTitle, string strMessage = null) =>
        Assert.True(Device.WaitFor(() => Device.ShowingDialog?.Title == strTitle && (strMessage == null || Device.ShowingDialog.Message == strMessage)),
            "Expected dialog " + strTitle + "; screen:\n" + Device.Show());

    public static string Text(string strId) => Device.Run(() => ((TextView)Device.Find(strId)).Text);
}
