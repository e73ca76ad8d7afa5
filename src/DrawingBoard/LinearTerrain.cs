/*
 * Represents a terrain feature drawn through a list of points that are stored relative to an
 * origin. The line can be a straight polyline or a cardinal spline, open or closed, filled, and
 * stroked by a stack of pens. The point-taking constructors copy the current terrain preset's
 * pens, hatching and tension, and Copy rebuilds the points and pens for each clone. After XML
 * loading, AfterLoad turns stored image ids and embedded pictures into shared image items, which
 * Draw then uses for texture fills and pen brushes. Draw builds one path, rotates it, fills it and
 * strokes each pen in list order, and General.multiPassDraw selects which of these layers a call
 * renders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
//
//===================================================================
// File			:LinearTerrain.cs
//
// Description :
// Serializable, custom Command class represents a Polyline on the
// drawing surface.
//
// Drawn by interpolating Cubic Spline between points on the line.
//===================================================================
namespace DrawingBoard
{
	/// <summary>
	/// Pens are stroked in list order, so later pens paint over earlier ones, and the first pen's
	/// colour also decides the _is3D mode used by GetPenProperties.
	/// </summary>
	[Serializable()]
	public class LinearTerrain: PointSet
	{
		/// <summary>
		/// GetDefaultProperties clears and refills this list with copies of preset pens, and Copy
		/// gives each clone a new list of copied pens.
		/// </summary>
		private List<TerrainPen> _pens = new List<TerrainPen>();
		/// <summary>
		/// Recomputed in Draw just before the pens are stroked; GetPenProperties reads it, so that
		/// method only sees the value from the current Draw call.
		/// </summary>
		private bool _is3D;
        private ImageItem _fillImageItem;
        /// <summary>
        /// Holds the id read from XML through FillImageId, which AfterLoad resolves to a shared
        /// image item; Guid.Empty means no stored id.
        /// </summary>
        [XmlIgnore]
        public Guid _imageId;
        /// <summary>
        /// When not None, Draw builds the extra emboss point arrays and paths alongside the main
        /// path.
        /// </summary>
        private EmbossMode _embossMode;
		/// <summary>
		/// Name of the terrain preset; ObjectType appends it, and the preset-applying constructor
		/// sets it from the current preset.
		/// </summary>
		public string TerrainType = string.Empty;
		private HatchStyle _hatchStyle;
		private bool _hatched;
        /// <summary>
        /// Used only when the feature is filled, has no fill image and Hatched is true; Draw then
        /// builds a HatchBrush with this style.
        /// </summary>
        [Description("If the feature is filled and hatched the style of hatching used"), Category("Hatching")]
        public HatchStyle HatchStyle
        {
            get
            {
                return _hatchStyle;
            }
            set
            {
                _hatchStyle = value;
            }
        }
        [Category("Hatching"), Description("Whether, if the feature is filled, hatching is used ")]
        public bool Hatched
        {
            get
            {
                return _hatched;
            }
            set
            {
                _hatched = value;
            }
        }
		/// <summary>
		/// Applies no preset, so Pens starts as an empty list.
		/// </summary>
		public LinearTerrain()
		{
		}

		/// <summary>
		/// Applies the current terrain preset and records its name as TerrainType.
		/// </summary>
		public LinearTerrain(int x, int y, int x1, int y1, ArrayList a)
			: base(x, y, x1, y1, a)
		{
			GetDefaultProperties(General.DefaultProperties.CurrentTerrain);
			TerrainType = General.DefaultProperties.CurrentTerrain.Name;
		}

		/// <summary>
		/// With isCopy true, as Copy passes, the preset is skipped because Copy assigns every
		/// property itself afterwards; TerrainType is not set in this constructor.
		/// </summary>
		public LinearTerrain(int x, int y, int x1, int y1, ArrayList a, bool isCopy)
			: base(x, y, x1, y1, a)
		{
			if (!isCopy) GetDefaultProperties(General.DefaultProperties.CurrentTerrain);
			rot = true;
		}

		/// <summary>
		/// Hidden and excluded from XML: it always reads 0 and ignores writes, because the border
		/// widths come from Pens.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public new float PenWidth
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

        /// <summary>
        /// Shown as HatchColor because Draw uses it as the HatchBrush foreground, with FillColor as
        /// the background.
        /// </summary>
        [DisplayName("HatchColor"), Description("The color of the hatching lines or dots if drawn "), XmlIgnore, Category("Hatching")]
        public new Color PenColor
        {
            get
            {
                return base.PenColor;
            }
            set
            {
                base.PenColor = value;
            }
        }

		/// <summary>
		/// Always reads Solid and ignores writes; dash styles are set on each TerrainPen instead.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public new DashStyle DashStyle
		{
			get
			{
				return DashStyle.Solid;
			}
			set
			{
			}
		}

		[Category("Appearance"), Description("The collection of pens used to draw the feature")]
		public List<TerrainPen> Pens
		{
			get
			{
				return _pens;
			}
			set
			{
				_pens = value;
			}
		}

		[Editor(typeof(ImageTypeEditor), typeof(UITypeEditor)), Description("Fill Image "), XmlIgnore, Category("Appearance")]
		public ImageItem FillImage
		{
			get
			{
				return _fillImageItem;
			}
			set
			{
				_fillImageItem = value;
			}
		}

		/// <summary>
		/// The getter reports the id of the live image item; the setter only stores into _imageId
		/// for AfterLoad to resolve, and a non-empty string that is not a valid Guid makes the Guid
		/// constructor throw.
		/// </summary>
		[Browsable(false)]
		public string FillImageId
		{
			get
			{
				if(_fillImageItem != null && _fillImageItem.Id != Guid.Empty)
					return _fillImageItem.Id.ToString();
				else
					return string.Empty;
			}
			set
			{
				if(string.IsNullOrEmpty(value))
				{
					_imageId = Guid.Empty;
				}
				else
				{
					_imageId = new Guid(value);
				}
			}
		}

		/// <summary>
		/// The getter always yields null. The setter decodes the bytes as a bitmap and wraps it in
		/// a new ImageItem with a fresh id; null bytes still create an item, holding a null image.
		/// </summary>
		[XmlElement("Picture"), Browsable(false)]
		public byte[] PictureByteArray
		{
			get
			{
				return null;
			}
			set
			{
				Bitmap image;

				if(value != null)
					image = new Bitmap(new MemoryStream(value));
				else
					image = null;

				_fillImageItem = new ImageItem(image, "Not Named", Guid.NewGuid());
			}
		}
        [Category("Appearance"), Description("How the linear terrain feature is embossed"), Browsable(false)]
        public EmbossMode Emboss
        {
            get
            {
                return _embossMode;
            }
            set
            {
                _embossMode = value;
            }
        }
		/// <summary>
		/// Runs after loading and before drawing. For the fill, a stored id wins over an embedded
		/// picture, and Images.Add's return value replaces the embedded item. For pens the order is
		/// reversed: an embedded pen image wins over the pen's stored id.
		/// </summary>
		public override void AfterLoad()
		{
			base.AfterLoad();

            if (_imageId != Guid.Empty)
            {
                _fillImageItem = General.Images.GetImageItem(_imageId);
            }
            else if (_fillImageItem != null)
            {
                _fillImageItem = General.Images.Add(_fillImageItem);
            }
			foreach(TerrainPen pen in Pens)
			{
				if(pen.PenImage != null)
				{
					pen.PenImage = General.Images.Add(pen.PenImage);
				}
				else if(!string.IsNullOrEmpty(pen._imageId))
				{
					pen.PenImage = General.Images.GetImageItem(new Guid(pen._imageId));
				}
			}
		}

		/// <summary>
		/// For example, a TerrainType of Marsh yields "LinearTerrain: Marsh".
		/// </summary>
		[Category("1"), Description("Object Type")]
		public override string ObjectType
		{
			get
			{
				return "LinearTerrain: " + TerrainType;
			}
		}		
		
		/// <summary>
		/// Each preset pen is added through Copy(), so later edits to this feature's pens do not
		/// reach the preset list; hatching and tension are taken from the preset as well.
		/// </summary>
		protected override void GetDefaultProperties(TerrainProperties defaultProperties)
		{
			base.GetDefaultProperties(defaultProperties);	
			_pens.Clear();
			foreach(TerrainPenDefault pen in defaultProperties.Pens)
			{
				_pens.Add(pen.Copy());
			} 
            this.Hatched = defaultProperties.Hatched;
            this.HatchStyle = defaultProperties.HatchStyle;
            Tension = defaultProperties.Tension;

		}

		/// <summary>
		/// Points are offsets from (X, Y), shifted by (dx, dy) and scaled by zoom: point (10, 5)
		/// with X=100, Y=50, dx=dy=0 and zoom 2 maps to (220, 110).
		/// </summary>
		public override void Draw(Graphics g, int dx, int dy, float zoom)
		{
			GraphicsPath outerPath = new GraphicsPath();
			GraphicsPath innerPath = new GraphicsPath();
			GraphicsPath barPath = new GraphicsPath();
			PointF[] pts = new PointF[points.Count];
			PointF[] outerPoints = null;
			PointF[] innerPoints = null;

			if (_embossMode != EmbossMode.None)
            {
				outerPoints = new PointF[points.Count];
				innerPoints = new PointF[points.Count];
			}

			int i = 0;
			foreach (PointWr p in points)
			{
				pts[i++] = new PointF((p.X + X + dx) * zoom, (p.Y + Y + dy) * zoom);
			}

			// A curve needs at least three points, so fewer points, or Curved false, give straight
			// segments; a closed polygon also needs three points, otherwise an open line is added.
			if ((pts.Length < 3) || (!Curved))
			{
				if (Closed && (pts.Length >= 3))
				{
					outerPath.AddPolygon(pts);

					if (_embossMode != EmbossMode.None)
					{
						innerPath.AddPolygon(outerPoints);
						barPath.AddPolygon(innerPoints);
					}

				}
				else
				{
					outerPath.AddLines(pts);

					if (_embossMode != EmbossMode.None)
					{
						innerPath.AddLines(outerPoints);
						barPath.AddLines(innerPoints);
					}
				}
			}
			else
			{
				if (Closed)
				{
					// _tension is the cardinal spline tension, where 0 gives straight segments
					// between the points.
					outerPath.AddClosedCurve(pts, _tension);

					if (_embossMode != EmbossMode.None)
					{
						innerPath.AddClosedCurve(outerPoints, _tension);
						barPath.AddClosedCurve(innerPoints, _tension);
					}
				}
				else
				{
					outerPath.AddCurve(pts, _tension);

					if (_embossMode != EmbossMode.None)
					{
						innerPath.AddCurve(outerPoints, _tension);
						barPath.AddCurve(innerPoints, _tension);
					}
				}

			}

			// Rotation is in degrees about the centre of the box from (X, Y) to (X1, Y1), in the
			// same shifted and zoomed space as the points; X=100, X1=200, dx=0 and zoom 1 give
			// centre x 150.
			if (Rotation > 0)
			{
				Matrix m = new Matrix();
				m.RotateAt(Rotation, new PointF((X + dx + (X1 - X) / 2) * zoom, (Y + dy + (Y1 - Y) / 2) * zoom));
				outerPath.Transform(m);
				innerPath.Transform(m);
				barPath.Transform(m);
			}

            Pen p2 = new Pen(Color.Red);
			Brush br;
            // The selection outline is drawn only in single-pass mode (multiPassDraw 0). It
            // replaces the fill and all pens with translucent red, one unit wider than the first
            // pen.
            if (Selected && (General.multiPassDraw == 0))
			{
				p2.Color = GetTransparency(Color.Red, 120);
				if (_pens.Count > 0) p2.Width = _pens[0].Width + 1;
				g.DrawPath(p2, outerPath);
			}
			else
			{
                // Filling happens only in single-pass mode or on the first pass (multiPassDraw 0
                // or 1); a fill image takes precedence over both hatching and getBrush.
                if(Filled && (General.multiPassDraw < 2))
                {
                    if(_fillImageItem == null)
                    {
                        if(Hatched)
                            br = new HatchBrush(HatchStyle, PenColor, FillColor);
                        else
                            br = getBrush(dx, dy, zoom);

                        g.FillPath(br, outerPath);
                        br.Dispose();
                    }
                    else                    
                    {
                        br = new TextureBrush(_fillImageItem.image);
                        g.FillPath(br, outerPath);
                        br.Dispose();
                    }
                }
				if (ShowBorder)
				{
                    int pass = 0;
					// True when the first pen's colour is the system colour named Highlight;
					// GetPenProperties then paints pens coloured Desktop with the map background.
					_is3D = _pens.Count > 0 && _pens[0].PenColor.Name == "Highlight";
					// pass numbers the pens from 1. With multiPassDraw 0 every pen draws;
					// otherwise only the pen whose position equals multiPassDraw draws, so pen 2
					// draws on pass 2.
					foreach (TerrainPen penType in _pens)
					{
                        pass++;
						// Faded pens draw the widest, most transparent stroke first and narrow
						// inward to an opaque core at the pen's own width; a width of 3 draws 7 at
						// 80, 5 at 60, then 3 at 0.
						if (penType.FadeEdges == PenFadeType.VeryNarrow)
						{
                            if ((General.multiPassDraw == 0) || (General.multiPassDraw == pass))
                            {
                                // The offset moves the whole Graphics, and the negated translation
                                // afterwards puts it back, so each translate must stay paired with
                                // its undo.
                                g.TranslateTransform(penType.OffsetX, penType.OffsetY);
						p2 = GetFadePenProperties(penType, penType.Width + 4, 80, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 2, 60, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width, 0, zoom);
                                g.DrawPath(p2, outerPath);
                                g.TranslateTransform(penType.OffsetX * -1, penType.OffsetY * -1);
						}
						}
						else if (penType.FadeEdges == PenFadeType.Narrow)
						{
                            if ((General.multiPassDraw == 0) || (General.multiPassDraw == pass))
                            {
                                g.TranslateTransform(penType.OffsetX, penType.OffsetY);
						// Narrow fade: four halo strokes, 8 down to 2 units wider than the pen,
						// before the core.
						p2 = GetFadePenProperties(penType, penType.Width + 8, 80, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 6, 75, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 4, 60, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 2, 50, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width, 0, zoom);
                                g.DrawPath(p2, outerPath);
                                g.TranslateTransform(penType.OffsetX * -1, penType.OffsetY * -1);

						}
						}
						else if (penType.FadeEdges == PenFadeType.Wide)
						{
                            if ((General.multiPassDraw == 0) || (General.multiPassDraw == pass))
                            {
                                g.TranslateTransform(penType.OffsetX, penType.OffsetY);
						// Wide fade: eight halo strokes up to 16 units wider, with transparency
						// stepping down from 80 to 50.
						p2 = GetFadePenProperties(penType, penType.Width + 16, 80, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 14, 80, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 12, 70, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 10, 70, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 8, 65, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 6, 60, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 4, 55, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 2, 50, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width, 0, zoom);
                                g.DrawPath(p2, outerPath);
                                g.TranslateTransform(penType.OffsetX * -1, penType.OffsetY * -1);
						}
						}
						else if (penType.FadeEdges == PenFadeType.VeryWide)
						{
                            if ((General.multiPassDraw == 0) || (General.multiPassDraw == pass))
                            {
                                g.TranslateTransform(penType.OffsetX, penType.OffsetY);
						// Very wide fade: halo widths 32, 28, 24, 20, 16 and 14 units beyond the
						// pen, then the core stroke.
						p2 = GetFadePenProperties(penType, penType.Width + 32, 80, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 28, 75, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 24, 70, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 20, 70, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 16, 70, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width + 14, 70, zoom);
						g.DrawPath(p2, outerPath);
						p2 = GetFadePenProperties(penType, penType.Width, 0, zoom);
                                g.DrawPath(p2, outerPath);
                                g.TranslateTransform(penType.OffsetX * -1, penType.OffsetY * -1);
						}
						}
						else
						{
                            if ((General.multiPassDraw == 0) || (General.multiPassDraw == pass))
                            {
						// Pens without fading draw one stroke and skip the translation when both
						// offsets are zero.
						p2 = GetPenProperties(penType, zoom);
						if (penType.OffsetX != 0 || penType.OffsetY != 0)
						{
							g.TranslateTransform(penType.OffsetX, penType.OffsetY);
							g.DrawPath(p2, outerPath);
							g.TranslateTransform(penType.OffsetX * -1, penType.OffsetY * -1);
							g.TranslateTransform(0, 0);
						}
						else
							g.DrawPath(p2, outerPath);
					}

						}


					}
				}

			}
			g.TranslateTransform(0, 0);
			outerPath.Dispose();
			innerPath.Dispose();
			barPath.Dispose();
			if (p2 != null) p2.Dispose();
		}

		/// <summary>
		/// Each point is duplicated through its copy(), and pens get a fresh list of copied pens.
		/// The PenWidth and DashStyle assignments have no effect because those properties ignore
		/// writes.
		/// </summary>
		public override Ele Copy()
		{
			ArrayList ap = new ArrayList();
			if (points != null)
			{
				foreach (PointWr p in points)
				{
					ap.Add(p.copy());
				}
			}
			LinearTerrain l = new LinearTerrain(X, Y, X1, Y1, ap, true);
			l.TerrainType = TerrainType;
			l.PenColor = PenColor;
			l.PenWidth = PenWidth;
			l.FillColor = FillColor;
			l.Filled = Filled;
			l.DashStyle = DashStyle;
			l.sonoUnaLinea = sonoUnaLinea;
			l.Rotation = Rotation;
			l.ShowBorder = ShowBorder;
			l.OnGrpXRes = OnGrpXRes;
			l.OnGrpX1Res = OnGrpX1Res;
			l.OnGrpYRes = OnGrpYRes;
			l.OnGrpY1Res = OnGrpY1Res;
			l.copyGradprop(this);
			l.Closed = Closed;
			l.Curved = Curved;
			l.Tension = Tension;
			l.Hatched = Hatched;
			l.HatchStyle = HatchStyle;
			l.FillImage = FillImage;
			l._pens = new List<TerrainPen>();
			foreach(TerrainPen pen in _pens)
			{
				l.Pens.Add(pen.Copy());
			}

			return l;
		}

		/// <summary>
		/// Chooses the stroke source in this order: the map background colour or image for Desktop
		/// pens in 3D mode, then the pen image, then the pen colour. Transparency is a percentage,
		/// and the colour branch converts it to 256 - (int)(t * 2.55), so 0 gives 256 and larger
		/// percentages give smaller values.
		/// </summary>
		protected virtual Pen GetPenProperties(TerrainPen penType, float zoom)
		{
			Pen pen;
			Brush brush;
			if (_is3D && (penType.PenColor.Name == "Desktop"))
			{
				if (General.MapBackGround == null)
					pen = new Pen(General.MapBackColor, penType.Width * zoom);
				else
				{
					brush = getPenBrush(General.MapBackGround, penType.Transparency, zoom);
					pen = new Pen(brush, penType.Width * zoom);
					brush.Dispose();
				}
			}
			else if (penType.PenImage != null)
			{
				brush = getPenBrush(penType.PenImage.image, penType.Transparency, zoom);

				pen = new Pen(brush, penType.Width * zoom);
				brush.Dispose();
			}
			else
			{
				pen = new Pen(GetTransparency(penType.PenColor, 256 - (int)(penType.Transparency * 2.55)), penType.Width * zoom);

			}
			// Dash pattern, compound array and caps come from the TerrainPen; CompoundArray is set
			// only when the pen is compound and its array is non-empty.
			pen.DashStyle = penType.DashStyle;
			if (penType.DashStyle == DashStyle.Custom)
				pen.DashPattern = penType.DashPattern;
			if (penType.IsCompoundPen && penType.CompoundPen.Length > 0) pen.CompoundArray = penType.CompoundPen;
			LineCapFactory.AddStartCap(pen, penType.StartCap);
			LineCapFactory.AddEndCap(pen, penType.EndCap);
			pen.DashCap = penType.DashCap;
			return pen;
		}

		/// <summary>
		/// Works like GetPenProperties but takes an explicit width and transparency for fade halos.
		/// Colours named Highlight become General.HighlightColor, and there is no Desktop case
		/// here.
		/// </summary>
		private Pen GetFadePenProperties(TerrainPen penType, int width, int transparency, float zoom)
		{
			Pen pen;
			if (penType.PenImage != null)
			{
				Brush br = getPenBrush(penType.PenImage.image, transparency, zoom);

				pen = new Pen(br, width * zoom);
				br.Dispose();
			}
			else
			{
				Color c;
				if (penType.PenColor.Name == "Highlight")
				{
					c = General.HighlightColor;
				}
				else
				{
					c = penType.PenColor;
				}
				// Image pens receive the raw percentage, which getPenBrush turns into an alpha
				// factor; colour pens convert it here to the 256-based value that GetTransparency
				// receives.
				transparency = 256 - (int)(transparency * 2.55);
				pen = new Pen(GetTransparency(c, transparency), width * zoom);
			}
			pen.DashStyle = penType.DashStyle;
			if (penType.DashStyle == DashStyle.Custom)
				pen.DashPattern = penType.DashPattern;
			if (penType.IsCompoundPen && penType.CompoundPen.Length > 0) pen.CompoundArray = penType.CompoundPen;
			LineCapFactory.AddStartCap(pen, penType.StartCap);
			LineCapFactory.AddEndCap(pen, penType.EndCap);
			pen.DashCap = penType.DashCap;
			return pen;
		}

		/// <summary>
		/// transparency is a percentage. At 0 the image is used at its own size, except in a
		/// multi-pass draw with zoomTextures on, where it is resized by zoom; 64x64 at zoom 1.5
		/// becomes 96x96.
		/// </summary>
		protected Brush getPenBrush(System.Drawing.Image penImage, int transparency, float zoom)
		{
			if (transparency == 0)
			{
				if((General.multiPassDraw == 0) || !General.zoomTextures)
					return new TextureBrush(penImage);
				else
				{
                    Bitmap bmp = new Bitmap(penImage);
                    Bitmap bmp1 = new Bitmap(bmp, (int)(bmp.Width * zoom), (int)(bmp.Height*zoom));
					bmp.Dispose();
					return new TextureBrush(bmp1);
				}

            }
            else
            {
                // This colour matrix keeps RGB and scales alpha by (100 - transparency) / 100, so
                // 60 gives 0.4; the image is also redrawn at its zoomed size.
                float[][] matrixItems ={new float[]{1, 0, 0, 0, 0}, new float[]{0, 1, 0, 0, 0}, new float[]{0, 0, 1, 
					0, 0 }, new float[] {0, 0, 0, (100f - transparency) / 100f, 0}, new float[]{0, 0, 0, 0, 1}};
                System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(matrixItems);
                System.Drawing.Imaging.ImageAttributes imgAtr = new System.Drawing.Imaging.ImageAttributes();
                imgAtr.SetColorMatrix(colorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
				int width = (int)(penImage.Width * zoom);
				int height = (int)(penImage.Height * zoom);
				Bitmap bm = new Bitmap(width, height);
				Graphics g = Graphics.FromImage(bm);

				g.DrawImage(penImage, new Rectangle(0, 0, width, height), 
								0, 0, penImage.Width, penImage.Height, GraphicsUnit.Pixel, imgAtr);

				g.Dispose();
				imgAtr.Dispose();
				return new TextureBrush(bm);
			}
		}

		/// <summary>
		/// Falls back to the current preset when no preset matches the name; TerrainType itself is
		/// left unchanged.
		/// </summary>
		public void ToDefault(string terrainType)
		{
			TerrainProperties tp = General.DefaultProperties.GetTerrainProperties(terrainType);
			GetDefaultProperties(tp ?? General.DefaultProperties.CurrentTerrain);
		}

		public void ToCurrentDefault()
		{
			GetDefaultProperties(General.DefaultProperties.CurrentTerrain);
		}

		/// <summary>
		/// Sums straight distances between consecutive stored points, ignoring curvature and the
		/// closing segment, then divides by pixelsPerUnit and rounds to two decimals. For (0,0),
		/// (3,4), (3,10) the sum is 5 + 6 = 11, so 10 pixels per unit gives 1.1. Fewer than two
		/// points give 0.
		/// </summary>
		[Description("The total length of the line"), Category("Layout")]
		public double Length
		{
			get
			{
				double l = 0;

				if(points.Count > 1)
				{
					for(int i=0; i < points.Count-1; i++)
					{
						PointWr p1 = (PointWr)points[i];
						PointWr p2 = (PointWr)points[i+1];

						l = l + Math.Sqrt(Math.Pow(p2.X - p1.X,2) + Math.Pow(p2.Y - p1.Y,2));
					}
				}

				return Math.Round(l/General.pixelsPerUnit,2);
			}
		}


        /// <summary>
        /// Works in unzoomed, unshifted coordinates, the same space as X, Y, X1 and Y1. The quick
        /// test widens the box by 30 on each side, so X=100 and X1=200 accept x from 70 up to but
        /// not including 230.
        /// </summary>
        public override bool contains(int x, int y)
		{

			//prima una verifica veloce rettangolare e poi piu' precisa
			int hoverthreshold = 30 ;
			int xl = this.X - hoverthreshold;
			int yt = this.Y - hoverthreshold;
			int xr = this.X1 + hoverthreshold;
			int yb = this.Y1 + hoverthreshold;
			if (!new Rectangle(xl, yt, xr - xl, yb - yt).Contains(x, y))
				return false;

			GraphicsPath gp;
			Point[] pts;
			// A 10-wide pen counts a hit within about 5 units of the line; the path is built open
			// and unrotated from the points plus the origin.
			Pen p = new Pen(Color.Black, 10);
			gp = new GraphicsPath();

			pts = new Point[this.points.Count];
			int i = 0;
			foreach (PointWr px in this.Points)
			{
				pts[i] = new Point(px.point.X + this.X, px.point.Y + this.Y);
				i++;
			}
			if (this._curved)	
				gp.AddCurve(pts, this._tension);
			else
			    gp.AddLines(pts);

			// Widen is not in Mono's libgdiplus: test the outline the pen would draw instead
			bool hit = gp.IsOutlineVisible(x, y, p);
			p.Dispose();
			gp.Dispose();
			return hit;
		}
	}
}
