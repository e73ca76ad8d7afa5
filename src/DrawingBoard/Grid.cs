/*
 * Draws a square or hexagonal grid overlay onto a Graphics surface in one static call, DrawGrid.
 * Every map-space coordinate and margin is multiplied by zoom before drawing. A grid type of None,
 * or a non-positive cell width or height, draws nothing. Square draws evenly spaced straight
 * lines, while the two hex branches repeat a six-line stroke pattern and use temporary clipping to
 * trim it to the map rectangle. The pen passed in is disposed once a grid is drawn, so the caller
 * gives up that pen.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DrawingBoard
{
    class Grid
    {
        private GridType _gridType;
  
        /// <summary>
        /// Instance setting only: DrawGrid is static and takes the grid type as a parameter instead
        /// of reading this property.
        /// </summary>
        public GridType GridType { get { return _gridType; }set { _gridType = value; } }
        public static void DrawGrid(Graphics g,int gridWidth,int gridHeight,int mapWidth,int mapHeight,GridType gridType,float zoom,float marginX,float marginY,System.Drawing.Pen pen)
        {
            // Rejecting zero sizes also keeps the integer divisions below from dividing by zero.
            // When this guard fails, the pen is not disposed.
            if ((gridType != GridType.None) && (gridWidth > 0) && (gridHeight > 0))
            {
                switch (gridType)
            {
                case GridType.Square:
                    // The border follows the current clip bounds rather than the map rectangle. It
                    // is inset by one pixel so its right and bottom edges stay visible.
                    g.DrawRectangle(pen, g.ClipBounds.X, g.ClipBounds.Y, g.ClipBounds.Width - 1, g.ClipBounds.Height - 1);
                    // Integer division sets the number of interior lines. For example, mapWidth
                    // 100 with gridWidth 30 gives 3 vertical lines at 30, 60 and 90 past marginX,
                    // each spanning the full map height.
                    int lineCount = mapWidth / gridWidth;
                    for (int line = 1; line <= lineCount; line++)
                    {
                        g.DrawLine(pen, (marginX + line * gridWidth) * zoom, marginY * zoom, (marginX + line * gridWidth) * zoom, (marginY + mapHeight) * zoom);
                    }
                    lineCount = mapHeight / gridHeight;
                    for (int line = 1; line <= lineCount; line++)
                    {
                        g.DrawLine(pen, marginX * zoom, (marginY + line * gridHeight) * zoom, (marginX + mapWidth) * zoom, (marginY + line * gridHeight) * zoom);
                    }
                    break;
                case GridType.HexColumns:
                    // Sizes a flat-topped hex from the cell height, so halfHeight works out to
                    // gridHeight / 2. For gridHeight 60: halfSide ≈ 17.32, side ≈ 34.64, and rows
                    // repeat every 60 units.
                    double halfSide = gridHeight / (Math.Sqrt(3.0) * 2.0);
                    double side = halfSide * 2.0;
                    double threeHalfSides = halfSide * 3.0;
                    double fiveHalfSides = halfSide * 5.0;
                    double halfHeight = (side * Math.Sqrt(3.0) / 2.0);
                    g.DrawRectangle(pen, marginX * zoom, marginY * zoom, mapWidth * zoom, mapHeight * zoom);
                    // Both loops run 200 units past the map edge so that hexes straddling the
                    // right and bottom edges are still started; the clip trims the overflow.
                    for (double y = marginY; y < mapHeight + marginY + 200; y += halfHeight * 2.0)
                    {
                        // Columns start half a side in from the margin and repeat every three
                        // sides, which is about 103.9 units for gridHeight 60.
                        for (double x = side / 2.0 + marginX; x < mapWidth + marginX + 200; x += side * 3.0)
                        {
                            PointF p1 = new PointF((float)(x * zoom), (float)(y * zoom));
                            PointF p2 = new PointF((float)((x + side) * zoom), (float)(y * zoom));
                            PointF p3 = new PointF((float)((x - halfSide) * zoom), (float)((y + halfHeight) * zoom));
                            PointF p4 = new PointF((float)((x - halfSide) * zoom), (float)((y - halfHeight) * zoom));
                            PointF p5 = new PointF((float)((x + threeHalfSides) * zoom), (float)((y + halfHeight) * zoom));
                            PointF p6 = new PointF((float)((x + threeHalfSides) * zoom), (float)((y - halfHeight) * zoom));
                            PointF p7 = new PointF((float)((x + fiveHalfSides) * zoom), (float)((y - halfHeight) * zoom));
                            // Each pass clips to the zoomed map rectangle before drawing, then
                            // resets the clip to a rectangle from the origin that is twice the map
                            // size.
                            Region region = new Region(new RectangleF(marginX * zoom, marginY * zoom, mapWidth * zoom, mapHeight * zoom));
                            g.Clip = region;
                            region.Dispose();
                            // Each pass draws six segments: the horizontal edge p1–p2, slanted
                            // edges from its ends, and the upper horizontal edge p6–p7. Repeated
                            // across both loops, they join into the full hex mesh.
                            g.DrawLine(pen, p1, p2);
                            g.DrawLine(pen, p1, p3);
                            g.DrawLine(pen, p1, p4);
                            g.DrawLine(pen, p2, p5);
                            g.DrawLine(pen, p2, p6);
                            g.DrawLine(pen, p6, p7);
                            region = new Region(new RectangleF(0, 0, mapWidth * 2 * zoom, mapHeight * 2 * zoom));
                            g.Clip = region;
                            region.Dispose();
                        }
                    }
                    break;
                case GridType.HexRows:
                    // This is the same construction with the axes swapped. The hex is sized from
                    // gridWidth, so columns repeat every gridWidth units in x.
                    halfSide = gridWidth/ (Math.Sqrt(3.0) * 2.0);
                    side = halfSide * 2.0;
                    threeHalfSides = halfSide * 3.0;
                    fiveHalfSides = halfSide * 5.0;
                    halfHeight = (side * Math.Sqrt(3.0) / 2.0);
                    g.DrawRectangle(pen, marginX * zoom, marginY * zoom, mapWidth * zoom, mapHeight * zoom);
                    for (double x = marginX; x < mapWidth + marginX + 200; x += halfHeight * 2.0)
                    {
                        for (double y = side / 2.0 + marginY; y < mapHeight + marginY + 200; y += side * 3.0)
                        {
                            PointF p1 = new PointF((float)(x * zoom), (float)(y * zoom));
                            PointF p2 = new PointF((float)(x * zoom), (float)((y + side) * zoom));
                            PointF p3 = new PointF((float)((x + halfHeight) * zoom), (float)((y -halfSide) * zoom));
                            PointF p4 = new PointF((float)((x - halfHeight) * zoom), (float)((y - halfSide) * zoom));
                            PointF p5 = new PointF((float)((x + halfHeight) * zoom), (float)((y + threeHalfSides) * zoom));
                            PointF p6 = new PointF((float)((x - halfHeight) * zoom), (float)((y + threeHalfSides) * zoom));
                            PointF p7 = new PointF((float)((x - halfHeight) * zoom), (float)((y + fiveHalfSides) * zoom));
                            Region region = new Region(new RectangleF(marginX * zoom, marginY * zoom, mapWidth * zoom, mapHeight * zoom));
                            g.Clip = region;
                            region.Dispose();
                            g.DrawLine(pen, p1, p2);
                            g.DrawLine(pen, p1, p3);
                            g.DrawLine(pen, p1, p4);
                            g.DrawLine(pen, p2, p5);
                            g.DrawLine(pen, p2, p6);
                            g.DrawLine(pen, p6, p7);
                            region = new Region(new RectangleF(0, 0, mapWidth * 2 * zoom, mapHeight * 2 * zoom));
                            g.Clip = region;
                            region.Dispose();
                        }
                    }
                    break;
            }
                pen.Dispose();
            }
        }
    }
}
