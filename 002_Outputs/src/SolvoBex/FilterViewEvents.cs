using Selvinex.Common;

namespace SolvoBex {
	partial class FilterView {
		public partial class CheckedChangedEvent {
			/// <summary>
			/// Item must not be null; ToString reads its fields.
			/// </summary>
			public CheckedChangedEvent(FilterView sender, OptionItem item) : base(sender) {
				Item = item;
			}
		}
	}
}
