using System;

using Selvinex.GUI;

namespace Selvinex.Common {
    abstract partial class TaskThread {
        /// <summary>
        /// Chains to the one-argument constructor with null, so subclasses can construct without
        /// supplying that argument.
        /// </summary>
        protected TaskThread() : this(null) { }

        #region Events

        public class StartEvent : TimeEvent {
            public StartEvent(TaskThread sender) : base(sender) { }
        }

        public class FinishEvent : TimeEvent {
            public FinishEvent(TaskThread sender) : base(sender) { }
        }

        public class AbortEvent : TimeEvent {
            public AbortEvent(TaskThread sender) : base(sender) { }
        }

        public partial class FailEvent {
            /// <summary>
            /// The payload is stored exactly as passed; like the other events, the time is stamped
            /// by TimeEvent at construction.
            /// </summary>
            public FailEvent(TaskThread sender, Exception fault) : base(sender) { Fault = fault; }
        }

        public partial class ProgressEvent {
            public ProgressEvent(TaskThread sender, int progress) : base(sender) { Progress = progress; }
        }

        public partial class MessageEvent {
            public MessageEvent(TaskThread sender, string message, object tag) : base(sender) { Message = message; Tag = tag; }
        }

        public partial class DialogEvent {
            public DialogEvent(TaskThread sender, SelvinexForm form) : base(sender) { Form = form; }
        }

        #endregion
    }
}
