/*
 * Keeps a Guid-keyed catalogue of ImageItem objects in a dictionary that can write and read itself
 * as XML. The Add overloads taking a bitmap or a file path create a fresh Guid and store the item
 * under it. The overload taking an existing ImageItem first looks for a matching Id or identical
 * image content and reuses the stored entry. Content equality is decided by hashing each image's
 * converted bytes with SHA-256.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace DrawingBoard
{
    [Serializable]
    public class ImageList
    {
        public SerializableDictionary<Guid, ImageItem> _images;

        public ImageList()
        {
            _images = new SerializableDictionary<Guid, ImageItem> ();
        }
        public Guid Add(Bitmap image, String name)
        {
            Guid guid = Guid.NewGuid();
            _images.Add(guid, new ImageItem(image, name,guid));
            return (guid);
        }
        public Guid Add(String fileName, String name)
        {
            Guid guid = Guid.NewGuid();
            _images.Add(guid, ImageItem.FromFile(fileName, name,guid));
            return (guid);
        }
        /// <summary>
        /// Callers must use the returned item. On an Id hit it is the argument itself; on a content
        /// match it is the stored entry, which carries a different Id, and nothing is added.
        /// </summary>
        public ImageItem Add(ImageItem item)
        {
            bool bNew = true;
            // check if image already exists 
            foreach (KeyValuePair<Guid,ImageItem> pair in _images)
            {
                // The Id check runs per entry inside the same loop, so an earlier entry can match
                // by content before a later entry would have matched by Id.
                if (pair.Key == item.Id)
                {
                    return (item);
                }
                Bitmap image1 = pair.Value.image;
                Bitmap image2 = item.image;
                if (doImagesMatch(ref image1, ref image2))
                {
                    // image exists so reuse
                    bNew = false;
                    item = pair.Value;
                    break;
                }
            }
            if (bNew)
            {
                _images.Add(item.Id, item);
            }
            return (item);
        }
        public ImageItem GetImageItem(Guid index)
        {
            try
            {
                // A missing key throws KeyNotFoundException, which is turned into null here;
                // GetImage below does not catch it.
                return (_images[index]);
            }
            catch
            {
                return (null);
            }
        }
        public Image GetImage(Guid index)
        {
            return (_images[index].image);
        }
        public void Remove(Guid guid)
        {
            _images.Remove(guid);
        }
        /// <summary>
        /// Compares bitmaps by the SHA-256 of their ImageConverter byte encodings rather than pixel
        /// by pixel. Any exception during conversion or hashing counts as no match. Both hashes are
        /// 32 bytes, so the loop checks every byte.
        /// </summary>
        public bool doImagesMatch(ref Bitmap bmp1, ref Bitmap bmp2)
        {
            try
            {
                ImageConverter ic = new ImageConverter();
                Byte[] bmpBytes1 = (Byte[])ic.ConvertTo(bmp1, typeof(Byte[]));
                Byte[] bmpBytes2 = (Byte[])ic.ConvertTo(bmp2, typeof(Byte[]));

                System.Security.Cryptography.SHA256Managed sha = new System.Security.Cryptography.SHA256Managed();

                byte[] data = sha.ComputeHash(bmpBytes1);

                byte[] data2 = sha.ComputeHash(bmpBytes2);

                for (int count = 0; (count < data.Length) && (count < data2.Length); count++)
                {
                    if (data[count] != data2[count])
                        return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// A Dictionary that implements IXmlSerializable. It writes each entry as an item element
    /// holding key and value elements, and each part is serialized with its own XmlSerializer.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue>
    : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            var keySerializer = new System.Xml.Serialization.XmlSerializer(typeof(TKey));
            var valueSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TValue));

            // IsEmptyElement must be read before Read, which moves past the start tag. An empty
            // wrapper element then yields an empty dictionary.
            var wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Add throws if the XML contains a duplicate key.
                this.Add(key, value);

                reader.ReadEndElement();
                // MoveToContent skips whitespace so the loop condition sees the next item or the
                // wrapper's end tag. The final ReadEndElement consumes that end tag.
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            var keySerializer = new System.Xml.Serialization.XmlSerializer(typeof(TKey));
            var valueSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TValue));

            // Only the items are written here. The enclosing element comes from the serializer
            // calling this method, which matches the wrapper ReadXml expects to enter and leave.
            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
