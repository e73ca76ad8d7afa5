/*
 * Holds a template: map and grid settings, the terrain defaults and the images they share, with
 * GetTerrainProperties choosing an entry by id.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DrawingBoard
{
    [Serializable]
    public class TerrainPropertiesList
    {
        [XmlIgnore]
        public TerrainProperties CurrentTerrain;
        public XmlColor BackGroundColor;
        public int DrawOrders;
        public int MapHeight;
        public int MapWidth;
        public int GridHeight;
        public int GridWidth;

        /// <summary>
        /// Returns a default terrainproperties object based on what was highlighted
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TerrainProperties GetTerrainProperties(string id)
        {
            // An id starting with "file:" gives a new SAVED entry with that prefix removed, e.g.
            // "file:a.xml" gives FileName "a.xml", and CurrentTerrain is left as it was.
            if (id.StartsWith("file:"))
            {
                TerrainProperties tp = new TerrainProperties();
                tp.FileName = id.Replace("file:", "");
                tp.TerrainType = "SAVED";
                return tp;
            }
            else
            {
                // Ids match regardless of case, so each entry needs a non-null Id, and the first
                // match becomes CurrentTerrain. If nothing matches, a blank TerrainProperties is
                // returned and CurrentTerrain is unchanged.
                foreach (TerrainProperties tp in TerrainObjects)
                {
                    if (tp.Id.ToUpperInvariant() == id.ToUpperInvariant())
                    {
                        CurrentTerrain = tp;
                        return tp;
                    }
                }
            }
            return new TerrainProperties();
        }

        public List<TerrainProperties> TerrainObjects = new List<TerrainProperties>();
        public ImageList Images = new ImageList();
         
    }
}
