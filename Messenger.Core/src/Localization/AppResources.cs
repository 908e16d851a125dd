/*
 * Exposes the strings of one embedded resource set as static read-only properties, looked up in a
 * culture chosen by the caller. Every property getter reads the lazily created ResourceManager and
 * passes its own key together with the shared static Culture to GetString. Culture is state shared
 * by all getters, so assigning it changes the text that every later read returns. Nothing is
 * cached per string; each property read performs a fresh lookup.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Messenger.Localization
{
    /// <summary>
    /// Typed access to the strings of AppResources.resx, looked up in Culture.
    /// </summary>
    public class AppResources
    {
        /// <summary>
        /// Stays null until the first read of ResourceManager; every property getter goes through
        /// that accessor and never reads this field directly.
        /// </summary>
        static ResourceManager _ResourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                // Creation is not synchronized, so two threads arriving together can each build a
                // manager and the later assignment replaces the earlier one. The base name must
                // equal the resource's namespace-qualified name inside the assembly, or lookups
                // throw MissingManifestResourceException.
                if (_ResourceManager == null)
                    _ResourceManager = new ResourceManager("Messenger.Localization.AppResources", typeof(AppResources).GetTypeInfo().Assembly);
                // Later calls return the same instance, so the resource set is located once per
                // process.
                return _ResourceManager;
            }
        }

        /// <summary>
        /// When left null, GetString uses the thread's current UI culture. When a culture lacks a
        /// key, the lookup falls back through parent cultures to the neutral resources.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// The key passed to GetString is the property name as written, and the match is
        /// case-sensitive. A key missing from every culture makes GetString return null, so callers
        /// can receive null rather than an exception.
        /// </summary>
        public static string Application { get { return ResourceManager.GetString("Application", Culture); } }
        public static string Audio { get { return ResourceManager.GetString("Audio", Culture); } }
        public static string Instructions { get { return ResourceManager.GetString("Instructions", Culture); } }
        public static string Message { get { return ResourceManager.GetString("Message", Culture); } }
        public static string My { get { return ResourceManager.GetString("My", Culture); } }
        public static string NoAudioError { get { return ResourceManager.GetString("NoAudioError", Culture); } }
        public static string NotBlankDescription { get { return ResourceManager.GetString("NotBlankDescription", Culture); } }
        public static string NotBlankTitle { get { return ResourceManager.GetString("NotBlankTitle", Culture); } }
        public static string InvalidEmailDescription { get { return ResourceManager.GetString("InvalidEmailDescription", Culture); } }
        public static string InvalidEmailTitle { get { return ResourceManager.GetString("InvalidEmailTitle", Culture); } }
        /// <summary>
        /// Unlike the other keys, this one is in capitals, and the resource entry must use the same
        /// capitals for the lookup to succeed.
        /// </summary>
        public static string QUALEFEN { get { return ResourceManager.GetString("QUALEFEN", Culture); } }
        public static string Radio { get { return ResourceManager.GetString("Radio", Culture); } }
        public static string Signup { get { return ResourceManager.GetString("Signup", Culture); } }
        public static string BySigning { get { return ResourceManager.GetString("BySigning", Culture); } }
        public static string Email { get { return ResourceManager.GetString("Email", Culture); } }
        public static string FirstAndLastName { get { return ResourceManager.GetString("FirstAndLastName", Culture); } }
        public static string GetStarted { get { return ResourceManager.GetString("GetStarted", Culture); } }
        /// <summary>
        /// This string and the next have keys that differ only in their endings, so a mistyped key
        /// here silently returns the other entry's absence as null.
        /// </summary>
        public static string InstructionsBackMinutes { get { return ResourceManager.GetString("InstructionsBackMinutes", Culture); } }
        public static string InstructionsBackSec { get { return ResourceManager.GetString("InstructionsBackSec", Culture); } }
        public static string InstructionsBible { get { return ResourceManager.GetString("InstructionsBible", Culture); } }
        public static string InstructionsDownload { get { return ResourceManager.GetString("InstructionsDownload", Culture); } }
        public static string InstructionsFlashlight { get { return ResourceManager.GetString("InstructionsFlashlight", Culture); } }
        public static string InstructionsLanguages { get { return ResourceManager.GetString("InstructionsLanguages", Culture); } }
        public static string InstructionsMessages { get { return ResourceManager.GetString("InstructionsMessages", Culture); } }
        public static string InstructionsNavigatingMessages { get { return ResourceManager.GetString("InstructionsNavigatingMessages", Culture); } }
        public static string InstructionsPause { get { return ResourceManager.GetString("InstructionsPause", Culture); } }
        public static string InstructionsPrevious { get { return ResourceManager.GetString("InstructionsPrevious", Culture); } }
        public static string InstructionsProgress { get { return ResourceManager.GetString("InstructionsProgress", Culture); } }
        public static string InstructionsRadio { get { return ResourceManager.GetString("InstructionsRadio", Culture); } }
        public static string InstructionsTime { get { return ResourceManager.GetString("InstructionsTime", Culture); } }
        public static string InstructionsTitle { get { return ResourceManager.GetString("InstructionsTitle", Culture); } }
        public static string InstructionsBibleBooks { get { return ResourceManager.GetString("InstructionsBibleBooks", Culture); } }
        public static string InstructionsBibleBookSteps { get { return ResourceManager.GetString("InstructionsBibleBookSteps", Culture); } }
        public static string SignUpAndStart { get { return ResourceManager.GetString("SignUpAndStart", Culture); } }
        public static string SignUpBtn { get { return ResourceManager.GetString("SignUpBtn", Culture); } }
        /// <summary>
        /// Like every getter here, the result reflects Culture at the moment of the read; text
        /// captured earlier does not update when Culture changes.
        /// </summary>
        public static string Intro { get { return ResourceManager.GetString("Intro", Culture); } }
        public static string Skip { get { return ResourceManager.GetString("Skip", Culture); } }
        public static string SelectLanguage { get { return ResourceManager.GetString("SelectLanguage", Culture); } }
        public static string Language { get { return ResourceManager.GetString("Language", Culture); } }
        public static string Books { get { return ResourceManager.GetString("Books", Culture); } }
        public static string Messages { get { return ResourceManager.GetString("Messages", Culture); } }
        public static string NoDownloadedMessages { get { return ResourceManager.GetString("NoDownloadedMessages", Culture); } }
        public static string Flashlight { get { return ResourceManager.GetString("Flashlight", Culture); } }
        public static string Device { get { return ResourceManager.GetString("Device", Culture); } }
        /// <summary>
        /// Its key extends the QUALEFEN key above, and each resolves on its own.
        /// </summary>
        public static string QUALEFENText { get { return ResourceManager.GetString("QUALEFENText", Culture); } }
        public static string MyAudio { get { return ResourceManager.GetString("MyAudio", Culture); } }
        /// <summary>
        /// Adding a string needs both an entry in the resource file and a property like these whose
        /// key text matches that entry exactly.
        /// </summary>
        public static string InstructionsMenu { get { return ResourceManager.GetString("InstructionsMenu", Culture); } }
    }
}
