/*
 * Wraps a Bitmap with a display name and a Guid so it can be XML-serialized. XmlSerializer ignores
 * the Bitmap property itself; the image travels instead as the byte array written under the
 * element name Picture.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;

namespace DrawingBoard
{
    [Serializable]
    public class ImageItem
    {
        private Bitmap _image;
        private string _imageName;
        private Guid _imageID;

        [XmlIgnore]
        public Bitmap image { get { return _image; } set { _image = value; } }
        public string Name { get { return _imageName; } set { _imageName = value; } }
        public Guid Id { get { return _imageID; } set { _imageID = value; } }

        /// <summary>
        /// The parameterless constructor lets XmlSerializer create instances. The two-argument
        /// constructor below leaves Id as Guid.Empty.
        /// </summary>
        public ImageItem() { }
        public ImageItem(Bitmap image, string imageName)
        {
            this.image = image;
            this.Name = imageName;
        }
        public ImageItem(Bitmap image, string imageName,Guid id)
        {
            this.image = image;
            this.Name = imageName;
            this.Id = id;
        }
        public static ImageItem FromFile(string fileName, string imageName)
        {
           // The cast to Bitmap throws if the file loads as a different Image type.
           return (new ImageItem((Bitmap)System.Drawing.Image.FromFile(fileName), imageName));
        }
        public static ImageItem FromFile(string fileName, string imageName,Guid id)
        {
            return (new ImageItem((Bitmap)System.Drawing.Image.FromFile(fileName), imageName,id));
        }
        public override string ToString()
        {
            return (this.Name);
        }
        public ImageItem Copy()
        {
            // Clones the bitmap but keeps the same Id, so the copy and the original cannot be told
            // apart by Id.
            return (new ImageItem((Bitmap)image.Clone(), this.Name, this.Id));
        }

        [XmlElement("Picture")]
        [Browsable(false)]
        public Byte[] PictureByteArray
        {
            get
            {
                if (this.image != null)
                {
                    // Encodes the bitmap to bytes with the converter registered for its type. The
                    // setter decodes those bytes back into a Bitmap through a MemoryStream.
                    var converter = System.ComponentModel.TypeDescriptor.GetConverter(image.GetType());

                    return (Byte[])converter.ConvertTo(image, typeof(Byte[]));
                }
                else return null;
            }
            set
            {
                if (value != null) image = new Bitmap(new MemoryStream(value));
                else this.image = null;
            }
        }
    }
}
