/*
 * An internal class with only a parameterless constructor and no state or behaviour.
 */
namespace DrawingBoard
{
    internal class TerrainShapes
    {
        public TerrainShapes()
        {
        }
    }
}
