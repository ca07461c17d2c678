/*
 * Holds panel settings as mutable properties: a solar time type, latitude, longitude, five path
 * values, a language and an output folder. The constructor fills only the output folder, read from
 * the given panel; the rest keep their type defaults (0, 0.0 or null) until set.
 */
using System;

namespace ZenveRix.FishEye
{
    class ManagePanelSettings
    {
        private int solarTimeType;

        public int SolarTimeType
        {
            get { return solarTimeType; }
            set { solarTimeType = value; }
        }

        
        private double latitude;

        public double Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }
        private double longitude;

        public double Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }

        /// <summary>
        /// Typed as ValueType, so any struct stored here is boxed and must be cast back to its own
        /// type when read; the same holds for the other path values.
        /// </summary>
        private ValueType path1;

        public ValueType Path1
        {
            get { return path1; }
            set { path1 = value; }
        }

        private ValueType path2;

        public ValueType Path2
        {
            get { return path2; }
            set { path2 = value; }
        }

        private ValueType path3;

        public ValueType Path3
        {
            get { return path3; }
            set { path3 = value; }
        }
        private ValueType path4;

        public ValueType Path4
        {
            get { return path4; }
            set { path4 = value; }
        }

        private ValueType path5;

        public ValueType Path5
        {
            get { return path5; }
            set { path5 = value; }
        }

        private string language;

        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        private string outputFolder;

        public string OutputFolder
        {
            get { return outputFolder; }
            set { outputFolder = value; }
        }

        /// <summary>
        /// pane must not be null, since it is dereferenced at once.
        /// </summary>
        public ManagePanelSettings(ObvaTix.Revit.FishEye.FishEyeCameraManagePanel pane)
        {
            this.outputFolder = pane.GetOutputFolder();
        }
    }
}
