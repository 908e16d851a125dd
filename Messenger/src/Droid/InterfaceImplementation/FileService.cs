/*
 * Registered with DependencyService and rooted in the Personal folder. ReadFileAsync and
 * WriteFileAsync take names relative to that folder, while DeleteFileAsync takes a full path.
 * DownloadFileAsync runs on a thread-pool task with the shared HttpClient. It checks
 * Content-Length against the free space, streams the body in chunks and reports each percent
 * change. It deletes the partial file on any outcome other than success. Both callbacks run on
 * that background thread, not on the UI thread.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Messenger.Core;
using Messenger.Core.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(Messenger.Droid.InterfaceImplementation.FileService))]

namespace Messenger.Droid.InterfaceImplementation
{
    /// <summary>
    /// Files in the app's personal folder, and downloads into it.
    /// </summary>
    public class FileService : IFileService
    {
        /// <summary>
        /// One static client serves all calls of every instance.
        /// </summary>
        static readonly HttpClient _Http = new HttpClient();

        static string Folder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
        }

        public async Task<byte[]> ReadFileAsync(string fileId)
        {
            // fileId is a file name inside the Personal folder, not a full path.
            return await File.ReadAllBytesAsync(Path.Combine(Folder, fileId));
        }

        public async Task<string> WriteFileAsync(string fileId, byte[] data)
        {
            var path = Path.Combine(Folder, fileId);
            await File.WriteAllBytesAsync(path, data);
            // The full path is returned so callers can store it or later pass it to
            // DeleteFileAsync.
            return path;
        }

        /// <summary>
        /// Streams the URL into the folder, reporting each new percent; a true from
        /// progressChanged cancels. The outcome goes to downloadCompleted with the saved path.
        /// </summary>
        public void DownloadFileAsync<T>(string url, T id, Func<T, int, bool> progressChanged, Action<DownloadResult, T, string> downloadCompleted)
        {
            // The work is not awaited: the method returns at once and reports only through the
            // callbacks.
            Task.Run(async () =>
            {
                // The file is named after the id plus the extension of the URL path; id 42 with a
                // URL ending in /a/b.mp3?x=1 gives 42.mp3, because AbsolutePath leaves out the
                // query.
                var path = Path.Combine(Folder, id + Path.GetExtension(new Uri(url).AbsolutePath));
                var result = DownloadResult.Success;
                try
                {
                    // ResponseHeadersRead hands back the response once the headers arrive, so the
                    // length is known before the body is read, and the body is streamed rather
                    // than buffered.
                    using (var response = await _Http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();
                        // A missing length counts as 0, which always passes the space check and
                        // keeps every reported percent at 0.
                        var length = response.Content.Headers.ContentLength ?? 0;
                        // The file is never created when there is no room, so nothing has to be
                        // removed afterwards.
                        if ((ulong)length > GetFreeSpace())
                            result = DownloadResult.NoFreeSpace;
                        else
                            using (var source = await response.Content.ReadAsStreamAsync())
                            using (var target = File.Create(path))
                            {
                                var buffer = new byte[81920];
                                int count, percent = -1;
                                while ((count = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                                {
                                    await target.WriteAsync(buffer, 0, count);
                                    // Example: 500,000 of 2,000,000 bytes written gives
                                    // 500,000*100/2,000,000 = 25.
                                    var now = length > 0 ? (int)(target.Length * 100 / length) : 0;
                                    // percent starts at -1, so the first chunk is always reported,
                                    // and the assignment inside the call records the value just
                                    // sent; after that, only changed values are reported. A true
                                    // return stops the copy.
                                    if (now != percent && progressChanged(id, percent = now))
                                    {
                                        result = DownloadResult.Cancel;
                                        break;
                                    }
                                }
                            }
                    }
                }
                catch (HttpRequestException)
                {
                    result = DownloadResult.NetworkError;
                }
                catch (Exception)
                {
                    result = DownloadResult.Exception;
                }
                // Cancelled, failed and interrupted downloads leave no partial file behind.
                if (result != DownloadResult.Success && File.Exists(path))
                    File.Delete(path);
                // The path is passed only on success and is null otherwise.
                downloadCompleted(result, id, result == DownloadResult.Success ? path : null);
            });
        }

        /// <summary>
        /// Unlike the read and write methods, this takes a full path such as the one WriteFileAsync
        /// or a download returns.
        /// </summary>
        public Task DeleteFileAsync(string path)
        {
            File.Delete(path);
            return Task.CompletedTask;
        }

        public Task<string> DownloadFile(string url)
        {
            // Fetches the whole response body as a string rather than saving it to a file.
            return _Http.GetStringAsync(url);
        }

        public ulong GetFreeSpace()
        {
            // Reports the free space on the drive that holds the Personal folder, the same folder
            // downloads are written to.
            return (ulong)new DriveInfo(Path.GetFullPath(Folder)).AvailableFreeSpace;
        }
    }
}
