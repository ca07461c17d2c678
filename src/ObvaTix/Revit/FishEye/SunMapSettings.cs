/*
 * Holds sun-map settings as plain mutable state: a time type, latitude, longitude, location name
 * and list of date values, each given a default by the constructor.
 */
using System.Collections.Generic;

namespace ObvaTix.Revit.FishEye
{
    class SunMapSettings
    {
        private int sunTimeType;
        private double latitude;
        private double longitude;
        private string location;
        public List<double> Dates;

        public SunMapSettings()
        {
            latitude = 0.0;
            longitude = 0.0;
            this.location = string.Empty;
            // Dates starts empty, not null, so callers can add to it at once.
            Dates = new List<double>();
            this.sunTimeType = 1;
        }

        public int SunTimeType { get => sunTimeType; set => sunTimeType = value; }
        public double Latitude { get => latitude; set => latitude = value; }
        public double Longitude { get => longitude; set => longitude = value; }
        public string Location { get => location; set => location = value; }
    }
}
