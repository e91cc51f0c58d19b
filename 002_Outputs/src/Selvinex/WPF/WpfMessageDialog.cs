/*
 * Shows a modal message box whose text, picture, button set, preselection and button captions sit
 * in dependency properties for the style loaded in the constructor to display. The static Show
 * fills these properties and limits the message width using the anchor window's screen and zoom.
 * It then opens the dialog centered on the anchor and returns Result once the window closes.
 * Result comes from the clicked button's Tag, or is None when Escape closes the dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selvinex.Common;
namespace Selvinex.WPF{ internal class WpfMessageDialog : ZoomWindow{
    public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
        "Message", typeof(string), typeof(WpfMessageDialog), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty MessageMaxWidthProperty = DependencyProperty.Register(
        "MessageMaxWidth", typeof(double), typeof(WpfMessageDialog), new PropertyMetadata(double.PositiveInfinity));
    public static readonly DependencyProperty PictureProperty = DependencyProperty.Register(
        "Picture", typeof(WpfMessageDialogPicture), typeof(WpfMessageDialog), new PropertyMetadata(WpfMessageDialogPicture.None));
    public static readonly DependencyProperty ButtonsProperty = DependencyProperty.Register(
        "Buttons", typeof(WpfMessageDialogButtons), typeof(WpfMessageDialog), new PropertyMetadata(WpfMessageDialogButtons.Ok));
    public static readonly DependencyProperty PreselectionProperty = DependencyProperty.Register(
        "Preselection", typeof(WpfMessageDialogResult), typeof(WpfMessageDialog), new PropertyMetadata(WpfMessageDialogResult.None));
    public static readonly DependencyProperty ResultProperty = DependencyProperty.Register(
        "Result", typeof(WpfMessageDialogResult), typeof(WpfMessageDialog), new PropertyMetadata(WpfMessageDialogResult.None));
    /// <summary>
    /// The caption defaults are read from Localizer once, when the static field is initialized, so
    /// every dialog starts with the captions of that moment.
    /// </summary>
    public static readonly DependencyProperty CaptionButtonOkProperty = DependencyProperty.Register(
        "CaptionButtonOk", typeof(string), typeof(WpfMessageDialog), new PropertyMetadata(Localizer.GetString(LocalizerCaption.ButtonOk)));
    public static readonly DependencyProperty CaptionButtonYesProperty = DependencyProperty.Register(
        "CaptionButtonYes", typeof(string), typeof(WpfMessageDialog), new PropertyMetadata(Localizer.GetString(LocalizerCaption.ButtonYes)));
    public static readonly DependencyProperty CaptionButtonNoProperty = DependencyProperty.Register(
        "CaptionButtonNo", typeof(string), typeof(WpfMessageDialog), new PropertyMetadata(Localizer.GetString(LocalizerCaption.ButtonNo)));
    public static readonly DependencyProperty CaptionButtonCancelProperty = DependencyProperty.Register(
        "CaptionButtonCancel", typeof(string), typeof(WpfMessageDialog), new PropertyMetadata(Localizer.GetString(LocalizerCaption.ButtonCancel)));
    public WpfMessageDialog(){ Style = Helpers.LoadStyle(typeof(WpfMessageDialog)); }
    /// <summary>
    /// Every WpfButton in the applied template gets OnClick, so each of them must carry a
    /// WpfMessageDialogResult in its Tag.
    /// </summary>
    public override void OnApplyTemplate(){
        foreach (var button in Helpers.FindVisualChildren<WpfButton>(this))
            button.Click += OnClick;
    }
    protected override void OnKeyDown(KeyEventArgs e){
        // Escape sets the same None value a dialog has before any choice, so callers see it as "no
        // answer".
        if (e.Key == Key.Escape){ Result = WpfMessageDialogResult.None; Close(); }
    }
    [System.ComponentModel.Description("Main message of the dialog")]
    public string Message { get { return (string)GetValue(MessageProperty); } private set { SetValue(MessageProperty, value); } }
    [System.ComponentModel.Description("Specifies maximum width of the main message")]
    public double MessageMaxWidth { get { return (double)GetValue(MessageMaxWidthProperty); } private set { SetValue(MessageMaxWidthProperty, value); } }
    [System.ComponentModel.Description("Context picture to be shown at the left edge")]
    public WpfMessageDialogPicture Picture { get { return (WpfMessageDialogPicture)GetValue(PictureProperty); } private set { SetValue(PictureProperty, value); } }
    [System.ComponentModel.Description("Specifies available buttons for the user interaction")]
    public WpfMessageDialogButtons Buttons { get { return (WpfMessageDialogButtons)GetValue(ButtonsProperty); } private set { SetValue(ButtonsProperty, value); } }
    [System.ComponentModel.Description("Preselected result of the dialog by pressing the enter-key")]
    public WpfMessageDialogResult Preselection { get { return (WpfMessageDialogResult)GetValue(PreselectionProperty); } private set { SetValue(PreselectionProperty, value); } }
    [System.ComponentModel.Description("Dialog result after the window is closed")]
    public WpfMessageDialogResult Result { get { return (WpfMessageDialogResult)GetValue(ResultProperty); } private set { SetValue(ResultProperty, value); } }
    [System.ComponentModel.Description("Caption text of the button Ok")]
    public string CaptionButtonOk { get { return (string)GetValue(CaptionButtonOkProperty); } private set { SetValue(CaptionButtonOkProperty, value); } }
    [System.ComponentModel.Description("Caption text of the button Yes")]
    public string CaptionButtonYes { get { return (string)GetValue(CaptionButtonYesProperty); } private set { SetValue(CaptionButtonYesProperty, value); } }
    [System.ComponentModel.Description("Caption text of the button No")]
    public string CaptionButtonNo { get { return (string)GetValue(CaptionButtonNoProperty); } private set { SetValue(CaptionButtonNoProperty, value); } }
    [System.ComponentModel.Description("Caption text of the button Cancel")]
    public string CaptionButtonCancel { get { return (string)GetValue(CaptionButtonCancelProperty); } private set { SetValue(CaptionButtonCancelProperty, value); } }
    private void OnClick(WpfButtonClick e){
        // The Tag is cast straight to the result enum, which is why every wired button needs such
        // a Tag.
        Result = (WpfMessageDialogResult)(e.Sender as WpfButton).Tag;
        Close();
    }


    /// <summary>
    /// The anchor must not be null, because its screen and ContentZoom size the message and it
    /// becomes the Owner for centering.
    /// </summary>
    public static WpfMessageDialogResult Show(string message, string title, WpfMessageDialogPicture picture, WpfMessageDialogButtons buttons, WpfMessageDialogResult preselection, ZoomWindow anchor){
        var dialog = new WpfMessageDialog();
        dialog.Message = message;
        dialog.Title = title;
        dialog.Picture = picture;
        dialog.Buttons = buttons;
        dialog.Preselection = preselection;
        FormattedText formattedText = BrandStyle.FormatText(message);
        // The start width is 60% of the anchor screen's width in unzoomed units, and the inner
        // assignment also copies the anchor's zoom to the dialog; e.g. a 1920 wide screen at zoom
        // 1.5 gives 1920 / 1.5 * 0.6 = 768.
        formattedText.MaxTextWidth = ScreenInfo.FromWindow(anchor).Bounds.Width / (dialog.ContentZoom = anchor.ContentZoom) * 0.6;
        // While the laid-out text is more than 20 times wider than tall, the limit shrinks to 80%
        // of the current width so the text wraps into more lines; e.g. 768 by 16 has ratio 48, so
        // the next limit is 614.4. The height check skips the loop for text with no height, which
        // avoids dividing by zero.
        while (formattedText.Height > 0 && formattedText.Width / formattedText.Height > 20)
            formattedText.MaxTextWidth = formattedText.Width*0.8;
        // The narrowed width reaches the template only through this property.
        dialog.MessageMaxWidth = formattedText.MaxTextWidth;
        dialog.Owner = anchor;
        dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        // ShowDialog blocks until OnClick or OnKeyDown calls Close, so Result is final when it is
        // read.
        dialog.ShowDialog();
        return dialog.Result;
    }
}}
