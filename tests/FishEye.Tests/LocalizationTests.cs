/*
 * Tests that language files beside the add-in replace the texts, that a language can be picked by
 * code or by display name, and that an unknown language or a key without a value leaves the text
 * as it is.
 */
using System.IO;
using Xunit;
using ZenveRix.LocaleUtils;

namespace FishEye.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void LanguageFilesBesideTheAddinChangeTheTexts()
        {
            string langText = Path.Combine(TestHost.AssemblyFolder, "lang.text");
            string langFolder = Path.Combine(TestHost.AssemblyFolder, "lang");
            Directory.CreateDirectory(langFolder);
            // Each file opens with a code and a display name, then key and value lines; the blank
            // line and the key NOVALUE with no value test the parser's edge cases.
            File.WriteAllText(langText, "de Deutsch\nFISHEYE_IMAGES_BROWSE_DIALOG_REFRESH_BUTTON Neu laden\n\nNOVALUE\n");
            File.WriteAllText(Path.Combine(langFolder, "fr.txt"), "fr Francais\nFISHEYE_IMAGES_BROWSE_DIALOG_REFRESH_BUTTON Actualiser\n");
            try
            {
                Assert.True(Localizer.Init());
                StringConstants.Localize();
                // lang.text beside the add-in comes before the lang folder; values keep their spaces.
                Assert.Equal("Neu laden", StringConstants.FISHEYE_IMAGES_BROWSE_DIALOG_REFRESH_BUTTON);

                StringConstants.Localize("fr");
                Assert.Equal("Actualiser", StringConstants.FISHEYE_IMAGES_BROWSE_DIALOG_REFRESH_BUTTON);

                // Deutsch is the display name on the first line of lang.text, so picking by name
                // reaches the same file as picking by code.
                StringConstants.Localize("Deutsch");
                Assert.Equal("Neu laden", StringConstants.FISHEYE_IMAGES_BROWSE_DIALOG_REFRESH_BUTTON);

                // An unknown language leaves the texts as they are.
                StringConstants.Localize("xx");
                Assert.Equal("Neu laden", StringConstants.FISHEYE_IMAGES_BROWSE_DIALOG_REFRESH_BUTTON);
                // A key that has no value gives back the key itself.
                Assert.Equal("NOVALUE", Localizer.LOC("NOVALUE"));
            }
            finally
            {
                // Both files are removed so they do not stay beside the assembly for later tests.
                File.Delete(langText);
                Directory.Delete(langFolder, true);
            }
        }
    }
}
