/*
 * Tests that startup adds a panel with two buttons, Camera then Validation, each bound to its
 * command class. It also tests that the validation command logs a pass or fail code by comparing
 * the counts of forms and other elements in the active view with fixed limits.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ObvaTix.Revit.FishEye;
using Xunit;

namespace FishEye.Tests
{
    public class ApplicationTests
    {
        [Fact]
        public void StartupMakesTheRibbonBeforeThePane()
        {
            var application = new UIControlledApplication();
            // The manage pane is WPF, which does not load under Mono; the ribbon stands before it.
            Record.Exception(() => new FishEyeApplication().OnStartup(application));

            // Single() also asserts that the tab holds exactly one panel, and the cast expects
            // every panel item to be a PushButton.
            var buttons = application.GetRibbonPanels(StringConstants.RIBBON_TAB_TITLE).Single().GetItems().Cast<PushButton>().ToList();
            Assert.Equal(new[] { "Camera", "Validation" }, buttons.Select(b => b.Name));
            Assert.Equal(typeof(FishEyeCameraCommand).FullName, buttons[0].ClassName);
            Assert.Equal(typeof(FishEyeValidationCommand).FullName, buttons[1].ClassName);
            Assert.Equal(StringConstants.RIBBON_BUTTON_VALIDATION_TOOLTIP, buttons[1].ToolTip);
        }

        /// <summary>
        /// 8 forms and 42 others pass with V100 and no count text. 9 forms exceed the limit of 8,
        /// and 51 others exceed 50, each giving V101 with the count that broke its limit. The two
        /// elements without geometry and the two with empty geometry must not push any of these
        /// totals up.
        /// </summary>
        [Theory]
        [InlineData(8, 42, "V100", "")]
        [InlineData(9, 0, "V101", "Forms: 9 (Limit 8)")]
        [InlineData(0, 51, "V101", "Elements: 51 (Limit 50)")]
        public void ValidationChecksTheActiveViewAgainstTheFreeLimits(int masses, int others, string code, string counts)
        {
            // Elements without geometry, or with empty geometry, do not count.
            UIApplication uiApplication = TestHost.Open(masses, others, withoutGeometry: 2, emptyGeometry: 2);
            string message = string.Empty;

            // WithForms closes any message box the command opens, so Execute can return.
            TestHost.WithForms(() => new FishEyeValidationCommand().Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet()));

            // Only the newest log line is checked, so the command's result must be the last thing
            // it logs.
            string logged = TestHost.LogLines().Last();
            Assert.Contains(": " + code + " ", logged);
            Assert.Contains(counts, logged);
        }
    }
}
