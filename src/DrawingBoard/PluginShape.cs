/*
 * A drawing element that hands all of its painting to an add-in object, so Draw only forwards the
 * graphics, offset and zoom to that object.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
#pragma warning disable 1591

namespace DrawingBoard
{
    public class PluginShape : Ele
    {
        [XmlIgnore]
        public IPlugin instance;

        public PluginShape()
        {
            rot = true;
        }

        public PluginShape(int x, int y, int x1, int y1, string pluginName)
        {
            X = x; Y = y; X1 = x1; Y1 = y1;
            Selected = true;
            endMoveRedim();
            rot = true;
            // The name must hold a library path and a type name joined by '¬'; with no '¬' the
            // array has one element and parts[1] throws.
            PluginName = pluginName;
            var parts = pluginName.Split('¬');
            instance = PluginServices.GetPlugin(parts[0], parts[1]);
            instance.Host = this;
        }

        /// <summary>
        /// The library path and type name that the instance is made from again after loading.
        /// </summary>
        public string PluginName { get; set; }

        public override void AfterLoad()
        {
            base.AfterLoad();
            var parts = PluginName.Split('¬');
            instance = PluginServices.GetPlugin(parts[0], parts[1]);
            instance.Host = this;
        }

        public override string ObjectType => "PluginShape";

        public override void Draw(Graphics g, int dx, int dy, float zoom)
        {
            instance.Draw(g, dx, dy, zoom);
        }
    }
}
