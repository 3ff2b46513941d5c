// Stand-in for Mono.Android (Android.OS): the main looper thread with its SynchronizationContext,
// Handler, Bundle and the Vibrator service.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Android.Host;

namespace Android.OS
{
    public sealed class Looper
    {
        static readonly Lazy<Looper> main = new Lazy<Looper>(() => new Looper());
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int pending;

        Looper()
        {
            // The main looper is a background thread started on first use, unlike Android, where
            // it is the thread the process starts on.
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static Looper MainLooper => main.Value;
        internal bool IsCurrent => Thread.CurrentThread == thread;
        internal bool IsIdle => Volatile.Read(ref pending) == 0;

        internal void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            queue.Add(action);
        }

        internal void PostDelayed(Action action, long ms) => Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, ms))).ContinueWith(_ => Post(action));

        void Loop()
        {
            var context = new LoopContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                SynchronizationContext.SetSynchronizationContext(context);
                try { action(); }
                catch (Exception e) { Device.Fail(e); }
                finally { Interlocked.Decrement(ref pending); }
            }
        }

        sealed class LoopContext : SynchronizationContext
        {
            readonly Looper looper;
            public LoopContext(Looper looper) { this.looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Device.Run(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler
    {
        readonly Looper looper;
        public Handler(Looper looper) { this.looper = looper; }
        public bool Post(Action action) { looper.Post(action); return true; }
    }

    public class Bundle { }

    public class Vibrator
    {
        public long VibratedMs { get; private set; }
        /// <summary>
        /// Only adds up the milliseconds asked for; nothing vibrates.
        /// </summary>
        public void Vibrate(long milliseconds) => VibratedMs += milliseconds;
    }
}
