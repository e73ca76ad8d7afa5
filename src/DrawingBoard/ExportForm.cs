/*
 * Builds and saves a raster image of a Shapes map from the values in this export dialog, and
 * writes the chosen values back into the map's ExportSettings. Load fills the format and view port
 * lists from those settings, and the key, text and selection handlers keep the zoom, quality and
 * file name fields valid and in step. On Export, SaveMap works out the bitmap size and offsets for
 * the chosen view port, paints the background, has Shapes.Draw render the shapes while
 * General.multiPassDraw is 1, draws the grid, and hands the bitmap to saveBitmap. With mail merge
 * checked, one image is saved per line that General.MailMergeLine yields.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace DrawingBoard
{
    public partial class ExportForm : Form
    {
        /// <summary>
        /// Map being exported; its sizes, margins, layers and ExportSettings are read here, and the
        /// settings are written back after each save.
        /// </summary>
        private Shapes _shapes;
        /// <summary>
        /// True only while the file name came from the Browse dialog, which has already asked about
        /// overwriting; any edit to the file name box sets it back to false.
        /// </summary>
        private bool _fileDialogUsed;
        /// <summary>
        /// Folder for the default file name and the starting folder of the save dialog.
        /// </summary>
        private string _initialFolder;
        /// <summary>
        /// Last zoom text that parsed as a float; typed input that does not parse is replaced by
        /// it.
        /// </summary>
        private string oldZoomText;

        public ExportForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// _shapes is assigned before anything reads it. The designer sets the zoom text before it
        /// subscribes TextChanged, so the explicit call below is what fills the pixel size label
        /// for the first time.
        /// </summary>
        public ExportForm(Shapes shapes, string initialFolder)
        {
            this._shapes = shapes;
            InitializeComponent();
            uxZoom_TextChanged(null, null);
            this._initialFolder = initialFolder;
        }

        private void ExportForm_Load(object sender, EventArgs e)
        {
            uxImageFormat.Items.Add("png");
            uxImageFormat.Items.Add("bmp");
            uxImageFormat.Items.Add("gif");
            uxImageFormat.Items.Add("jpeg");
            // Items must be added before SelectedIndex is set. Setting it raises
            // uxImageFormat_SelectedIndexChanged, which shows or hides the quality field and
            // changes the extension of the designer's file name; the lines below then replace that
            // name.
            uxImageFormat.SelectedIndex = _shapes.ExportSettings.FileExtension;
            if (string.IsNullOrEmpty(_shapes.ExportSettings.ExportFileName))
                uxFileName.Text = Path.Combine(_initialFolder, "map1.png");
            else
                uxFileName.Text = _shapes.ExportSettings.ExportFileName;
            // Setting Text raises uxZoom_TextChanged, which updates the pixel size label and
            // oldZoomText for the stored zoom.
            uxZoom.Text = _shapes.ExportSettings.Zoom.ToString();
            uxZoomTextures.Checked = _shapes.ExportSettings.ZoomTextures;

            // Must run after _shapes is set, because it reads the layers and the stored view port
            // to pick the starting entry.
            GetViewPorts();
        }

        /// <summary>
        /// JPEG goes through saveJpeg so the quality value can be applied. Other formats use the
        /// format's default encoder through a FileStream opened with FileMode.Create, which
        /// replaces any existing file; quality is not used for them.
        /// </summary>
        private void saveBitmap(string path, Bitmap img, ImageFormat format, long quality)
        {
            if (format == ImageFormat.Jpeg)
            {
                saveJpeg(path, img, quality);
            }
            else
            {
                FileStream fs = new FileStream(path, FileMode.Create);
                img.Save(fs, format);
                fs.Close();
            }
        }

        private void saveJpeg(string path, Bitmap img, long quality)
        {
            // Quality is passed as a long, which is the type the Quality encoder parameter expects
            // for this constructor.
            EncoderParameter qualityParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);

            ImageCodecInfo jpegCodec = this.getEncoderInfo("image/jpeg");

            // If no JPEG encoder is installed, nothing is written and no error is raised.
            if (jpegCodec == null)
                return;

            EncoderParameters encoderParams = new EncoderParameters(1);

            encoderParams.Param[0] = qualityParam;

            img.Save(path, jpegCodec, encoderParams);
        }

        /// <summary>
        /// Linear search over the installed GDI+ encoders by exact MIME type string; returns null
        /// when none matches.
        /// </summary>
        private ImageCodecInfo getEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

            for (int j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }

            return null;
        }

        /// <summary>
        /// Updates the pixel size label for a valid zoom, for example an 800 by 600 map at zoom 1.5
        /// gives "1200px by 900px". Empty text becomes "0", which raises this handler again and
        /// shows "0px by 0px". Text that does not parse, such as "1.2.3" from a second typed dot,
        /// is put back to oldZoomText. SelectAll lets the next keystroke replace the text.
        /// </summary>
        private void uxZoom_TextChanged(object sender, EventArgs e)
        {
            float zoom;
            if (float.TryParse(uxZoom.Text, out zoom))
            {
                uxZoomLabel.Text = ((int)(_shapes.MapPixelWidth * zoom)).ToString() + "px by " + ((int)(_shapes.MapPixelHeight * zoom)).ToString() + "px";
                oldZoomText = uxZoom.Text;
            }
            else if (uxZoom.Text == string.Empty)
            {
                uxZoom.Text = "0";
                uxZoom.SelectAll();
            }
            else
            {
                uxZoom.Text = oldZoomText;
                uxZoom.SelectAll();
            }
        }

        /// <summary>
        /// The overwrite prompt is skipped when the name came straight from the save dialog. The
        /// form closes after either path, whether or not the save succeeded.
        /// </summary>
        private void uxExport_Click(object sender, EventArgs e)
        {
            //Do not ask if file already exists if the name was picked in a SaveFileDialog, it does it already
            if (!this._fileDialogUsed && File.Exists(this.uxFileName.Text))
            {
                if (MessageBox.Show("File " + this.uxFileName.Text + " already exists.\nDo you want to replace it?", "Export", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) ==
                    DialogResult.No)
                {
                    return;
                }
            }

            if (!uxMailMerge.Checked)
            {
                // General.zoomTextures is switched on only for the duration of this single export
                // and is put back to false afterwards.
                General.zoomTextures = uxZoomTextures.Checked;
                this.SaveMap(uxFileName.Text);
                General.zoomTextures = false;
            }
            else
            {
                DoMailMerge();
            }

            this.Close();
        }

        /// <summary>
        /// Reads lines through General's mail merge calls and saves one image per line into a fixed
        /// folder, numbered from 0 and using the selected format as extension, for example
        /// image0.png then image1.png. EndMailMerge runs after the last line.
        /// </summary>
        private void DoMailMerge()
        {
            General.StartMailMerge("c:\\mailmergetext.txt");
            int counter = 0;

            while (General.MailMergeLine())
            {
                this.SaveMap(@"c:\temp\image" + (counter++) + "." + uxImageFormat.SelectedItem);
            }

            General.EndMailMerge();
        }

        private bool SaveMapOld(string fileName)
        {
            float zoom;
            int offsetX, offsetY, width, height;
            try
            {
                //parse the zoom level
                zoom = float.Parse(uxZoom.Text);

                if (uxViewPort.SelectedIndex == 0)
                {
                    //change the dimensions of the bitmap based on the zoom, margins
                    width = (int)((_shapes.MapPixelWidth + _shapes.MarginLeft + _shapes.MarginRight) * zoom);
                    height = (int)((_shapes.MapPixelHeight + _shapes.MarginTop + _shapes.MarginBottom) * zoom);
                    offsetX = (int)(_shapes.MarginLeft * zoom);
                    offsetY = (int)(_shapes.MarginTop * zoom);
                }
                else
                {
                    //no margins, change dimensions
                    width = (int)(_shapes.MapPixelWidth * zoom);
                    height = (int)(_shapes.MapPixelHeight * zoom);
                    offsetX = 0;
                    offsetY = 0;
                }

                //create a bitmap of that size
                Bitmap bitmap = new Bitmap(width, height);
                // Create a graphics object.
                Graphics g = Graphics.FromImage(bitmap);

                // Anti-aliasing for lines
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.CompositingQuality = CompositingQuality.HighQuality;

                // Anti-aliasing for Texts
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                g.PageScale = 10f;

                g.Clear(Color.White);

                // Map backgroud
                SolidBrush sBrush = new SolidBrush(_shapes.BackColor);

                g.FillRectangle(sBrush, offsetX, offsetY, _shapes.MapPixelWidth * zoom, _shapes.MapPixelHeight * zoom);
                sBrush.Dispose();

                if (_shapes.MapBackGroundImage != null)
                {
                    switch (_shapes.BackgroundImageStyle)
                    {
                        case (BackgroundImageStyle.None):
                            break;
                        case (BackgroundImageStyle.Stretch):
                            g.DrawImage(_shapes.MapBackGroundImage.image, offsetX, offsetY,
                                        _shapes.MapPixelWidth * zoom, _shapes.MapPixelHeight * zoom);
                            break;
                        case (BackgroundImageStyle.Tile):
                            //TextureBrush will not work in every case to zoom a texture so instead zoom it and tile it manually
                            if (uxZoomTextures.Checked)
                            {
                                Bitmap zoomImage = new Bitmap(_shapes.MapBackGroundImage.image);
                                Image image = ScaleBySize(zoomImage, (int)(zoomImage.Width * zoom), (int)(zoomImage.Height * zoom));
                                TextureBrush textureBrush = new TextureBrush(image);
                                g.FillRectangle(textureBrush, offsetX, offsetY, _shapes.MapPixelWidth * zoom, _shapes.MapPixelHeight * zoom);
                            }
                            else
                            {
                                TextureBrush textureBrush = new TextureBrush(_shapes.MapBackGroundImage.image);
                                g.FillRectangle(textureBrush, offsetX, offsetY, _shapes.MapPixelWidth * zoom, _shapes.MapPixelHeight * zoom);
                            }
                            break;
                        default:
                            if (uxZoomTextures.Checked)
                            {
                                g.DrawImage(_shapes.MapBackGroundImage.image, offsetX, offsetY,
                                        _shapes.MapBackGroundImage.image.Width * zoom,
                                        _shapes.MapBackGroundImage.image.Height * zoom);
                            }
                            else
                            {
                                g.DrawImage(_shapes.MapBackGroundImage.image, offsetX, offsetY);
                            }
                            break;
                    }
                }

                //turn on multipassdrawing, this sets certain drawing functions such as DrawTexts, DrawLines to draw the image
                //in the export graphics
                General.multiPassDraw = 1;

                //dont draw anything outside the map, get the region that will be redrawn
                Region region = new Region(new RectangleF(offsetX, offsetY, _shapes.MapPixelWidth * zoom, _shapes.MapPixelHeight * zoom));

                Region extraRegion = new Region(new RectangleF(0, 0, (_shapes.MapPixelWidth + _shapes.MarginLeft + _shapes.MarginRight) * zoom,
                                                                     (_shapes.MapPixelHeight + _shapes.MarginTop + _shapes.MarginBottom) * zoom));

                _shapes.Draw(g, offsetX, offsetY, zoom, region, extraRegion, bitmap);
                General.multiPassDraw = 0;

                if (uxDrawGrid.Checked)
                    region = new Region(new RectangleF(offsetX, offsetY, (_shapes.MapPixelWidth) * zoom + 1, _shapes.MapPixelHeight * zoom + 1));

                g.Clip = region;

                Grid.DrawGrid(g, _shapes.GridWidth * _shapes.PixelsPerUnit, _shapes.GridHeight * _shapes.PixelsPerUnit, 
                    (int)(_shapes.MapPixelWidth * zoom), (int)(_shapes.MapPixelHeight * zoom), _shapes.MapGridType, zoom, (int)(offsetX / zoom), (int)(offsetY / zoom), _shapes.GetGridPen());

                if (!fileName.Contains(":"))
                    fileName = Path.Combine(General.ApplicationPath, fileName);

                g.Dispose();
                this.saveBitmap(fileName , bitmap, GetFormat(), long.Parse(uxQuality.Text));
                bitmap.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.ToString(), "Save error:");
                General.multiPassDraw = 0;
            }
            return false;
        }

        /// <summary>
        /// Renders the map at the typed zoom into a new bitmap and saves it. View port index 0 is
        /// map plus margins, 1 is the map alone, and any higher index is a ViewPort from
        /// GetViewPorts. Any exception is shown in a message box and gives false; on success the
        /// file name, zoom and texture choice are stored in ExportSettings.
        /// </summary>
        private bool SaveMap(string fileName)
        {
            float zoom;
            int offsetX, offsetY, viewPortOffsetX, viewPortOffsetY, width, height, mapWidth, mapHeight;
            bool showMargins, drawViewPort, rotationApplied;
            try
            {
                //parse the zoom level
                zoom = float.Parse(uxZoom.Text);
                // The offsets start at zero so the map-only case draws the map at the bitmap
                // origin.
                offsetX = 0;
                offsetY = 0;
                viewPortOffsetX = 0;
                viewPortOffsetY = 0;
                showMargins = false;
                drawViewPort = false;
                rotationApplied = false;

                // Example: a 1000 pixel wide map with 50 pixel left and right margins at zoom 2
                // gives a 2200 pixel wide bitmap with the map starting at x = 100.
                if (uxViewPort.SelectedIndex == 0)
                {
                    //map and margins
                    width = (int)((_shapes.MapPixelWidth + _shapes.MarginLeft + _shapes.MarginRight) * zoom);
                    height = (int)((_shapes.MapPixelHeight + _shapes.MarginTop + _shapes.MarginBottom) * zoom);
                    mapWidth = (int)((_shapes.MapPixelWidth) * zoom);
                    mapHeight = (int)((_shapes.MapPixelHeight) * zoom);
                    offsetX = (int)(_shapes.MarginLeft * zoom);
                    offsetY = (int)(_shapes.MarginTop * zoom);
                    showMargins = true;
                    // The margin and view port choice is stored in ExportSettings before the image
                    // is drawn, so GetViewPorts can restore it next time.
                    _shapes.ExportSettings.ShowMargins = true;
                    _shapes.ExportSettings.ExportViewPort = null;
                }
                else if (uxViewPort.SelectedIndex == 1)
                {
                    //map only
                    width = (int)(_shapes.MapPixelWidth * zoom);
                    height = (int)(_shapes.MapPixelHeight * zoom);
                    mapWidth = (int)((_shapes.MapPixelWidth) * zoom);
                    mapHeight = (int)((_shapes.MapPixelHeight) * zoom);
                    _shapes.ExportSettings.ShowMargins = false;
                    _shapes.ExportSettings.ExportViewPort = null;
                }
                else
                {
                    //viewport
                    GetViewPortDimensions(out viewPortOffsetX, out viewPortOffsetY, out width, out height);
                    mapWidth = (int)((_shapes.MapPixelWidth) * zoom);
                    mapHeight = (int)((_shapes.MapPixelHeight) * zoom);
                    drawViewPort = true;
                }
                //create a bitmap of that size
                Bitmap bitmap = new Bitmap(width, height);
                // Create a graphics object.
                Graphics g = Graphics.FromImage(bitmap);
                //Quality Settings
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.CompositingQuality = CompositingQuality.Default;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.PageScale = 10f;
                //reset matrix in case a user rotates the view and exports it
                Matrix saveMatrix = g.Transform;
                //set rotation if we are exporting a viewport with a rotation value
                if (drawViewPort)
                {
                    rotationApplied = this.SetViewPortRotation(g, zoom);
                }
                //Clear
                g.Clear(Color.White);

                //Map backgroud
                SolidBrush sBrush = new SolidBrush(_shapes.BackColor);
                //1px width
                g.FillRectangle(sBrush, offsetX + viewPortOffsetX - 1, offsetY + viewPortOffsetY - 1, mapWidth + 1, mapHeight + 1);
                sBrush.Dispose();

                if (_shapes.MapBackGroundImage != null)
                {
                    switch (_shapes.BackgroundImageStyle)
                    {
                        case (BackgroundImageStyle.None):
                            break;
                        case (BackgroundImageStyle.Stretch):
                            g.DrawImage(_shapes.MapBackGroundImage.image, offsetX + viewPortOffsetX - 1, offsetY + viewPortOffsetY - 1,
                                        mapWidth + 1, mapHeight + 1);
                            break;
                        case (BackgroundImageStyle.Tile):
                            //TextureBrush will not work in every case to zoom a texture so instead zoom it and tile it manually
                            if (uxZoomTextures.Checked)
                            {
                                // The texture is scaled to the zoom here, and the scaled copies
                                // are disposed after the fill.
                                Bitmap zoomImage = new Bitmap(_shapes.MapBackGroundImage.image);
                                Image image = ScaleBySize(zoomImage, (int)(zoomImage.Width * zoom), (int)(zoomImage.Height * zoom));
                                TextureBrush textureBrush = new TextureBrush(image);
                                // Shifting the brush by the view port offset keeps the tile
                                // pattern lined up with the map origin, not with the bitmap
                                // corner.
                                textureBrush.TranslateTransform(viewPortOffsetX, viewPortOffsetY);
                                g.FillRectangle(textureBrush, offsetX + viewPortOffsetX - 1, offsetY + viewPortOffsetY - 1, mapWidth + 1, mapHeight + 1);
                                textureBrush.Dispose();
                                image.Dispose();
                                zoomImage.Dispose();
                            }
                            else
                            {
                                TextureBrush textureBrush = new TextureBrush(_shapes.MapBackGroundImage.image);
                                textureBrush.TranslateTransform(viewPortOffsetX, viewPortOffsetY);
                                g.FillRectangle(textureBrush, offsetX + viewPortOffsetX - 1, offsetY + viewPortOffsetY - 1, mapWidth + 1, mapHeight + 1);
                            }
                            break;
                        default:
                            // Other styles draw the image once at the map's corner, scaled by the
                            // zoom only when Zoom Textures is checked.
                            if (uxZoomTextures.Checked)
                            {
                                g.DrawImage(_shapes.MapBackGroundImage.image, offsetX + viewPortOffsetX, offsetY + viewPortOffsetY,
                                        _shapes.MapBackGroundImage.image.Width * zoom,
                                        _shapes.MapBackGroundImage.image.Height * zoom);
                            }
                            else
                            {
                                g.DrawImage(_shapes.MapBackGroundImage.image, offsetX + viewPortOffsetX, offsetY + viewPortOffsetY);
                            }
                            break;
                    }
                }

                //turn on multipassdrawing, this sets certain drawing functions such as DrawTexts, DrawLines to draw the image
                //in the export graphics
                General.multiPassDraw = 1;

                //dont draw anything outside the map, get the region that will be redrawn
                Region region = new Region(new RectangleF(offsetX + viewPortOffsetX, offsetY + viewPortOffsetY, mapWidth, mapHeight));
                Region extraRegion = new Region(new RectangleF(0, 0, width, height));
                //the shapes take their offset in map pixels, before the zoom
                int originX = (int)Math.Round((offsetX + viewPortOffsetX) / zoom), originY = (int)Math.Round((offsetY + viewPortOffsetY) / zoom);
                _shapes.Draw(g, originX, originY, zoom, region, extraRegion, bitmap);
                General.multiPassDraw = 0;
                //make sure grid draws over whole map
                if (showMargins)
                    region = new Region(new RectangleF(offsetX, offsetY, _shapes.MapPixelWidth * zoom + 1, _shapes.MapPixelHeight * zoom + 1));
                //if we are drawing a rotated viewport, we need to reset the clipping region to match with the transform
                if (rotationApplied)
                    g.Transform = saveMatrix;

                g.Clip = region;
                Grid.DrawGrid(g, _shapes.GridWidth * _shapes.PixelsPerUnit, _shapes.GridHeight * _shapes.PixelsPerUnit, _shapes.MapPixelWidth, _shapes.MapPixelHeight
                    , _shapes.MapGridType, zoom, originX, originY, _shapes.GetGridPen());

                // A name with no colon (no drive) is treated as relative and placed under
                // General.ApplicationPath, so "map1.png" is saved there.
                if (!fileName.Contains(":"))
                    fileName = Path.Combine(General.ApplicationPath, fileName);

                g.Dispose();
                // Quality text is parsed for every format, though only JPEG uses it; empty text
                // makes the parse throw and is reported by the catch below.
                this.saveBitmap(fileName, bitmap, GetFormat(), long.Parse(uxQuality.Text));
                _shapes.ExportSettings.ExportFileName = fileName;
                _shapes.ExportSettings.Zoom = zoom;
                _shapes.ExportSettings.ZoomTextures = uxZoomTextures.Checked;
                bitmap.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.ToString(), "Save error:");
                General.multiPassDraw = 0;
            }
            return false;
        }

        private bool SaveMap(int extra)
        {
            return false;
        }

        private static Image ScaleByPercent(Image imgPhoto, int Percent)
        {
            float nPercent = ((float)Percent / 100);

            int sourceWidth = imgPhoto.Width;
            int sourceHeight = imgPhoto.Height;
            int sourceX = 0;
            int sourceY = 0;
            int destX = 0;
            int destY = 0;

            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            Bitmap bmPhoto = new Bitmap(destWidth, destHeight,
                                        System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            bmPhoto.SetResolution(imgPhoto.HorizontalResolution,
                                        imgPhoto.VerticalResolution);

            Graphics grPhoto = Graphics.FromImage(bmPhoto);
            grPhoto.InterpolationMode =
                    System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            grPhoto.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

            grPhoto.DrawImage(imgPhoto,
                new Rectangle(destX, destY, destWidth, destHeight),
                new Rectangle(sourceX, sourceY, sourceWidth, sourceHeight),
                GraphicsUnit.Pixel);

            grPhoto.Dispose();
            return bmPhoto;
        }

        /// <summary>
        /// Draws the whole source image stretched into a new width by height bitmap with the
        /// source's DPI and high quality bicubic sampling, for example a 64 by 64 tile at zoom 1.5
        /// becomes 96 by 96. The result is 24 bits per pixel, so it has no alpha channel, and the
        /// caller owns and disposes it.
        /// </summary>
        public static System.Drawing.Image ScaleBySize(System.Drawing.Image imgPhoto, int width, int height)
        {
            int sourceWidth = imgPhoto.Width;
            int sourceHeight = imgPhoto.Height;
            int sourceX = 0;
            int sourceY = 0;
            int destX = 0;
            int destY = 0;

            int destWidth = width;
            int destHeight = height;

            Bitmap bmPhoto = new Bitmap(destWidth, destHeight,
                                        System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            bmPhoto.SetResolution(imgPhoto.HorizontalResolution,
                                        imgPhoto.VerticalResolution);

            Graphics grPhoto = Graphics.FromImage(bmPhoto);
            grPhoto.InterpolationMode =
                    System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            grPhoto.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

            grPhoto.DrawImage(imgPhoto,
                new Rectangle(destX, destY, destWidth, destHeight),
                new Rectangle(sourceX, sourceY, sourceWidth, sourceHeight),
                GraphicsUnit.Pixel);

            grPhoto.Dispose();
            return bmPhoto;
        }

        /// <summary>
        /// Maps the format list text to an ImageFormat; text that matches no case gives PNG.
        /// </summary>
        private ImageFormat GetFormat()
        {
            switch (this.uxImageFormat.SelectedItem.ToString())
            {
                case "png":
                    return ImageFormat.Png;
                case "bmp":
                    return ImageFormat.Bmp;
                case "jpeg":
                    return ImageFormat.Jpeg;
                case "gif":
                    return ImageFormat.Gif;

            }
            return ImageFormat.Png;
        }

        /// <summary>
        /// The quality field is shown only for JPEG. The file name's extension is replaced by the
        /// format text, for example "map1.png" becomes "map1.jpeg". That change raises
        /// uxFileName_TextChanged and clears _fileDialogUsed, so the overwrite prompt applies
        /// again. The chosen index is saved so Load can select it next time.
        /// </summary>
        private void uxImageFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.uxImageFormat.SelectedItem.ToString() == "jpeg")
            {
                this.uxQuality.Visible = true; this.uxQualityLabel.Visible = true;
            }
            else
            {
                this.uxQuality.Visible = false; this.uxQualityLabel.Visible = false;
            }

            string s = this.uxFileName.Text;
            if (!string.IsNullOrEmpty(s))
            {
                this.uxFileName.Text = Path.ChangeExtension(s, uxImageFormat.SelectedItem.ToString());
            }
            this._shapes.ExportSettings.FileExtension = uxImageFormat.SelectedIndex;
        }

        private void uxBrowse_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = this._initialFolder;
            dialog.FileName = uxFileName.Text;

            // The JPEG filter accepts both .jpg and .jpeg; every other format uses its own list
            // text as the only extension.
            if (this.uxImageFormat.SelectedItem.ToString() == "jpeg")
            {
                dialog.Filter = "JPEG|*.jpg;*.jpeg";
            }
            else
            {
                dialog.Filter = "*." + uxImageFormat.SelectedItem.ToString() + "|*." + uxImageFormat.SelectedItem.ToString();
            }

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Setting Text raises uxFileName_TextChanged, which clears the flag, so the flag
                // has to be set after this line.
                uxFileName.Text = dialog.FileName;
                this._fileDialogUsed = true;
            }
        }

        private void uxFileName_TextChanged(object sender, EventArgs e)
        {
            this._fileDialogUsed = false;
        }

        /// <summary>
        /// Lets through only a single typed digit or Backspace; pasted text is not filtered here.
        /// </summary>
        private void uxQuality_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = (!int.TryParse(e.KeyChar.ToString(), out _) && e.KeyChar != (char)Keys.Back);
        }

        /// <summary>
        /// Same as the quality filter but also allows '.', so a second dot can still be typed;
        /// uxZoom_TextChanged then puts back the last valid text.
        /// </summary>
        private void uxZoom_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = (!int.TryParse(e.KeyChar.ToString(), out _) && e.KeyChar != (char)Keys.Back && e.KeyChar != '.');
        }

        /// <summary>
        /// The two fixed entries always take indexes 0 and 1, which SaveMap relies on; every
        /// ViewPort found in any layer is added after them. A stored view port that equals a listed
        /// one is selected. Otherwise the stored ShowMargins flag picks between the two fixed
        /// entries.
        /// </summary>
        private void GetViewPorts()
        {
            uxViewPort.Items.Add("Map and Margins");
            uxViewPort.Items.Add("Map only");
            foreach (ShapeList list in this._shapes.Layers)
            {
                foreach (Ele ele in list.list)
                {
                    if (ele is ViewPort)
                    {
                        uxViewPort.Items.Add(ele);
                        if (_shapes.ExportSettings.ExportViewPort != null)
                        {
                            if (_shapes.ExportSettings.ExportViewPort.Equals((ViewPort)ele))
                            {
                                uxViewPort.SelectedItem = (ViewPort)ele;
                            }
                        }
                    }
                }
            }
            if (uxViewPort.SelectedIndex > 1)
                return;
            if (_shapes.ExportSettings.ShowMargins)
                uxViewPort.SelectedIndex = 0;
            else
                uxViewPort.SelectedIndex = 1;
        }

        /// <summary>
        /// Reads the zoom again from the text box and scales the view port's position and size by
        /// it. Example: PosX 300, Width 400 at zoom 2 gives offsetX -600 and a bitmap 800 wide. The
        /// port is stored as the export view port.
        /// </summary>
        private void GetViewPortDimensions(out int offsetX, out int offsetY, out int bitmapWidth, out int bitmapHeight)
        {
            ViewPort port = (ViewPort)(uxViewPort.SelectedItem);
            // in pixels at the zoom, as the map's offsets and sizes are
            float zoom = float.Parse(uxZoom.Text);
            offsetX = -(int)(port.PosX * zoom);
            offsetY = -(int)(port.PosY * zoom);
            bitmapWidth = (int)(port.Width * zoom);
            bitmapHeight = (int)(port.Height * zoom);
            _shapes.ExportSettings.ExportViewPort = port;
        }

        /// <summary>
        /// Rotates the drawing by 360 minus the port's rotation about the centre of the zoomed view
        /// port, so a rotation of 90 turns it 270 degrees. Returns true only when a transform was
        /// set, which tells SaveMap to restore the saved matrix before drawing the grid.
        /// </summary>
        private bool SetViewPortRotation(Graphics g, float zoom)
        {
            ViewPort port = (ViewPort)(uxViewPort.SelectedItem);
            if (port.Rotation != 0)
            {
                Matrix matrix = new Matrix();
                matrix.RotateAt(360f - port.Rotation, new PointF((port.Width / 2) * zoom, (port.Height / 2) * zoom));
                g.Transform = matrix;
                return true;
            }

            return false;
        }
    }
}
