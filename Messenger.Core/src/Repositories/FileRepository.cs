/*
 * Static helpers that reach the platform IFileService through DependencyService. They save,
 * download and delete audio files and read a radio stream URL from a playlist. Each catches any
 * exception, reports it as a toast through ExceptionManager, and returns null or nothing instead
 * of throwing.
 */
using Messenger.Core.Exceptions;
using Messenger.Core.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Messenger.Core.Repositories
{
    public class FileRepository
    {
        public static async Task<string> SaveFileAsync(string id, byte[] data)
        {
            try
            {
                return await DependencyService.Get<IFileService>().WriteFileAsync(id, data);
            }
            catch (Exception ex)
            {
                // Callers get null after a caught error, and the user has already seen a toast.
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", ex);
            }
            return null;
        }

        public static void DownloadFileAsync(string url, string id, Func<string, int, bool> progressChanged, Action<DownloadResult, string, string> downloadCompleted)
        {
            try
            {
                // The call returns void, so only exceptions it throws synchronously are caught
                // here. The download's outcome arrives through downloadCompleted as a
                // DownloadResult.
                DependencyService.Get<IFileService>().DownloadFileAsync(url, id, progressChanged, downloadCompleted);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", ex);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it and errors surface only as toasts. A null or
        /// empty path skips the delete.
        /// </summary>
        public static async void RemoveAudioAsync(string path)
        {
            try
            {
                var fileService = DependencyService.Get<IFileService>();
                if (!string.IsNullOrEmpty(path))
                {
                    await fileService.DeleteFileAsync(path);
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", ex);
            }
        }

        public static async Task<string> ReadRadioURL(string playlistUrl)
        {
            try
            {
                var data = await DependencyService.Get<IFileService>().DownloadFile(playlistUrl);
                // Takes the line that GetLine returns for index 2 of the downloaded text and drops
                // its first six characters. A line shorter than six characters throws, lands in
                // the catch below, and the method returns null.
                return Utils.GetLine(data, 2).Substring(6);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an Playing the Radio Stream. Please try again later.", ex);
            }
            return null;
        }
    }
}
