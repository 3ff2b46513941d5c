// Stand-in for Mono.Android (Android.Media): players that keep their state and make no sound.
using Android.Content;
using Android.Host;
using System.Collections.Generic;

namespace Android.Media
{
    public enum Stream { Music = 3 }

    public class MediaPlayer
    {
        enum State { Prepared, Started, Paused, Stopped, Error }
        State state;

        public static MediaPlayer Create(Context context, int resid)
        {
            AppResources.File(resid);
            return new MediaPlayer();
        }

        public bool Looping { get; set; }
        public bool IsPlaying => state == State.Started;

        // As on Android, a call in the wrong state does not throw but leaves the player in its error state.
        public void Start() => state = state == State.Stopped || state == State.Error ? State.Error : State.Started;
        public void Pause() => state = state == State.Started || state == State.Paused ? State.Paused : State.Error;
        public void Stop() => state = state == State.Error ? State.Error : State.Stopped;
    }

    public class SoundPool
    {
        public SoundPool(int maxStreams, Stream streamType, int srcQuality) { }

        public List<int> Loaded { get; } = new List<int>();
        public List<int> Played { get; } = new List<int>();

        public int Load(Context context, int resId, int priority)
        {
            AppResources.File(resId);
            Loaded.Add(Loaded.Count + 1);
            return Loaded.Count;
        }

        public int Play(int soundId, float leftVolume, float rightVolume, int priority, int loop, float rate)
        {
            if (!Loaded.Contains(soundId)) return 0;
            Played.Add(soundId);
            return Played.Count;
        }
    }
}
