/*
 * A time event that carries a password box's masked text and appends it to the base event's text
 * when converted to a string.
 */
using Selvinex.Common;


namespace Selvinex.WPF
{
	internal class WpfPasswordBoxTextChanged : TimeEvent
	{
		private string maskedPassword;
		
		
		public string MaskedPassword
		{
			get { return maskedPassword; }
			private set { maskedPassword = value; }
		}
		
		
		public WpfPasswordBoxTextChanged(object sender, string maskedPassword) : base(sender)
		{
			MaskedPassword = maskedPassword;
		}
		
		
		public override string ToString()
		{
			return Strings.WordSequence(base.ToString(), MaskedPassword);
		}
	}
}
