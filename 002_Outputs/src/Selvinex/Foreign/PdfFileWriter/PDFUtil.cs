/*
 * Small enums and a delegate shared by the PDF writer: drawing and painting choices, paper and
 * unit settings, text alignment and tiling. Members without explicit values count from zero in
 * declaration order.
 */
namespace Selvinex.Foreign.PdfFileWriter
{
    using System.Runtime.CompilerServices;

    internal enum BezierPointOne
    {
        Ignore,
        MoveTo,
        LineTo
    }

    internal enum CompFlag
    {
        /// <summary>
        /// Each value is a distinct power of two, so members can be combined with | and tested with
        /// &amp;. There is no Flags attribute, so ToString of a combination prints a number.
        /// </summary>
        Arg1AndArg2AreWords = 1,
        ArgsAreXYValues = 2,
        RoundXYToGrid = 4,
        WeHaveAScale = 8,
        Reserve = 16,
        MoreComponents = 32,
        WeHaveXYScale = 64,
        WeHave2By2 = 128,
        WeHaveInstructions = 256,
        UseMyMetrics = 512,
        OverlapCompound = 1024,
        ScaledComponentOffset = 2048,
        UnscaledComponentOffset = 4096
    }

    internal enum DrawStyle
    {
        /// <summary>
        /// Normal is 0, meaning no style bit is set; the other values are powers of two starting at
        /// 4.
        /// </summary>
        Normal = 0,
        Underline = 4,
        Strikeout = 8,
        Subscript = 16,
        Superscript = 32
    }

    internal enum PaintOp
    {
        NoOperator,
        NoPaint,
        Stroke,
        CloseStroke,
        Fill,
        FillEor,
        FillStroke,
        FillStrokeEorr,
        CloseFillStroke,
        CloseFillStrokeEor,
        ClipPathWnr,
        ClipPathEor
    }

    internal enum PaperType
    {
        Letter,
        Legal,
        A4
    }

    internal enum PdfLineCap
    {
        Butt,
        Round,
        Square
    }

    internal enum PdfLineJoin
    {
        Miter,
        Round,
        Bevel
    }

    internal enum TextJustify
    {
        Left,
        Center,
        Right
    }

    internal enum TilingType
    {
        Constant = 1,
        NoDistortion = 2,
        ConstantAndFast = 3
    }

    internal delegate void WriteBits(int Bits, int Count);

    internal enum UnitOfMeasure
    {
        Point,
        Inch,
        cm,
        mm
    }
}
