/*
 * Persists the app's selections, registration details, list-refresh times and playback state as
 * string values in SettingsRepository, one key per property. Every getter reads the repository
 * afresh and falls back to null, false, NaN or AudioTypeEnum.Message when the key is absent. Every
 * setter converts its value with ToString before storing it. Booleans are saved as bool.ToString
 * text and read back by comparing against true.ToString(). Dates and doubles go through the
 * current culture on both write and read.
 */
using System;
using Messenger.Models;
using Messenger.Core.Repositories;

namespace Messenger.Core
{
	public class SettingsManager
	{
		/// <summary>
		/// These strings are the keys that stored values are looked up by. Renaming a constant is
		/// harmless, but editing its text leaves data saved under the old key unreadable here.
		/// </summary>
		const string DEF_SettingsKey_CompletedFirstRun = "FirstRun";
		const string DEF_SettingsKey_SelectedLanguageId = "LanguageId";
		const string DEF_SettingsKey_SelectedBookId = "BookId";
		const string DEF_SettingsKey_SelectedChapterId = "ChapterId";
		const string DEF_SettingsKey_SelectedMessageId = "MessageId";
        const string DEF_SettingsKey_RegistrationName = "RegistrationName";
        const string DEF_SettingsKey_RegistrationEmail = "RegistrationEmail";
        const string DEF_SettingsKey_LastLanguageListUpdate = "LastLanguageListUpdate";
        const string DEF_SettingsKey_LastMessageListUpdate = "LastMessageListUpdate";
		const string DEF_SettingsKey_LastBibleListUpdate = "LastBibleListUpdate";
		const string DEF_SettingsKey_LastPlayedMessageId = "LastPlayedMessageId";
		const string DEF_SettingsKey_LastPlayedMessageLocation = "LastPlayedMessageLocation";
		const string DEF_SettingsKey_LastPlayedBibleId = "LastPlayedBibleId";
		const string DEF_SettingsKey_LastPlayedBibleLocation = "LastPlayedBibleLocation";
		const string DEF_SettingsKey_LastPlayedAudioType = "LastPlayedAudioType";
		const string DEF_SettingsKey_LastPlayedAudioInProgress = "LastPlayedMessageInProgress";
		const string DEF_SettingsKey_AutoPlay = "AutoPlay";
		const string DEF_SettingsKey_PlayOfflineMessages = "PlayOfflineMessages";

	    /// <summary>
	    /// Returns null when no setting exists for the key; otherwise it returns the stored text
	    /// unchanged, with no check that the id is still known.
	    /// </summary>
	    public static string LanguageId
		{
			get
			{
				var setting = SettingsRepository.GetSetting(DEF_SettingsKey_SelectedLanguageId);
				if (setting != null)
					return setting.Value;
				return null;
			}
			set
			{
				// The catch rethrows with the original stack, so repository failures reach the
				// caller exactly as if there were no try.
				try
				{
					SettingsRepository.SetSettingValue(DEF_SettingsKey_SelectedLanguageId, value);
				}
				catch (Exception)
				{
					throw;
				}
			}
		}

		public static string BookId
		{
			get
			{
				var setting = SettingsRepository.GetSetting(DEF_SettingsKey_SelectedBookId);
				if (setting != null)
					return setting.Value;
				return null;
			}
			set
			{
				SettingsRepository.SetSettingValue(DEF_SettingsKey_SelectedBookId, value);
			}
		}

		public static string ChapterId
		{
			get
			{
				var setting = SettingsRepository.GetSetting(DEF_SettingsKey_SelectedChapterId);
				if (setting != null)
					return setting.Value;
				return null;
			}
			set
			{
				SettingsRepository.SetSettingValue(DEF_SettingsKey_SelectedChapterId, value);
			}
		}

		public static string MessageId
		{
			get
			{
				var setting = SettingsRepository.GetSetting(DEF_SettingsKey_SelectedMessageId);
				if (setting != null)
					return setting.Value;
				return null;
			}
			set
			{
				SettingsRepository.SetSettingValue(DEF_SettingsKey_SelectedMessageId, value);
			}
		}

		/// <summary>
		/// Reads as true only when the stored text equals true.ToString(), that is "True". A stored
		/// "true" or any other text reads as false, as does a missing key.
		/// </summary>
		public static bool CompletedFirstRun
		{
			get
			{
				var setting = SettingsRepository.GetSetting(DEF_SettingsKey_CompletedFirstRun);
				if (setting != null)
					return setting.Value.ToString() == true.ToString();
				return false;
			}
			set
			{
				SettingsRepository.SetSettingValue(DEF_SettingsKey_CompletedFirstRun, value.ToString());
			}
		}

        public static string RegistrationName
        {
            get
            {
                var setting = SettingsRepository.GetSetting(DEF_SettingsKey_RegistrationName);
                if (setting != null) return setting.Value;
                return null;
            }
            set
            {
                SettingsRepository.SetSettingValue(DEF_SettingsKey_RegistrationName, value);
            }
        }

        public static string RegistrationEmail
        {
            get
            {
                var setting = SettingsRepository.GetSetting(DEF_SettingsKey_RegistrationEmail);
                if (setting != null) return setting.Value;
                return null;
            }
            set
            {
                SettingsRepository.SetSettingValue(DEF_SettingsKey_RegistrationEmail, value);
            }
        }

