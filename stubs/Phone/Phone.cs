// Stand-in for the phone itself (there is no Android here): the main thread the app runs on, what the app
// hands over to the phone (links, SMS, calls, e-mail, share, maps, notifications, brightness), the dialogs
// it puts to the user and the loading indicator. The stand-in libraries write here; the device (stubs/Device)
// and the tests read it and answer the dialogs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace StandIn
{
    public class PhoneDialog
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string[] Buttons { get; set; }
        internal TaskCompletionSource<string> Answered = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        public override string ToString() => $"{Title}: {Message} [{string.Join("] [", Buttons)}]";
    }

    public static class Phone
    {
        static readonly object gate = new object();
        static readonly List<string> handed = new List<string>();
        static readonly List<PhoneDialog> dialogs = new List<PhoneDialog>();
        static int busy;

        /// <summary>The phone's main (UI) thread; null until the device starts it (then work runs inline).</summary>
        public static MainLoop Main { get; set; }

        /// <summary>Folder for the phone's files (preferences, cache, contacts); environment variable JALDETIX_PHONE_DIR.</summary>
        public static string DataFolder
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("JALDETIX_PHONE_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "JaldeTix.Phone");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static float Brightness { get; set; } = 0.5f;
        public static string Loading { get; set; }

        /// <summary>Something the app handed over to the phone: "link URL", "sms NUMBER: BODY", "call NUMBER", ...</summary>
        public static void Hand(string what)
        {
            lock (gate) handed.Add(what);
        }

        public static IReadOnlyList<string> Handed { get { lock (gate) return handed.ToList(); } }

        /// <summary>Returns and forgets what was handed over since the last call.</summary>
        public static IReadOnlyList<string> TakeHanded()
        {
            lock (gate) { var l = handed.ToList(); handed.Clear(); return l; }
        }

        /// <summary>Puts a question to the user; completes with the text of the button the user answers.</summary>
        public static Task<string> Ask(string title, string message, params string[] buttons)
        {
            var d = new PhoneDialog { Title = title, Message = message, Buttons = buttons.Where(b => !string.IsNullOrEmpty(b)).ToArray() };
            lock (gate) dialogs.Add(d);
            return d.Answered.Task;
        }

        public static IReadOnlyList<PhoneDialog> Dialogs { get { lock (gate) return dialogs.ToList(); } }

        /// <summary>Answers the newest open dialog that has that button; false when none has it.</summary>
        public static bool Answer(string button)
        {
            PhoneDialog d;
            lock (gate)
            {
                d = dialogs.LastOrDefault(x => x.Buttons.Any(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase)));
                if (d == null) return false;
                dialogs.Remove(d);
            }
            var text = d.Buttons.First(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
            Run(() => d.Answered.TrySetResult(text));
            return true;
        }

        /// <summary>Runs an action on the main thread (inline when there is none or when already on it).</summary>
        public static void Run(Action action)
        {
            var main = Main;
            if (main == null || main.IsCurrent) action();
            else main.Post(_ => action(), null);
        }

        public static Task RunAsync(Func<Task> action)
        {
            var main = Main;
            if (main == null || main.IsCurrent) return action();
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            main.Post(async _ =>
            {
                try { await action(); tcs.TrySetResult(true); }
                catch (Exception ex) { tcs.TrySetException(ex); }
            }, null);
            return tcs.Task;
        }

        /// <summary>Counts work in flight outside the main thread (HTTP requests), so the device knows when the app is idle.</summary>
        public static IDisposable Busy()
        {
            Interlocked.Increment(ref busy);
            return new Done();
        }

        public static bool IsBusy => Volatile.Read(ref busy) > 0;

        class Done : IDisposable
        {
            int done;
            public void Dispose() { if (Interlocked.Exchange(ref done, 1) == 0) Interlocked.Decrement(ref busy); }
        }
    }

    /// <summary>A single-threaded message loop that plays the phone's main thread.</summary>
    public class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        int pending;
        long lastActivity = Environment.TickCount64;
        static readonly Delays delays = new Delays();

        public MainLoop()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref pending);
            queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) { d(state); return; }
            var done = new ManualResetEventSlim();
            Exception error = null;
            Post(s => { try { d(s); } catch (Exception ex) { error = ex; } finally { done.Set(); } }, state);
            done.Wait();
            if (error != null) throw error;
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Unhandled errors of the app's code on the main thread (as Android would show them in its log).</summary>
        public event Action<Exception> Error;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (d, state) in queue.GetConsumingEnumerable())
            {
                try { d(state); }
                catch (Exception ex)
                {
                    if (Error != null) Error(ex); else Console.Error.WriteLine(ex);
                }
                finally
                {
                    Interlocked.Exchange(ref lastActivity, Environment.TickCount64);
                    Interlocked.Decrement(ref pending);
                }
            }
        }

        /// <summary>Waits until the main thread has nothing to do, no request is in flight and nothing moved for a while (the app waits up to half a second before some popups).</summary>
        public bool WaitIdle(int timeoutMs = 30000, int quietMs = 600)
        {
            var end = Environment.TickCount64 + timeoutMs;
            while (Environment.TickCount64 < end)
            {
                if (Volatile.Read(ref pending) == 0 && !Phone.IsBusy && !delays.Pending &&
                    Environment.TickCount64 - Interlocked.Read(ref lastActivity) >= quietMs)
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>The app's Task.Delay waits in progress (as the runtime's TPL event source reports them); the phone waits out those under 5 s.</summary>
        sealed class Delays : EventListener
        {
            readonly ConcurrentDictionary<int, long> started = new ConcurrentDictionary<int, long>();
            long lastEnd;
            public bool Pending => Environment.TickCount64 - Interlocked.Read(ref lastEnd) < 200 || started.Values.Any(t => Environment.TickCount64 - t < 5000); // and a moment for what follows a delay to start

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Threading.Tasks.TplEventSource") EnableEvents(source, EventLevel.Informational, (EventKeywords)8); // AsyncCausalityOperation
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "TraceOperationBegin" && (e.Payload[1] as string) == "Task.Delay") started[(int)e.Payload[0]] = Environment.TickCount64;
                else if (e.EventName == "TraceOperationEnd" && started.TryRemove((int)e.Payload[0], out _)) Interlocked.Exchange(ref lastEnd, Environment.TickCount64);
            }
        }
    }
}
