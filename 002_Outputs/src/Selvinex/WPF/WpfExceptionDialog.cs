/*
 * Shows a modal dialog that displays one or more exceptions one at a time, with Back and Next
 * buttons to page through them. Show sizes the summary area before the dialog opens. It measures
 * every summary's formatted text so that paging never resizes the window. Then it shows the first
 * exception. BuildSummary flattens each exception's inner-exception chain, plus any notices from
 * ErrorInfo entries, into plain text. OnClick and DisplaySummary share the index field to track
 * which exception is showing.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Selvinex.WPF
{
	internal class WpfExceptionDialog : ZoomWindow
	{
		/// <summary>
		/// Assigned only by Show; index always points into this array while a summary is displayed,
		/// because Back and Next are disabled at the ends.
		/// </summary>
		private Exception[] exceptions;
		private int index;

		[System.ComponentModel.Description("Summary of the current displayed exception")]
		public string Summary
		{
			get { return (string)GetValue(SummaryProperty); }
			private set { SetValue(SummaryProperty, value); }
		}

		public static readonly DependencyProperty SummaryProperty = DependencyProperty.Register("Summary", typeof(string), typeof(WpfExceptionDialog), new PropertyMetadata(string.Empty));

		[System.ComponentModel.Description("Width of the summary text")]
		public double SummaryWidth
		{
			get { return (double)GetValue(SummaryWidthProperty); }
			private set { SetValue(SummaryWidthProperty, value); }
		}

		/// <summary>
		/// NaN marks the width as not yet measured, which Show tests with double.IsNaN before
		/// taking the first measurement.
		/// </summary>
		public static readonly DependencyProperty SummaryWidthProperty = DependencyProperty.Register("SummaryWidth", typeof(double), typeof(WpfExceptionDialog), new PropertyMetadata(double.NaN));

		[System.ComponentModel.Description("Height of the summary text")]
		public double SummaryHeight
		{
			get { return (double)GetValue(SummaryHeightProperty); }
			private set { SetValue(SummaryHeightProperty, value); }
		}

		public static readonly DependencyProperty SummaryHeightProperty = DependencyProperty.Register("SummaryHeight", typeof(double), typeof(WpfExceptionDialog), new PropertyMetadata(double.NaN));

		[System.ComponentModel.Description("Caption text of the button Ok")]
		public string CaptionButtonOk
		{
			get { return (string)GetValue(CaptionButtonOkProperty); }
			private set { SetValue(CaptionButtonOkProperty, value); }
		}

		public static readonly DependencyProperty CaptionButtonOkProperty = DependencyProperty.Register("CaptionButtonOk", typeof(string), typeof(WpfExceptionDialog), new PropertyMetadata(Common.Localizer.GetString(Common.LocalizerCaption.ButtonOk)));

		[System.ComponentModel.Description("Caption text of the button Back")]
		public string CaptionButtonBack
		{
			get { return (string)GetValue(CaptionButtonBackProperty); }
			private set { SetValue(CaptionButtonBackProperty, value); }
		}

		public static readonly DependencyProperty CaptionButtonBackProperty = DependencyProperty.Register("CaptionButtonBack", typeof(string), typeof(WpfExceptionDialog), new PropertyMetadata(Common.Localizer.GetString(Common.LocalizerCaption.ButtonBack)));

		[System.ComponentModel.Description("Caption text of the button Next")]
		public string CaptionButtonNext
		{
			get { return (string)GetValue(CaptionButtonNextProperty); }
			private set { SetValue(CaptionButtonNextProperty, value); }
		}

		public static readonly DependencyProperty CaptionButtonNextProperty = DependencyProperty.Register("CaptionButtonNext", typeof(string), typeof(WpfExceptionDialog), new PropertyMetadata(Common.Localizer.GetString(Common.LocalizerCaption.ButtonNext)));

		[System.ComponentModel.Description("Visibility setting of the navigation buttons")]
		public System.Windows.Visibility NavigationVisibility
		{
			get { return (Visibility)GetValue(NavigationVisibilityProperty); }
			private set { SetValue(NavigationVisibilityProperty, value); }
		}

		/// <summary>
		/// Stays collapsed for a single exception, since Show makes the navigation buttons visible
		/// only when there are two or more.
		/// </summary>
		public static readonly DependencyProperty NavigationVisibilityProperty = DependencyProperty.Register("NavigationVisibility", typeof(Visibility), typeof(WpfExceptionDialog), new PropertyMetadata(Visibility.Collapsed));

		[System.ComponentModel.Description("Indicates whether the button Back is enabled")]
		public bool IsButtonBackEnabled
		{
			get { return (bool)GetValue(IsButtonBackEnabledProperty); }
			private set { SetValue(IsButtonBackEnabledProperty, value); }
		}

		public static readonly DependencyProperty IsButtonBackEnabledProperty = DependencyProperty.Register("IsButtonBackEnabled", typeof(bool), typeof(WpfExceptionDialog), new PropertyMetadata(false));

		[System.ComponentModel.Description("Indicates whether the button Next is enabled")]
		public bool IsButtonNextEnabled
		{
			get { return (bool)GetValue(IsButtonNextEnabledProperty); }
			private set { SetValue(IsButtonNextEnabledProperty, value); }
		}

		public static readonly DependencyProperty IsButtonNextEnabledProperty = DependencyProperty.Register("IsButtonNextEnabled", typeof(bool), typeof(WpfExceptionDialog), new PropertyMetadata(false));

		public WpfExceptionDialog()
		{
			Style = Helpers.LoadStyle(typeof(WpfExceptionDialog));
		}

		public override void OnApplyTemplate()
		{
			// Click handlers are attached only after the template exists, because the buttons are
			// found by walking the visual tree.
			foreach (WpfButton button in Helpers.FindVisualChildren<WpfButton>(this))
			{
				button.Click += OnClick;
			}
		}

		private void OnClick(WpfButtonClick e)
		{
			// Buttons are told apart by comparing their text with the caption properties, so a
			// caption change must keep the three captions distinct.
			if ((e.Sender as WpfButton).Text == CaptionButtonOk)
				Close();
			else if ((e.Sender as WpfButton).Text == CaptionButtonBack)
				DisplaySummary(--index);
			else if ((e.Sender as WpfButton).Text == CaptionButtonNext)
				DisplaySummary(++index);
		}

		private void DisplaySummary(int index)
		{
			Summary = BuildSummary(exceptions[index]);
			// These flags keep the next --index or ++index in OnClick inside 0..Length-1; for 3
			// exceptions at index 2, Next is disabled.
			IsButtonBackEnabled = index > 0;
			IsButtonNextEnabled = index < exceptions.Length - 1;
		}

		private string BuildSummary(Exception exception)
		{
			List<string> messages = new List<string>();
			List<string> notices = new List<string>();

			Exception e = exception;
			// The do-while always records the outer exception, then follows InnerException until
			// the chain ends, outermost message first.
			do
			{
				messages.Add(e.Message.Trim());

				if (e is Common.ErrorInfo)
					Array.ForEach((e as Common.ErrorInfo).Notices, notice => notices.Add(notice.Trim()));

				e = e.InnerException;
			}
			while (e != null);

			// Dash prefixes are added only when a list has two or more entries, so a lone message
			// or notice reads as plain text.
			if (messages.Count > 1)
				for (int i = 0; i < messages.Count; i++)
					messages[i] = "- " + messages[i];

			if (notices.Count > 1)
				for (int i = 0; i < notices.Count; i++)
					notices[i] = "- " + notices[i];

			// Passing NewLine as argument 1 twice leaves one blank line between the message block
			// and the notice block.
			if (notices.Count > 0)
				return string.Format("{0}{1}{1}{2}", string.Join(Environment.NewLine, messages), Environment.NewLine, string.Join(Environment.NewLine, notices));
			else
				return string.Join(Environment.NewLine, messages);
		}

		public static void Show(string title, ZoomWindow anchor, params Exception[] exceptions)
		{
			WpfExceptionDialog dialog = new WpfExceptionDialog();
			dialog.Title = title;
			dialog.Owner = anchor;
			dialog.ContentZoom = anchor.ContentZoom;
			dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			dialog.exceptions = exceptions;

			// With an empty array, no summary is built and the dialog opens with the empty default
			// Summary and no navigation.
			if (exceptions.Length > 0)
			{
				foreach (Exception exception in exceptions)
				{
					var formattedText = BrandStyle.FormatText(dialog.BuildSummary(exception));
					// The width cap is 60% of the anchor's screen width, divided by the zoom so
					// that it stays in unzoomed content units.
					formattedText.MaxTextWidth = ScreenInfo.FromWindow(anchor).Bounds.Width / anchor.ContentZoom * 0.6;

					// Text wider than 20 times its height is rewrapped at 80% of its width. For
					// example, 1000 by 20 has a ratio of 50 and rewraps at 800. At 800 by 40 the
					// ratio is 20, which stops the loop. The Height > 0 test avoids dividing by
					// zero for empty text.
					while (formattedText.Height > 0d && formattedText.Width / formattedText.Height > 20d)
						formattedText.MaxTextWidth = formattedText.Width * 0.8;

					// The widest summary wins; the trailing overhang plus one extra unit keeps the
					// last glyph from being clipped or wrapping again.
					if (double.IsNaN(dialog.SummaryWidth) || dialog.SummaryWidth < formattedText.Width + formattedText.OverhangTrailing + 1d)
						dialog.SummaryWidth = formattedText.Width + formattedText.OverhangTrailing + 1d;
				}

				if (exceptions.Length > 1)
				{
					dialog.NavigationVisibility = Visibility.Visible;

					foreach (Exception exception in exceptions)
					{
						var formattedText = BrandStyle.FormatText(dialog.BuildSummary(exception));
						// Heights are measured at the final common width, so they must be computed
						// after the width loop above has finished.
						formattedText.MaxTextWidth = dialog.SummaryWidth;

						if (double.IsNaN(dialog.SummaryHeight) || dialog.SummaryHeight < formattedText.Height)
							dialog.SummaryHeight = formattedText.Height;
					}
				}

				// Sets the shared index to 0 and shows the first exception, which also disables
				// Back.
				dialog.DisplaySummary(dialog.index = 0);
			}

			dialog.ShowDialog();
		}
	}
}
