/*
 * Caption identifiers for the main form, grouped by the existing comments. Values are implicit, so
 * inserting a member shifts the number of every member declared after it.
 */
namespace SolvoBex
{
	internal enum MainFormCaption
	{
		// Form
		HeaderText,
		ButtonLoadToolTip,
		ButtonSaveToolTip,
		ButtonSelectCaption,
		ButtonSelectToolTip,
		ButtonDeselectCaption,
		ButtonDeselectToolTip,
		ButtonEditToolTip,
		ButtonRestoreToolTip,
		ButtonDefaultCaption,
		ButtonDefaultToolTip,
		ButtonProfiCaption,
		ButtonProfiToolTip,
		ButtonAdvancedCaption,
		ButtonAdvancedToolTip,
		ButtonRootCaption,
		ButtonRootToolTip,
		LabelUser,
		// Filter
		FilterGroupGroup,
		FilterGroupAccess,
		FilterOptionAllGroups,
		FilterOptionEditable,
		FilterOptionNonEditable,
		// Various
		OpenDialogFilter,
		SaveDialogFilter,
		InvalidChecksum,
		InvalidPassword,
		LoadError,
		SaveError,
		SaveSuccess
	}
}
