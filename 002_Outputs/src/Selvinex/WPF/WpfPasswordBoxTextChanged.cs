using Selvinex.Common;


namespace Selvinex.WPF
{
	internal class WpfPasswordBoxTextChanged : TimeEvent
	{
		private string password;
		
		
		public string Password
		{
			get { return password; }
			private set { password = value; }
		}
		
		
		public WpfPasswordBoxTextChanged(object sender, string password) : base(sender)
		{
			Password = password;
		}
		
		
		public override string ToString()
		{
			return Strings.WordSequence(base.ToString(), Password);
		}
	}
}