        /// <summary>
        /// Yields null when the key is missing or its text does not parse as a date, so callers
        /// treat an unreadable value the same as never updated.
        /// </summary>
        public static DateTime? LastLanguageListUpdate
        {
            get
            {
                var setting = SettingsRepository.GetSetting(DEF_SettingsKey_LastLanguageListUpdate);
                if (setting == null) return null;

                DateTime value;
                if (DateTime.TryParse(setting.Value, out value))
                {
                    return value;
                }
                return null;
            }
            // Assigning null leaves the previous timestamp in place rather than clearing it. The
            // date is written in the current culture's default format and parsed back with that
            // same culture, so a round trip needs matching culture settings on both sides.
            set
            {
                    if (value != null)
                    {
                    string setting = value.Value.ToString();

                    SettingsRepository.SetSettingValue(DEF_SettingsKey_LastLanguageListUpdate, setting);
                    }
            }
        }

        /// <summary>
        /// Same storage rules as LastLanguageListUpdate: missing or unparsable text reads as null,
        /// and a null assignment is ignored.
        /// </summary>
        public static DateTime? LastMessageListUpdate
        {
            get
            {
                var setting = SettingsRepository.GetSetting(DEF_SettingsKey_LastMessageListUpdate);
                if (setting == null) return null;

                DateTime value;
                if (DateTime.TryParse(setting.Value, out value))
                {
                    return value;
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    string setting = value.Value.ToString();

                    SettingsRepository.SetSettingValue(DEF_SettingsKey_LastMessageListUpdate, setting);
                }
            }
        }

		/// <summary>
		/// Follows the same pattern: missing or unparsable text reads as null, and setting null
		/// writes nothing.
		/// </summary>
		public static DateTime? LastBibleListUpdate
		{
			get
			{
				var setting = SettingsRepository.GetSetting(DEF_SettingsKey_LastBibleListUpdate);
				if (setting == null) return null;

				DateTime value;
				if (DateTime.TryParse(setting.Value, out value))
				{
					return value;
				}
				return null;
			}
			set
			{
				if (value != null)
				{
					string setting = value.Value.ToString();

					SettingsRepository.SetSettingValue(DEF_SettingsKey_LastBibleListUpdate, setting);
				}
			}
		}

		public static string LastPlayedMessageId
		{
			get
			{
				var setting = SettingsRepository.GetSetting(DEF_SettingsKey_LastPlayedMessageId);
				if (setting != null) return setting.Value;
				return null;
			}
			set
			{
				SettingsRepository.SetSettingValue(DEF_SettingsKey_LastPlayedMessageId, value);
			}
		}

        /// <summary>
        /// Returns double.NaN for a missing, empty or non-numeric value, so callers must test with
        /// double.IsNaN; comparing with == double.NaN is always false.
        /// </summary>
        public static double LastPlayedMessageLocation
        {
            get
            {
                var setting = SettingsRepository.GetSetting(DEF_SettingsKey_LastPlayedMessageLocation);
                if (setting == null || string.IsNullOrEmpty(setting.Value)) return double.NaN;

                double value;
                if(double.TryParse(setting.Value, out value))
                {
                    return value;
                }
                return double.NaN;
            }
            set
            {
                // Example: 12.5 is stored as "12.5" under a culture whose decimal separator is a
                // point, and as "12,5" under one that uses a comma.
                SettingsRepository.SetSettingValue(DEF_SettingsKey_LastPlayedMessageLocation, value.ToString());
            }
        }

		public static string LastPlayedBibleId
		{
			get
			{
				var setting = SettingsRepository.GetSetting(DEF_SettingsKey_LastPlayedBibleId);
				if (setting != null) return setting.Value;
				return null;
			}
			set
			{
				SettingsRepository.SetSettingValue(DEF_SettingsKey_LastPlayedBibleId, value);
			}
		}

		/// <summary>
		/// Only a missing key gives NaN here. An empty or non-numeric stored value makes
		/// double.Parse throw FormatException instead of returning NaN.
		/// </summary>
		public static double LastPlayedBibleLocation
		{
			get
			{
				var setting = SettingsRepository.GetSetting(DEF_SettingsKey_LastPlayedBibleLocation);
				if (setting == null) return double.NaN;

				return double.Parse(setting.Value);
			}
			set
			{
				SettingsRepository.SetSettingValue(DEF_SettingsKey_LastPlayedBibleLocation, value.ToString());
			}
		}

		/// <summary>
		/// Defaults to AudioTypeEnum.Message when nothing is stored. Enum.Parse accepts the member
		/// name written by the setter and also numeric text; a name not defined in the enum throws
		/// ArgumentException.
		/// </summary>
		public static AudioTypeEnum LastPlayedAudioType
		{
			get
			{
				var setting = SettingsRepository.GetSetting(DEF_SettingsKey_LastPlayedAudioType);
				if (setting == null) return AudioTypeEnum.Message;

				return (AudioTypeEnum)Enum.Parse(typeof(AudioTypeEnum), setting.Value);
			}
			set
			{
				SettingsRepository.SetSettingValue(DEF_SettingsKey_LastPlayedAudioType, value.ToString());
			}
		}

		/// <summary>
		/// Reads as true only when the text is exactly "True"; a missing key means false.
		/// </summary>
		public static bool LastPlayedAudioInProgress
		{
			get
			{
				var setting = SettingsRepository.GetSetting(DEF_SettingsKey_LastPlayedAudioInProgress);
				if (setting != null)
					return setting.Value == true.ToString();
				return false;
			}
			set
			{
				SettingsRepository.SetSettingValue(DEF_SettingsKey_LastPlayedAudioInProgress, value.ToString());
			}
		}

		/// <summary>
		/// Same boolean encoding: a missing key, or anything but "True", reads as false.
		/// </summary>
		public static bool PlayOfflineMessages
		{
			get
			{
				var setting = SettingsRepository.GetSetting(DEF_SettingsKey_PlayOfflineMessages);
				if (setting != null)
					return setting.Value == true.ToString();
				return false;
			}
			set
			{
				SettingsRepository.SetSettingValue(DEF_SettingsKey_PlayOfflineMessages, value.ToString());
			}
		}
	}
}
