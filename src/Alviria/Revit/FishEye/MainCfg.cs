/*
 * Holds the FishEye add-in's settings in one process-wide instance, which the static field builds
 * eagerly and whose constructor runs Init. Init sets the assembly and log folders, creates the log
 * folder, and reads two numbers from FishEye.settings beside the assembly, storing them in Revit
 * internal length and in radians.
 */
using System;
using System.Globalization;
using System.IO;
using ZenveRix.Utils;

namespace Alviria.Revit.FishEye
{
    public partial class MainCfg
    {
        /// <summary>
        /// Because the constructor runs Init, any failure while reading the settings file surfaces
        /// on first use of the type, wrapped in a TypeInitializationException.
        /// </summary>
        private static readonly MainCfg instance_ = new MainCfg();

        private string assemblyFolder_;
        private string logFolder_;
        private string fontsFolder_;
        private string defaultFontFilepath_;
        /// <summary>
        /// Held in Revit internal length units (feet); zero when the key is absent.
        /// </summary>
        private double shotpointOffset_;
        private double faceAngle_;

        /// <summary>
        /// Disable copy and assignment cconstructors
        /// </summary>
        /// <param name="copy_ctr_disabled"></param>
        MainCfg(MainCfg copy_ctr_disabled) {
            throw new InvalidOperationException("singleton cannot be copy-constructed");
        }

        MainCfg()
        {
            Init();
        }

        /// <summary>
        /// Sets the folders beside the add-in assembly and reads FishEye.settings there again:
        /// ShotpointOffset in millimetres, FaceAngle in degrees (kept in radians).
        /// </summary>
        public void Init()
        {
            assemblyFolder_ = Path.GetDirectoryName(typeof(MainCfg).Assembly.Location);
            logFolder_ = Path.Combine(assemblyFolder_, "log");
            // CreateDirectory does nothing when the folder already exists, so Init can run again.
            Directory.CreateDirectory(logFolder_);

            // Keys missing from the file keep their earlier values, so a repeated Init does not
            // reset them.
            foreach (string line in File.ReadAllLines(Path.Combine(assemblyFolder_, "FishEye.settings")))
            {
                string[] pair = line.Split('=');
                // A line must split into exactly two parts: "a=b=c" gives three and is skipped.
                if (pair.Length != 2 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                // The value is parsed before the key is checked, so an unknown key with a
                // non-numeric value still throws. Invariant culture makes '.' the decimal point.
                double value = double.Parse(pair[1].Trim(), CultureInfo.InvariantCulture);
                switch (pair[0].Trim())
                {
                    case "ShotpointOffset":
                        shotpointOffset_ = Units.ToInternalFromMillimeters(value);
                        break;
                    case "FaceAngle":
                        // For example, 90 becomes about 1.5708.
                        faceAngle_ = value * Math.PI / 180.0;
                        break;
                }
            }
        }

        public string AssemblyFolder { get { return assemblyFolder_; } set { assemblyFolder_ = value; } }
        public string LogFolder {  get { return logFolder_; } set { logFolder_ = value; } }
        /// <summary>
        /// Init never sets the two font members, so they stay null until assigned.
        /// </summary>
        public string FontsFolder { get { return fontsFolder_; } set { fontsFolder_ = value; } }

        public string DefaultFontFilepath { get { return defaultFontFilepath_; } set { defaultFontFilepath_ = value; } }
        public double ShotpointOffset { get { return shotpointOffset_; } set { shotpointOffset_ = value; } }

        public double FaceAngle { get { return faceAngle_; } set { faceAngle_ = value; } }

        public static MainCfg Instance { get { return instance_; } }
    }
}
