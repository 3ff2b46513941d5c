// Stand-in for Mono.Android (Android.Media): players that keep their state and make no sound.
using Android.Content;
using Android.Host;
using Android.OS;
using System;
using System.Collections.Generic;

namespace Android.Media
{
    public enum Stream { Music = 3 }

    public class MediaPlayer
    {
        enum State { Prepared, Started, Paused, Stopped, Error, Released }
        State state;

        public static MediaPlayer Create(Context context, int resid)
        {
            AppResources.File(resid);
            return new MediaPlayer();
        }

        public bool Looping { get; set; }
        public bool IsPlaying => state == State.Started;

        // As on Android, a call in the wrong state does not throw but leaves the player in its error state.
        public void Start() => state = Usable() == State.Stopped || state == State.Error ? State.Error : State.Started;
        public void Pause() => state = Usable() == State.Started || state == State.Paused ? State.Paused : State.Error;
        public void Stop() => state = Usable() == State.Error ? State.Error : State.Stopped;
        public void Release() => state = State.Released;

        // A released player throws, as Android's IllegalStateException.
        State Usable() => state == State.Released ? throw new InvalidOperationException("The player was released.") : state;
    }

    public class SoundPool
    {
        int samples;
        bool released;

        public SoundPool(int maxStreams, Stream streamType, int srcQuality) { }

        public List<int> Loaded { get; } = new List<int>();
        public List<int> Played { get; } = new List<int>();
        public event EventHandler<LoadCompleteEventArgs> LoadComplete;

        // As on Android, a sample loads in the background: it plays only after LoadComplete.
        public int Load(Context context, int resId, int priority)
        {
            AppResources.File(resId);
            int sampleId = ++samples;
            Looper.MainLooper.Post(() =>
            {
                if (released) return;
                Loaded.Add(sampleId);
                LoadComplete?.Invoke(this, new LoadCompleteEventArgs(sampleId, 0));
            });
            return sampleId;
        }

        public int Play(int soundId, float leftVolume, float rightVolume, int priority, int loop, float rate)
        {
            if (!Loaded.Contains(soundId)) return 0;
            Played.Add(soundId);
            return Played.Count;
        }

        // A released pool plays nothing.
        public void Release()
        {
            released = true;
            Loaded.Clear();
        }

        public class LoadCompleteEventArgs : EventArgs
        {
            public LoadCompleteEventArgs(int sampleId, int status) { SampleId = sampleId; Status = status; }
            public int SampleId { get; }
            public int Status { get; }
        }
    }
}
