/*
 * Converts lengths between Revit internal units and named units through UnitUtils. Three methods
 * convert from internal units, and ToInternalFromMillimeters converts the other way, for example
 * 304.8 mm becomes 1.0 internal foot.
 */
using Autodesk.Revit.DB;

namespace ZenveRix.Utils
{
    class Units
    {
        public static double Custom(double value)
        {
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Custom);
        }

        public static double Meters(double value)
        {
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Meters);
        }

        public static double Millimeters(double value)
        {
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Millimeters);
        }

        public static double ToInternalFromMillimeters(double value)
        {
            return UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Millimeters);
        }
    }
}
