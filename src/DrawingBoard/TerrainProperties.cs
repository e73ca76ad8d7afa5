/*
 * Holds one terrain default as read from and written to a template by XmlSerializer. The fill
 * image itself is not serialized. Instead, FillImageId writes the image's Guid and, on reading,
 * stores the id in _imageId for General.LinkImages to turn back into FillImageItem.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.IO;

namespace DrawingBoard
{
    [Serializable]
    public class TerrainProperties
    {
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public string Id;
        [XmlAttribute]
        public string TerrainType;
        public XmlColor BorderColor;
        public XmlColor FillColor;

        public string FillImageId
        {
            get
            {
                // When there is no image, or the image has an empty id, an empty string is
                // written, which LinkImages skips on reading.
                if (FillImageItem != null && FillImageItem.Id != Guid.Empty)
                    return FillImageItem.Id.ToString();
                else
                    return string.Empty;
            }
            set
            {
                _imageId = value;
            }
        }

        [XmlElement(ElementName="Picture")]
        public byte[] PictureByteArray
        {
            get
            {
                // Returns null on every write, so no Picture element is produced.
                return null;
            }
            set
            {
                Bitmap b;

                // Reading a Picture element builds a bitmap from its bytes and wraps it in a new
                // ImageItem with a fresh Guid; a null value gives an ImageItem with no bitmap. The
                // MemoryStream is left open because a Bitmap needs its stream for as long as it
                // exists.
                if (value != null)
                    b = new Bitmap(new MemoryStream(value));
                else
                    b = null;
                FillImageItem = new ImageItem(b, "Not Named", Guid.NewGuid());
            }
        }

        public int BorderWidth;
        public bool Closed;
        public bool Curved;
        public bool Filled;
        public bool ShowBorder;
       
        public string FileName;
        public string BackGroundImage;
        public int DrawOrder;
        public List<TerrainPenDefault> Pens;

        public TerrainFillMode FillMode;
        public bool Hatched;
        public HatchStyle HatchStyle;
        public float Tension;
        [XmlIgnore]
        public ImageItem FillImageItem;
        [XmlIgnore]
        public string _imageId;
        [XmlIgnore]
        public bool fromTemplate = false;
        public AreaTerrain.FadeType FadeEdges;
        public float FadeLevelX;
        public float FadeLevelY;
        public float FadeOffsetX;
        public float FadeOffsetY;


    }
}
