/*
 * Checks that a fresh install opens on MainActivity with zero Intuition Points, no dialog, the
 * name popup visible and no logged errors.
 */
using Android.Host;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void LauncherOpensTheMenuWithTheNamePrompt()
    {
        App.Install();
        App.Open();
        Assert.Equal("MainActivity", Device.Current.GetType().Name);
        Assert.Equal("Intuition Points: 0", App.Text("tboxPoints"));
        Assert.Null(Device.ShowingDialog);
        Assert.Equal(Android.Views.ViewStates.Visible, Device.Run(() => Device.Find("popupSetYourName").Visibility));
        Assert.Empty(Device.Errors);
    }
}
