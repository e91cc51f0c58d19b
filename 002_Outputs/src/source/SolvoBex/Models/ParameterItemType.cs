namespace SolvoBex
{
	public enum ParameterItemType
	{
		Hidden     = 0,
		Visible    = 1,
		Selectable = 2,
		Editable   = 3
	}
}
