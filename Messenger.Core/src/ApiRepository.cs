/*
 * Wraps language and audio-file lookups as static calls on one shared API client, which is created
 * lazily from BaseApiUrl on first use. Each wrapper forwards to the client. On any exception it
 * reports a user-facing message to ExceptionManager and returns null instead of throwing, so
 * callers must check for null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Messenger.Models;
using Messenger.Core.Exceptions;

namespace Messenger.Core
{
    public class ApiRepository
    {

        private static IApiClient _Client;

        /// <summary>
        /// This is read only when the client is first created, so it must be set before the first
        /// Client access. Later changes do not affect the existing client.
        /// </summary>
        public static String BaseApiUrl { get; set; }

        public static IApiClient Client
        {
            get
            {
                if (_Client == null)
                {
                    _Client = new RealApiClient(ApiRepository.BaseApiUrl);
                }
                return _Client;
            }
        }

        public static async Task<List<LanguageModel>> ListLanguagesAsync()
        {
            try
            {
                return await Client.ListLanguagesAsync();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an issue trying to get the Languages Available. Please try again later", ex);
                // A failed fetch reaches the caller only as null, since the exception is handled
                // here and not rethrown.
                return null;
            }
        }

        public static List<LanguageModel> ListLanguages()
        {
            try
            {
                return Client.ListLanguages();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an issue trying to get the Languages Available. Please try again later");
                return null;
            }
        }

        public static async Task<List<AudioFileModel>> ListAudioFilesAsync(String languageId, AudioTypeEnum audioType)
        {
            try
            {
                // The arguments are passed through unchanged, with no validation of languageId at
                // this level.
                return await Client.ListAudioFilesAsync(languageId, audioType);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an issue trying to get the Messages Available. Please try again later");
                return null;
            }
        }
    }
}
