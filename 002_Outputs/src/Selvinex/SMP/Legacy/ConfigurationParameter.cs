using System;
using Selvinex.Common;

namespace Selvinex.SMP.Legacy
{
	/// <summary>
	/// Base class for all configuration parameters.
	/// </summary>
	abstract internal partial class ConfigurationParameter
	{
		/// <summary>
		/// Gets or sets a string representation that can be displayed to the user.
		/// </summary>
		abstract public string Text { get; set; }

		/// <summary>
		/// Gets whether this parameter value is valid.
		/// </summary>
		/// <returns>Whether this parameter value is valid.</returns>
		abstract public ConfigurationParameterDataValidity Validity { get; }

		/// <summary>
		/// Gets the data type.
		/// </summary>
		public SmpDataType Type
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the numeric code.
		/// </summary>
		public SmpAdiParamCode Code
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the read access.
		/// </summary>
		public SmpUserType Read
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the write access.
		/// </summary>
		public SmpUserType Write
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the group it belongs to.
		/// </summary>
		public Enum Group
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the value stored in this parameter.
		/// </summary>
		public byte[] Data
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets additional context data.
		/// </summary>
		public object Tag
		{
			get;
			set;
		}

		/// <summary>
		/// Gets and sets a string representation that can be safely stored to disk.
		/// </summary>
		virtual public string Storage
		{
			// By default the stored form is the display text. Subclasses override this where the
			// display form depends on culture, formatting or captions.
			get { return Text; }
			set { Text = value; }
		}

		/// <summary>
		/// Gets a string representation that can be displayed to the user.
		/// </summary>
		/// <returns>A string representation that can be displayed to the user.</returns>
		public override string ToString()
		{
			// Validity is checked first so that Text is read only when Ok; Text getters can throw
			// on null or short Data, and those cases show the localized validity message instead.
			return (Validity != ConfigurationParameterDataValidity.Ok) ? Localizer.GetString(Validity) : Text;
		}

		/// <returns>A deep copy of this instance.</returns>
		public ConfigurationParameter Clone()
		{
			// The subclass builds a fresh instance without a value. Data is copied here into a new
			// array, so editing the clone's bytes leaves this instance unchanged. Null Data stays
			// null.
			var result = CloneConfigurationParameter();
			if (Data != null)
				result.Data = (byte[])this.Data.Clone();
			return result;
		}

		/// <returns>A deep copy of this instance.</returns>
		abstract protected ConfigurationParameter CloneConfigurationParameter();
	}
}
