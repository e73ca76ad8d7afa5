/*
 * Declares an empty class in the DrawingBoard namespace.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;


namespace DrawingBoard
{
    class CampaignShapes
    {
    }
}
