/*
 * Caption identifiers for the configuration view, numbered from zero in declaration order.
 */
namespace SolvoBex
{
	internal enum ConfigurationViewCaption
	{
		ListHeader1,
		ListHeader2,
		ListHeader3,
		ListHeader4,
		InvalidInput,
		NotEditable,
		ReadOnly,
	}
}
