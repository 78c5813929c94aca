// Plain stand-in for Android's main looper (Android.OS.Looper), written from the
// Droid code's callers and the other stand-ins. One thread runs a queue of timed messages and
// owns a SynchronizationContext, so that awaits started on it come back to it. MainLoop is the
// stand-in's own door for the launcher and for tests: prepare the loop, run it until the app
// quits, post work, run code on it and wait, pump until a condition holds.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    public sealed class Looper
    {
        [ThreadStatic]
        private static Looper current;
        private static Looper main;
        private static readonly object mainSync = new object();

        private readonly object sync = new object();
        // Sorted by due time, then by order of posting.
        private readonly List<Message> queue = new List<Message>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private long sequence;
        private bool quit;

        private sealed class Message
        {
            public long Due;
            public long Sequence;
            public Action Action;
        }

        private Looper()
        {
            Thread = Thread.CurrentThread;
            SynchronizationContext = new LooperSynchronizationContext(this);
        }

        public static Looper MainLooper
        {
            get { lock (mainSync) return main; }
        }

        public static Looper MyLooper()
        {
            return current != null && !current.HasQuit ? current : null;
        }

        /// <summary>Makes a looper for the calling thread (one a thread).</summary>
        public static void Prepare()
        {
            if (MyLooper() != null)
                throw new InvalidOperationException("Only one Looper may be created per thread");
            current = new Looper();
        }

        /// <summary>Makes the calling thread's looper the main one (the app's UI thread).</summary>
        public static void PrepareMainLooper()
        {
            lock (mainSync)
            {
                if (main != null && !main.HasQuit)
                    throw new InvalidOperationException("The main Looper has already been prepared.");
                Prepare();
                main = current;
            }
            SynchronizationContext.SetSynchronizationContext(main.SynchronizationContext);
        }

        public Thread Thread { get; }

        public bool IsCurrentThread => Thread == Thread.CurrentThread;

        public bool HasQuit
        {
            get { lock (sync) return quit; }
        }

        internal SynchronizationContext SynchronizationContext { get; }

        public void Quit()
        {
            lock (sync)
            {
                quit = true;
                queue.Clear();
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>False when the looper has quit (the message is dropped, as on Android).</summary>
        internal bool Enqueue(Action action, long delayMillis)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            lock (sync)
            {
                if (quit)
                    return false;
                var message = new Message
                {
                    Due = clock.ElapsedMilliseconds + Math.Max(0, delayMillis),
                    Sequence = sequence++,
                    Action = action
                };
                var i = queue.Count;
                while (i > 0 && queue[i - 1].Due > message.Due)
                    i--;
                queue.Insert(i, message);
                Monitor.PulseAll(sync);
                return true;
            }
        }

        /// <summary>
        /// Runs messages on the calling thread (the looper's) until it quits, or until
        /// <paramref name="until"/> holds (checked between messages and at least every 10 ms),
        /// or until the timeout passes. Returns whether the condition holds (true on quit when
        /// there is no condition).
        /// </summary>
        internal bool Run(Func<bool> until, TimeSpan timeout)
        {
            if (!IsCurrentThread)
                throw new InvalidOperationException("A looper runs only on its own thread.");
            long deadline = timeout == Timeout.InfiniteTimeSpan
                ? long.MaxValue
                : clock.ElapsedMilliseconds + (long)timeout.TotalMilliseconds;
            while (true)
            {
                if (until != null && until())
                    return true;
                Message next = null;
                bool stop = false;
                lock (sync)
                {
                    var now = clock.ElapsedMilliseconds;
                    if (quit || now >= deadline)
                        stop = true;
                    else if (queue.Count > 0 && queue[0].Due <= now)
                    {
                        next = queue[0];
                        queue.RemoveAt(0);
                    }
                    else
                    {
                        long wait = deadline - now;
                        if (queue.Count > 0)
                            wait = Math.Min(wait, queue[0].Due - now);
                        if (until != null)
                            wait = Math.Min(wait, 10);
                        Monitor.Wait(sync, (int)Math.Min(wait, int.MaxValue));
                    }
                }
                if (stop)
                    return until == null ? HasQuit : until();
                if (next != null)
                    Dispatch(next.Action);
            }
        }

        private void Dispatch(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
            try
            {
                action();
            }
            catch (Exception e)
            {
                MainLoop.ReportUnhandled(e);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous ?? SynchronizationContext);
            }
        }
    }

    internal sealed class LooperSynchronizationContext : SynchronizationContext
    {
        private readonly Looper looper;

        public LooperSynchronizationContext(Looper looper)
        {
            this.looper = looper;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            looper.Enqueue(() => d(state), 0);
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread)
                d(state);
            else
                MainLoop.Invoke(looper, () => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }

    /// <summary>
    /// The stand-in's own handle on the main loop (not an Android API). The launcher prepares
    /// it on its thread and runs it until the app quits; tests may do the same, or Start it on
    /// a thread of its own and then Invoke code on it and PumpUntil a condition holds.
    /// </summary>
    public static class MainLoop
    {
        private static readonly object sync = new object();
        private static readonly List<Exception> unhandled = new List<Exception>();

        /// <summary>The main looper, while it has not quit.</summary>
        public static Looper Looper
        {
            get
            {
                var looper = Looper.MainLooper;
                return looper != null && !looper.HasQuit ? looper : null;
            }
        }

        public static bool IsPrepared => Looper != null;

        /// <summary>True on the main loop's thread.</summary>
        public static bool IsMainThread => Looper?.IsCurrentThread == true;

        /// <summary>
        /// Makes the calling thread the main loop's (nothing to do when it already is). Run it
        /// with Run, or pump it with PumpUntil / Pump.
        /// </summary>
        public static void Prepare()
        {
            lock (sync)
            {
                if (IsMainThread)
                    return;
                Looper.PrepareMainLooper();
            }
        }

        /// <summary>Runs the main loop on the calling thread (the prepared one) until Quit.</summary>
        public static void Run()
        {
            var looper = Looper ?? throw new InvalidOperationException("Prepare the main loop first.");
            looper.Run(null, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Starts the main loop on a background thread of its own and returns once it runs
        /// (nothing to do when a main loop is running; after a quit it starts a new one).
        /// </summary>
        public static void Start()
        {
            lock (sync)
            {
                if (IsPrepared)
                    return;
                using (var ready = new ManualResetEventSlim())
                {
                    var thread = new Thread(() =>
                    {
                        Looper.PrepareMainLooper();
                        var looper = Looper.MyLooper();
                        ready.Set();
                        looper.Run(null, Timeout.InfiniteTimeSpan);
                    })
                    {
                        IsBackground = true,
                        Name = "Main loop"
                    };
                    thread.Start();
                    ready.Wait();
                }
            }
        }

        /// <summary>The main looper, started on its own thread on first use; once quit, it stays quit.</summary>
        internal static Looper EnsureLooper()
        {
            lock (sync)
            {
                if (Looper.MainLooper == null)
                    Start();
                return Looper.MainLooper;
            }
        }

        /// <summary>Stops the main loop; Run returns and later posts are dropped.</summary>
        public static void Quit()
        {
            Looper?.Quit();
        }

        /// <summary>
        /// Queues work on the main loop (starting one on its own thread if none was ever
        /// prepared); once the loop has quit, the work is dropped.
        /// </summary>
        public static void Post(Action action)
        {
            EnsureLooper().Enqueue(action, 0);
        }

        public static void PostDelayed(Action action, TimeSpan delay)
        {
            EnsureLooper().Enqueue(action, (long)delay.TotalMilliseconds);
        }

        /// <summary>
        /// Runs <paramref name="action"/> on the main loop and waits for it; its exception is
        /// thrown here. On the loop's thread it runs at once. Throws InvalidOperationException
        /// when the loop has quit.
        /// </summary>
        public static void Invoke(Action action)
        {
            Invoke(EnsureLooper(), action);
        }

        public static T Invoke<T>(Func<T> func)
        {
            return Invoke(EnsureLooper(), func);
        }

        /// <summary>
        /// Starts <paramref name="func"/> on the main loop; the task ends when the async work
        /// it started there ends. Don't block the loop's own thread on it: use PumpUntil.
        /// </summary>
        public static Task InvokeAsync(Func<Task> func)
        {
            return InvokeAsync(async () => { await func(); return true; });
        }

        public static Task<T> InvokeAsync<T>(Func<Task<T>> func)
        {
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try
                {
                    tcs.TrySetResult(await func());
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                }
            });
            return tcs.Task;
        }

        private static T Invoke<T>(Looper looper, Func<T> func)
        {
            T result = default(T);
            Invoke(looper, () => { result = func(); });
            return result;
        }

        internal static void Invoke(Looper looper, Action action)
        {
            if (looper.IsCurrentThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                bool posted = looper.Enqueue(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, 0);
                while (!posted || !done.Wait(50))
                {
                    if (!posted || looper.HasQuit)
                        throw new InvalidOperationException("The main loop has quit.");
                }
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Waits until <paramref name="condition"/>, evaluated on the main loop, holds or the
        /// timeout passes; returns whether it holds. On the loop's thread it runs the loop's
        /// messages meanwhile; from another thread it checks every 10 ms while the loop runs.
        /// Once the loop has quit, the condition is checked once, here.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition, TimeSpan timeout)
        {
            var looper = EnsureLooper();
            if (looper.IsCurrentThread)
                return looper.Run(condition, timeout);
            var watch = Stopwatch.StartNew();
            while (true)
            {
                if (looper.HasQuit)
                    return condition();
                try
                {
                    if (Invoke(looper, condition))
                        return true;
                }
                catch (InvalidOperationException) when (looper.HasQuit)
                {
                    return condition();
                }
                if (watch.Elapsed >= timeout)
                    return false;
                Thread.Sleep(10);
            }
        }

        /// <summary>Runs the loop for the given time (on its thread), or waits that long.</summary>
        public static void PumpFor(TimeSpan time)
        {
            PumpUntil(() => false, time);
        }

        /// <summary>Exceptions that escaped work on the main loop (each is also printed).</summary>
        public static IReadOnlyList<Exception> UnhandledExceptions
        {
            get { lock (unhandled) return unhandled.ToArray(); }
        }

        public static void ClearUnhandledExceptions()
        {
            lock (unhandled)
                unhandled.Clear();
        }

        internal static void ReportUnhandled(Exception e)
        {
            lock (unhandled)
                unhandled.Add(e);
            var at = e.StackTrace?.Split('\n')[0].Trim();
            Console.WriteLine($"MainLoop: unhandled {e.GetType().FullName}: {OneLineText(e.Message)}" +
                (string.IsNullOrEmpty(at) ? "" : " (" + at + ")"));
        }

        /// <summary>The text on one line: each line break becomes the two characters \n.</summary>
        public static string OneLineText(string text)
        {
            return (text ?? "").Replace("\r", "").Replace("\n", "\\n");
        }
    }
}
