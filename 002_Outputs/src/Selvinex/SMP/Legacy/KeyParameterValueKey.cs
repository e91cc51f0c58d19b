namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Links a caption and a numeric value.
	/// </summary>
	internal struct KeyParameterValueKey
	{
		/// <summary>
		/// Chaining to this() zero-initialises the struct so its auto-properties can be assigned in
		/// the constructor.
		/// </summary>
		internal KeyParameterValueKey(decimal number, string text)
			: this()
		{
			this.Number = number;
			this.Text = text;
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		public decimal Number
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the caption.
		/// </summary>
		public string Text
		{
			get;
			private set;
		}
	}
}
