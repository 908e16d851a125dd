/*
 * Platform file operations that FileRepository resolves through DependencyService. They read,
 * write and delete files, download with progress and completion callbacks, and report free space.
 */
using System;
using System.Threading.Tasks;

namespace Messenger.Core.Interfaces
{
    public interface IFileService
    {
        Task<byte[]> ReadFileAsync(string fileId);
        Task<string> WriteFileAsync(string fileId, byte[] data);
        void DownloadFileAsync<T>(string url, T id, Func<T, int, bool> progressChanged, Action<DownloadResult, T, string> downloadCompleted);
        Task DeleteFileAsync(string path);
        Task<string> DownloadFile(string url);
        ulong GetFreeSpace();
    }
}
