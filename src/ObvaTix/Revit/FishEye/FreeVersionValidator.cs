/*
 * Checks whether a Revit view stays within fixed size limits and returns true when it does. Mass
 * family instances are counted across the whole document, while elements are counted only in the
 * view and only when they have geometry. Both limits are inclusive. A failure always shows and
 * logs a message with the counts and limits, while success does so only when showSuccessMessage is
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ZenveRix.FishEye;
using ZenveRix.FishEye.SunPath;
using ZenveRix.Utils;

namespace ObvaTix.Revit.FishEye
{
    internal class FreeVersionValidator
    {
        /// <summary>
        /// Private, so the class is used only through its static method.
        /// </summary>
        private FreeVersionValidator()
        {
        }

        public static bool FreeVersionValidation(View view, bool showSuccessMessage)
        {
            int formsLimit = 8;

            int elementsLimit = 50;

            int formsCount;

            using (FilteredElementCollector formsCollector = new FilteredElementCollector(view.Document))
            {
                formsCount = formsCollector.WhereElementIsNotElementType()
                    .OfClass(typeof(FamilyInstance))
                    .OfCategory(BuiltInCategory.OST_Mass)
                    .ToElements().Count;
            }

            // Hidden geometry is included, so elements whose geometry is not visible in the view
            // still count toward the limit.
            Options options = new Options();

            options.IncludeNonVisibleObjects = true;

            int elementsCount = 0;

            IList<Element> elements;

            using (FilteredElementCollector elementsCollector = new FilteredElementCollector(view.Document, view.Id))
            {
                elements = elementsCollector.WhereElementIsNotElementType().ToElements();
            }

            foreach (Element element in elements)
            {
                GeometryElement geometry = element.get_Geometry(options);

                if (geometry != null && geometry.Any())
                {
                    elementsCount++;
                }
            }

            // For example, 8 forms and 50 elements pass, while 9 forms fail whatever the element
            // count.
            if (formsCount <= formsLimit && elementsCount <= elementsLimit)
            {
                if (showSuccessMessage)
                {
                    MessageBoxUtils.ShowMessageBox(StringConstants.OBVATIX_FISHEYE_VALIDATION_SUCCESS_MESSAGE, "V100");

                    Logger.Instance.Print(StringConstants.OBVATIX_FISHEYE_VALIDATION_SUCCESS_MESSAGE, "V100");
                }

                return true;
            }

            // Placeholder {7} is the limit label and appears twice, once before each limit.
            string message = string.Format("{0} {1}: {2} ({7} {3}); {4}: {5} ({7} {6})",
                StringConstants.OBVATIX_FISHEYE_VALIDATIONFAILED_MESSAGE,
                StringConstants.OBVATIX_FISHEYE_VALIDATIONFAILED_FORMS,
                formsCount,
                formsLimit,
                StringConstants.OBVATIX_FISHEYE_VALIDATIONFAILED_ELEMENTS,
                elementsCount,
                elementsLimit,
                StringConstants.OBVATIX_FISHEYE_VALIDATIONFAILED_LIMIT);

            MessageBoxUtils.ShowMessageBox(message, "V101");

            Logger.Instance.Print(message, "V101");

            return false;
        }
    }
}
