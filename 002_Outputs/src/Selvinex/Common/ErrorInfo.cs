using System;
using System.Collections.Generic;
using System.Linq;

namespace Selvinex.Common
{
	/// <summary>
	/// Describes a generic exception with additional information. This is used whenever there is the need to store this information.
	/// </summary>
	internal class ErrorInfo : Exception
	{
		/// <summary>
		/// Creates an exception with a message.
		/// </summary>
		public ErrorInfo(String message) : base(message)
		{
			// The timestamp is local time taken when the object is constructed, not when it is
			// thrown.
			Time = DateTime.Now;
			// Notices starts empty and is never null, so readers can enumerate it without a check.
			Notices = new String[0];
		}

		/// <summary>
		/// Creates an exception with a message caused by another exception.
		/// </summary>
		public ErrorInfo(String message, Exception inner) : base(message, inner)
		{
			Time = DateTime.Now;
			Notices = new String[0];
		}

		/// <summary>
		/// Holds a timestamp when this exception occurred.
		/// </summary>
		public DateTime Time
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds an array of additional notices to this exception.
		/// </summary>
		public String[] Notices
		{
			get;
			private set;
		}

		/// <summary>
		/// Adds an additional notice to the log.
		/// </summary>
		public void AddNotice(String notice)
		{
			// The array is copied and then replaced, so arrays read earlier keep their old
			// contents.
			var list = new List<string>(this.Notices);
			list.Add(notice);
			Notices = list.ToArray();
		}
	}
}
