/*
 * Runs a subclass's task on its own named background thread and reports its lifecycle to
 * subscribers through typed events. Launch clears the Terminating flag and starts Execute, which
 * raises start, calls ExecuteTask, then raises finish, abort or fail. Progress, Message and Dialog
 * let the task report to listeners while it runs, and Dialog blocks the task until some listener
 * closes the form. Terminate sets the shared Terminating flag, which Idle and the task can poll,
 * and aborts the thread if it does not stop in time.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using Selvinex.GUI;

namespace Selvinex.Common {
    abstract partial class TaskThread {
        protected internal DebugLogger logger;
        protected IListener listener;
        Thread thread;

        bool running, terminating;
        object tag;

        /// <summary>
        /// The listener passed here is kept in the field and subscribed to all seven events; a null
        /// listener leaves only the no-op default handlers.
        /// </summary>
        protected TaskThread(IListener listener) {
            logger = new DebugLogger(this);
            if (listener != null)
                Subscribe(this.listener = listener);
        }

        #region Properties

        public bool Running { get { return running; } private set { running = value; } }
        public bool Terminating { get { return terminating; } protected set { terminating = value; } }
        public object Tag { get { return tag; } set { tag = value; } }

        #endregion

        #region ThreadManagement

        /// <summary>
        /// Each call makes a new thread and resets Terminating, so a task that was terminated can
        /// be launched again.
        /// </summary>
        public void Launch() {
            Terminating = false;
            thread = new Thread(Execute);
            thread.Name = GetType().Name;
            thread.Start();
        }

        /// <summary>
        /// Waits up to timeout milliseconds for the task to see Terminating and return; if it has
        /// not, the thread is aborted, and Execute turns that into an abort event.
        /// </summary>
        public void Terminate(int timeout) {
            Terminating = true;
            if (thread != null) {
                if (!thread.Join(timeout)) {
                    thread.Abort();
                }
            }
        }

        /// <summary>
        /// Sleeps in short slices so that Terminate can cut the wait short; a delay of 5000 gives
        /// 50 ms slices, and the slice never exceeds one second.
        /// </summary>
        public void Idle(int delay) {
            DateTime until = DateTime.Now.AddMilliseconds(delay);
            while (until > DateTime.Now && !Terminating) {
                Thread.Sleep(Math.Min(delay / 100, 1000));
            }
        }

        /// <summary>
        /// OnFinish is raised only when ExecuteTask returns normally. Any other exception from it
        /// is reported through OnFail instead.
        /// </summary>
        void Execute() {
            Running = true;
            try {
                OnStart(new StartEvent(this));
                ExecuteTask();
                OnFinish(new FinishEvent(this));
            } catch (ThreadAbortException) {
                // Cancels the pending re-raise of the abort, so the thread runs on to clear
                // Running and then ends.
                Thread.ResetAbort();
                OnAbort(new AbortEvent(this));
            } catch (Exception exception) {
                OnFail(new FailEvent(this, exception));
            }
            Running = false;
        }

        #endregion

        #region ThreadEvents

        /// <summary>
        /// Each event starts with a static no-op handler, so raising it never meets a null
        /// delegate, even after every listener unsubscribes.
        /// </summary>
        public event Action<StartEvent> OnStart = StartHandler;

        public event Action<FinishEvent> OnFinish = FinishHandler;

        public event Action<AbortEvent> OnAbort = AbortHandler;

        public event Action<FailEvent> OnFail = FailHandler;

        #endregion

        #region ProgressEvents

        protected void Progress(int progress) {
            OnProgress(new ProgressEvent(this, progress));
        }

        public event Action<ProgressEvent> OnProgress = ProgressHandler;

        #endregion

        #region MessageEvents

        protected void Message(string message, object tag) {
            OnMessage(new MessageEvent(this, message, tag));
        }

        protected void Message(string message) {
            Message(message, null);
        }

        public event Action<MessageEvent> OnMessage = MessageHandler;

        #endregion

        #region DialogEvents

        /// <summary>
        /// Runs on the task thread and polls every 100 ms until a listener, through the form, sets
        /// a result other than None. Presetting None keeps an old result from ending the wait at
        /// once.
        /// </summary>
        protected DialogResult Dialog(SelvinexForm form) {
            form.DialogResult = DialogResult.None;
            OnDialog(new DialogEvent(this, form));
            while (form.DialogResult == DialogResult.None) {
                Thread.Sleep(100);
            }
            return form.DialogResult;
        }

        public event Action<DialogEvent> OnDialog = DialogHandler;

        #endregion

        /// <summary>
        /// Virtual so subclasses can attach a listener to further events. It should mirror
        /// Unsubscribe so the same listener can be detached.
        /// </summary>
        public virtual void Subscribe(IListener listener) {
            OnStart += listener.OnEvent;
            OnFinish += listener.OnEvent;
            OnAbort += listener.OnEvent;
            OnFail += listener.OnEvent;
            OnProgress += listener.OnEvent;
            OnMessage += listener.OnEvent;
            OnDialog += listener.OnEvent;
        }

        public virtual void Unsubscribe(IListener listener) {
            OnStart -= listener.OnEvent;
            OnFinish -= listener.OnEvent;
            OnAbort -= listener.OnEvent;
            OnFail -= listener.OnEvent;
            OnProgress -= listener.OnEvent;
            OnMessage -= listener.OnEvent;
            OnDialog -= listener.OnEvent;
        }

        protected abstract void ExecuteTask();

        static void StartHandler(StartEvent args) { }
        static void FinishHandler(FinishEvent args) { }
        static void AbortHandler(AbortEvent args) { }
        static void FailHandler(FailEvent args) { }
        static void ProgressHandler(ProgressEvent args) { }
        static void MessageHandler(MessageEvent args) { }
        static void DialogHandler(DialogEvent args) { }

        #region Events

        public partial class FailEvent : TimeEvent {
            public Exception Fault { get; private set; }

            /// <summary>
            /// Each event's text is the base TimeEvent text followed by its own fields.
            /// </summary>
            public override string ToString() {
                return Strings.WordSequence(base.ToString(), Fault.Message);
            }
        }

        public partial class ProgressEvent : TimeEvent {
            public int Progress { get; private set; }

            public override string ToString() {
                return Strings.WordSequence(base.ToString(), Progress);
            }
        }

        public partial class MessageEvent : TimeEvent {
            public string Message { get; private set; }
            public object Tag { get; private set; }

            public override string ToString() {
                return Strings.WordSequence(base.ToString(), Message, Tag);
            }
        }

        public partial class DialogEvent : TimeEvent {
            public SelvinexForm Form { get; private set; }

            public override string ToString() {
                return Strings.WordSequence(base.ToString(), Form.Text);
            }
        }

        #endregion
    }
}
