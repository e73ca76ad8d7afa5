/*
 * Helpers that turn a LineCapType into a cap on a pen's start or end. Both public entry points go
 * through AddLineCap, which sends enum values below 100 to a switch over the GDI+ LineCap values
 * and the rest to a switch that builds a CustomLineCap, either a bridge drawn from a GraphicsPath
 * or an AdjustableArrowCap. The pen is changed in place and nothing is returned.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DrawingBoard
{
    /// <summary> 
    ///  The LineCapFactory class contains helper methods to add an end cap
    ///  to a pen. </summary>
    internal class LineCapFactory
    {
        /// <summary>
        ///  This method adds a start line cap to a pen. The method determines
        ///  if the requested line cap is one of the predefined .NET framework
        ///  line cap types or a user-defined line cap. If the
        ///  requested line cap is user-defined this method sets a custom start
        ///  line cap; otherwise this method sets a .NET framework start line cap.</summary>
        /// <param name="p">
        ///  The pen to add the start line cap property to.</param>
        /// <param name="capType">
        ///  The type of line cap to add.</param>

        public static void AddStartCap(Pen p, LineCapType capType)
        {
            // This shares its path with AddEndCap; only the CapEnd value passed on differs.
            AddLineCap(p, capType, CapEnd.StartCap);
        }
        /// <summary>
        ///  This method adds an end line cap to a pen. The method determines
        ///  if the requested line cap is one of the predefined .NET framework
        ///  line cap types or a user-defined line cap. If the
        ///  requested line cap is user-defined this method sets a custom end
        ///  line cap; otherwise this method sets a .NET framework end line cap.</summary>
        /// <param name="p">
        ///  The pen to add the end line cap property to.</param>
        /// <param name="capType">
        ///  The type of line cap to add.</param>

        public static void AddEndCap(Pen p, LineCapType capType)
        {
            AddLineCap(p, capType, CapEnd.EndCap);
        }

        /// <summary>
        /// The split is on the enum's numeric value: below 100 is treated as a built-in GDI+ cap
        /// and 100 or above as a custom one, so any new LineCapType member must be numbered on the
        /// correct side of 100.
        /// </summary>
        private static void AddLineCap(Pen p, LineCapType capType, CapEnd capEnd)
        {
            if ((int)capType < 100)
            {
                AddBuiltinLineCap(p, capType, capEnd);
            }
            else
            {
                AddCustomLineCap(p, capType, capEnd);
            }
        }

        /// <summary>
        ///  This method adds a .NET Framework line cap to a pen.</summary>
        /// <param name="p">
        ///  The pen to add the end line cap property to.</param>
        /// <param name="capType">
        ///  The type of line cap to add.</param>
        /// <param name="capEnd">
        ///  Specifies whether to add a start cap or an end cap.</param>

        private static void AddBuiltinLineCap(Pen p, LineCapType capType, CapEnd capEnd)
        {
            LineCap lineCap;

            // Each named member maps one-to-one onto the GDI+ cap of the same name.
            switch (capType)
            {
                case LineCapType.AnchorMask:
                    lineCap = LineCap.AnchorMask;
                    break;
                case LineCapType.ArrowAnchor:
                    lineCap = LineCap.ArrowAnchor;
                    break;
                case LineCapType.DiamondAnchor:
                    lineCap = LineCap.DiamondAnchor;
                    break;
                case LineCapType.Flat:
                    lineCap = LineCap.Flat;
                    break;
                case LineCapType.Round:
                    lineCap = LineCap.Round;
                    break;
                case LineCapType.RoundAnchor:
                    lineCap = LineCap.RoundAnchor;
                    break;
                case LineCapType.Square:
                    lineCap = LineCap.Square;
                    break;
                case LineCapType.SquareAnchor:
                    lineCap = LineCap.SquareAnchor;
                    break;
                case LineCapType.Triangle:
                    lineCap = LineCap.Triangle;
                    break;
                // Any value below 100 that is not listed above falls through to here and gets
                // LineCap.NoAnchor.
                default:
                    lineCap = LineCap.NoAnchor;
                    break;
            }

            // Only the chosen end is set; the other end keeps whatever cap the pen already had.
            if (capEnd == CapEnd.StartCap)
                p.StartCap = lineCap;
            else
                p.EndCap = lineCap;
        }

        /// <summary>
        ///  This method adds a user-defined line cap to a pen.</summary>
        /// <param name="p">
        ///  The pen to add the end line cap property to.</param>
        /// <param name="capType">
        ///  The type of line cap to add.</param>
        /// <param name="capEnd">
        ///  Specifies whether to add a start cap or an end cap.</param>

        private static void AddCustomLineCap(Pen p, LineCapType capType, CapEnd capEnd)
        {
            CustomLineCap customLineCap;
            // create a GraphicsPath for the capType
            GraphicsPath graphicsPath = new GraphicsPath();
            switch (capType)
            {
                case LineCapType.Bridge:
                    {
                        // The stroke width is taken from the second entry of the pen's compound
                        // array, which holds fractions of the pen width, and is 0.1 when the pen
                        // has no such entry.
                        float strokeWidth;
                        if (p.CompoundArray != null && p.CompoundArray.Length > 1)
                        {
                            strokeWidth = p.CompoundArray[1];
                        }
                        else
                        {
                            strokeWidth = 0.1f;
                        }
                        // This is the reciprocal of the stroke fraction; for 0.1 it is 10.
                        float bridgeWidth = 1f / strokeWidth;

                        // This draws the right leg: a vertical segment at x = (bridgeWidth - 1) /
                        // 2 from y -1 to 0, then a diagonal out to (bridgeWidth, bridgeWidth);
                        // with bridgeWidth 10 that is x 4.5 from -1 to 0, then out to (10, 10).
                        graphicsPath.AddLine((bridgeWidth - 1f) / 2f, -1f, (bridgeWidth - 1f) / 2f, 0f);
                        graphicsPath.AddLine((bridgeWidth - 1f) / 2f, 0f, bridgeWidth, bridgeWidth);
                        // StartFigure makes the left leg a separate figure; without it, AddLine
                        // would join the end of the right leg to the start of the left leg with a
                        // line.
                        graphicsPath.StartFigure();
                        // This mirrors the right leg across x = 0.
                        graphicsPath.AddLine(-(bridgeWidth - 1f) / 2f, -1f, -(bridgeWidth - 1f) / 2f, 0f);
                        graphicsPath.AddLine(-(bridgeWidth - 1f) / 2f, 0f, -bridgeWidth, bridgeWidth);
                        // The path is passed as the stroke path with no fill path, so the cap is
                        // drawn as lines, not filled.
                        customLineCap = new CustomLineCap(null, graphicsPath);
                        // Cap coordinates are in pen widths and WidthScale multiplies them, so
                        // with 0.1 the legs sit at ±0.45 pen widths and the diagonals reach ±1 pen
                        // width (10 × 0.1), whatever the stroke fraction is.
                        customLineCap.WidthScale = strokeWidth;
                        break;
                    }
                case LineCapType.SmallArrow:
                    {
                        // With isFilled false the arrow head is drawn open; width and height are
                        // in pen widths, so a 3 by 3 head spans three pen widths.
                        customLineCap = new AdjustableArrowCap(3f, 3f, false);
                        break;
                    }
                case LineCapType.MediumArrow:
                    {
                        customLineCap = new AdjustableArrowCap(4f, 4f, false);
                        break;
                    }
                case LineCapType.LargeArrow:
                    {
                        customLineCap = new AdjustableArrowCap(8f, 8f, false);
                        break;
                    }
                // The two-argument constructor gives a filled head; note that the small solid head
                // is 2 by 2, while the small open head is 3 by 3.
                case LineCapType.SmallSolidArrow:
                    {
                        customLineCap = new AdjustableArrowCap(2f, 2f);
                        break;
                    }
                case LineCapType.MediumSolidArrow:
                    {
                        customLineCap = new AdjustableArrowCap(4f, 4f);
                        break;
                    }
                case LineCapType.LargeSolidArrow:
                    {
                        customLineCap = new AdjustableArrowCap(8f, 8f);
                        break;
                    }
                // Any other custom value gets a cap built from the path, which is still empty
                // here.
                default:
                    customLineCap = new CustomLineCap(null, graphicsPath);
                    break;
            }

            // Assigning CustomStartCap or CustomEndCap changes only that end of the pen.
            if (capEnd == CapEnd.StartCap)
                p.CustomStartCap = customLineCap;
            else
                p.CustomEndCap = customLineCap;
            graphicsPath.Dispose();
        }
    }
}
