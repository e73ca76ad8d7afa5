using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DrawingBoard
{
    class Grid
    {
        private GridType _gridType;
  
        public GridType GridType { get { return _gridType; }set { _gridType = value; } }
        public static void DrawGrid(Graphics g,int gridWidth,int gridHeight,int mapWidth,int mapHeight,GridType gridType,float zoom,float marginX,float marginY,System.Drawing.Pen pen)
        {
            if ((gridType != GridType.None) && (gridWidth > 0) && (gridHeight > 0))
            {
                switch (gridType)
            {
                case GridType.Square:
                    g.DrawRectangle(pen, g.ClipBounds.X, g.ClipBounds.Y, g.ClipBounds.Width - 1, g.ClipBounds.Height - 1);
                    int count = mapWidth / gridWidth;
                    for (int count2 = 1; count2 <= count; count2++)
                    {                        g.DrawLine(pen, (float)((marginX + (count2 * gridWidth)) * zoom), marginY * zoom, (float)((marginX + (count2 * gridWidth)) * zoom), (float)((marginY + (mapHeight)) * zoom));                    }                    count = mapHeight / gridHeight;                    for (int count2 = 1; count2 <= count; count2++)
                    {                        g.DrawLine(pen, marginX * zoom, (float)((marginY + (count2 * gridHeight)) * zoom), (float)((marginX + (mapWidth)) * zoom), (float)((marginY + (count2 * gridHeight)) * zoom));                    }                    break;
                case GridType.HexColumns:
                    double fRad = gridHeight / (Math.Sqrt(3.0) * 2.0);
                    double fRad2 = fRad * 2.0;
                    double fRad3 = fRad * 3.0;
                    double fRad4 = fRad * 5.0;
                    double fRad5 = (fRad2 * Math.Sqrt(3.0) / 2.0);
                    g.DrawRectangle(pen, (float)(marginX * zoom), (float)(marginY * zoom), (float)(mapWidth * zoom), (float)(mapHeight * zoom));
                    for (double count3 = marginY; count3 < mapHeight + marginY + 200; count3 += fRad5 * 2.0)
                    {
                        for (double count4 = fRad2 / 2.0 + marginX; count4 < mapWidth + marginX + 200; count4 += fRad2 * 3.0)
                        {
                            PointF p1 = new PointF((float)((count4) * zoom), (float)((count3) * zoom));
                            PointF p2 = new PointF((float)((count4 + fRad2) * zoom), (float)((count3) * zoom));
                            PointF p3 = new PointF((float)((count4 - fRad) * zoom), (float)((count3 + fRad5) * zoom));
                            PointF p4 = new PointF((float)((count4 - fRad) * zoom), (float)((count3 - fRad5) * zoom));
                            PointF p5 = new PointF((float)((count4 + fRad3) * zoom), (float)((count3 + fRad5) * zoom));
                            PointF p6 = new PointF((float)((count4 + fRad3) * zoom), (float)((count3 - fRad5) * zoom));
                            PointF p7 = new PointF((float)((count4 + fRad4) * zoom), (float)((count3 - fRad5) * zoom));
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
                case GridType.HexRows:
                    fRad = gridWidth/ (Math.Sqrt(3.0) * 2.0);
                    fRad2 = fRad * 2.0;
                    fRad3 = fRad * 3.0;
                    fRad4 = fRad * 5.0;
                    fRad5 = (fRad2 * Math.Sqrt(3.0) / 2.0);
                    g.DrawRectangle(pen, (float)(marginX * zoom), (float)(marginY * zoom), (float)(mapWidth * zoom), (float)(mapHeight * zoom));
                    for (double count3 = marginX; count3 < mapWidth + marginX + 200; count3 += fRad5 * 2.0)
                    {
                        for (double count4 = fRad2 / 2.0 + marginY; count4 < mapHeight + marginY + 200; count4 += fRad2 * 3.0)
                        {
                            PointF p1 = new PointF((float)((count3) * zoom), (float)((count4) * zoom));
                            PointF p2 = new PointF((float)((count3) * zoom), (float)((count4 + fRad2) * zoom));
                            PointF p3 = new PointF((float)((count3 + fRad5) * zoom), (float)((count4 -fRad) * zoom));
                            PointF p4 = new PointF((float)((count3 - fRad5) * zoom), (float)((count4 - fRad) * zoom));
                            PointF p5 = new PointF((float)((count3 + fRad5) * zoom), (float)((count4 + fRad3) * zoom));
                            PointF p6 = new PointF((float)((count3 - fRad5) * zoom), (float)((count4 + fRad3) * zoom));
                            PointF p7 = new PointF((float)((count3 - fRad5) * zoom), (float)((count4 + fRad4) * zoom));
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
