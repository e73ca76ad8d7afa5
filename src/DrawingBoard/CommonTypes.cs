/*
 * Holds the shared types of the drawing board: enums, event delegates, a plugin interface, pen
 * settings in two forms, a colour that XML can store, and a RichTextBox that renders a range of
 * its text onto a device context. TerrainPen is the pen edited in the property grid, and
 * TerrainPenDefault is its XML-friendly twin. CopyToDefault and TerrainPenDefault.Copy convert
 * between the two; they copy the dash and compound arrays and put a copy of any texture into an
 * image collection. XmlColor keeps a named colour by its name and any other colour as ARGB
 * strings. RichTextBoxPrintCtrl fills a FORMATRANGE structure, sends EM_FORMATRANGE and returns
 * the number the control answers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace DrawingBoard
{
    public enum TerrainFillMode { ColorFill, ImageFill, ImageAndColorFill };
    public enum GridType { None, Square, HexColumns, HexRows };
    public enum PenFadeType { No, VeryNarrow, Narrow, Wide, VeryWide };
    #region Delegates

    /// <summary>
    /// Event signatures for selection, option changes and items being added to or removed from the
    /// board.
    /// </summary>
    public delegate void ObjectSelected(object sender, PropertyEventArgs e);
    public delegate void OptionChanged(object sender, OptionEventArgs e);
    public delegate void ItemAdded(object sender, ItemAddedEventArgs e);
    public delegate void ItemRemoved(object sender, ItemRemovedEventArgs e);

    #endregion

    #region Interfaces

    /// <summary>
    /// A drawing extension hung on an element. Draw takes the same offset and zoom arguments as the
    /// elements' own Draw, so a plugin can paint in the same coordinates as its host.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// XmlIgnore keeps the serializer from writing the hosting element back out as part of the
        /// plugin.
        /// </summary>
        [XmlIgnore]
        Ele Host
        { get; set; }
        void Initialize();
        void Dispose();
        void Draw(Graphics g, int dx, int dy, float zoom);        
    }

    #endregion

    /// <summary>
    /// The serializable form of a TerrainPen. The colour is an XmlColor, and the texture is written
    /// only through PictureByteArray and PenTextureId, because PenTexture itself is XmlIgnore.
    /// </summary>
    [Serializable]
    public class TerrainPenDefault
    {
        public XmlColor PenColor;
        public int Width;
        public DashStyle DashStyle;
        public DashCap DashCap;
        public float[] DashPattern;
        public bool IsCompoundPen;
        public float[] CompoundPen;
        public LineCapType StartCap;
        public LineCapType EndCap;
        [XmlIgnore]
        public ImageItem PenTexture;
        public int Transparency;
        public PenFadeType FadeEdges;
        [XmlIgnore]
        public string _imageId;
        private int _offsetX;
        private int _offsetY;
        public int OffsetX { get { return _offsetX; } set { _offsetX = value; } }
        public int OffsetY { get { return _offsetY; } set { _offsetY = value; } }
        /// <summary>
        /// Builds an editable TerrainPen from these defaults. Null dash or compound arrays become
        /// empty arrays, and filled ones are cloned so the two pens never share an array. A texture
        /// is copied and the copy is added to General.Images.
        /// </summary>
        public TerrainPen Copy()
        {
            TerrainPen p = new TerrainPen();
            // XmlColor.ToColor returns Color.Empty when ColorType is neither "Name" nor "ARGB",
            // and that includes a default-constructed XmlColor.
            p.PenColor = this.PenColor.ToColor();
            p.Width = Width;
            p.DashStyle = DashStyle;
            p.DashCap = DashCap;
            if (DashPattern != null)
                p.DashPattern = (float[])DashPattern.Clone();
            else
                p.DashPattern = new float[0];            
            p.IsCompoundPen = IsCompoundPen;

            if (CompoundPen != null)
                p.CompoundPen = (float[])CompoundPen.Clone();
            else
                p.CompoundPen = new float[0];

            p.StartCap = StartCap;
            p.EndCap = EndCap;
            if (PenTexture != null)
            {
                p.PenImage = PenTexture.Copy();
                General.Images.Add(p.PenImage);
            }
            p.Transparency = Transparency;
            p.FadeEdges = FadeEdges;
            p.OffsetX = OffsetX;
            p.OffsetY = OffsetY;
            return p;
        }
        /// <summary>
        /// The getter gives the texture's Guid as a string, or an empty string when there is no
        /// texture or its Id is Guid.Empty. The setter only records the text in _imageId and leaves
        /// PenTexture as it is.
        /// </summary>
        public string PenTextureId
        {
            get
            {
                if (PenTexture != null && PenTexture.Id != Guid.Empty)
                    return PenTexture.Id.ToString();
                return string.Empty;
            }
            set { _imageId = value; }
        }
        /// <summary>
        /// The getter always returns null, so XML writing emits no Picture element. When one is
        /// read, its bytes are decoded into a Bitmap and wrapped in a new ImageItem with a fresh
        /// Guid, which replaces PenTexture.
        /// </summary>
        [Browsable(false)]
        [XmlElement("Picture")]
        public byte[] PictureByteArray { 
            get { return null; } 
            set { 
                Bitmap image; 
                if (value != null) image = new Bitmap(new MemoryStream(value)); 
                else image = null;
                PenTexture = new ImageItem(image, "Not Named", Guid.NewGuid()); 
            } 
        }        
    }

    /// <summary>
    /// The pen settings shown in the property grid. PenColor is XmlIgnore, so the colour is saved
    /// through XmlPenColor. PenImage is also XmlIgnore and is saved through PenImageId and
    /// PictureByteArray.
    /// </summary>
    [Serializable]
    public class TerrainPen
    {
        private Color _penColor;
        private int _width;
        private DashStyle _dashStyle;
        private float[] _dashPattern;
        private bool _isCompoundPen;
        private float[] _compoundPen;
        private LineCapType _startCap;
        private LineCapType _endCap;
        private DashCap _dashCap;

        [Description("PenColor")]
        [Category("Appearance")]
        [XmlIgnore]
        public Color PenColor
        {
            get { return _penColor; }
            set { _penColor = value; }
        }
        /// <summary>
        /// The XML form of PenColor. Each get builds a new XmlColor, and each set converts straight
        /// back into _penColor.
        /// </summary>
        [Browsable(false)]
        public XmlColor XmlPenColor
        {
            get { return new XmlColor(_penColor); }
            set { _penColor = value.ToColor(); }
        }

        [Category("Appearance"), Description("DashStyle")]
        public DashStyle DashStyle
        {
            get
            {
                return _dashStyle;
            }
            set { _dashStyle = value; }
        }

        [Category("Appearance"), Description("DashCap")]
        public DashCap DashCap
        {
            get
            {
                return _dashCap;
            }
            set
            {
                _dashCap = value;
            }
        }
        [Description("DashPattern")]
        [Category("Appearance")]
        public float[] DashPattern
        {
            get
            {
                return _dashPattern;
            }
            set
            {
                _dashPattern = value;
            }
        }

        [Description("Width")]
        [Category("Appearance")]
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        [Category("Appearance"), Description("IsCompoundPen")]
        public bool IsCompoundPen
        {
            get
            {
                return _isCompoundPen;
            }
            set
            {
                _isCompoundPen = value;
            }
        }

        [Category("Appearance"), Description("CompoundPen")]
        public float[] CompoundPen
        {
            get
            {
                return _compoundPen;
            }
            set
            {
                _compoundPen = value;
            }
        }

        [Category("Appearance")]
        [Description("StartCap")]
        public LineCapType StartCap
        {
            get { return _startCap; }
            set { _startCap = value; }
        }

        [Description("EndCap")]
        [Category("Appearance")]
        public LineCapType EndCap
        {
            get { return _endCap; }
            set { _endCap = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public string _imageId;
        #region Extended Pen properties


       [Editor(typeof(ImageTypeEditor), typeof(System.Drawing.Design.UITypeEditor)), XmlIgnore]
        public ImageItem PenImage { get; set; }

        public int Transparency { get; set; }
        public PenFadeType FadeEdges { get; set; }
        public int OffsetX { get; set; }
        public int OffsetY { get; set; }
        #endregion

        /// <summary>
        /// Shows the fixed word "Pen" wherever the object as a whole is displayed, instead of the
        /// type name.
        /// </summary>
        public override string ToString()
        {
            return "Pen";
        }

        /// <summary>
        /// Copies every setting into a new TerrainPen and clones the arrays, with null arrays
        /// turning into empty ones. PenImage is assigned as it stands, without the Copy call that
        /// the conversions to and from TerrainPenDefault make.
        /// </summary>
        public TerrainPen Copy()
        {
            TerrainPen p = new TerrainPen();
            p.PenColor = this.PenColor;
            p.Width = Width;
            p.DashStyle = DashStyle;
            p.DashCap = DashCap;
            if (DashPattern != null)
                p.DashPattern = (float[])DashPattern.Clone();
            else
                p.DashPattern = new float[0];
            p.IsCompoundPen = IsCompoundPen;

            if (CompoundPen != null)
                p.CompoundPen = (float[])CompoundPen.Clone();
            else
                p.CompoundPen = new float[0];

            p.StartCap = StartCap;
            p.EndCap = EndCap;
            p.PenImage = PenImage;
            p.Transparency = Transparency;
            p.FadeEdges = FadeEdges;
            p.OffsetX = OffsetX;
            p.OffsetY = OffsetY;
            return p;
        }
        
        /// <summary>
        /// Converts to the serializable defaults. The colour becomes an XmlColor. A pen image is
        /// copied, and the texture becomes the item that General.DefaultProperties.Images.Add
        /// returns for that copy.
        /// </summary>
        public TerrainPenDefault CopyToDefault()
        {
            TerrainPenDefault p = new TerrainPenDefault();
            p.PenColor = new XmlColor(this.PenColor);
            p.Width = Width;
            p.DashStyle = DashStyle;
            p.DashCap = DashCap;
            if (DashPattern != null)
                p.DashPattern = (float[])DashPattern.Clone();
            else
                p.DashPattern = new float[0];
            p.IsCompoundPen = IsCompoundPen;

            if (CompoundPen != null)
                p.CompoundPen = (float[])CompoundPen.Clone();
            else
                p.CompoundPen = new float[0];

            p.StartCap = StartCap;
            p.EndCap = EndCap;
            if (PenImage != null)
            {
                p.PenTexture = PenImage.Copy();
                p.PenTexture = General.DefaultProperties.Images.Add(p.PenTexture);
            }            
            p.Transparency = Transparency;
            p.FadeEdges = FadeEdges;
            p.OffsetX = OffsetX;
            p.OffsetY = OffsetY;
            return p;
        }
        [Browsable(false)]
        public string PenImageId
        {
            // Returns an empty string when there is no image or its Id is Guid.Empty. Like
            // PenTextureId, the setter only fills _imageId.
            get { if (PenImage != null && PenImage.Id !=Guid.Empty ) return PenImage.Id.ToString(); return string.Empty; }
            set { _imageId = value; }
        }

        /// <summary>
        /// Write-only for XML in the same way as TerrainPenDefault.PictureByteArray: nothing is
        /// written, and a Picture element that is read becomes a new unnamed ImageItem with a new
        /// Guid.
        /// </summary>
        [XmlElement("Picture")]
        [Browsable(false)]
        public byte[] PictureByteArray
        {
            get { return null; }
            set
            {
                Bitmap image;
                if (value != null) image = new Bitmap(new MemoryStream(value));
                else image = null;
                PenImage = new ImageItem(image, "Not Named", Guid.NewGuid());
            }
        }                
    }

    /// <summary>
    /// Lets XmlSerializer write a Color as attributes, since Color has no public settable members
    /// of its own. Every part is kept as a string.
    /// </summary>
    public struct XmlColor
    {
        [XmlAttribute]
        public string ColorType;
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public string A;
        [XmlAttribute]
        public string R;
        [XmlAttribute]
        public string G;
        [XmlAttribute]
        public string B;

        /// <summary>
        /// For a named colour, R, G and B are left empty and only Name is meaningful. For
        /// Color.FromArgb(128, 10, 20, 30), ColorType is "ARGB", A is "128", R is "10", G is "20"
        /// and B is "30". A is written in both cases.
        /// </summary>
        public XmlColor(Color color)
        {
            if (color.IsNamedColor)
            {
                ColorType = "Name";
                Name = color.Name;
                R = "";
                G = "";
                B = "";
            }
            else
            {
                ColorType = "ARGB";
                Name = "";
                R = color.R.ToString();
                G = color.G.ToString();
                B = color.B.ToString();
            }
            A = color.A.ToString();
        }

        /// <summary>
        /// The "Name" case rebuilds the colour from Name alone, so the stored A is not used there.
        /// The "ARGB" case parses all four strings, and byte.Parse throws on an empty string or on
        /// a value outside 0 to 255.
        /// </summary>
        public Color ToColor()
        {
            byte a;
            byte r;
            byte g;
            byte b;
            switch (ColorType)
            {
                case "Name":
                    return Color.FromName(Name);
                case "ARGB":
                    a = byte.Parse(A);
                    r = byte.Parse(R);
                    g = byte.Parse(G);
                    b = byte.Parse(B);
                    return Color.FromArgb(a, r, g, b);

            }
            return Color.Empty;
        }
    }
}


namespace RichTextBoxPrintCtrl
{
    /// <summary>
    /// A RichTextBox that can render a range of its characters onto a printer page or any Graphics
    /// through the EM_FORMATRANGE message.
    /// </summary>
    public class RichTextBoxPrintCtrl : RichTextBox
    {

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Auto)]
        static extern IntPtr LoadLibrary(string lpFileName);
        [DllImport("USER32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        #region"Constants"

        
        /// <summary>
        /// Converts hundredths of an inch, the unit of PrintPageEventArgs bounds, into twips, the
        /// 1/1440 inch unit that EM_FORMATRANGE expects. For example, a 100 margin becomes 1440.
        /// </summary>
        private const double anInch = 14.4;
        private const int WM_USER = 0x0400;
        private const int EM_FORMATRANGE = WM_USER + 57;
        #endregion

        #region "Structures"


        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CHARRANGE
        {
            public int cpMin;
            public int cpMax;
        }

        /// <summary>
        /// Must match the native layout field for field, because it is copied byte for byte into
        /// unmanaged memory before the message is sent.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct FORMATRANGE
        {
            public IntPtr hdc; // Actually an HDC, but we don't want the marshaller to treat it as an IDispatch pointer.
            public IntPtr hdcTarget;
            public RECT rc;
            public RECT rcPage;
            public CHARRANGE chrg;
        }

        #endregion

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams prams = base.CreateParams;
                // When msftedit.dll can be loaded, the window is created with its RICHEDIT50W
                // class. Otherwise the base class name is kept.
                if (LoadLibrary("msftedit.dll") != IntPtr.Zero)
                {
                    prams.ExStyle |= 0x20; // transparent
                    prams.ClassName = "RICHEDIT50W";
                }
                return prams;
            }
        }

        /// <summary>
        /// Renders the characters from charFrom to charTo inside the page margins. It returns the
        /// control's answer to EM_FORMATRANGE, which is the index of the first character that did
        /// not fit, so the next page can start there.
        /// </summary>
        public int Print(int charFrom, int charTo, System.Drawing.Printing.PrintPageEventArgs e)
        {
            RECT rectToPrint;
            rectToPrint.Top = (int)(e.MarginBounds.Top * anInch);
            rectToPrint.Bottom = (int)(e.MarginBounds.Bottom * anInch);
            rectToPrint.Left = (int)(e.MarginBounds.Left * anInch);
            rectToPrint.Right = (int)(e.MarginBounds.Right * anInch);
                        
            RECT rectPage;
            rectPage.Top = (int)(e.PageBounds.Top * anInch);
            rectPage.Bottom = (int)(e.PageBounds.Bottom * anInch);
            rectPage.Left = (int)(e.PageBounds.Left * anInch);
            rectPage.Right = (int)(e.PageBounds.Right * anInch);
                        
            // The HDC must be released before e.Graphics is used again, because GDI+ calls on a
            // Graphics fail while its HDC is held out.
            IntPtr hdc = e.Graphics.GetHdc();
            
            FORMATRANGE fmtRange = new FORMATRANGE();
            
            fmtRange.chrg.cpMax = charTo;
            fmtRange.chrg.cpMin = charFrom;
            fmtRange.hdc = hdc;
            // The same device is used both to measure and to render, so the layout matches the
            // printer.
            fmtRange.hdcTarget = hdc;
            fmtRange.rc = rectToPrint;
            fmtRange.rcPage = rectPage;
                                                
            IntPtr res = IntPtr.Zero;

            // A nonzero wParam tells the control to render the text and not only to measure it.
            int wParam = 1;
            IntPtr inter = IntPtr.Zero;
            IntPtr wpar = new IntPtr(wParam);
            // SendMessage here takes an IntPtr, so the structure is marshalled by hand into task
            // memory. The memory can be freed right after the call because SendMessage does not
            // return until the message has been handled.
            inter = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));
            Marshal.StructureToPtr(fmtRange, inter, false);
            res = SendMessage(Handle, EM_FORMATRANGE, wpar, inter);
            Marshal.FreeCoTaskMem(inter);
                                    
            e.Graphics.ReleaseHdc(hdc);
            
            return res.ToInt32();
        }
        /// <summary>
        /// Renders a range of characters into the box x..x1 by y..y1 of g, with both the layout
        /// rectangle and the page set to that box. conversion and conversionY scale the x and y
        /// coordinates into the control's units. For example, with conversion 14.4, x = 100 becomes
        /// 1440.
        /// </summary>
        public int Draw(int charFrom, int charTo, Graphics g, int x, int y, int x1, int y1, double conversion, double conversionY)
        {
            RECT rectToPrint;                        
            rectToPrint.Top = (int)(y * conversionY);
            rectToPrint.Bottom = (int)(y1 * conversionY);
            rectToPrint.Left = (int)(x * conversion);
            rectToPrint.Right = (int)(x1 * conversion);

            RECT rectPage;
            rectPage.Top = (int)(y * conversionY);
            rectPage.Bottom = (int)(y1 * conversionY);
            rectPage.Left = (int)(x * conversion);
            rectPage.Right = (int)(x1 * conversion);
            
            IntPtr hdc = g.GetHdc();

            FORMATRANGE fmtRange = new FORMATRANGE();
                        
            fmtRange.chrg.cpMax = charTo;
            fmtRange.chrg.cpMin = charFrom;
            fmtRange.hdc = hdc;
            fmtRange.hdcTarget = hdc;
            fmtRange.rc = rectToPrint;
            fmtRange.rcPage = rectPage;

            IntPtr res = IntPtr.Zero;
            
            int wParam = 1;
            IntPtr inter = IntPtr.Zero;
            IntPtr wpar = new IntPtr(wParam);
            inter = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));
            Marshal.StructureToPtr(fmtRange, inter, false);
            res = SendMessage(Handle, EM_FORMATRANGE, wpar, inter);
            Marshal.FreeCoTaskMem(inter);

            g.ReleaseHdc(hdc);
            
            return res.ToInt32();
        }
     
    }
}


namespace DrawingBoard
{
    /// <summary>
    /// How a side of a group member reacts when the group is resized (see Group.Side): Resize
    /// scales its position, Move shifts it by the offset its centre gets, and Nothing leaves it
    /// where it was.
    /// </summary>
    public enum OnGroupResize { Move, Resize, Nothing };
    public enum MilitarySymbolType { None, Infantry, AntiTank, Armour, ArmouredRecce, MechanisedInfantry, Parachute, Artillery, ArmouredArtillery, Engineer, Cavalry, Recce, AntiAircraft, Signals, Mortar, Rocket };
    public enum MilitarySymbolSubType { None, Bicycle, Motorcycle, Parachute, Airlanding, Armoured, Horse, Mountain, PackAnimal, SemiMotorised, Motorised, TruckBorne, HalfTrack, Mechanised, Marine, Recce, Artillery, Infantry, AntiTank, ArmouredCar, MachineGun, Mortar };
    public enum MilitarySymbolFill { None, Quarter, Half, ThreeQuarters, Full };

    public enum GroupDisplay
    {
        Default,
        Intersect,
        Xor,
        Exclude
    }

    public enum MilitaryStrength { Normal, Reinforced, UnderStrength, Battlegroup }

    /// <summary>
    /// A symbol description: a list of primitives to draw, a repeat count and a units string.
    /// </summary>
    public class SymbolProperties
    {
        public string units;
        public int Repeats;
        public List<Primitive> Primitives = new List<Primitive>();
    }

    /// <summary>
    /// One drawing step of a symbol. The colours are stored as XmlColor so they serialize as
    /// attributes.
    /// </summary>
    public class Primitive
    {
        public PrimitiveType primitiveType;
        public PointF[] Points;
        public float width;
        public XmlColor foreColour;
        public XmlColor backColour;
    }

    public enum PrimitiveType { Line, Rectangle, Ellipse, PolyLine, Polygon }

    /// <summary>
    /// Each member has an explicit number, so its value stays fixed when members are added. The
    /// members from 101 up form a separate range from those up to 11.
    /// </summary>
    public enum LineCapType
    {
        NoAnchor = 0,
        AnchorMask = 1,
        ArrowAnchor = 3,
        DiamondAnchor = 5,
        Flat = 6,
        Round = 7,
        RoundAnchor = 8,
        Square = 9,
        SquareAnchor = 10,
        Triangle = 11,
        Bridge = 101,
        SmallArrow = 102,
        MediumArrow = 103,
        LargeArrow = 104,
        SmallSolidArrow = 105,
        MediumSolidArrow = 106,
        LargeSolidArrow = 107
    }

    public enum CapEnd { StartCap, EndCap }
    public enum BackgroundImageStyle { None, Normal, Stretch, Tile }
}
