/*
 * Draws a unit symbol inside the element's rectangle: a frame, marks for its type and subtype,
 * size marks above it, optional stacked frames, a headquarters staff, a partial fill and text.
 * Draw drives all painting. It builds two GraphicsPaths through DrawSymbol, which calls
 * DrawUnitSize, DrawArmour, DrawX and DrawUnitStack. Outlines go into one path and solid marks
 * into the other, and both are then turned about the rectangle's centre by Rotation and painted.
 * The text helpers run afterwards under the same rotation, set on the Graphics, and use a text
 * brush that Draw creates again on every call. Copy and CopyFrom supply and restore the undo copy
 * that Select stores.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace DrawingBoard
{
    /// <summary>
    /// Reuses the base corners, pen, fill, transparency and _rotation for geometry and colour, and
    /// keeps its own descriptive settings in the private fields below.
    /// </summary>
    [Serializable]
    public class MilitarySymbol: Ele
	{
		private bool _isHeadQuarters;
		/// <summary>
		/// Brush for all text, made from PenColor at the start of each Draw after the previous one
		/// is disposed. It is null until the first Draw, so the text helpers depend on Draw having
		/// set it.
		/// </summary>
		private Brush _textBrush;
		private MilitarySymbolType _symbolType = MilitarySymbolType.Infantry;
		private MilitarySymbolSubType _subType = MilitarySymbolSubType.None;
		private MilitaryUnitSize _unitSize = MilitaryUnitSize.Battalion;
		private MilitaryStrength _strength = MilitaryStrength.Normal;
		private string _unitName = "";
		private string _parentName = "";
		/// <summary>
		/// None makes Draw skip the partial fill pass.
		/// </summary>
		private MilitarySymbolFill _fillLevel = MilitarySymbolFill.None;
		/// <summary>
		/// Size of every text line in points. It is passed to Font without zoom, so text does not
		/// grow or shrink when zooming.
		/// </summary>
		private float _fontSize = 14.0f;
		/// <summary>
		/// Colour of the partial fill chosen by FillLevel. It is independent of FillColor.
		/// </summary>
		private Color _fill2Color = Color.Blue;
		/// <summary>
		/// Number of frames drawn, the main one included. Each value above 1 adds an offset frame
		/// in DrawUnitStack and moves the wheel and track marks right and down by a tenth of the
		/// height.
		/// </summary>
		private int _unitCount = 1;
	
		/// <summary>
		/// Leaves the corners at zero and Selected false, unlike the four-corner constructor.
		/// </summary>
		public MilitarySymbol()
		{
            this.rot = true;
		}

		/// <summary>
		/// Creates a symbol on the given corners, already selected, and stores those corners
		/// through endMoveRedim so that a first move or redim starts from them.
		/// </summary>
		public MilitarySymbol(int x, int y, int x1, int y1)
		{
			this.X = x;
			this.Y = y;
			this.X1 = x1;
			this.Y1 = y1;
			this.Selected = true;
			this.endMoveRedim();
            this.rot = true;
		}

		public override Ele Copy()
		{
			// Builds the copy through the four-corner constructor, so it starts selected with its
			// move start set to the current corners, then copies each setting by hand. undoEle
			// stays null, and copyGradprop also brings over DrawOrder and Name.
			MilitarySymbol newSymbol = new MilitarySymbol(this.X, this.Y, this.X1, this.Y1);
			newSymbol.PenColor = this.PenColor;
			newSymbol.PenWidth = this.PenWidth;
			newSymbol.FillColor = this.FillColor;
			newSymbol.Filled = this.Filled;
			newSymbol.DashStyle = this.DashStyle;
			newSymbol.Transparency = this.Transparency;
			newSymbol.sonoUnaLinea = this.sonoUnaLinea;	
			newSymbol.Rotation = this.Rotation;
			newSymbol.ShowBorder = this.ShowBorder;
			newSymbol.Strength = this.Strength;
			newSymbol.UnitName = this.UnitName;
			newSymbol.UnitSize = this.UnitSize;
			newSymbol.SymbolType = this.SymbolType;
			newSymbol.SubType = this.SubType;
			newSymbol.UnitCount = this.UnitCount;
			newSymbol.FillLevel = this.FillLevel;
			newSymbol.SecondFillColor = this.SecondFillColor;
			newSymbol.ParentName = this.ParentName;
			newSymbol.IsHeadQuarters = this.IsHeadQuarters;
			newSymbol.FontSize = this.FontSize;
			newSymbol.OnGrpXRes = this.OnGrpXRes;
			newSymbol.OnGrpX1Res = this.OnGrpX1Res;
			newSymbol.OnGrpYRes = this.OnGrpYRes;
			newSymbol.OnGrpY1Res = this.OnGrpY1Res;
			newSymbol.copyGradprop(this);
			return newSymbol;
		}
		
		/// <summary>
		/// copyStdProp puts back the corners, look, _rotation and group settings and resets the
		/// move start. The cast then reads Rotation from ele and throws InvalidCastException if ele
		/// is not a MilitarySymbol.
		/// </summary>
		public override void  CopyFrom(Ele ele)
		{
			copyStdProp(ele, this);
			Rotation = ((MilitarySymbol) ele).Rotation;
		}
		
		public override void  Select()
		{
			undoEle = Copy();  //salvataggio per l'undo
		}
		
		/// <summary>
		/// Adds the frame rectangle, unrotated, in screen coordinates: each corner plus its offset,
		/// times zoom.
		/// </summary>
		public override void  AddGp(GraphicsPath gp, int dx, int dy, float zoom)
		{
			gp.AddRectangle(new RectangleF((X + dx) * zoom, (Y + dy) * zoom,
				(X1 - X) * zoom, (Y1 - Y) * zoom));
		}

		
		
		/// <summary>
		/// Rotation in degrees about the rectangle's centre. It is stored in the base _rotation, so
		/// copyStdProp and DrawPath see the same value. Draw passes it to Matrix.RotateAt, where
		/// positive angles turn clockwise on screen.
		/// </summary>
		[Description("Rotation angle")]
		public int  Rotation
		{
			get
			{
				return _rotation;
			}
			
			set
			{
				_rotation = value;
			}
		}

        [Description("Is Headquarters symbol"), Category("Symbol")]
        public bool IsHeadQuarters
        {
            get
            {
                return this._isHeadQuarters;
            }

            set
            {
                this._isHeadQuarters = value;
            }
        }

        [Category("Symbol"), Description("Font Size for names")]
        public float FontSize
        {
            get
            {
                return this._fontSize;
            }

            set
            {
                this._fontSize = value;
            }
        }


        /// <summary>
        /// Gives a fixed label in place of the class name that the base property returns.
        /// </summary>
        [Category("1"), Description("Symbol")]
        public string ObjectType
        {
            get
            {
                return "Symbol";
            }
        }

        [Category("Symbol"), Description("Symbol Type")]
        public MilitarySymbolType SymbolType
        {
            get
            {
                return this._symbolType;
            }

            set
            {
                this._symbolType = value;
            }
        }


        [Description("Symbol Subtype"), Category("Symbol")]
        public MilitarySymbolSubType SubType
        {
            get
            {
                return this._subType;
            }

            set
            {
                this._subType = value;
            }
        }

        [Description("Unit Size"), Category("Symbol")]
        public MilitaryUnitSize UnitSize
        {
            get
            {
                return this._unitSize;
            }

            set
            {
                this._unitSize = value;
            }
        }

        [Category("Symbol"), Description("Unit Count")]
        public int UnitCount
        {
            get
            {
                return this._unitCount;
            }

            set
            {
                this._unitCount = value;
            }
        }

        [Category("Symbol"), Description("Unit Name")]
        public string UnitName
        {
            get
            {
                return this._unitName;
            }

            set
            {
                this._unitName = value;
            }
        }

        [Description("Parent Unit Name"), Category("Symbol")]
        public string ParentName
        {
            get
            {
                return this._parentName;
            }

            set
            {
                this._parentName = value;
            }
        }

        [Category("Symbol"), Description("Strength")]
        public MilitaryStrength Strength
        {
            get
            {
                return this._strength;
            }

            set
            {
                this._strength = value;
            }
        }


        /// <summary>
        /// Together with SecondFillColor, draws a fill that rises from the bottom of the frame,
        /// painted over whatever Filled paints.
        /// </summary>
        [Description("Fill Level"), Category("Symbol")]
        public MilitarySymbolFill FillLevel
        {
            get
            {
                return this._fillLevel;
            }

            set
            {
                this._fillLevel = value;
            }
        }

        [Description("Second Fill Color"), Category("Symbol")]
        public Color SecondFillColor
        {
            get
            {
                return this._fill2Color;
            }

            set
            {
                this._fill2Color = value;
            }
        }


        public override void  Draw(System.Drawing.Graphics g, int dx, int dy, float zoom)
		{
            // Nothing is drawn when General.multiPassDraw is above 1.
            if (General.multiPassDraw > 1) return;
            // Outline pen for the frame and marks. scaledPenWidth scales it by zoom, with zoom
            // floored at 0.1.
            Pen pen = new Pen(this.PenColor, this.scaledPenWidth(zoom));
			pen.DashStyle = this.DashStyle;
			if (this._textBrush != null) this._textBrush.Dispose();
			this._textBrush = new SolidBrush(this.PenColor);
			// A selected symbol is drawn in translucent red (alpha 120) and one unit wider. The
			// solid-mark brush below picks up this colour too, while the text keeps PenColor.
			if (Selected)
			{
				pen.Color = System.Drawing.Color.Red;
				pen.Color = GetTransparency(pen.Color, 120);
				pen.Width= pen.Width + 1.0f;
			}

			// Brush for filledPath, the solid marks. It takes pen.Color after the selection change
			// above.
			System.Drawing.Brush brush = new SolidBrush(pen.Color);

			System.Drawing.Drawing2D.GraphicsPath myPath = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.Drawing2D.GraphicsPath filledPath = new System.Drawing.Drawing2D.GraphicsPath();
	 		System.Drawing.Drawing2D.Matrix myMatrix = new System.Drawing.Drawing2D.Matrix();
            // Turns the paths about the rectangle's centre in screen coordinates. The half sizes
            // are integer-divided before zoom is applied: X=100, X1=141, dx=0 and zoom 2 give a
            // centre x of (100 + 20) × 2 = 240.
            myMatrix.RotateAt(this.Rotation, new System.Drawing.PointF(((this.X + dx + ((this.X1 - this.X) / 2)) * zoom),((this.Y + dy + ((this.Y1 - this.Y) / 2)) * zoom)));

			// Full fill: getBrush gives a solid or gradient brush at the element's transparency.
			// The frame rectangle from FillSymbol is rotated and filled, and the path is then
			// replaced by an empty one so the outlines built later do not include it.
			if (this.Filled)
			{
				Brush newBrush = getBrush(dx, dy, zoom);

                FillSymbol(g, myPath, dx, dy, zoom, MilitarySymbolFill.Full);
                myPath.Transform(myMatrix);
                 g.FillPath(newBrush, myPath);
				myPath.Dispose();
				myPath = new GraphicsPath();
                if (newBrush != null) newBrush.Dispose();
			}

			if (! (_fillLevel == MilitarySymbolFill.None))
			{
				// Filled and FillColor are switched to true and the second colour only while
				// getBrush runs, so the base brush logic, gradient and transparency included,
				// applies to SecondFillColor. Both are put back afterwards. This fill is painted
				// after the full fill, so it lies on top of it.
				bool originalFillParam = this.Filled;
				Color originalColParam = this.FillColor;
				this.Filled = true;
				this.FillColor = _fill2Color;
				Brush newBrush = this.getBrush(dx, dy, zoom);

				FillSymbol(g, myPath, dx, dy, zoom, _fillLevel);
				myPath.Transform(myMatrix);
                 g.FillPath(newBrush, myPath);
				myPath.Dispose();
				myPath = new GraphicsPath();
                if (newBrush != null) newBrush.Dispose();

				this.Filled = originalFillParam;
				this.FillColor = originalColParam;
			}

			// DrawSymbol adds outlines to myPath and solid marks to filledPath in unrotated screen
			// coordinates. It also paints the size dots and stacked frame fills straight onto g,
			// and it returns the x where text to the right of the symbol starts.
			float newX = DrawSymbol(g, myPath, filledPath, dx, dy, zoom);
		
			
			//riporto il path alla stessa posizione dell rettangolo adattandolo alla rotazione
            myPath.Transform(myMatrix);
            // Both paths are rotated only now, after every mark has been added.
            filledPath.Transform(myMatrix);

			// Solid marks are filled before the outline is stroked, so the border lines stay
			// visible over them.
			g.FillPath(brush, filledPath);
			g.DrawPath(pen, myPath);
			
			
            // Graphics.Transform returns a copy, so prevMatrix can be put back afterwards and then
            // disposed. The assignment below replaces the current transform with the rotation
            // until it is restored.
            System.Drawing.Drawing2D.Matrix prevMatrix = g.Transform;
			g.Transform = myMatrix;

			// The text helpers take unrotated coordinates and get their rotation from the
			// transform set just above. They must run before the restore and need _textBrush,
			// which is set at the start of this method.
			DrawUnitName(g, myPath, dx, dy, zoom);
			DrawParentName(g, myPath, newX, dx, dy, zoom);
			DrawStrength(g, myPath, newX, dx, dy, zoom);
			DrawMG(g, myPath, dx, dy, zoom);

			g.Transform = prevMatrix;

            myPath.Dispose();
            pen.Dispose();
            brush.Dispose();
            filledPath.Dispose();
            myMatrix.Dispose();
            prevMatrix.Dispose();
        }
		
		/// <summary>
		/// Returns the x at which text to the right of the symbol starts.
		/// </summary>
		private float DrawSymbol(Graphics g, GraphicsPath myPath, GraphicsPath filledPath, int dx, int dy, float zoom)
		{
			
			// Every local value here already includes dx, dy and zoom. cornerX and cornerY are the
			// centre of the frame.
			float sizeX = this.Width * zoom;
			float sizeY = this.Height * zoom;
			float initX = (X + dx)* zoom;
			float initY = (Y + dy)* zoom;
			float finalX = (X1 + dx)* zoom;
			float finalY = (Y1 + dy)* zoom;
			float cornerX = (finalX + initX)/2;
			float cornerY = (finalY + initY)/2;
			// Shifts wheel and track marks past the stacked frames. With UnitCount 3, height 40
			// and zoom 1 it is 2 × 40 / 10 = 8, equal to two DrawUnitStack offsets of 4.
			float unitSize = (_unitCount-1) * sizeY/10;
			float initUnitX = initX + unitSize;
			float finalUnitX = finalX + unitSize;
			float initUnitY = initY + unitSize;
			float finalUnitY = finalY + unitSize;
			float cornerUnitX = cornerX + unitSize;
			float cornerUnitY = cornerY + unitSize;
            
            // The frame rectangle itself. StartFigure then keeps the type marks from being joined
            // to it.
            myPath.AddRectangle(new System.Drawing.RectangleF((this.X + dx) * zoom, (this.Y + dy) * zoom, (this.X1 - this.X) * zoom, (this.Y1 - this.Y) * zoom));

			myPath.StartFigure();

			// Each type adds its marks to myPath as lines, or to filledPath where they must be
			// solid. Lines added within one figure are joined end to start by GraphicsPath, and
			// StartFigure is used wherever no joining line is wanted.
			switch (_symbolType)
			{
				case MilitarySymbolType.Infantry:
					myPath.AddLine(initX, initY, finalX, finalY);
					myPath.StartFigure();
                    myPath.AddLine(finalX, initY, initX, finalY);
					break;
				// An inverted V from both bottom corners up to the top centre.
				case MilitarySymbolType.AntiTank:
					myPath.AddLine(initX, finalY, cornerX, initY);
					myPath.AddLine(cornerX, initY, finalX, finalY);
					break;
				case MilitarySymbolType.Recce:
					myPath.AddLine(finalX, initY, initX, finalY);
					break;
				case MilitarySymbolType.Cavalry:
					// A solid triangle over the lower right half of the frame, below the diagonal
					// from bottom left to top right.
					filledPath.AddPolygon(new System.Drawing.PointF[]{new System.Drawing.PointF(initX, finalY), new System.Drawing.PointF(finalX, initY), new System.Drawing.PointF(finalX, finalY)});
					break;
				case MilitarySymbolType.Armour:
					DrawArmour(myPath, dx, dy, zoom);
					break;
				case MilitarySymbolType.ArmouredRecce:
					DrawArmour(myPath, dx, dy, zoom);
					myPath.StartFigure();
					myPath.AddLine(finalX, initY, initX, finalY);
					break;
				case MilitarySymbolType.MechanisedInfantry:
					DrawArmour(myPath, dx, dy, zoom);
					myPath.StartFigure();
					myPath.AddLine(initX, initY, finalX, finalY);
					myPath.StartFigure();
					myPath.AddLine(finalX, initY, initX, finalY);
					break;
				// The arc is the top half of an ellipse. The path joins the arc's right end to the
				// first line's start, which adds a chord across the arc's base, and the two lines
				// then close down to a point a tenth of the height above the bottom.
				case MilitarySymbolType.Parachute:
                    myPath.AddArc(initX + sizeX / 4, initY + sizeY / 10, sizeX / 2, sizeY / 1.5f, 180, 180);
                    myPath.AddLine(initX + sizeX / 4, initY + sizeY / 3+ sizeY / 10, cornerX, initY + 9 * sizeY / 10);
                    myPath.AddLine(cornerX, initY + 9 * sizeY / 10, initX + 3 * sizeX / 4, initY + sizeY / 3 + sizeY / 10);
					break;
				case MilitarySymbolType.Artillery:
					filledPath.AddEllipse(cornerX - (sizeX/10), cornerY - (sizeX/10), sizeX/5, sizeX/5); //filledPath has to be filled because I'm going to transform it after this switch
					break;
				case MilitarySymbolType.ArmouredArtillery:
					filledPath.AddEllipse(cornerX - (sizeX/10), cornerY - (sizeX/10), sizeX/5, sizeX/5); //filledPath has to be filled because I'm going to transform it after this switch
					DrawArmour(myPath, dx, dy, zoom);
					break;
				// The four lines stay in one figure, so the joining segments GraphicsPath adds
				// along the line a third of the way down form the top bar.
				case MilitarySymbolType.Engineer:
                    myPath.AddLine(initX + sizeX / 5, initY + 2 * sizeY / 3, initX + sizeX / 5, initY + sizeY / 3);
                    myPath.AddLine(cornerX, initY + sizeY / 3, cornerX, initY + 2 * sizeY / 3);
                    myPath.AddLine(cornerX, initY + sizeY / 3, finalX - sizeX / 5, initY + sizeY / 3);
                    myPath.AddLine(finalX - sizeX / 5, initY + sizeY / 3, finalX - sizeX / 5, initY + 2 * sizeY / 3);
					break;
				case MilitarySymbolType.AntiAircraft:
					myPath.AddLine(initX, finalY, cornerX, initY);
					myPath.AddLine(cornerX, initY, finalX, finalY);
					myPath.StartFigure();
                    myPath.AddLine(cornerX - sizeX / 4, cornerY, cornerX + sizeX / 4, cornerY);
					break;
				// Both lines are in one figure, so the path joins (cornerX, cornerY + h/10) to
				// (cornerX, cornerY − h/10), which gives the middle stroke of the zigzag.
				case MilitarySymbolType.Signals:
					myPath.AddLine(initX, initY, cornerX, cornerY + (sizeY/10));
					myPath.AddLine(cornerX, cornerY - (sizeY/10), finalX, finalY);
					break;
				// A solid circle a fifth of the width across near the bottom, a vertical shaft
				// above it and a chevron at its top.
				case MilitarySymbolType.Mortar:
					filledPath.AddEllipse(cornerX - (sizeX/10), finalY - (sizeX/4), sizeX/5, sizeX/5);//filledPath has to be filled because I'm going to transform it after this switch
					myPath.StartFigure();
					myPath.AddLine(cornerX, finalY - sizeX/5, cornerX, initY + sizeY/5);
					myPath.StartFigure();
					myPath.AddLines(new System.Drawing.PointF[]{new System.Drawing.PointF(cornerX - sizeY/5, initY + 2 * sizeY/5), 
						new System.Drawing.PointF(cornerX, initY + sizeY/5), 
						new System.Drawing.PointF(cornerX + sizeY/5, initY + 2*sizeY/5)});
					break;
				// The same circle with two stacked chevrons and no shaft.
				case MilitarySymbolType.Rocket:
					filledPath.AddEllipse(cornerX - (sizeX/10), finalY - (sizeX/4), sizeX/5, sizeX/5);//filledPath has to be filled because I'm going to transform it after this switch
					myPath.StartFigure();
					myPath.AddLines(new System.Drawing.PointF[]{new System.Drawing.PointF(cornerX - sizeY/5, initY + 2 * sizeY/5), 
						new System.Drawing.PointF(cornerX, initY + sizeY/5), 
						new System.Drawing.PointF(cornerX + sizeY/5, initY + 2*sizeY/5)});

					myPath.StartFigure();
					myPath.AddLines(new System.Drawing.PointF[]{new System.Drawing.PointF(cornerX - sizeY/5, initY + 3 * sizeY/5), 
						new System.Drawing.PointF(cornerX, initY + 2 * sizeY/5), 
						new System.Drawing.PointF(cornerX + sizeY/5, initY + 3*sizeY/5)});

					break;
				// Any type without a case draws the frame rectangle again.
				default:
					myPath.AddRectangle(new System.Drawing.RectangleF(initX, initY, sizeX, sizeY));
					break;
			}
			
			// Subtype marks are added on top of the type's marks. Horse draws the same triangle as
			// Cavalry, and MachineGun adds nothing here because DrawMG writes its text later, once
			// the rotation is set.
			switch (_subType)
			{
				case MilitarySymbolSubType.Bicycle:
					myPath.StartFigure();
					myPath.AddEllipse(finalX - sizeX/5, finalY-sizeX/5, sizeX/6, sizeX/6);
					myPath.AddEllipse(finalX - 2*sizeX/5, finalY-sizeX/5, sizeX/6, sizeX/6);
                    break;
                case MilitarySymbolSubType.Airlanding:
                    myPath.StartFigure();
                    myPath.AddLine(cornerX - sizeX / 3, cornerY, cornerX + sizeX / 3, cornerY);
                    break;
				case MilitarySymbolSubType.Armoured:
					myPath.StartFigure();
					DrawArmour(myPath, dx, dy, zoom);
					break;
				case MilitarySymbolSubType.HalfTrack:
					// These wheel and track marks sit just under the frame, zoom units below
					// finalUnitY. They use the unitSize-shifted positions so they clear any
					// stacked frames.
					myPath.AddEllipse(initUnitX, finalUnitY + zoom, sizeX/6, sizeX/6);
                    myPath.AddArc(cornerUnitX, finalUnitY + zoom, sizeX / 6, sizeX / 6, 90, 180);
                    myPath.AddArc(finalUnitX - sizeX / 6, finalUnitY + zoom, sizeX / 6, sizeX / 6, 270, 180);
                    myPath.AddLine(finalUnitX - sizeX / 6, finalUnitY + sizeX / 6 + zoom, initUnitX + 7 * sizeX / 12, finalUnitY + sizeX / 6 + zoom);
					break;
				case MilitarySymbolSubType.Horse:
					filledPath.AddPolygon(new System.Drawing.PointF[]{new System.Drawing.PointF(initX, finalY), new System.Drawing.PointF(finalX, initY), new System.Drawing.PointF(finalX, finalY)});
                    break;
				case MilitarySymbolSubType.Marine:
					myPath.StartFigure();
					myPath.AddLine(cornerX - sizeX/10, initY + sizeY/5, cornerX + sizeX/10, initY + sizeY/5);
					myPath.AddEllipse(cornerX - sizeY/20, initY + sizeY/20, sizeY/10, sizeY/10);
					myPath.AddLine(cornerX, initY + 3 * sizeY/20, cornerX, finalY - sizeY/5);
					myPath.StartFigure();
					
					myPath.AddArc(cornerX - sizeX/4, finalY - sizeY/5 - sizeX/2, sizeX/2, sizeX/2, 40, 100);
					break;
				case MilitarySymbolSubType.Mechanised:
                    myPath.AddEllipse(cornerX - sizeX / 3, cornerY - sizeX / 12, sizeX / 6, sizeX / 6);
                    myPath.AddEllipse(cornerX - sizeX / 12, cornerY - sizeX / 12, sizeX / 6, sizeX / 6);
                    myPath.AddEllipse(cornerX + sizeX / 6, cornerY - sizeX / 12, sizeX / 6, sizeX / 6);
					break;
				case MilitarySymbolSubType.Motorcycle:
					filledPath.AddEllipse(finalX - sizeX/5, finalY-sizeX/5, sizeX/6, sizeX/6);
					filledPath.AddEllipse(finalX - 2*sizeX/5, finalY-sizeX/5, sizeX/6, sizeX/6);
					break;
				case MilitarySymbolSubType.Motorised:
					myPath.AddEllipse(initUnitX, finalUnitY + zoom, sizeX/6, sizeX/6);
					myPath.AddEllipse(finalUnitX - sizeX/6, finalUnitY + zoom, sizeX/6, sizeX/6);
					break;
				case MilitarySymbolSubType.Mountain:
					filledPath.AddPolygon(new System.Drawing.PointF[]{new System.Drawing.PointF(cornerX - sizeX/10, finalY), new System.Drawing.PointF(cornerX, cornerY), new System.Drawing.PointF(cornerX + sizeX/10, finalY)});
					break;
				case MilitarySymbolSubType.PackAnimal:
					myPath.StartFigure();
					myPath.AddLine(initUnitX, finalUnitY + sizeY/5, initUnitX + sizeY/5, finalUnitY);
                    myPath.AddLine(initUnitX + sizeY / 5, finalUnitY, initUnitX + 2 * sizeY / 5, finalUnitY + sizeY / 5);
					myPath.StartFigure();
                    myPath.AddLine(finalUnitX - 2 * sizeY / 5, finalUnitY + sizeY / 5, finalUnitX - sizeY / 5, finalUnitY);
                    myPath.AddLine(finalUnitX - sizeY / 5, finalUnitY, finalUnitX, finalUnitY + sizeY / 5);
					break;
				case MilitarySymbolSubType.Parachute:
					myPath.StartFigure();
                    myPath.AddArc(cornerX - sizeX / 4, finalY - sizeY / 4, sizeX / 4, sizeY / 3, 180 + 20, 180 - 20);
                    myPath.AddArc(cornerX, finalY - sizeY / 4, sizeX / 4, sizeY / 3, 180, 180 - 20);
					break;
				case MilitarySymbolSubType.SemiMotorised:
					myPath.AddEllipse(cornerUnitX - sizeX/12, finalUnitY + zoom, sizeX/6, sizeX/6);
					break;
				case MilitarySymbolSubType.TruckBorne:
					myPath.StartFigure();
					myPath.AddLine(initUnitX, finalUnitY + sizeY/8, finalUnitX, finalUnitY + sizeY/8);
					myPath.AddEllipse(initUnitX, finalUnitY + sizeY/8, sizeX/6, sizeX/6);
					myPath.AddEllipse(finalUnitX - sizeX/6, finalUnitY + sizeY/8, sizeX/6, sizeX/6);
					break;
				case MilitarySymbolSubType.Recce:
					myPath.AddLine(finalX, initY, initX, finalY);
					break;
				case MilitarySymbolSubType.Infantry:
					myPath.StartFigure();
					myPath.AddLine(initX, initY, finalX, finalY);
					myPath.StartFigure();
					myPath.AddLine(finalX, initY, initX, finalY);
					break;
				case MilitarySymbolSubType.Artillery:
					filledPath.AddEllipse(cornerX - (sizeX/10), cornerY - (sizeX/10), sizeX/5, sizeX/5);
					break;
				case MilitarySymbolSubType.AntiTank:
					myPath.StartFigure();
					myPath.AddLine(initX, initY, cornerX, finalY);
					myPath.AddLine(cornerX, finalY, finalX, initY);
					break;
				case MilitarySymbolSubType.ArmouredCar:
                    // Wheel sizes here come from the height (sizeY/4), while their positions come
                    // from the width.
                    myPath.AddEllipse(cornerX - sizeX / 3, cornerY + sizeY / 4, sizeY / 4, sizeY / 4);
                    myPath.AddEllipse(cornerX - sizeX / 12, cornerY + sizeY / 4, sizeY / 4, sizeY / 4);
                    myPath.AddEllipse(cornerX + sizeX / 6, cornerY + sizeY / 4, sizeY / 4, sizeY / 4);
					myPath.StartFigure();
					DrawArmour(myPath, dx, dy, zoom);
					break;
				case MilitarySymbolSubType.MachineGun:
					break;
				case MilitarySymbolSubType.Mortar:
					filledPath.AddEllipse(cornerX - (sizeX/10), finalY - (sizeX/4), sizeX/5, sizeX/5);
					myPath.StartFigure();
					myPath.AddLine(cornerX, finalY - sizeX/5, cornerX, initY + sizeY/5);
					myPath.StartFigure();
					myPath.AddLines(new System.Drawing.PointF[]{new System.Drawing.PointF(cornerX - sizeY/5, initY + 2 * sizeY/5), 
						new System.Drawing.PointF(cornerX, initY + sizeY/5), 
						new System.Drawing.PointF(cornerX + sizeY/5, initY + 2*sizeY/5)});
					break;
			}

			
			// The size marks above the frame start in a new figure.
			myPath.StartFigure();
			DrawUnitSize(g, myPath, dx, dy, zoom);
			
			// A headquarters symbol gets a staff line running from the bottom left corner down by
			// half the height.
			if (this.IsHeadQuarters) 
			{
				myPath.StartFigure();
				myPath.AddLine(initX, finalY, initX, finalY + sizeY/2);
			}



			// The stack's outlines are added last, and its returned right edge becomes newX in
			// Draw.
			return DrawUnitStack(g, myPath, initX, initY, finalX, finalY, sizeY);
		}
		
		/// <summary>
		/// Works from the element's int corners, not the screen values of DrawSymbol. Each size is
		/// computed in integer arithmetic and only then multiplied by zoom, so fractions of a unit
		/// are dropped. With X=0, X1=50, Y=0, dx=dy=0 and zoom 1, a Squad dot is 5 wide at x 25 − 2
		/// = 23 and y −6 (50/8 truncated), and unX and unWidth become 20 and 10.
		/// </summary>
		private void DrawUnitSize(System.Drawing.Graphics g, GraphicsPath myPath, int dx, int dy, float zoom)
		{
            System.Drawing.Brush dotBrush;
			// unX and unWidth give the span the size marks cover. Only the Battlegroup box below
			// uses them.
			float unX = 0;
			float unWidth = 0;

			switch (_unitSize)
			{
				// Dots are painted straight onto g with black brushes. Bars and X marks go into
				// myPath instead.
				case MilitaryUnitSize.Squad:
					dotBrush = new SolidBrush(Color.Black);
                    g.FillEllipse(dotBrush, ((X1 + X) / 2 + dx - (X1 - X) / 20) * zoom, (Y - (X1 - X) / 8 + dy) * zoom, (X1 - X) / 10 * zoom, (X1 - X) / 10 * zoom);
					unX = ((X1 + X)/2 + dx - (X1 - X)/10) * zoom;
					unWidth = (X1 - X)/5 * zoom;
					dotBrush.Dispose();
					break;
					
				case MilitaryUnitSize.LargeSquad:
					dotBrush = new SolidBrush(Color.Black);
					g.FillEllipse(dotBrush, ((X1 + X) / 2 + dx - 3 * (X1 - X) / 20) * zoom, (Y - (X1 - X) / 8 + dy) * zoom, (X1 - X) / 10 * zoom, (X1 - X) / 10 * zoom);
					g.FillEllipse(dotBrush, ((X1 + X) / 2 + dx + (X1 - X) / 20) * zoom, (Y - (X1 - X) / 8 + dy) * zoom, (X1 - X) / 10 * zoom, (X1 - X) / 10 * zoom);
					unX = ((X1 + X)/2 + dx - (X1 - X)/5) * zoom;
					unWidth = (X1 - X)/2.5f * zoom;
					dotBrush.Dispose();
					break;

				case MilitaryUnitSize.Platoon:
					dotBrush = new SolidBrush(Color.Black);
					g.FillEllipse(dotBrush, ((X1 + X) / 2 + dx - (X1 - X) / 5) * zoom, (Y - (X1 - X) / 8 + dy) * zoom, (X1 - X) / 10 * zoom, (X1 - X) / 10 * zoom);
					g.FillEllipse(dotBrush, ((X1 + X) / 2 + dx - (X1 - X) / 20) * zoom, (Y - (X1 - X) / 8 + dy) * zoom, (X1 - X) / 10 * zoom, (X1 - X) / 10 * zoom);
					g.FillEllipse(dotBrush, ((X1 + X) / 2 + dx + (X1 - X) / 10) * zoom, (Y - (X1 - X) / 8 + dy) * zoom, (X1 - X) / 10 * zoom, (X1 - X) / 10 * zoom);
					unX = ((X1 + X)/2 + dx - (X1 - X)/4) * zoom;
					unWidth = (X1 - X)/2 * zoom;
					dotBrush.Dispose();
					break;
					
				case MilitaryUnitSize.Company:
					myPath.AddLine(((X1 + X) / 2 + dx) * zoom, (Y + dy) * zoom, ((X1 + X) / 2 + dx) * zoom, (Y - (Y1 - Y) / 4 + dy) * zoom);
					unX = ((X1 + X)/2 + dx - (X1 - X)/10) * zoom;
					unWidth = (X1 - X)/5 * zoom;
					myPath.CloseFigure();
					break;
				
				// The first bar runs downward and the second upward, so the joining segment
				// GraphicsPath adds between them lies on the frame's top edge.
				case MilitaryUnitSize.Battalion:
					myPath.AddLine(((X1 + X) / 2 + (X1 - X) / 20 + dx) * zoom, (Y - (Y1 - Y) / 4 + dy) * zoom, ((X1 + X) / 2 + (X1 - X) / 20 + dx) * zoom, (Y + dy) * zoom);
					myPath.AddLine(((X1 + X) / 2 - (X1 - X) / 20 + dx) * zoom, (Y + dy) * zoom, ((X1 + X) / 2 - (X1 - X) / 20 + dx) * zoom, (Y - (Y1 - Y) / 4 + dy) * zoom);
					unX = ((X1 + X)/2 + dx - (X1 - X)/10) * zoom;
					unWidth = (X1 - X)/5 * zoom;
					break;
					
				// The first two bars are joined along the top edge as with Battalion. The third
				// starts its own figure so it is not joined to them.
				case MilitaryUnitSize.Regiment:
					myPath.AddLine(((X1 + X) / 2 + dx) * zoom, (Y - (Y1 - Y) / 4 + dy) * zoom, ((X1 + X) / 2 + dx) * zoom, (Y + dy) * zoom);
					myPath.AddLine(((X1 + X) / 2 + (X1 - X) / 10 + dx) * zoom, (Y + dy) * zoom, ((X1 + X) / 2 + (X1 - X) / 10 + dx) * zoom, (Y - (Y1 - Y) / 4 + dy) * zoom);
					myPath.StartFigure();
					myPath.AddLine(((X1 + X) / 2 - (X1 - X) / 10 + dx) * zoom, (Y + dy) * zoom, ((X1 + X) / 2 - (X1 - X) / 10 + dx) * zoom, (Y - (Y1 - Y) / 4 + dy) * zoom);
					unX = ((X1 + X)/2 + dx - (X1 - X)/5) * zoom;
					unWidth = (X1 - X)/2.5f * zoom;
					break;
					
				// DrawX offsets are measured from the centre in units, and each X is a tenth of
				// the width wide. For a width of 40 the Brigade X spans −2 to 2, and the Division
				// Xs span −5 to −1 and 1 to 5, so the marks stay centred with equal gaps.
				case MilitaryUnitSize.Brigade:
					DrawX(myPath, -(X1 - X)/20, dx, dy, zoom);
					unX = ((X1 + X)/2 + dx - (X1 - X)/10) * zoom;
					unWidth = (X1 - X)/5 * zoom;
					break;
					
				case MilitaryUnitSize.Division:
					DrawX(myPath, -5 * (X1 - X)/40, dx, dy, zoom);
					myPath.StartFigure();
					DrawX(myPath, (X1 - X)/40, dx, dy, zoom);
					unX = ((X1 + X)/2 + dx - (X1 - X)/5) * zoom;
					unWidth = (X1 - X)/2.5f * zoom;
					break;
					
				// For a width of 40 the Corps Xs span −8 to −4, −2 to 2 and 4 to 8. Corps, Army
				// and ArmyGroup leave unX at 0, so they get no Battlegroup box.
				case MilitaryUnitSize.Corps:
					DrawX(myPath, -(X1 - X)/5, dx, dy, zoom);
					myPath.StartFigure();
					DrawX(myPath, -(X1 - X)/20, dx, dy, zoom);
					myPath.StartFigure();
					DrawX(myPath, (X1 - X)/10, dx, dy, zoom);
					break;
					
				// For a width of 40 the four Xs span −11 to −7, −5 to −1, 1 to 5 and 7 to 11.
				case MilitaryUnitSize.Army:
					DrawX(myPath, -11 * (X1 - X)/40, dx, dy, zoom);
					myPath.StartFigure();
					DrawX(myPath, -5 * (X1 - X)/40, dx, dy, zoom);
					myPath.StartFigure();
					DrawX(myPath, (X1 - X)/40, dx, dy, zoom);
					myPath.StartFigure();
					DrawX(myPath, 7 * (X1 - X)/40, dx, dy, zoom);
					break;
					
				case MilitaryUnitSize.ArmyGroup:
					DrawX(myPath, -7 * (X1 - X)/20, dx, dy, zoom);
					myPath.StartFigure();
					DrawX(myPath, -(X1 - X)/5, dx, dy, zoom);
					myPath.StartFigure();
					DrawX(myPath, -(X1 - X)/20, dx, dy, zoom);
					myPath.StartFigure();
					DrawX(myPath, (X1 - X)/10, dx, dy, zoom);
					myPath.StartFigure();
					DrawX(myPath, 5 * (X1 - X)/20, dx, dy, zoom);
					break;
					
				// Any other size adds the frame rectangle again.
				default:
					myPath.AddRectangle(new System.Drawing.RectangleF((X + dx) * zoom, (Y + dy) * zoom,
							(X1 - X) * zoom, (Y1 - Y) * zoom));
					break;
			}
			
			// Battlegroup adds a box above the frame, a third of the frame height tall, around the
			// size marks. An unX at or below 0.1 skips it, which also happens when the marks sit
			// at or left of screen x 0.1.
			if (_strength == MilitaryStrength.Battlegroup && unX > 0.1) 
			{
				myPath.StartFigure();
				myPath.AddRectangle(new System.Drawing.RectangleF(unX, ((Y - (Y1 - Y)/3 + dy) * zoom), unWidth, (Y1 - Y)/3 * zoom));
			}
		}
		
		/// <summary>
		/// Adds a rounded outline across the middle half of the frame's height. It is made of a
		/// left half-ellipse from 90° through 180° to 270°, a right half-ellipse from 270° through
		/// 0° to 90°, and a bottom line. The arcs stay in the caller's current figure, so
		/// GraphicsPath joins the left arc's top end to the right arc's start, which forms the top
		/// edge.
		/// </summary>
		private void DrawArmour(GraphicsPath myPath, int dx, int dy, float zoom)
		{
			myPath.AddArc((X + (X1 - X)/10 + dx) * zoom, (Y + (Y1 - Y)/4 + dy) * zoom, (X1 - X)/5 * zoom, (Y1 - Y)/2 * zoom, 90, 180);
			myPath.AddArc((X + 7 * (X1 - X)/10 + dx) * zoom, (Y + (Y1 - Y)/4 + dy) * zoom, (X1 - X)/5 * zoom, (Y1 - Y)/2 * zoom, 270, 180);
			myPath.AddLine((X + 7 * (X1 - X)/10 + dx) * zoom, (Y + 3 * (Y1 - Y)/4 + dy) * zoom, (X + 2 * (X1 - X)/10 + dx) * zoom, (Y + 3 * (Y1 - Y)/4 + dy) * zoom);
		}
		
		/// <summary>
		/// Here startX is a float offset from the centre, not the base field of the same name. Two
		/// crossing strokes, a tenth of the width wide and a quarter of the height tall, are lifted
		/// by PenWidth so their lower ends clear the frame's top border. StartFigure keeps the
		/// strokes from being joined.
		/// </summary>
		private void DrawX(GraphicsPath myPath, float startX, int dx, int dy, float zoom)
		{
			myPath.AddLine(((X1 + X) / 2 + startX + dx) * zoom, (Y - (Y1 - Y) / 4 - PenWidth + dy) * zoom, ((X1 + X) / 2 + startX + (X1 - X) / 10 + dx) * zoom, (Y - PenWidth + dy) * zoom);
			myPath.StartFigure();
			myPath.AddLine(((X1 + X) / 2 + startX + (X1 - X) / 10 + dx) * zoom, (Y - (Y1 - Y) / 4 - PenWidth + dy) * zoom, ((X1 + X) / 2 + startX + dx) * zoom, (Y - PenWidth + dy) * zoom);
		}
		
		/// <summary>
		/// Writes MG centred and bottom-aligned in the given rectangle.
		/// </summary>
		private void DrawMG(Graphics g, GraphicsPath myPath, float X, float Y, float w, float h)
		{
			StringFormat textFormat = new System.Drawing.StringFormat();
			textFormat.Alignment = StringAlignment.Center;
			textFormat.LineAlignment = System.Drawing.StringAlignment.Far;
			System.Drawing.Font drawFont = new Font("ARIAL", _fontSize);
            g.DrawString("MG", drawFont, _textBrush, new RectangleF(X, Y, w, h), textFormat);
            drawFont.Dispose();
            textFormat.Dispose();
		}
		
		/// <summary>
		/// Writes MG inside the frame, centred and on its bottom line, only for the MachineGun
		/// subtype. Draw calls it with the rotation already set on g.
		/// </summary>
		private void DrawMG(Graphics g, GraphicsPath myPath, int dx, int dy, float zoom)
		{
			if (_subType == MilitarySymbolSubType.MachineGun) 
			{
				StringFormat textFormat = new System.Drawing.StringFormat();
				textFormat.Alignment = StringAlignment.Center;
				textFormat.LineAlignment = System.Drawing.StringAlignment.Far;
				System.Drawing.Font drawFont = new System.Drawing.Font("ARIAL", _fontSize);
                g.DrawString("MG", drawFont, _textBrush, new RectangleF((X + dx)* zoom, (Y + dy) * zoom, (X1 - X) * zoom, (Y1 - Y) * zoom), textFormat);
                drawFont.Dispose();
                textFormat.Dispose();
			}
		}

		/// <summary>
		/// Writes the unit name right-aligned in a box twice the frame width, placed left of the
		/// frame, so the text ends at the frame's left edge. X=100 and a width of 40 give a box
		/// from 20 to 100. A null or empty name draws nothing.
		/// </summary>
		private void DrawUnitName(Graphics g, GraphicsPath myPath, int dx, int dy, float zoom)
		{
			if (!string.IsNullOrEmpty(_unitName)) 
			{
				StringFormat textFormat = new System.Drawing.StringFormat();
				textFormat.Alignment = StringAlignment.Far;
				textFormat.LineAlignment = System.Drawing.StringAlignment.Far;
				System.Drawing.Font drawFont = new System.Drawing.Font("ARIAL", _fontSize);
                g.DrawString(_unitName, drawFont, _textBrush, new RectangleF((X - 2 * (X1 - X) + dx) * zoom, (Y + dy) * zoom, 2 * (X1 - X) * zoom, (Y1 - Y) * zoom), textFormat);
                drawFont.Dispose();
                textFormat.Dispose();
			}
		}
		
		/// <summary>
		/// Writes the parent name left-aligned from newX, the right edge of the last stacked frame,
		/// bottom-aligned with the frame.
		/// </summary>
		private void DrawParentName(Graphics g, GraphicsPath myPath, float newX, int dx, int dy, float zoom)
		{
			if (!string.IsNullOrEmpty(_parentName)) 
			{
				StringFormat textFormat = new System.Drawing.StringFormat();
				textFormat.Alignment = StringAlignment.Near;
				textFormat.LineAlignment = System.Drawing.StringAlignment.Far;
				System.Drawing.Font drawFont = new System.Drawing.Font("ARIAL", _fontSize);
                g.DrawString(_parentName, drawFont, _textBrush, new RectangleF(newX, (Y + dy) * zoom, 2 * (X1 - X) * zoom, (Y1 - Y) * zoom), textFormat);
                drawFont.Dispose();
                textFormat.Dispose();
			}
		}
		
		/// <summary>
		/// Writes (+) for Reinforced or (-) for UnderStrength, with its top left at newX and the
		/// frame's top. Every other strength, Battlegroup included, writes nothing here.
		/// </summary>
		private void DrawStrength(Graphics g, GraphicsPath myPath, float newX, int dx, int dy, float zoom)
		{			
			if ((_strength == MilitaryStrength.Reinforced) || (_strength == MilitaryStrength.UnderStrength)) 
			{
				string s;
				
				if (_strength == MilitaryStrength.Reinforced)
					s = "(+)";
				else
					s = "(-)";
				
				System.Drawing.Font drawFont = new System.Drawing.Font("ARIAL", _fontSize);
                g.DrawString(s, drawFont, _textBrush, new PointF(newX, (Y + dy) * zoom));
                drawFont.Dispose();
			}
		}
		
		/// <summary>
		/// Adds a rectangle that fills the frame from its bottom edge: a quarter, half, three
		/// quarters or all of its height. None or any other value adds nothing. fillSizeY is a
		/// float, so for a height of 40 Quarter starts at Y + 30 and is 10 tall.
		/// </summary>
		private void FillSymbol(Graphics g, GraphicsPath myPath, int dx, int dy, float zoom, MilitarySymbolFill fillLevel)
		{
			float fillSizeY = (Y1 - Y)/4f;

			switch (fillLevel)
			{
				case MilitarySymbolFill.Quarter:
					myPath.AddRectangle(new System.Drawing.RectangleF((X + dx) * zoom, (Y + 3 * fillSizeY + dy) * zoom, (X1 - X) * zoom, fillSizeY * zoom));
					break;

				case MilitarySymbolFill.Half:
					myPath.AddRectangle(new System.Drawing.RectangleF((X + dx) * zoom, (Y + 2 * fillSizeY + dy) * zoom, (X1 - X) * zoom, 2 * fillSizeY * zoom));
					break;

				case MilitarySymbolFill.ThreeQuarters:
					myPath.AddRectangle(new System.Drawing.RectangleF((X + dx) * zoom, (Y + fillSizeY + dy) * zoom, (X1 - X) * zoom, 3 * fillSizeY * zoom));
					break;

				case MilitarySymbolFill.Full:
					myPath.AddRectangle(new System.Drawing.RectangleF((X + dx) * zoom, (Y + dy) * zoom, (X1 - X) * zoom, (Y1 - Y) * zoom));
					break;
			}
		}
		
		/// <summary>
		/// X, Y, X1 and Y1 here are the screen values from DrawSymbol and hide the properties of
		/// the same names. For each frame beyond the first it adds an open five-point line along
		/// the right and bottom edges of a frame shifted down and right by h/10. Returns the right
		/// edge of the last frame: X1 = 140, h = 40 and UnitCount 3 give offsets of 4 and a result
		/// of 148.
		/// </summary>
		private float DrawUnitStack(Graphics g, GraphicsPath myPath, float X, float Y, float X1, float Y1, float h)
		{
			if (_unitCount > 1)
			{		
				 Brush brush = null;
				float offsetX = (h/10);
				float offsetY = (h/10);
				float tempX = X;
				float tempY = Y;
				float tempX1 = X1;
				float tempY1 = Y1;
				// The stack fill uses plain FillColor, with no transparency and no gradient.
				if(this.Filled) brush = new SolidBrush(FillColor);

				for (int i = 1; i < _unitCount; i++) 
				{
					// A new figure for each frame keeps the frames from being joined to each
					// other.
					myPath.StartFigure();
					System.Drawing.PointF[] punti = new System.Drawing.PointF[]{
						new System.Drawing.PointF(tempX1, tempY + offsetY), 
						new System.Drawing.PointF(tempX1 + offsetX, tempY + offsetY), 
						new System.Drawing.PointF(tempX1 + offsetX, tempY1 + offsetY),
						new System.Drawing.PointF(tempX + offsetX, tempY1 + offsetY),
						new System.Drawing.PointF(tempX + offsetX, tempY1)
					};
					// Each frame is filled before its outline is added, and the fill goes straight
					// onto g.
					if (this.Filled)
					{
						g.FillPolygon(brush, punti);
					}
					myPath.AddLines(punti);
					tempX = tempX + offsetX;
					tempY = tempY + offsetY;
					tempX1 = tempX1 + offsetX;
					tempY1 = tempY1 + offsetY;
				}
				if (this.Filled)brush.Dispose();

				return tempX1;
			}
			else
				return X1;
		}
	}
}
