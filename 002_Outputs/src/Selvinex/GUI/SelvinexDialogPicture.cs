/*
 * Picture choices for a dialog, with None as the default value 0.
 */
namespace Selvinex.GUI
{
    internal enum SelvinexDialogPicture
    {
        None,
        Info,
        Question,
        Warning,
        Error
    }
}
