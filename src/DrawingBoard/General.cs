/*
 * Holds the program's shared static state and its file handling. Terrain templates are read from
 * and written to the templates folder as XML. After each template is read, LinkImages turns the
 * stored image ids back into images from the template's own image list. Drawings are saved as
 * gzip-compressed XML and loaded as plain XML or gzip depending on the extension, while selected
 * elements, symbols and binary object files each have their own loader. Key state comes from Win32
 * GetAsyncKeyState, and a mail-merge session (StartMailMerge, MailMergeLine, EndMailMerge) feeds
 * MergeText with the current row.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO.Compression;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;


namespace DrawingBoard
{
    public static class General
    {
        /// <summary>
        /// GetAsyncKeyState sets the high bit of its result while the key is down at the moment of
        /// the call, which makes the short negative; ShiftPressed and ControlPressed test that
        /// sign, so they read the live keyboard rather than the state tied to a window message.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern short GetAsyncKeyState(Keys vKey);

        /// <summary>
        /// Directory of the running executable; the relative paths used for templates, features and
        /// GetPath are joined to it.
        /// </summary>
        public static string ApplicationPath
        {
            get
            {
                return Path.GetDirectoryName(Application.ExecutablePath);
            }
        }

        public static bool ShiftPressed
        {
            get
            {
                return GetAsyncKeyState(Keys.ShiftKey) < 0;
            }
        }

        public static bool ControlPressed
        {
            get
            {
                return GetAsyncKeyState(Keys.ControlKey) < 0;
            }
        }

        public static int elementCount = 0;
        public static int pixelsPerUnit = 0;
        public static int multiPassDraw = 0;
        public static int OrderBy = 2;

        /// <summary>
        /// should textures be drawn larger when zooming in
        /// </summary>
        public static bool zoomTextures = false;

        /// <summary>
        /// Set by LoadDefaults to the given file name with ".xml" removed; stays empty until then.
        /// </summary>
        private static string _templateName = "";

        public static ImageList Images;

        private static TerrainPropertiesList _defaultProperties;

        public static Image MapBackGround;
        public static Color MapBackColor;

        public static Color HighlightColor = Color.Tan; 

        /// <summary>
        /// load the default terrain/symbol properties
        /// </summary>
        public static void LoadDefaults(string fileName)
        {
            // Replace removes every ".xml" in the string, e.g. "desert.xml" gives "desert"; the
            // name is taken before the templates folder is prefixed, so a full path stays a full
            // path here.
            _templateName = fileName.Replace(".xml", "");

            //If the filename doesn't include a : it doesn't have a full path so set a template path
            if (!fileName.Contains(":"))
                fileName = Path.Combine(Path.Combine(General.ApplicationPath, "templates"), fileName);

            // A missing or unreadable template shows a warning and calls Application.Exit, which
            // does not stop this method, so it returns with _defaultProperties unchanged.
            if (File.Exists(fileName))
            {
                try
                {
                    using (TextReader tw = new StreamReader(fileName))
                    {
                        XmlSerializer xs = new XmlSerializer(typeof(TerrainPropertiesList));
                        // LinkImages runs on the complete list because the shared Images are read
                        // after TerrainObjects, following the field order XmlSerializer uses.
                        _defaultProperties = LinkImages((TerrainPropertiesList)xs.Deserialize(tw));
                        tw.Close();
                    }
                }
                catch
                {
                    MessageBox.Show("There was an error opening the Template file. MappingBoard will now close.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Application.Exit();
                }
            }
            else
            {
                MessageBox.Show("Template file not found. MappingBoard will now close.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Application.Exit();
            }
        }

        /// <summary>
        /// Sets a selected TerrainProperties as the default one
        /// </summary>
        /// <param name="tp"></param>
        /// <param name="newDefault"></param>
        public static void SetTerrainObject(TerrainProperties tp, Ele newDefault)
        {
            // Copies the look of an existing element into tp so it can serve as a default for new
            // terrain; an element that is neither LinearTerrain nor AreaTerrain leaves tp
            // unchanged.
            if (newDefault is LinearTerrain)
            {
                LinearTerrain lt = (LinearTerrain)newDefault;

                tp.TerrainType = "LINEAR";
                tp.Closed = lt.Closed;
                tp.Curved = lt.Curved;
                tp.Filled = lt.Filled;
                tp.FillColor = new XmlColor(lt.FillColor);
                tp.ShowBorder = lt.ShowBorder;
                tp.DrawOrder = lt.DrawOrder;
                tp.Tension = lt.Tension;
                tp.Hatched = lt.Hatched;
                tp.HatchStyle = lt.HatchStyle;

                // The linear branch takes the border colour from XmlPenColor and keeps the
                // element's pens, but does not set BorderWidth.
                tp.BorderColor = lt.XmlPenColor;
                
                if (lt.FillImage != null)
                {
                    // A copy of the fill image is added to DefaultProperties.Images so that saving
                    // the list writes the image and FillImageId can refer to it; DefaultProperties
                    // must already be loaded on this path.
                    tp.FillImageItem = lt.FillImage.Copy();
                    DefaultProperties.Images.Add(tp.FillImageItem);
                }
                else
                {
                    tp.FillImageItem = null;
                }

                //set the pens
                tp.Pens = new List<TerrainPenDefault>();
                // Pens is rebuilt from scratch, replacing any earlier list, with one default per
                // pen of the element in the same order.
                foreach (TerrainPen p in lt.Pens)
                {
                    tp.Pens.Add(p.CopyToDefault());
                }
            }
            
            else if (newDefault is AreaTerrain)
            {
                AreaTerrain at = (AreaTerrain)newDefault;

                tp.TerrainType = "AREA";
                tp.BorderColor = new XmlColor(at.PenColor);
                tp.FillColor = new XmlColor(at.FillColor);
                // The alpha stored with the fill colour is overwritten by AlphaTransparency
                // written as a string.
                tp.FillColor.A = at.AlphaTransparency.ToString();
                // The float pen width is truncated, e.g. 2.7 becomes 2.
                tp.BorderWidth = (int)at.PenWidth;
                
                tp.Closed = at.Closed;
                tp.Curved = at.Curved;
                tp.Filled = at.Filled;
                tp.BackGroundImage = at.BackGroundImage;
                tp.FillMode = at.FillMode;
                tp.ShowBorder = at.ShowBorder;
                if (at.FillImage != null)
                {
                    tp.FillImageItem = at.FillImage.Copy();
                    DefaultProperties.Images.Add(tp.FillImageItem);
                }
                else
                {
                    tp.FillImageItem = null;
                }
                tp.Tension = at.Tension;
                tp.Hatched = at.Hatched;
                tp.HatchStyle = at.HatchStyle;

                //fade
                tp.FadeEdges = at.FadeEdges;
                tp.FadeLevelX = at.FadeLevelX;
                tp.FadeLevelY = at.FadeLevelY;
                tp.FadeOffsetX = at.FadeOffsetX;
                tp.FadeOffsetY = at.FadeOffsetY;

                // Area defaults carry no pens; their border is described by BorderColor and
                // BorderWidth instead.
                tp.Pens = null;
            }
        }

        /// <summary>
        /// Treats a path containing a colon, such as one with a drive letter, as already full;
        /// otherwise it joins it to ApplicationPath, e.g. "maps\a.map" becomes the executable's
        /// folder plus "maps\a.map".
        /// </summary>
        public static string GetPath(string filePath)
        {
            if (!filePath.Contains(":"))
                filePath = Path.Combine(General.ApplicationPath, filePath);

            return filePath;
        }

        /// <summary>
        /// Loads a template from the templates folder
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static TerrainPropertiesList LoadTemplate(string fileName)
        {
            XmlSerializer xs = new XmlSerializer(typeof(TerrainPropertiesList));
            // The name is given without extension, matching what SaveTemplate writes; unlike
            // LoadDefaults, read and parse errors are not caught here and reach the caller.
            fileName = Path.Combine(Path.Combine(General.ApplicationPath, "templates"), fileName + ".xml");
            using (TextReader tr = new StreamReader(fileName))
            {
                return LinkImages((TerrainPropertiesList)xs.Deserialize(tr));
            }
        }

        /// <summary>
        /// Points the fill images and pen textures of a template's entries at its Images by the ids
        /// read from the file.
        /// </summary>
        private static TerrainPropertiesList LinkImages(TerrainPropertiesList template)
        {
            // The ids were put in _imageId by the FillImageId setter during deserialization, and
            // each non-empty one is resolved against the template's own Images. A string that is
            // not a valid Guid makes the Guid constructor throw.
            foreach (TerrainProperties tp in template.TerrainObjects)
            {
                if (!string.IsNullOrEmpty(tp._imageId))
                    tp.FillImageItem = template.Images.GetImageItem(new Guid(tp._imageId));
                // Pens may be null, as SetTerrainObject sets it for area terrain.
                if (tp.Pens != null)
                    foreach (TerrainPenDefault pen in tp.Pens)
                        if (!string.IsNullOrEmpty(pen._imageId))
                            pen.PenTexture = template.Images.GetImageItem(new Guid(pen._imageId));
            }
            // The same list is returned, changed in place.
            return template;
        }

        public static TerrainPropertiesList DefaultProperties
        {
            get
            {
                return _defaultProperties;
            }
            set
            {
                _defaultProperties = value;
            }
        }

        /// <summary>
        /// Returns the template name - used for saving terrain
        /// </summary>
        public static string TemplateName
        {
            get
            {
                return _templateName;
            }
        }

        /// <summary>
        /// saves a copy of the terrain properties list
        /// </summary>
        public static void SaveDefaultProperties()
        {
            XmlSerializer ser = new XmlSerializer(typeof(TerrainPropertiesList));
            // Writes to a fixed file name in the templates folder and overwrites it on each call.
            TextWriter textWriter = new StreamWriter(Path.Combine(ApplicationPath, "templates" + Path.DirectorySeparatorChar + "defaultTerraintest1.xml"));

            TerrainProperties p1 = new TerrainProperties();
            SymbolProperties symbol = new SymbolProperties();
            Primitive pr1 = new Primitive();
            pr1.foreColour = new XmlColor(Color.Black);
            pr1.primitiveType = PrimitiveType.Line;
            symbol.Primitives.Add(pr1);

            // p1 is a blank entry held in the list only while serializing, so the file gets one
            // extra empty entry while the in-memory list ends as it began.
            _defaultProperties.TerrainObjects.Add(p1);

            ser.Serialize(textWriter, _defaultProperties);
            textWriter.Close();
            _defaultProperties.TerrainObjects.Remove(p1);
        }

        public static void SaveTemplate(TerrainPropertiesList template, string templateName)
        {
            XmlSerializer ser = new XmlSerializer(typeof(TerrainPropertiesList));
            // Overwrites templates/<templateName>.xml, the file LoadTemplate reads back for the
            // same name.
            using (TextWriter textWriter = new StreamWriter(Path.Combine(ApplicationPath, "templates" + Path.DirectorySeparatorChar + templateName + ".xml")))
            {
                ser.Serialize(textWriter, template);
                textWriter.Close();
            }
        }

        /// <summary>
        /// loads an ArrayList of objects and reinstantiates them
        /// </summary>
        /// <param name="fileName"></param>
        public static ArrayList LoadObj(string fileName)
        {
            try
            {
                // Only names containing ".sobj" anywhere are read. Any other name, and any error,
                // gives null, and errors are also shown in a message box.
                if (fileName.Contains(".sobj"))
                {
                    using (Stream stream = File.OpenRead(fileName))
                    {
                        if (stream != null)
                        {
                            // ShapeBinder is asked for each type named in the stream, so a refused
                            // or unknown type aborts Deserialize with an exception that the catch
                            // below reports.
                            BinaryFormatter binFormat = new BinaryFormatter { Binder = new ShapeBinder() };

                            return (ArrayList)binFormat.Deserialize(stream);
                        }
                    }
                }               
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.ToString(), "Load error:");
            }
            return null;
        }

        /// <summary>
        /// Lets an object file name only the types that shapes are made of: this program's own,
        /// System.Drawing's, and the plain values, arrays and lists that hold them.
        /// </summary>
        private class ShapeBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // throwOnError is true, so a type name that cannot be resolved throws here instead
                // of returning null.
                Type type = Type.GetType(typeName + ", " + assemblyName, true);
                if (!Allowed(type))
                    throw new System.Runtime.Serialization.SerializationException("An object file cannot hold " + typeName);
                return type;
            }

            private static bool Allowed(Type type)
            {
                // Arrays are judged by their element type, recursively, so Point[][] comes down to
                // Point and passes.
                if (type.IsArray)
                    return Allowed(type.GetElementType());
                // Of the generic types only List<T> passes, and only when T passes too; a
                // Dictionary, for example, is refused.
                if (type.IsGenericType)
                    return type.GetGenericTypeDefinition() == typeof(List<>) && Allowed(type.GetGenericArguments()[0]);
                // Enums pass from any assembly. Other types pass only if they come from the
                // assembly holding Ele or the one defining Color, or are primitives, string, Guid
                // or ArrayList.
                return type.Assembly == typeof(Ele).Assembly || type.Assembly == typeof(Color).Assembly || type.IsPrimitive || type.IsEnum
                    || type == typeof(string) || type == typeof(Guid) || type == typeof(ArrayList);
            }
        }

        /// <summary>
        /// Persist Shapes object using XML and compression
        /// </summary>
        /// <param name="shapes"></param>
        /// <param name="fileName"></param>
        public static void Save(Shapes shapes, string fileName)
        {
            // The output is always gzip-compressed XML, whatever the file name; Load decompresses
            // any name not ending in ".map".
            XmlSerializer s = GetXMLSerializer();
            using (FileStream fs = File.Create(fileName))
            using (GZipStream gzstream = new GZipStream(fs, CompressionMode.Compress)) {
                // The using blocks dispose the gzip stream before the file stream, which writes
                // out the last compressed data before the file closes.
                s.Serialize(gzstream, shapes);
            }
        }

        /// <summary>
        /// Persist the selected elements using XML
        /// </summary>
        /// <param name="shapes"></param>
        /// <param name="fileName"></param>
        public static void SaveFeature(Shapes shapes, string fileName)
        {
            XmlSerializer s = GetXMLFeatureSerializer();
            using (TextWriter w = new StreamWriter(fileName))
            {
                // Only the currently selected elements are written, as a plain uncompressed
                // List<Ele> that LoadFeature reads back.
                s.Serialize(w, shapes.getSelectedList());
                w.Close();
            }
        }
        public static Shapes Load(string fileName)
        {
            try
            {
                XmlSerializer s;
                // The extension chooses the format: a name ending in ".map" is read as plain XML,
                // and any other name as gzip-compressed XML as written by Save.
                if (fileName.EndsWith(".map"))
                {
                    s = GetXMLSerializer();
                    Shapes obj;
                    using (TextReader xrdr = new StreamReader(fileName))
                    {
                        obj = (Shapes)s.Deserialize(xrdr);
                        xrdr.Close();
                    }
                    // On this path a missing image list is replaced by an empty one, so Images is
                    // not null afterwards.
                    if (obj.Images == null)
                    {
                        obj.Images = new ImageList();
                    }
                    // The loaded image list is placed in the static Images field before afterLoad
                    // runs on the shapes.
                    Images = obj.Images;
                    obj.afterLoad();
                    return obj;
                }

                FileInfo f = new FileInfo(fileName);
                using (FileStream fs = f.OpenRead())
                using (MemoryStream ms = new MemoryStream())
                using (GZipStream zipin = new GZipStream(fs, CompressionMode.Decompress)) {
                    s = GetXMLSerializer();
                    Shapes obj = (Shapes)s.Deserialize(zipin);
                    Images = obj.Images;
                    obj.afterLoad();
                    return obj;
                }
            }
            catch {
                // Errors go to the caller unchanged, unlike LoadObj, LoadFeature and LoadSymbol,
                // which show a message and return null.
                throw;
            }
        }

        public static List<Ele> LoadFeature(string fileName)
        {
            try
            {
                XmlSerializer s = GetXMLFeatureSerializer();
                using (TextReader r = new StreamReader(fileName))
                {
                    // Any read or parse error shows a warning and gives null instead of an
                    // exception.
                    List<Ele> obj = (List<Ele>)s.Deserialize(r);
                    r.Close();
                    return obj;
                }
            }
            catch
            {
                MessageBox.Show("An error occurred opening the feature file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return null;
        }

        /// <summary>
        /// Get the XMLSerializer for Shapes.
        /// 
        /// Adding new items just add the new type to the extraTypeArray
        /// </summary>
        /// <returns></returns>
        private static XmlSerializer GetXMLSerializer()
        {
            // XmlSerializer only knows the declared types, so every concrete type that can sit in
            // a base-typed member must be listed here or serializing it fails. The list is the
            // same as in GetXMLFeatureSerializer, and both need the same additions.
            Type baseType = typeof(Shapes);
            Type[] extraTypeArray = { typeof(LinearTerrain),
                                      typeof (AreaTerrain),
                                      typeof(PointWr), 
                                      typeof(Group), 
                                      typeof(Linea), 
                                      typeof (Stext), 
                                      typeof(Rect),
                                      typeof(Ell),
                                      typeof(RRect), 
                                      typeof (Arc), 
                                      typeof (PointSet), 
                                      typeof(ImgBox),
                                      typeof(BoxTesto),
                                      typeof(MilitarySymbol),
                                      typeof(Symbol),
                                      typeof(PluginShape),
                                      typeof(ImageList),
                                      typeof(ImageItem)};
            return new XmlSerializer(baseType, extraTypeArray);
        }

        /// <summary>
        /// Get the XMLSerializer for Feature.
        /// 
        /// Adding new items just add the new type to the extraTypeArray
        /// </summary>
        /// <returns></returns>
        private static XmlSerializer GetXMLFeatureSerializer()
        {
            // Uses the same extra types as GetXMLSerializer but takes List<Ele> as the root, so a
            // feature file holds a bare list of elements.
            Type baseType = typeof(List<Ele>);
            Type[] extraTypeArray = { typeof(LinearTerrain),
                                      typeof (AreaTerrain),
                                      typeof(PointWr), 
                                      typeof(Group), 
                                      typeof(Linea), 
                                      typeof (Stext), 
                                      typeof(Rect),
                                      typeof(Ell),
                                      typeof(RRect), 
                                      typeof (Arc), 
                                      typeof (PointSet), 
                                      typeof(ImgBox),
                                      typeof(BoxTesto),
                                      typeof(MilitarySymbol),
                                      typeof(Symbol),
                                      typeof(PluginShape),
                                      typeof(ImageList),
                                      typeof(ImageItem)};
            return new XmlSerializer(baseType, extraTypeArray);
        }
        /// <summary>
        /// Loads the symbol properties of an xml file
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static SymbolProperties LoadSymbol(string fileName)
        {
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(SymbolProperties));
                // Symbols are read from the features folder by a name without extension, e.g.
                // "tank" reads features/tank.xml; errors show a message and give null.
                fileName = Path.Combine(General.ApplicationPath, "features" + Path.DirectorySeparatorChar + fileName + ".xml");
                using (TextReader tr = new StreamReader(fileName))
                {
                    return (SymbolProperties)xs.Deserialize(tr);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.ToString(), "Load error:");
            }
                return null;
        }
        
        private static bool _demoMode = false;
        /// <summary>
        /// _demoMode is private and never assigned in this class, so DemoMode is always false.
        /// </summary>
        public static bool DemoMode { get { return _demoMode; } }



        /// <summary>
        /// Needs StartMailMerge first, since mailMerge is null otherwise. The two characters
        /// backslash and n become a real line break. Then each [[key]] from the header is replaced
        /// by the value at the same index of the current line, e.g. "Unit [[Id]]" with header Id
        /// and value 7 gives "Unit 7".
        /// </summary>
        public static string MergeText(string raw)
        {
            raw = raw.Replace("\\n", Environment.NewLine);
            for (int i = 0; i < mailMerge.header.Length; i++)
            {
                string key = mailMerge.header[i];
                string value = mailMerge.line[i];
                raw = raw.Replace("[[" + key + "]]", value);
            }
            return raw;
        }
        /// <summary>
        /// Set only between StartMailMerge and EndMailMerge; IsMailMerge tracks the same span.
        /// </summary>
        private static MailMergeManager mailMerge;
        public static bool IsMailMerge;
        public static void StartMailMerge(string fileName)
        {
            mailMerge = new MailMergeManager(fileName);
            IsMailMerge = true;
        }

        /// <summary>
        /// Moves the session to its next row and returns what NextLine reports; MergeText uses that
        /// row from then on.
        /// </summary>
        public static bool MailMergeLine()
        {
            return mailMerge.NextLine();
        }
        public static void EndMailMerge()
        {
            mailMerge = null;
            IsMailMerge = false;
        }
    }
}
