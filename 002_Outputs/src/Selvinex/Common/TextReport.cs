/*
 * Builds a list of styled text rows and lays them out as an A4 PDF. Rows are added as header,
 * first or next rows. SaveToPdf then splits the non-header rows into pages, repeats every header
 * row at the top of each page, and adds a footer rule with the company text and a page counter.
 * Each row holds items placed by a percentage indent, so several items can share one line.
 * Characters a font cannot draw are replaced by spaces before drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Selvinex.Foreign.PdfFileWriter;

namespace Selvinex.Common
{
  internal class TextReport
  {
    private const string FONT_FAMILY = "Microsoft Sans Serif";
    /// <summary>
    /// Every line uses this size; the line height used in SaveToPdf is 1.4 times the regular font's
    /// line spacing at this size.
    /// </summary>
    private const float FONT_SIZE = 8.25f;

    /// <summary>
    /// Kept in insertion order; SaveToPdf relies on this order for page breaks and line placement.
    /// </summary>
    private List<TextReportRow> rows = new List<TextReportRow>();

    private object tag;
    public object Tag { get { return tag; } set { tag = value; } }

    public TextReport() { }

    public int Count { get { return rows.Count; } }

    /// <summary>
    /// Header rows are drawn at the top of every page, not in the body flow.
    /// </summary>
    public void AddHeader(params TextReportItem[] items)
    {
      rows.Add(new TextReportRow(TextReportRow.RowType.Header, items));
    }
    public void AddHeader(string text, int indent, int argb, bool bold, bool italic)
    {
      TextReportItem[] items = new[] { new TextReportItem(text, indent, argb, bold, italic) };
      AddHeader(items);
    }
    public void AddHeader(string text, int indent, int argb)
    {
      TextReportItem[] items = new[] { new TextReportItem(text, indent, argb) };
      AddHeader(items);
    }
    public void AddHeader(string text, int indent)
    {
      TextReportItem[] items = new[] { new TextReportItem(text, indent) };
      AddHeader(items);
    }
    public void AddHeader(string text)
    {
      TextReportItem[] items = new[] { new TextReportItem(text) };
      AddHeader(items);
    }

    /// <summary>
    /// A First row always starts a new page when it follows another body row; as the very first
    /// body row it just opens page one.
    /// </summary>
    public void AddFirst(params TextReportItem[] items)
    {
      rows.Add(new TextReportRow(TextReportRow.RowType.First, items));
    }
    public void AddFirst(string text, int indent, int argb, bool bold, bool italic)
    {
      TextReportItem[] items = new[] { new TextReportItem(text, indent, argb, bold, italic) };
      AddFirst(items);
    }
    public void AddFirst(string text, int indent, int argb)
    {
      TextReportItem[] items = new[] { new TextReportItem(text, indent, argb) };
      AddFirst(items);
    }
    public void AddFirst(string text, int indent)
    {
      TextReportItem[] items = new[] { new TextReportItem(text, indent) };
      AddFirst(items);
    }
    public void AddFirst(string text)
    {
      TextReportItem[] items = new[] { new TextReportItem(text) };
      AddFirst(items);
    }

    /// <summary>
    /// Next rows continue on the current page until the space check in SaveToPdf forces a break.
    /// </summary>
    public void AddNext(params TextReportItem[] items)
    {
      rows.Add(new TextReportRow(TextReportRow.RowType.Next, items));
    }
    public void AddNext(string text, int indent, int argb, bool bold, bool italic)
    {
      TextReportItem[] items = new[] { new TextReportItem(text, indent, argb, bold, italic) };
      AddNext(items);
    }
    public void AddNext(string text, int indent, int argb)
    {
      TextReportItem[] items = new[] { new TextReportItem(text, indent, argb) };
      AddNext(items);
    }
    public void AddNext(string text, int indent)
    {
      TextReportItem[] items = new[] { new TextReportItem(text, indent) };
      AddNext(items);
    }
    public void AddNext(string text)
    {
      TextReportItem[] items = new[] { new TextReportItem(text) };
      AddNext(items);
    }

    /// <summary>
    /// Returns one array per row in insertion order, with header and body rows mixed as they were
    /// added.
    /// </summary>
    public TextReportItem[][] GetItems()
    {
      List<TextReportItem[]> allItems = new List<TextReportItem[]>();
      foreach (TextReportRow row in rows)
      {
        allItems.Add(row.GetItems());
      }
      return allItems.ToArray();
    }

    public void RemoveRows(bool header, bool body)
    {
      // header selects Header rows and body selects all other rows, so RemoveRows(false, true)
      // keeps only the headers.
      rows.RemoveAll(delegate(TextReportRow i) { return ((i.Type == TextReportRow.RowType.Header) && header) || ((i.Type != TextReportRow.RowType.Header) && body); });
    }
    public void RemoveRows()
    {
      rows.Clear();
    }

    public void SaveToPdf(string file)
    {
      // 595 by 842 points is the A4 size; the four fonts below are indexed regular, bold, italic,
      // bold-italic, and the style choice in both drawing loops depends on that order.
      PdfDocument doc = new PdfDocument(595, 842, UnitOfMeasure.Point);
      PdfFont[] font = new PdfFont[]{
        new PdfFont(doc, FONT_FAMILY, FontStyle.Regular, false),
        new PdfFont(doc, FONT_FAMILY, FontStyle.Bold, false),
        new PdfFont(doc, FONT_FAMILY, FontStyle.Italic, false),
        new PdfFont(doc, FONT_FAMILY, FontStyle.Bold | FontStyle.Italic, false),
      };
      // 50-point margins give a box from x 50 to 545 and from y 50 to 792.
      Rectangle rect = new Rectangle(50, 50, (int)doc.PageSize.Width - 100, (int)doc.PageSize.Height - 100);
      List<TextReportRow> header = rows.FindAll(delegate(TextReportRow i) { return i.Type == TextReportRow.RowType.Header; });
      List<TextReportRow> items = rows.FindAll(delegate(TextReportRow i) { return i.Type != TextReportRow.RowType.Header; });

      // Prepare spacing
      double lineSpacing = font[0].LineSpacing(FONT_SIZE) * 1.4;

      // Calculate page breaks
      List<int> pageBreakIndex = new List<int>();
      // lineCounter sums the body height already placed on the current page; pageBreakIndex holds
      // the index of the last body row of each page.
      double lineCounter = 0;
      for (int i = 0; i < items.Count - 1; i++)
      {
        // The space budget is the box height less some reserved lines: the header count plus four
        // when headers exist (header lines, rule and gaps), else two. With two headers and a
        // 742-point box that leaves 742 - 6 * lineSpacing for body rows.
        if ((items[i + 1].Type == TextReportRow.RowType.First) || ((lineCounter + lineSpacing) > (rect.Height - ((header.Count > 0) ? header.Count + 4 : 2) * lineSpacing)))
        {
          pageBreakIndex.Add(i);
          lineCounter = 0;
        }
        else
        {
          lineCounter += lineSpacing;
        }
      }
      // The final page always ends at the last row; with no body rows this adds -1, giving one
      // page that carries only the header and footer.
      pageBreakIndex.Add(items.Count - 1);

      // Print
      int start = 0;
      for (int page = 0; page < pageBreakIndex.Count; page++)
      {
        PdfPage pPage = new PdfPage(doc);
        PdfContents pCont = new PdfContents(pPage);
        pCont.SetColorStroking(System.Drawing.Color.Black);
        // Header
        lineCounter = 0;
        foreach (TextReportRow heads in header)
        {
          // Y values count down from rect.Bottom, so each added lineSpacing moves the next line
          // lower on the page.
          lineCounter += lineSpacing;
          foreach (TextReportItem pi in heads.Items)
          {
            PdfFont f = font[0];
            if (pi.Bold && pi.Italic) { f = font[3]; }
            else if (pi.Italic) { f = font[2]; }
            else if (pi.Bold) { f = font[1]; }
            // Indent is a percentage of the box width, computed with integer division: indent 25
            // gives x = 50 + 495 * 25 / 100 = 173.
            pCont.DrawText(f, FONT_SIZE, (rect.X + ((rect.Width * pi.Indent) / 100)), (rect.Bottom - lineCounter), System.Drawing.Color.FromArgb(pi.Argb), ValidatePdfText(pi.Text, f));
          }
        }
        // The separator rule and a blank line follow only when there is at least one header row.
        if (header.Count > 0)
        {
          lineCounter += lineSpacing;
          pCont.DrawLine(rect.X, rect.Bottom - lineCounter, (rect.X + rect.Width), rect.Bottom - lineCounter);
          lineCounter += lineSpacing;
        }
        // Body
        for (int i = start; i <= pageBreakIndex[page]; i++)
        {
          // Body rows run from the row after the previous page's break through this page's break
          // index.
          lineCounter += lineSpacing;
          for (int j = 0; j < items[i].Items.Count; j++)
          {
            PdfFont f = font[0];
            if (items[i].Items[j].Bold && items[i].Items[j].Italic) { f = font[3]; }
            else if (items[i].Items[j].Italic) { f = font[2]; }
            else if (items[i].Items[j].Bold) { f = font[1]; }
            pCont.DrawText(f, FONT_SIZE, (rect.X + ((rect.Width * items[i].Items[j].Indent) / 100)), (rect.Bottom - lineCounter), System.Drawing.Color.FromArgb(items[i].Items[j].Argb), ValidatePdfText(items[i].Items[j].Text, f));
          }
        }
        // Footer
        pCont.DrawLine(rect.X, rect.Y, (rect.X + rect.Width), rect.Y);
        // The footer sits one line below the bottom rule at y 50. The text from
        // Utils.GetAppCompany goes on the left and the page counter is right-aligned.
        pCont.DrawText(font[0], FONT_SIZE, rect.X, (rect.Y - lineSpacing), System.Drawing.Color.Black, Utils.GetAppCompany());
        pCont.DrawText(font[0], FONT_SIZE, rect.Right, (rect.Y - lineSpacing), TextJustify.Right, DrawStyle.Normal, System.Drawing.Color.Black, string.Format("Page {0}/{1}", page + 1, pageBreakIndex.Count));
        // Next
        start = pageBreakIndex[page] + 1;
      }

      // Save
      doc.CreateFile(file);
    }
    /// <summary>
    /// Copies the text and swaps any character whose ValidateChar call throws for a space, so the
    /// length stays the same.
    /// </summary>
    private string ValidatePdfText(string text, PdfFont font)
    {
      StringBuilder sb = new StringBuilder(text);
      for (int i = 0; i < sb.Length; i++)
      {
        try
        {
          font.ValidateChar(sb[i]);
        }
        catch
        {
          sb[i] = ' ';
        }
      }
      return sb.ToString();
    }
 }
  /// <summary>
  /// One piece of text on a row, with its indent percentage, ARGB color and bold and italic flags.
  /// </summary>
  internal class TextReportItem
  {
    public string Text { get; private set; }
    public int Indent { get; private set; }
    public int Argb { get; private set; }
    public bool Bold { get; private set; }
    public bool Italic { get; private set; }
  }
  /// <summary>
  /// One line of the report: its role and the items drawn together on that line.
  /// </summary>
  internal class TextReportRow
  {
    public enum RowType : int { Header, First, Next }

    public RowType Type { get; private set; }
    public List<TextReportItem> Items { get; private set; }

    public TextReportRow(RowType type, params TextReportItem[] items)
    {
      Type = type;
      Items = new List<TextReportItem>();
      // Items are copied into a new list, so later changes to the passed array do not affect the
      // row.
      Items.AddRange(items);
    }

    public TextReportItem[] GetItems()
    {
      return Items.ToArray();
    }
  }
}
