/*
 * Prints one map page by placing the map, with or without its margins, either centred on the page
 * or at a fixed offset. It then clips to the map rectangle and paints, in order, the background
 * colour, the background image, the shapes, the grid and, in demo mode, a watermark. Positions are
 * kept in map units and multiplied by the print zoom only when drawn, so any offset worked out
 * from the page size is divided by the zoom first.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;

namespace DrawingBoard
{
    public class MapDocument : PrintDocument
    {
        // member variables
        private Shapes _shapes;
        private float printZoom;
        private int _offsetX;
        private int _offsetY;
        private bool _isCentered;
        private bool _printMapMargins;

        public MapDocument(Shapes s, float zoom, bool isCentred, int offsetX, int offsetY, bool printMapMargins)
        {
            _shapes = s;
            printZoom = zoom;
            _offsetX = offsetX;
            _offsetY = offsetY;
            _isCentered = isCentred;
            _printMapMargins = printMapMargins;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            Graphics g = e.Graphics;

            int xOff, yOff;

            if (_isCentered)
            {
                if (_printMapMargins)
                {
                    // Centres the map plus both margins by taking half the leftover page width and
                    // converting it back to map units. For example, with a page of 850, a map of
                    // 600, zero margins and zoom 0.5: (850 − 300) / 2 = 275 page units, and 275 /
                    // 0.5 = 550 map units, which the later × 0.5 returns to 275.
                    xOff = (int)(((e.PageBounds.Width - (_shapes.MapPixelWidth + _shapes.MarginLeft + _shapes.MarginRight) * printZoom) / 2.0F) / printZoom);
                    yOff = (int)(((e.PageBounds.Height - (_shapes.MapPixelHeight + _shapes.MarginTop + _shapes.MarginBottom) * printZoom) / 2.0F) / printZoom);
                }
                else
                {
                    // This is the same centring without margins, but the scaled size is truncated
                    // and the halving is integer division, so an odd leftover loses half a unit.
                    xOff = (int)(((e.PageBounds.Width - (int)(_shapes.MapPixelWidth * printZoom)) / 2) / printZoom);
                    yOff = (int)(((e.PageBounds.Height - (int)(_shapes.MapPixelHeight * printZoom)) / 2) / printZoom);
                }
            }
            else
            {
                // The fixed offsets are page units, converted to map units so that the later
                // multiplication by the zoom restores them.
                xOff = (int)((_offsetX) / printZoom);
                yOff = (int)((_offsetY) / printZoom);
            }
            int xMar, yMar;
            Region mapArea;
            Region printArea;
            // mapArea is the map alone, while printArea also takes in the margins; without margins
            // both are the same rectangle.
            if (_printMapMargins)
            {
                xMar = _shapes.MarginLeft;
                yMar = _shapes.MarginTop;
                mapArea = new Region(new RectangleF((xMar + xOff) * printZoom, (yMar + yOff) * printZoom, _shapes.MapPixelWidth * printZoom, _shapes.MapPixelHeight * printZoom));
                printArea = new Region(new RectangleF(xOff * printZoom, yOff * printZoom, (_shapes.MapPixelWidth + _shapes.MarginLeft + _shapes.MarginRight) * printZoom, (_shapes.MapPixelHeight + _shapes.MarginTop + _shapes.MarginBottom) * printZoom));
            }
            else
            {
                xMar = 0;
                yMar = 0;
                mapArea = new Region(new RectangleF((xMar + xOff) * printZoom, (yMar + yOff) * printZoom, _shapes.MapPixelWidth * printZoom, _shapes.MapPixelHeight * printZoom));
                printArea = new Region(new RectangleF((xMar + xOff) * printZoom, (yMar + yOff) * printZoom, _shapes.MapPixelWidth * printZoom, _shapes.MapPixelHeight * printZoom));
            }
            // Clipping to the map area keeps the background colour, the image and the shapes out
            // of the margins.
            g.Clip = mapArea;
            g.Clear(_shapes.BackColor);

            // Draw image
            if (_shapes.MapBackGroundImage != null)
            {
                // Stretch scales the image to the map rectangle and Tile repeats it over that
                // rectangle. Any other style draws the image once at the map corner at its own
                // size, not scaled by the zoom.
                switch (_shapes.BackgroundImageStyle)
                {
                    case BackgroundImageStyle.None:
                        // do nothing
                        break;
                    case BackgroundImageStyle.Stretch:
                        g.DrawImage(_shapes.MapBackGroundImage.image, (xMar + xOff) * printZoom, (yMar + yOff) * printZoom, _shapes.MapPixelWidth * printZoom, _shapes.MapPixelHeight * printZoom);
                        break;
                    case BackgroundImageStyle.Tile:
                        TextureBrush backgroundTextureBrush = new TextureBrush(_shapes.MapBackGroundImage.image);
                        g.FillRectangle(backgroundTextureBrush, (xMar + xOff) * printZoom, (yMar + yOff) * printZoom, _shapes.MapPixelWidth * printZoom, _shapes.MapPixelHeight * printZoom);
                        backgroundTextureBrush.Dispose();
                        break;
                    default:
                        g.DrawImage(_shapes.MapBackGroundImage.image, (xMar + xOff) * printZoom, (yMar + yOff) * printZoom);
                        break;
                }

            }

            // The shapes receive the map origin in map units and apply the zoom themselves.
            _shapes.Draw(g, xMar + xOff, yMar + yOff, printZoom, mapArea, printArea, null);
            mapArea.Dispose();
            printArea.Dispose();
            // The grid cell size is turned from units into whole pixels, truncated, before the
            // zoom is applied.
            Grid.DrawGrid(g, (int)(_shapes.GridWidth * _shapes.PixelsPerUnit), (int)(_shapes.GridHeight * _shapes.PixelsPerUnit), (int)(_shapes.MapPixelWidth), (int)(_shapes.MapPixelHeight), _shapes.MapGridType, printZoom, xMar + xOff, yMar + yOff, _shapes.GetGridPen());
            if (General.DemoMode)
            {
                DrawWaterMark(g);
            }
            // the page's Graphics belongs to the print controller, which ends the page with it
        }



        /// <summary>
        /// Gets or sets the print zoom.
        /// </summary>
        /// <value>The zoom.</value>
        public float Zoom
        {
            get { return printZoom; }
            set { printZoom = value; }
        }


        /// <summary>
        /// Draws a watermark if required.
        /// </summary>
        /// <param name="g">The g.</param>
        private void DrawWaterMark(Graphics g)
        {
            // Draws the text centred in the current clip bounds (the map area) as a translucent
            // white fill, then as a translucent black outline made from the same text.
            SolidBrush drawBrush = new SolidBrush(Color.FromArgb(113, 255, 255, 255));
            StringFormat drawformat = new StringFormat();
            drawformat.Alignment = StringAlignment.Center;
            drawformat.LineAlignment = StringAlignment.Center;
            g.DrawString("MappingBoard Trial", new Font("Arial", 36.0f, FontStyle.Bold), drawBrush, g.ClipBounds, drawformat);
            GraphicsPath textpath = GetStringPath("MappingBoard Trial", 100, g.ClipBounds, new Font("Arial", 36.0f, FontStyle.Bold), drawformat);
            drawBrush = new SolidBrush(Color.FromArgb(113, 0, 0, 0));

            g.DrawPath(new Pen(drawBrush), textpath);
        }

        /// <summary>
        /// The em size converts points at the given dpi; for example, 36 pt at 100 dpi gives 50.
        /// </summary>
        private GraphicsPath GetStringPath(string s, float dpi, RectangleF rect, Font font, StringFormat format)
        {
            GraphicsPath path = new GraphicsPath();

            // Convert font size into appropriate coordinates

            float emSize = dpi * font.SizeInPoints / 72;

            path.AddString(s, font.FontFamily, (int)font.Style, emSize, rect, format);

            return path;
        }
    }
}
