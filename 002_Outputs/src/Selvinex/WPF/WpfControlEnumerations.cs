/*
 * Enumerations that choose colors, flashing modes, dialog buttons, pictures and results, port
 * filters and text styling for WPF controls. Every enum except the port filter uses implicit
 * values counting up from zero in declaration order, so reordering members changes the number
 * behind any stored or compared value.
 */
namespace Selvinex.WPF
{
    internal enum WpfButtonColorScheme
    {
        Azure, Black, Blue, Brown, Cyan, Green, Lavender, Orange, Purple, Red
    }

    internal enum WpfButtonFlashingMode
    {
        Off, Slow, Fast
    }

    internal enum WpfIndicatorColor
    {
        Azure, Black, Blue, Cyan, Gold, Gray, Green, Lavender, Orange, Pink, Purple, Red, White
    }

    internal enum WpfIndicatorState
    {
        Off, On, SlowFlashing, FastFlashing
    }

    internal enum WpfMessageDialogButtons
    {
        Ok, OkCancel, YesNo, YesNoCancel
    }

    internal enum WpfMessageDialogPicture
    {
        None, Information, Question, Warning, Error
    }

    internal enum WpfMessageDialogResult
    {
        None, Ok, Yes, No, Cancel
    }

    /// <summary>
    /// Flags enum: each single member owns one distinct bit and each group member is the OR of its
    /// singles, so filters combine with | and are tested with &amp;.
    /// </summary>
    [System.Flags]
    internal enum WpfPortDialogFilter : uint
    {
        None = 0x00000000U, 
        GenericSerial = 0x00000001U, 
        SelvinexSerial = 0x00000002U, 
        /// <summary>
        /// Serial is 0x3, the two serial bits; Can works out to 0x7C, Profibus to 0x180 and Usb to
        /// 0xE00.
        /// </summary>
        Serial = (GenericSerial | SelvinexSerial), 
        EsdCan = 0x00000004U, 
        VectorCan = 0x00000008U, 
        PeakCan = 0x00000010U, 
        IxxatCan = 0x00000020U, 
        SoftingCan = 0x00000040U, 
        Can = (EsdCan | VectorCan | PeakCan | IxxatCan | SoftingCan), 
        HilscherProfibus = 0x00000080U, 
        SiemensProfibus = 0x00000100U, 
        Profibus = (HilscherProfibus | SiemensProfibus), 
        SingleSelvinexUsbByName = 0x00000200U, 
        SingleSelvinexUsbByIndex = 0x00000400U, 
        MultiSelvinexUsb = 0x00000800U, 
        Usb = (SingleSelvinexUsbByName | SingleSelvinexUsbByIndex | MultiSelvinexUsb), 
        /// <summary>
        /// All ORs the four groups, which together cover every single bit from 0x1 to 0x800, so it
        /// equals 0xFFF.
        /// </summary>
        All = (Serial | Can | Profibus | Usb)
    }

    internal enum WpfSymbolButtonStrokeColor
    {
        Black, Blue, Cyan, Gold, Gray, Green, Orange, Pink, Purple, Red
    }

    internal enum WpfTextBlockFontColor
    {
        Azure, Black, Blue, Cyan, Gold, Gray, Green, Lavender, Orange, Pink, Purple, Red, White
    }

    internal enum WpfTextBlockFontFamily
    {
        Calibri, FagoPro
    }

    internal enum WpfTextBlockFontSize
    {
        Regular, Medium, Large
    }
    
    internal enum WpfTextBlockFontStyle
    {
        Regular, Bold, Italic, Underline, Strikethrough
    }
}
