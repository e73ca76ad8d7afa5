/*
 * A binary-serializable record of the options that an export uses; each property only reads or
 * writes its own backing field, with no checks.
 */
using System;

namespace DrawingBoard
{
    /// <summary>
    /// Binary serialization stores the private fields by name, so renaming one, such as
    /// _zoonTextures, stops earlier saved settings from reading back.
    /// </summary>
    [Serializable]
    public class ExportSettings
    {
        private string _exportFileName;
        private ViewPort _exportViewPort;
        private bool _showMargins;
        private bool _zoonTextures;
        private double _zoom;
        private int _fileEx;

        #region Public Constructors

        /// <summary>
        /// The defaults are a zoom of 1 and margins shown; the file name and viewport start null,
        /// texture zoom starts false and the extension value starts at 0.
        /// </summary>
        public ExportSettings()
        {
            this.Zoom = 1;
            this.ShowMargins = true;
        }

        #endregion Public Constructors

        #region Public Properties

        public string ExportFileName
        {
            get { return _exportFileName; }
            set { _exportFileName = value; }
        }

        public ViewPort ExportViewPort
        {
            get { return _exportViewPort; }
            set { _exportViewPort = value; }
        }

        public bool ShowMargins
        {
            get { return _showMargins; }
            set { _showMargins = value; }
        }

        public bool ZoomTextures
        {
            get { return _zoonTextures; }
            set { _zoonTextures = value; }
        }

        public double Zoom
        {
            get { return _zoom; }
            set { _zoom = value; }
        }

        public int FileExtension
        {
            get { return _fileEx; }
            set { _fileEx = value; }
        }



        #endregion Public Properties
    }
}
