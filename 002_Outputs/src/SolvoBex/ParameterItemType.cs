/*
 * Parameter item display states. ReadOnly and Visible share the value 1.
 */
namespace SolvoBex
{
	public enum ParameterItemType
	{
		Hidden     = 0,
		Visible    = 1,
		ReadOnly   = Visible,
		Selectable = 2,
		Editable   = 3
	}
}
