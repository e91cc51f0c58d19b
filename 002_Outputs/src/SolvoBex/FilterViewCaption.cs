/*
 * A single caption identifier, for the filter view's list header.
 */
namespace SolvoBex
{
	internal enum FilterViewCaption
	{
		ListHeader,
	}
}
