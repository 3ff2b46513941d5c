/*
 * Configures the shared choice game as seven chakras over fourteen rounds, where a hit is tapping
 * the blocked one.
 */
using Android.App;
using Android.Content.PM;

namespace Android_PsychicMiniGames
{
    [Activity(Label = "ActivitySentience", Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivitySentience : ActivityChoiceGame
    {
        public ActivitySentience()
        {
            intLayout = Resource.Layout.Layout_Sentience;
            intMusic = Resource.Raw.space_sounds;
            intRoundCount = 14;
            // Chance level: 14 rounds over 7 chakras expect 2 hits, and each hit above that earns
            // 100.
            intOdds = 2;
            strGame = "Sentience";
            strHistoryTag = "~SE";
            // Root to crown.
            intChoices = new int[] { Resource.Id.btnChakra1, Resource.Id.btnChakra2, Resource.Id.btnChakra3, Resource.Id.btnChakra4, Resource.Id.btnChakra5, Resource.Id.btnChakra6, Resource.Id.btnChakra7 };
            // Block i covers chakra i, in the same order as intChoices.
            intMarkers = new int[] { Resource.Id.imgBlock1, Resource.Id.imgBlock2, Resource.Id.imgBlock3, Resource.Id.imgBlock4, Resource.Id.imgBlock5, Resource.Id.imgBlock6, Resource.Id.imgBlock7 };
        }
        // The blocked chakra is the answer.
        protected override bool MarkerShown(int i) => i == intAnswer;
    }
}
