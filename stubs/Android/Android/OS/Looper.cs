// Stand-in for Android.OS Looper, MessageQueue, Message, Handler and HandlerThread of the phone:
// each looper thread runs the messages queued for it in time order, one at a time.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// Each thread that calls Prepare gets one Looper with its own MessageQueue. Handlers bound to
    /// it queue messages by due time. Loop takes them out one at a time and hands each to its
    /// target's DispatchMessage until Next returns null after Quit. HandlerThread starts a thread
    /// that does this and hands its looper out once made.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        [ThreadStatic] static Looper current;
        static Looper main;

        /// <summary>Called with an exception thrown by a message on a looper thread other than the main one.</summary>
        internal static Action<System.Exception> UncaughtException;

        Looper()
        {
            Queue = new MessageQueue();
            Thread = Thread.CurrentThread;
        }

        public Thread Thread { get; }

        public MessageQueue Queue { get; }

        public bool IsCurrentThread => Thread == Thread.CurrentThread;

        public static Looper MainLooper => main;

        public static Looper MyLooper() => current;

        public static MessageQueue MyQueue() => current?.Queue;

        public static void Prepare()
        {
            if (current != null)
                throw new Java.Lang.RuntimeException("Only one Looper may be created per thread");
            current = new Looper();
        }

        public static void PrepareMainLooper()
        {
            Prepare();
            main = current;
        }

        /// <summary>Runs the queue of this thread's looper until it is told to quit.</summary>
        public static void Loop()
        {
            var me = current ?? throw new Java.Lang.RuntimeException("No Looper; Looper.Prepare() wasn't called on this thread.");
            while (true)
            {
                Message msg = me.Queue.Next();
                if (msg == null)
                    return;
                // Unlike Android, where an exception thrown by a message leaves Loop, here on a
                // looper other than the main one with UncaughtException set the exception goes to
                // that callback and the loop ends.
                if (me == main || UncaughtException == null)
                {
                    msg.Target.DispatchMessage(msg);
                }
                else
                {
                    try
                    {
                        msg.Target.DispatchMessage(msg);
                    }
                    catch (System.Exception e)
                    {
                        UncaughtException(e);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Android refuses to quit the main looper and throws; this stub quits it like any other.
        /// </summary>
        public void Quit() => Queue.Quit(false);

        public void QuitSafely() => Queue.Quit(true);

        public override string ToString() => "Looper (" + Thread.Name + ", tid " + Thread.ManagedThreadId + ")";
    }

    public sealed class MessageQueue : Java.Lang.Object
    {
        public interface IIdleHandler
        {
            /// <summary>Runs when the queue has no message due; false removes the handler.</summary>
            bool QueueIdle();
        }

        readonly object gate = new object();
        readonly List<Message> messages = new List<Message>();
        readonly List<IIdleHandler> idleHandlers = new List<IIdleHandler>();
        long sequence;
        bool quitting;
        bool dispatching;

        /// <summary>
        /// Uptime is Environment.TickCount kept to 31 bits here, not the phone's
        /// SystemClock.uptimeMillis.
        /// </summary>
        static long Now => Environment.TickCount & 0x7fffffffL;

        internal static long UptimeMillis() => Now;

        public void AddIdleHandler(IIdleHandler handler)
        {
            lock (gate) idleHandlers.Add(handler);
        }

        public void RemoveIdleHandler(IIdleHandler handler)
        {
            lock (gate) idleHandlers.Remove(handler);
        }

        /// <summary>True when no message is due and none is being run.</summary>
        public bool IsIdle
        {
            get
            {
                lock (gate)
                    return !dispatching && (messages.Count == 0 || messages[0].When > Now);
            }
        }

        internal bool Enqueue(Message msg, long when)
        {
            lock (gate)
            {
                if (quitting)
                    return false;
                msg.When = when;
                msg.Sequence = ++sequence;
                int i = messages.Count;
                while (i > 0 && (messages[i - 1].When > when))
                    i--;
                messages.Insert(i, msg);
                Monitor.PulseAll(gate);
                return true;
            }
        }

        internal void Remove(Handler h, Action callback, int? what, object token)
        {
            // Matching by what skips messages that carry a posted action, where Android matches
            // those too (they have what 0).
            lock (gate)
                messages.RemoveAll(m => m.Target == h && (callback == null || m.Callback == callback)
                                        && (what == null || (m.Callback == null && m.What == what)) && (token == null || m.Obj == token));
        }

        internal bool Has(Handler h, int what)
        {
            lock (gate)
                return messages.Exists(m => m.Target == h && m.Callback == null && m.What == what);
        }

        internal Message Next()
        {
            bool ranIdle = false;
            while (true)
            {
                List<IIdleHandler> idle = null;
                lock (gate)
                {
                    dispatching = false;
                    while (true)
                    {
                        if (quitting && (messages.Count == 0 || !safeQuit))
                            return null;
                        if (messages.Count > 0 && messages[0].When <= Now)
                        {
                            var m = messages[0];
                            messages.RemoveAt(0);
                            dispatching = true;
                            return m;
                        }
                        if (!ranIdle && idleHandlers.Count > 0)
                        {
                            idle = new List<IIdleHandler>(idleHandlers);
                            break;
                        }
                        int wait = messages.Count > 0 ? (int)Math.Max(1, messages[0].When - Now) : Timeout.Infinite;
                        Monitor.Wait(gate, wait);
                        ranIdle = false;
                    }
                }
                ranIdle = true;
                foreach (var h in idle)
                {
                    if (!h.QueueIdle())
                        RemoveIdleHandler(h);
                }
            }
        }

        bool safeQuit;

        internal void Quit(bool safe)
        {
            lock (gate)
            {
                quitting = true;
                safeQuit = safe;
                if (!safe)
                    messages.Clear();
                else
                    messages.RemoveAll(m => m.When > Now);
                Monitor.PulseAll(gate);
            }
        }
    }

    public sealed class Message : Java.Lang.Object
    {
        Bundle data;

        public int What { get; set; }
        public int Arg1 { get; set; }
        public int Arg2 { get; set; }
        public Java.Lang.Object Obj { get; set; }
        public Handler Target { get; set; }
        public Messenger ReplyTo { get; set; }
        public long When { get; internal set; }
        internal long Sequence { get; set; }
        internal Action Callback { get; set; }

        public Bundle Data
        {
            get => data ?? (data = new Bundle());
            set => data = value;
        }

        public Bundle PeekData() => data;

        public static Message Obtain() => new Message();

        public static Message Obtain(Handler h) => new Message { Target = h };

        public static Message Obtain(Handler h, int what) => new Message { Target = h, What = what };

        public static Message Obtain(Handler h, int what, Java.Lang.Object obj) => new Message { Target = h, What = what, Obj = obj };

        public static Message Obtain(Handler h, int what, int arg1, int arg2) => new Message { Target = h, What = what, Arg1 = arg1, Arg2 = arg2 };

        public void SendToTarget() => Target.SendMessage(this);
    }

    public class Handler : Java.Lang.Object
    {
        public interface ICallback
        {
            bool HandleMessage(Message msg);
        }

        readonly ICallback callback;
        readonly Action<Message> handler;

        public Handler() : this(Looper.MyLooper() ?? throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()"))
        {
        }

        public Handler(Looper looper)
        {
            Looper = looper ?? throw new ArgumentNullException(nameof(looper));
        }

        public Handler(Looper looper, ICallback callback) : this(looper)
        {
            this.callback = callback;
        }

        public Handler(Action<Message> handler) : this()
        {
            this.handler = handler;
        }

        public Handler(Looper looper, Action<Message> handler) : this(looper)
        {
            this.handler = handler;
        }

        public Looper Looper { get; }

        public virtual void HandleMessage(Message msg)
        {
            handler?.Invoke(msg);
        }

        public virtual void DispatchMessage(Message msg)
        {
            if (msg.Callback != null)
            {
                msg.Callback();
                return;
            }
            if (callback != null && callback.HandleMessage(msg))
                return;
            HandleMessage(msg);
        }

        public Message ObtainMessage(int what) => Message.Obtain(this, what);

        public bool Post(Action action) => PostAtTime(action, MessageQueue.UptimeMillis());

        public bool PostDelayed(Action action, long delayMillis) => PostAtTime(action, MessageQueue.UptimeMillis() + Math.Max(0, delayMillis));

        public bool PostAtTime(Action action, long uptimeMillis)
        {
            var msg = Message.Obtain(this);
            msg.Callback = action;
            return Looper.Queue.Enqueue(msg, uptimeMillis);
        }

        public bool SendMessage(Message msg) => SendMessageDelayed(msg, 0);

        public bool SendMessageDelayed(Message msg, long delayMillis)
        {
            msg.Target = this;
            return Looper.Queue.Enqueue(msg, MessageQueue.UptimeMillis() + Math.Max(0, delayMillis));
        }

        public bool SendEmptyMessage(int what) => SendMessage(Message.Obtain(this, what));

        public bool SendEmptyMessageDelayed(int what, long delayMillis) => SendMessageDelayed(Message.Obtain(this, what), delayMillis);

        public bool HasMessages(int what) => Looper.Queue.Has(this, what);

        public void RemoveCallbacks(Action action) => Looper.Queue.Remove(this, action, null, null);

        public void RemoveMessages(int what) => Looper.Queue.Remove(this, null, what, null);

        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => Looper.Queue.Remove(this, null, null, token);
    }

    public class HandlerThread : Java.Lang.Thread
    {
        readonly ManualResetEventSlim prepared = new ManualResetEventSlim(false);
        Looper looper;

        public HandlerThread(string name) : base(name)
        {
        }

        /// <summary>
        /// The priority is ignored here; Android sets it on the thread.
        /// </summary>
        public HandlerThread(string name, int priority) : base(name)
        {
        }

        protected virtual void OnLooperPrepared()
        {
        }

        public override void Run()
        {
            Looper.Prepare();
            looper = Looper.MyLooper();
            prepared.Set();
            OnLooperPrepared();
            Looper.Loop();
        }

        /// <summary>The thread's looper; waits for the thread to have made it.</summary>
        public Looper Looper
        {
            get
            {
                // Android gives null for any thread that is not alive; this still gives the looper
                // of a thread that has ended.
                if (!IsAlive && looper == null)
                    return null;
                prepared.Wait();
                return looper;
            }
        }

        public bool Quit()
        {
            var l = Looper;
            if (l == null)
                return false;
            l.Quit();
            return true;
        }

        public bool QuitSafely()
        {
            var l = Looper;
            if (l == null)
                return false;
            l.QuitSafely();
            return true;
        }
    }
}

namespace Java.Lang
{
    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    /// <summary>A Java thread over a background .NET thread.</summary>
    public class Thread : Object
    {
        readonly System.Threading.Thread thread;
        readonly Action body;

        public Thread(string name)
        {
            // Java threads are not daemons by default, but this .NET thread is a background
            // thread, so it does not keep the program running.
            thread = new System.Threading.Thread(() => Run()) { Name = name, IsBackground = true };
        }

        public Thread(Action body) : this("Thread-" + System.Threading.Interlocked.Increment(ref count))
        {
            this.body = body;
        }

        static int count;

        public string Name => thread.Name;

        public bool IsAlive => thread.IsAlive;

        public void Start() => thread.Start();

        public virtual void Run() => body?.Invoke();

        public void Join() => thread.Join();
    }
}
