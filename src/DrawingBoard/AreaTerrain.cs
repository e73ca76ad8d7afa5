/*
 * Models a map area as a polygon or curve built from a point list offset by X and Y, and paints it
 * with a colour fill, an image fill or both, optionally hatched or with edges faded by a path
 * gradient or by layered border strokes. New areas take their look from
 * General.DefaultProperties.CurrentTerrain. Copy builds a new area that skips those defaults and
 * then copies every setting across. After loading from XML, AfterLoad turns the stored image id,
 * or an embedded picture, into a shared ImageItem. Draw builds a GraphicsPath from the points and
 * then uses GetColorBrush, getBrush, DrawFade and DrawBorderFade to fill it before stroking the
 * border.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DrawingBoard {
	/// <summary>
	/// Serializable area feature; XML loading relies on the parameterless constructor and then on
	/// AfterLoad to reconnect the fill image.
	/// </summary>
	[Serializable]
	public  class AreaTerrain: PointSet {
		public AreaTerrain(): base() {
		}

		/// <summary>
		/// Applies the current terrain defaults, but leaves BackGroundImage, which only the
		/// three-argument-flag constructor sets.
		/// </summary>
		public AreaTerrain(int x, int y, int x1, int y1,System.Collections.ArrayList a): base(x,y,x1,y1,a) {
			GetDefaultProperties (General.DefaultProperties.CurrentTerrain);
		}
		/// <summary>
		/// isCopy is true only from Copy, which sets every property itself, so defaults here would
		/// be overwritten anyway and an already resolved BackGroundImage would get the application
		/// path prefixed a second time.
		/// </summary>
		public AreaTerrain(int x, int y, int x1, int y1,System.Collections.ArrayList a, bool isCopy): base(x,y,x1,y1,a) {
			if (!isCopy) {
				GetDefaultProperties (General.DefaultProperties.CurrentTerrain);
				string bg = General.DefaultProperties.CurrentTerrain.BackGroundImage ;
				// A default image path that begins with the directory separator is treated as
				// relative to General.ApplicationPath and prefixed with it; any other value,
				// including null or empty, is kept unchanged.
				if (!string.IsNullOrEmpty(bg) && bg.StartsWith(Path.DirectorySeparatorChar.ToString())) // for relative paths we have to add the data path
					BackGroundImage = General.ApplicationPath + bg ;
				else
					BackGroundImage = bg;
				FillMode = General.DefaultProperties.CurrentTerrain.FillMode;
				Tension=General.DefaultProperties.CurrentTerrain.Tension;
				rot = true;
			}
		}
		public string TerrainType = string.Empty;

		public string BackGroundImage;

		/// <summary>
		/// Holds the fill image id read by the FillImageId setter until AfterLoad looks it up in
		/// General.Images; it is not written to XML itself.
		/// </summary>
		[XmlIgnore]
		public Guid _imageId;

		/// <summary>
		/// Shown text is the fixed prefix followed by the terrain type name, so an empty
		/// TerrainType gives just the prefix.
		/// </summary>
		[Description("Object Type"), Category("1")]
		public override string ObjectType {
			get {return "AreaTerrain: "+TerrainType;}
		}


		System.Drawing.Drawing2D.HatchStyle al;

		[Category("Hatching"), 
		 Description("If the feature is filled and hatched the style of hatching used") ]
		public System.Drawing.Drawing2D.HatchStyle HatchStyle {
			get {return al;}
			set {al=value;}
		}

		bool am;

		[Category("Hatching"),
			Description("Whether, if the feature is filled, hatching is used. The hatching is drawn in the same color as the border (i.e. PenColor)")]
		public bool Hatched {
			get {return am;}
			set {am=value;}
		}

		/// <summary>
		/// Always reports a solid dash and ignores assignments, so area borders are drawn with
		/// solid lines.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public System.Drawing.Drawing2D.DashStyle dashStyle {
			get {
				return DashStyle.Solid;
			}
			set {
			}
		}

		public FadeType FadeEdges {
			get{ return  an; }
			set{ an=value;}
		}
		private FadeType an;

		/// <summary>
		/// PathGradient fades the colour fill from the centre outward or, with an image fill only,
		/// masks the image's alpha; BorderGradient only has an effect with an image fill, where it
		/// adds layered translucent strokes along the edge.
		/// </summary>
		public enum FadeType {
			None,
			PathGradient,
			BorderGradient
		}
		
		public float FadeLevelX {
			get{ return  _FadeLevelX; }
			set{ _FadeLevelX =value;}
		} 
			
		public float FadeLevelY {
			get{ return  _FadeLevelY; }
			set{ _FadeLevelY =value;}
		}
		 
		public float FadeOffsetX {
			get{ return  _FadeOffsetX; }
			set{ _FadeOffsetX =value;}
		}
		 
		public float FadeOffsetY {
			get{ return  _FadeOffsetY; }
			set{ _FadeOffsetY =value;}
		}   
		/// <summary>
		/// Each point is copied through copy(), so editing the copy's vertices leaves this area's
		/// points unchanged.
		/// </summary>
		public override Ele Copy()
		{
			System.Collections.ArrayList NewPoints= new System.Collections.ArrayList();
			if (points!=null)
				foreach (PointWr w in points)
					NewPoints.Add (w.copy());
			// Passing true skips the default lookup so the assignments below are the only source
			// of the copy's settings.
			AreaTerrain t = new AreaTerrain (X,Y,X1,Y1,NewPoints, true);
			t.PenColor = PenColor;
			t.PenWidth = PenWidth;
			t.FillColor = FillColor;
			t.Filled = Filled;
			t.dashStyle = dashStyle;
			t.Transparency = Transparency;
			t.sonoUnaLinea=sonoUnaLinea;
			t.Rotation = Rotation;
			t.ShowBorder = ShowBorder;
			t.DrawOrder = DrawOrder;
			t.FillImage = FillImage;
			t.FillMode=FillMode;
			t.FadeEdges= FadeEdges;
			t.FadeLevelX=FadeLevelX;
			t.FadeLevelY =FadeLevelY;
			t.FadeOffsetX=FadeOffsetX;
			t.FadeOffsetY =FadeOffsetY;
			t.OnGrpXRes=OnGrpXRes;
			t.OnGrpX1Res=OnGrpX1Res;
			t.OnGrpYRes=OnGrpYRes;
			t.OnGrpY1Res=OnGrpY1Res;
			// Gradient settings are copied by a base helper rather than one by one here.
			t.copyGradprop(this);
			t.Closed=Closed;
			t.Curved=Curved;
			t.Tension=Tension;
			t.TerrainType=TerrainType;
			t.Hatched=Hatched;
			t.HatchStyle=HatchStyle;
			t.BackGroundImage=BackGroundImage;

			return t;
		}
		 
		public override void Draw(System.Drawing.Graphics g, int dx, int dy, float zoom)
		{
			// Nothing is drawn when General.multiPassDraw is above 1, so areas appear only in
			// passes 0 and 1.
			if (General.multiPassDraw>1) return;
			System.Drawing.Pen p = new Pen(PenColor, scaledPenWidth(zoom));
			
			if (Selected) {
				p.Color = System.Drawing.Color.Red;
				p.Color = GetTransparency (p.Color,120);
				p.Width=p.Width+1;
			}
			System.Drawing.Drawing2D.GraphicsPath gp = new GraphicsPath();
			PointF[] pts = new PointF[points.Count];
			int i=0;
			// With a path-gradient image fill the points stay local (no X, Y or dx/dy offset),
			// because DrawFade renders into a bitmap whose origin is the area's top-left corner;
			// in all other cases they are placed in view coordinates.
			if (FadeEdges==AreaTerrain.FadeType.PathGradient &&  FillMode == TerrainFillMode.ImageFill){
				foreach (PointWr p1 in points)
					pts[i++] = new PointF(p1.X*zoom , p1.Y*zoom );
			}else{
				foreach (PointWr p1 in points)
					pts[i++] = new PointF((p1.X + X + dx)*zoom , (p1.Y + Y + dy)*zoom );
			}
			// Fewer than three points cannot form a curve, so a straight outline is used: a
			// polygon when Closed and at least three points exist, otherwise open line segments.
			if ((pts.Length < 3 | !Curved )) {
				if (Closed & pts.Length >= 3)
					gp.AddPolygon(pts);
				else
				{
					gp.AddLines(pts);
				}
			}
			else {
				if (Closed)
					gp.AddClosedCurve(pts, _tension);
				else
				{
					gp.AddCurve(pts, _tension);
				}
			}
			if (Rotation > 0) {
				Matrix m = new Matrix();
				// The rotation centre is half the X/X1 and Y/Y1 extent, taken locally in fade mode
				// and offset by X, Y and dx/dy otherwise, always scaled by zoom.
				if (FadeEdges==AreaTerrain.FadeType.PathGradient &&  FillMode == TerrainFillMode.ImageFill)
					m.RotateAt(Rotation, new PointF((X1 - X) / 2 * zoom, (Y1 - Y) / 2 * zoom));
				else
				m.RotateAt(Rotation, new PointF((X + dx + (X1 - X) / 2) * zoom, (Y + dy + (Y1 - Y) / 2) * zoom));
				gp.Transform(m);
			}
			
			if (Filled) {
				if (FillMode == TerrainFillMode.ColorFill || FillMode == TerrainFillMode.ImageAndColorFill) {
					Brush b = GetColorBrush(gp);
					g.FillPath(b, gp);
					b.Dispose();
				}
				if (FillMode == TerrainFillMode.ImageFill || FillMode == TerrainFillMode.ImageAndColorFill) {
					Brush brushImage = getBrush(dx, dy, zoom);
					
					// The combined image-and-colour mode never goes through DrawFade; there the
					// fade applies only to the colour layer and the image is filled straight onto
					// the path.
					if (FadeEdges != AreaTerrain.FadeType.PathGradient || FillMode == TerrainFillMode.ImageAndColorFill){
						g.FillPath(brushImage, gp);
						brushImage.Dispose();
					}
					else {
						System.Drawing.Image img = DrawFade(gp, brushImage, zoom);
						// The faded bitmap was drawn in local coordinates, so it is placed at the
						// area's scaled origin.
						g.DrawImageUnscaled(img, (int)((X + dx)*zoom), (int)((Y + dy)*zoom ));
						img.Dispose();
						brushImage.Dispose();
					}
				}
			}
			if (FadeEdges==AreaTerrain.FadeType.BorderGradient && FillMode == TerrainFillMode.ImageFill){
				DrawBorderFade(g, gp, zoom);
				
			}
			// After the local-coordinate fill the path is moved to view coordinates so the border
			// below lines up with the drawn image.
			if (FadeEdges==AreaTerrain.FadeType.PathGradient &&  FillMode == TerrainFillMode.ImageFill)
				using (Matrix m = new Matrix(1, 0, 0, 1, (X + dx) * zoom, (Y + dy) * zoom))
					gp.Transform(m);  // the border goes round the feature where its image is drawn
			if (ShowBorder || Selected)
				g.DrawPath(p, gp);
			gp.Dispose();
			p.Dispose();
		}
		/// <summary>
		/// Builds an image-filled bitmap whose alpha fades toward the path edge, sized Width and
		/// Height times zoom to match the zoomed local path.
		/// </summary>
		private unsafe System.Drawing.Image DrawFade(System.Drawing.Drawing2D.GraphicsPath path, Brush brush, float zoom)
		{
			// the path is scaled by the zoom, so the bitmaps are too
			int width = (int)(Width * zoom), height = (int)(Height * zoom);
			Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			Graphics g = System.Drawing.Graphics.FromImage(bmp);
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			g.FillPath(brush, path);
			g.Dispose();
			
			Bitmap fade = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb );
			g = System.Drawing.Graphics.FromImage(fade);
			System.Drawing.Drawing2D.PathGradientBrush br = new PathGradientBrush(path);
			
			// The gradient centre moves only if an offset is non-zero; for example an offset of
			// (10, -5) moves it 10 right and 5 up from the computed centre.
			if (! (_FadeOffsetX == 0 & _FadeOffsetY == 0)){
				System.Drawing.PointF ct =br.CenterPoint;
				ct.X = br.CenterPoint.X + _FadeOffsetX;
				ct.Y = br.CenterPoint.Y  + _FadeOffsetY;
				br.CenterPoint = ct;
			}
			// The mask is greyscale, white at the centre and black at the edge; FocusScales of 0.8
			// keeps pure white over the inner 80 percent of the shape before it falls off.
			br.CenterColor = System.Drawing.Color.White ;
			br.SurroundColors = new System.Drawing.Color[]{ System.Drawing.Color.Black};
			br.FocusScales = new PointF(_FadeLevelX, _FadeLevelY);
			g.FillPath( br, path);
			g.Dispose();
			br.Dispose();
			System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite,System.Drawing.Imaging.PixelFormat.Format32bppArgb  );
			System.Drawing.Imaging.BitmapData fadeData = fade.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadOnly, fade.PixelFormat);
			for(int y = 0; y < fade.Height; ++y)
			{
				byte* row = (byte*)bmpData.Scan0.ToPointer() + (y * bmpData.Stride);
				byte* fadeRow = (byte*)fadeData.Scan0.ToPointer() + (y * fadeData.Stride);
				for(int x = 0; x < fade.Width; ++x)
				{
					// Byte 0 of a 32bpp ARGB pixel in memory is blue, which equals the grey level
					// here; pixels the image fill left empty keep alpha 0, and the others take the
					// mask level, e.g. 255 at the centre and 0 on the path edge.
					if (row[x*4+3] != 0)
						 row[x*4 + 3] = fadeRow[x*4];
				}
			}
			bmp.UnlockBits(bmpData);
			fade.UnlockBits(fadeData);
			fade.Dispose();
			return bmp;
		}
		/// <summary>
		/// Fills the path with the brush, then, if General.MapBackGround is set, fills it again
		/// with the map background and blends the two per channel.
		/// </summary>
		private unsafe System.Drawing.Image DrawOverlay(System.Drawing.Drawing2D.GraphicsPath path, Brush brush)
		{
			Bitmap bmp = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			Graphics g = System.Drawing.Graphics.FromImage(bmp);
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			g.FillPath(brush, path);
			g.Dispose();
			if (General.MapBackGround==null) return bmp;
			Bitmap bg = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			g = System.Drawing.Graphics.FromImage(bg);
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			TextureBrush br = new TextureBrush(General.MapBackGround);
			g.FillPath(br, path);
			g.Dispose();
			System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, Width, Height), System.Drawing.Imaging.ImageLockMode.ReadWrite,System.Drawing.Imaging.PixelFormat.Format32bppArgb  );
			System.Drawing.Imaging.BitmapData bgData = bg.LockBits(new Rectangle(0, 0, Width, Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, bg.PixelFormat);
			for(int y = 0; y < bg.Height; ++y)
			{
				byte* row = (byte*)bmpData.Scan0.ToPointer() + (y * bmpData.Stride);
				byte* bgRow = (byte*)bgData.Scan0.ToPointer() + (y * bgData.Stride);
				for(int x = 0; x < bg.Width; ++x)
				{
					// With f as the background byte over 255 and b as the image byte over 255,
					// each of blue, green and red becomes 255 times f squared plus 2 b f (1 minus
					// f); for example f=128 gives 191 when b=255 and 64 when b=0, while alpha is
					// kept.
					double backVal = row[x*4]; double frontVal = bgRow[x*4];
					row[x*4] =(byte)(frontVal/255*(frontVal+2*backVal/255*(255-frontVal)));
					backVal = row[x*4+1]; frontVal = bgRow[x*4+1];
					row[x*4 +1] =(byte)(frontVal/255*(frontVal+2*backVal/255*(255-frontVal)));
					backVal = row[x*4+2];frontVal = bgRow[x*4+2];
					row[x*4 +2] =(byte)(frontVal/255*(frontVal+2*backVal/255*(255-frontVal)));
				}
			}
			bmp.UnlockBits(bmpData);
			bg.UnlockBits(bgData);
			bg.Dispose();
			return	bmp;
		}
		/// <summary>
		/// Strokes the path four times with the fill image at transparencies 80, 75, 60 and 50 and
		/// widths 8, 6, 4 and 2 times zoom, each narrower stroke on top; at the border line all
		/// four overlap for about 82 percent opacity (1 minus 0.8·0.75·0.6·0.5), while the
		/// outermost band only gets 20 percent.
		/// </summary>
		private void DrawBorderFade(Graphics g, System.Drawing.Drawing2D.GraphicsPath path, float zoom)
		{
			if (_fillImageItem != null) {
				Brush brushImage = getPenBrush(this._fillImageItem.image, 80, zoom);
				Pen p = new Pen(brushImage, 8 * zoom);
				g.DrawPath(p, path);
				p.Dispose();
				brushImage.Dispose();
				brushImage = getPenBrush(this._fillImageItem.image, 75, zoom);
				p = new Pen(brushImage, 6 * zoom);
				g.DrawPath(p, path);
				p.Dispose();
				brushImage.Dispose();
				brushImage =getPenBrush(this._fillImageItem.image, 60, zoom);
				p = new Pen(brushImage, 4 * zoom);
				g.DrawPath(p, path);
				p.Dispose();
				brushImage.Dispose();
				brushImage = getPenBrush(this._fillImageItem.image, 50, zoom);
				p = new Pen(brushImage, 2 * zoom);
				g.DrawPath(p, path);
				p.Dispose();
				brushImage.Dispose();
			} 
		}
		/// <summary>
		/// A transparency of 0 returns the image as a texture, scaled by zoom only when multi-pass
		/// drawing with zoomed textures is active; any other value always makes a zoomed copy whose
		/// alpha is multiplied by (100 minus transparency)/100, e.g. 75 gives 0.25.
		/// </summary>
		protected Brush getPenBrush(System.Drawing.Image penImage, int transparency, float zoom)
		{
			if (transparency == 0) {
				if (General.multiPassDraw==0 || !General.zoomTextures)
					return	new TextureBrush(penImage);
				else {
					Bitmap bmp=new Bitmap(penImage);
					Bitmap bmp0=new Bitmap(bmp, (int)(bmp.Width * zoom), (int)(bmp.Height * zoom));
					bmp.Dispose();
					return new TextureBrush(bmp0);
				}
			}
			else {
				// Create a color matrix object
				float[][] matrixItems = {
					new float[] {
						1,
						0,
						0,
						0,
						0
					},
					new float[] {
						0,
						1,
						0,
						0,
						0
					},
					new float[] {
						0,
						0,
						1,
						0,
						0
					},
					new float[] {
						0,
						0,
						0,
						(100f - transparency) / 100f,
						0
					},
					new float[] {
						0,
						0,
						0,
						0,
						1
					}
				};
				
				ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
				
				// Create an image attribute object
				ImageAttributes imageAtt = new ImageAttributes();
				
				// Set color matrix within image attribute
				imageAtt.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
				
				// Create extradt image
				int width = (int)(penImage.Width * zoom);
				int height = (int)(penImage.Height * zoom);
				
				Bitmap bmp0 = new Bitmap(width,height);
				Graphics g = Graphics.FromImage(bmp0);
				
				
				g.DrawImage(penImage, new Rectangle(0, 0, width,height ),0, 0, penImage.Width, penImage.Height, GraphicsUnit.Pixel, imageAtt);
				g.Dispose();
				imageAtt.Dispose();
				return new TextureBrush(bmp0);
			}
			
		}
		
        /// <summary>
        /// Defaults give a focus scale of 0.8 on both axes and leave the gradient centre where the
        /// brush computes it.
        /// </summary>
        private float _FadeLevelX = 0.8F;
        private float _FadeLevelY = 0.8F;
        private float _FadeOffsetX = 0;
        private float _FadeOffsetY = 0;
		[Category("Appearance"), Description("Fill Mode ")]
		public TerrainFillMode FillMode {
			get {
				return _fillMode;
			}
			set {
				_fillMode = value;
			}
		}
		/// <summary>
		/// New areas start with a plain colour fill until defaults or loading change it.
		/// </summary>
		private TerrainFillMode _fillMode =TerrainFillMode.ColorFill;


		ImageItem _fillImageItem;
        
        [Category("Appearance"), Description("Fill Image "),
		XmlIgnore,
        Editor(typeof(ImageTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ImageItem FillImage {
			get
			{
				return _fillImageItem;
			}
			set
			{
				 _fillImageItem=value;
				
			}
		}

		/// <summary>
		/// Serialized in place of FillImage: it yields the image's Guid text, or null when there is
		/// no image or its id is empty; the setter only records the id in _imageId, and AfterLoad
		/// does the lookup.
		/// </summary>
		[Browsable(false)]
        public string FillImageId
		{
			get
			{
				if (_fillImageItem != null && _fillImageItem.Id != System.Guid.Empty) 
					return _fillImageItem.Id.ToString();
				else
					return null;
			}
			set
			{
				if (string.IsNullOrEmpty(value)) {
					_imageId = System.Guid.Empty;
				} else {
					_imageId = new Guid(value);
				}
			}
		}

		/// <summary>
		/// A stored id takes precedence; otherwise an image that came embedded as a picture is
		/// registered with General.Images and replaced by the item that call returns.
		/// </summary>
		public override void AfterLoad()
		{
			base.AfterLoad();
			if (_imageId != System.Guid.Empty) {
				_fillImageItem = General.Images.GetImageItem(_imageId);
			} else if (_fillImageItem != null) {
				_fillImageItem = General.Images.Add(_fillImageItem);
			}
		}

		/// <summary>
		/// Hatching is used only when not fading with PathGradient; the hatch lines take PenColor
		/// and its background takes the fill colour after transparency is applied.
		/// </summary>
		protected System.Drawing.Brush GetColorBrush(System.Drawing.Drawing2D.GraphicsPath path)
		{
			System.Drawing.Brush br;
			if (FadeEdges != FadeType.PathGradient ) {
				if (Hatched) {
					br = new System.Drawing.Drawing2D.HatchBrush(HatchStyle, PenColor, GetTransparency(FillColor, AlphaTransparency));
				}
				else {
					System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(FillColor);
					b.Color = GetTransparency(FillColor, AlphaTransparency);
					br = b;
				}
			} else {
				System.Drawing.Drawing2D.PathGradientBrush pth = new System.Drawing.Drawing2D.PathGradientBrush(path);
				
				// The gradient runs from the fill colour with AlphaTransparency applied at the
				// centre to the fill colour passed through GetTransparency with 0 at the edge,
				// using the same offset and focus rules as DrawFade.
				pth.CenterColor = GetTransparency(FillColor, AlphaTransparency);
				if (! (_FadeOffsetX == 0 & _FadeOffsetY == 0)){
					System.Drawing.PointF ct =pth.CenterPoint;
					ct.X = pth.CenterPoint.X + _FadeOffsetX;
					ct.Y = pth.CenterPoint.Y  + _FadeOffsetY;
					pth.CenterPoint = ct;
				}
				pth.FocusScales = new PointF(_FadeLevelX, _FadeLevelY);
				pth.SurroundColors = new System.Drawing.Color[] { GetTransparency(FillColor, 0) };
				br = pth;
			}
			return br;
		}

		/// <summary>
		/// Falls back to the base brush when no fill image is set; in combined image-and-colour
		/// mode the image is always opaque, whatever the transparency setting.
		/// </summary>
		protected override Brush getBrush(int dx, int dy, float zoom)
		{
			if (_fillImageItem == null)
				return base.getBrush(dx, dy, zoom);
			if (Transparency == 0 || FillMode == TerrainFillMode.ImageAndColorFill) {
				if (General.multiPassDraw==0 || !General.zoomTextures)
					return	new TextureBrush(_fillImageItem.image);
				else {
					Bitmap bmp=new Bitmap(_fillImageItem.image);
					Bitmap bmp0=new Bitmap(bmp, (int)(bmp.Width * zoom), (int)(bmp.Height * zoom));
					bmp.Dispose();
					return new TextureBrush(bmp0);
				}
			} else {
				// Create a color matrix object
				float[][] matrixItems = {
					new float[] {
						1,
						0,
						0,
						0,
						0
					},
					new float[] {
						0,
						1,
						0,
						0,
						0
					},
					new float[] {
						0,
						0,
						1,
						0,
						0
					},
					new float[] {
						0,
						0,
						0,
						(100f - _transparency) / 100f,
						0
					},
					new float[] {
						0,
						0,
						0,
						0,
						1
					}
				};
				
				ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
				
				// Create an image attribute object
				ImageAttributes imageAtt = new ImageAttributes();
				
				// Set color matrix within image attribute
				imageAtt.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
				
				// Create extradt image
				var img = _fillImageItem.image;
				int width = (int)(img.Width * zoom);
				int height = (int)(img.Height * zoom);
				
				Bitmap bmp0 = new Bitmap(width,height);
				Graphics g = Graphics.FromImage(bmp0);
				
				
				g.DrawImage(img, new Rectangle(0, 0, width,height),0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAtt);
				g.Dispose();
				imageAtt.Dispose();
				return new TextureBrush(bmp0);
			}
		}

		/// <summary>
		/// Zoom is clamped to at least 0.1, so with PenWidth 5 and zoom 0.05 the result is
		/// (5-2)·0.1 = 0.3.
		/// </summary>
		protected float scaledFillPenWidth(float zoom)
		{
			if (zoom < 0.1f)
				zoom = 0.1f;
			return (PenWidth - 2) * zoom;
		}

		protected virtual void SetPenProperties(System.Drawing.Pen pen, string penType, float zoom)
		{
			if (penType == "FILL") {
			}
			else {
			}
		}
		 
        /// <summary>
        /// Serialized under the element name Picture; reading it back wraps the decoded bitmap in
        /// an ImageItem with a new Guid, which AfterLoad then registers, and a null array still
        /// makes an item, only with no bitmap.
        /// </summary>
        [XmlElement("Picture"), Browsable(false)]
		public byte[] PictureByteArray {
			get {return null;}
			set {
				System.Drawing.Bitmap bm;
				if (value != null)
					 bm = new System.Drawing.Bitmap(new MemoryStream(value));
				else
					bm= null;
				_fillImageItem = new ImageItem(bm, "Not Named", System.Guid.NewGuid());
				}
		}

		/// <summary>
		/// The named terrain type's properties are loaded into CurrentTerrain first, and this area
		/// then takes them from there, so the order of the two calls matters.
		/// </summary>
		public  void ToDefault(string terrainType) {
			General.DefaultProperties.GetTerrainProperties(terrainType);
			GetDefaultProperties(General.DefaultProperties.CurrentTerrain);
		}
        /// <summary>
        /// Reapplies whatever CurrentTerrain holds without loading another type.
        /// </summary>
        public  void ToCurrentDefault()
        {
			GetDefaultProperties(General.DefaultProperties.CurrentTerrain);

		}

        /// <summary>
        /// Hands this area's bounds and its point list itself, not a copy, to the shapes collection
        /// to create a LINEAR terrain.
        /// </summary>
        public void ConvertToLinear(Shapes s)
        {
            s.addTerrain("LINEAR", X, Y, X1, Y1, this.points, true);
        }
         
		/// <summary>
		/// The argument goes only to the base; the rest is read from
		/// General.DefaultProperties.CurrentTerrain, which is what every caller in this class
		/// passes in. The default fill image is copied and registered so that each area gets its
		/// own image item.
		/// </summary>
		protected override void GetDefaultProperties(DrawingBoard.TerrainProperties defaultProperties)
		{
			base.GetDefaultProperties(defaultProperties);
			TerrainType=General.DefaultProperties.CurrentTerrain.Name;
			if (General.DefaultProperties.CurrentTerrain.FillImageItem != null) {
				this._fillImageItem = General.DefaultProperties.CurrentTerrain.FillImageItem.Copy();
				General.Images.Add(_fillImageItem);
			}
			FillMode=General.DefaultProperties.CurrentTerrain.FillMode;
			Hatched=General.DefaultProperties.CurrentTerrain.Hatched;
			HatchStyle=General.DefaultProperties.CurrentTerrain.HatchStyle;
			Tension=General.DefaultProperties.CurrentTerrain.Tension ;
			FadeEdges = General.DefaultProperties.CurrentTerrain.FadeEdges;
			FadeLevelX=General.DefaultProperties.CurrentTerrain.FadeLevelX;
			FadeLevelY= General.DefaultProperties.CurrentTerrain.FadeLevelY;
			FadeOffsetX=General.DefaultProperties.CurrentTerrain.FadeOffsetX;
			FadeOffsetY=General.DefaultProperties.CurrentTerrain.FadeOffsetY;
			
		}

 
		/// <summary>
		/// A quick reject first: the box is the X..X1, Y..Y1 bounds grown by 30 on each side, so
		/// with X=100 a point at x=69 is outside at once.
		/// </summary>
		public override bool contains(int x, int y)
		{
			int h = 30;
			int minx = this.X - h;
			int miny = this.Y - h;
			int maxx = this.X1 + h;
			int maxy = this.Y1 + h;
			if (! new Rectangle(minx, miny, maxx - minx, maxy - miny).Contains(x, y))
				return false;
			Pen p = new Pen(Color.Black, 10);
			System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.Point[] pts = new Point[points.Count];
			int i = 0;
			foreach ( PointWr p1 in Points) {
				pts[i] = new Point(p1.point.X + this.X, p1.point.Y + this.Y);
				i++;
			}
			// For hit testing three or more points always form a closed shape, whether or not
			// Closed is set.
			if (pts.Length > 2) {
				if (_curved)
					gp.AddClosedCurve(pts,_tension);
				else
					gp.AddPolygon(pts);
			}
			else if (pts.Length == 2) {
				// Two points form a line that is hit within the outline of a 10-wide pen; on a
				// miss the test falls through to the region check.
				gp.AddLine(pts[0], pts[1]);
				// Widen is not in Mono's libgdiplus: test the outline the pen would draw instead
				if (gp.IsOutlineVisible(x, y, p))
					return true;
			}
			else {
				// With zero or one point, anywhere inside the grown box counts as a hit.
				return true;
			}
			
			Region r = new Region(gp);
			if (r.IsVisible(x, y))
				return true;
			return false;
		}
	}
}
