/*
 * Declares a campaign unit as a rectangle that starts selected with zero rotation and carries a
 * free text string. It also declares an empty CampaignData class.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
namespace DrawingBoard
{
    class CampaignUnit : Rect
    {
        public CampaignUnit(int x, int y, int x1, int y1)
        {
            X = x;
            Y = y;
            X1 = x1;
            Y1 = y1;
            Selected = true;
            endMoveRedim();
            Rotation = 0;
            rot = true;
        }

        private string _campaignData;

        public string CampaignData
        {
            get { return _campaignData; }
            set { _campaignData = value; }
        }


    }

    class CampaignData
    {
        public CampaignData()
        {
        }

    }
}
