using Selvinex.Common;

namespace SolvoBex {
    partial class ConfigurationView {
        public partial class SelectedChangedEvent {
            /// <summary>
            /// Item may be null here; sender goes to TimeEvent.
            /// </summary>
            public SelectedChangedEvent(ConfigurationView sender, ParameterItem item) : base(sender) {
                Item = item;
            }
        }

        public partial class CheckedChangedEvent {
            public CheckedChangedEvent(ConfigurationView sender, ParameterItem item) : base(sender) {
                Item = item;
            }
        }

        public partial class ParameterChangedEvent {
            /// <summary>
            /// Item must not be null, since ToString reads its parameter.
            /// </summary>
            public ParameterChangedEvent(ConfigurationView sender, ParameterItem item) : base(sender) {
                Item = item;
            }
        }
    }
}
