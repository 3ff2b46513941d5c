/*
 * Configures the shared choice game as three lanes over fifteen rounds, where a hit is picking the
 * clear lane.
 */
using Android.App;
using Android.Content.PM;

namespace Android_PsychicMiniGames
{
    [Activity(Label = "ActivityCognizance", Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityCognizance : ActivityChoiceGame
    {
        public ActivityCognizance()
        {
            intLayout = Resource.Layout.Layout_Cognizance;
            intMusic = Resource.Raw.LoungeAudio;
            intRoundCount = 15;
            // Chance level: 15 rounds over 3 lanes expect 5 hits, and each hit above that earns
            // 100.
            intOdds = 5;
            strGame = "Cognizance";
            strHistoryTag = "~CO";
            // Left to right.
            intChoices = new int[] { Resource.Id.btnLane1, Resource.Id.btnLane2, Resource.Id.btnLane3 };
            intMarkers = new int[] { Resource.Id.imgObstacle1, Resource.Id.imgObstacle2, Resource.Id.imgObstacle3 };
        }
        // Obstacles block the two lanes other than the clear one.
        protected override bool MarkerShown(int i) => i != intAnswer;
    }
}
