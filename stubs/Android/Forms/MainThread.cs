// Stands in for Android's main (UI) thread and its looper: one thread runs posted work, timers and idle handlers, and tells when the app is idle.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class MainThread : SynchronizationContext
    {
        static MainThread current;

        readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        readonly AutoResetEvent signal = new AutoResetEvent(false);
        readonly List<Timer> timers = new List<Timer>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly Thread thread;
        volatile bool stopped;
        volatile bool busy;
        long lastWork;
        long nextTimer = long.MaxValue;
        int operations;

        class Timer
        {
            public long Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        MainThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
        }

        // The looper of the running app.
        public static MainThread Current => current;

        // Runs after each batch of work once the queue is empty (like Android's IdleHandler).
        public event Action Idle;

        public static bool IsMainThread => current != null && Thread.CurrentThread == current.thread;

        // Starts a new main thread; the one of an app started before stops.
        public static MainThread Start()
        {
            HttpWatch.Start();
            current?.Stop();
            var looper = new MainThread();
            current = looper;
            looper.thread.Start();
            return looper;
        }

        public void Stop()
        {
            stopped = true;
            signal.Set();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        // An async void method started on this thread is running.
        public override void OperationStarted()
        {
            Interlocked.Increment(ref operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
        }

        public void Post(Action action)
        {
            if (stopped)
            {
                return;
            }
            queue.Enqueue(action);
            signal.Set();
        }

        // Runs the action on the main thread and waits for it.
        public void Invoke(Action action)
        {
            Invoke<object>(() => { action(); return null; });
        }

        public T Invoke<T>(Func<T> func)
        {
            if (Thread.CurrentThread == thread)
            {
                return func();
            }
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim(false))
            {
                Post(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                while (!done.Wait(100))
                {
                    if (stopped)
                    {
                        throw new InvalidOperationException("El hilo principal terminó.");
                    }
                }
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Post(() =>
            {
                timers.Add(new Timer { Due = clock.ElapsedMilliseconds + (long)interval.TotalMilliseconds, Interval = interval, Callback = callback });
            });
        }

        // Waits until no work is queued or running, no timer is due, no HTTP request is in flight and the
        // thread has been quiet for a while. Async void handlers still running (waiting on an alert, a page
        // or the camera) hold it only up to a longer quiet spell. Gives up after maxWait.
        public void WaitIdle(TimeSpan maxWait, Func<bool> waitingOnUser = null)
        {
            const long quiet = 150;
            const long longQuiet = 1500;
            var limit = Stopwatch.StartNew();
            while (limit.Elapsed < maxWait && !stopped)
            {
                Thread.Sleep(20);
                long now = clock.ElapsedMilliseconds;
                long idleFor = now - Interlocked.Read(ref lastWork);
                if (busy || !queue.IsEmpty || HttpWatch.InFlight > 0 || Interlocked.Read(ref nextTimer) <= now + quiet || idleFor < quiet)
                {
                    continue;
                }
                if (Volatile.Read(ref operations) > 0 && idleFor < longQuiet && !(waitingOnUser?.Invoke() ?? false))
                {
                    continue;
                }
                return;
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (!stopped)
            {
                bool worked = false;
                while (!stopped && queue.TryDequeue(out var action))
                {
                    Run(action);
                    worked = true;
                }
                if (stopped)
                {
                    break;
                }
                worked |= RunTimers();
                if (worked)
                {
                    Run(() => Idle?.Invoke());
                    continue;
                }
                long next = Interlocked.Read(ref nextTimer);
                signal.WaitOne(next == long.MaxValue ? Timeout.Infinite : (int)Math.Min(Math.Max(next - clock.ElapsedMilliseconds, 1), int.MaxValue));
            }
        }

        void Run(Action action)
        {
            busy = true;
            try
            {
                action();
            }
            catch (Exception e)
            {
                // An unhandled exception on Android's main thread ends the app; here it is printed and the
                // thread goes on, so the screen shows where the app stands.
                Console.Out.WriteLine($"[excepción] {e.GetType().Name}: {e.Message}");
                Console.Error.WriteLine(e);
            }
            finally
            {
                Interlocked.Exchange(ref lastWork, clock.ElapsedMilliseconds);
                busy = false;
            }
        }

        bool RunTimers()
        {
            bool ran = false;
            long now = clock.ElapsedMilliseconds;
            foreach (var timer in timers.ToArray())
            {
                if (timer.Due > now)
                {
                    continue;
                }
                bool again = false;
                Run(() => again = timer.Callback());
                ran = true;
                if (again)
                {
                    timer.Due = clock.ElapsedMilliseconds + (long)timer.Interval.TotalMilliseconds;
                }
                else
                {
                    timers.Remove(timer);
                }
            }
            long next = long.MaxValue;
            foreach (var timer in timers)
            {
                next = Math.Min(next, timer.Due);
            }
            Interlocked.Exchange(ref nextTimer, next);
            return ran;
        }
    }
}
