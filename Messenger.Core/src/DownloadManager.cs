/*
 * Queues file downloads and runs them in order through FileRepository.DownloadFileAsync, with the
 * running item kept in Current. DownloadFile appends a model to Downloads and starts it when
 * nothing is Current, and StartDownloading moves the head of the queue into Current. The
 * repository reports back through OnProgressChanged, whose bool result tells it whether to stop,
 * and through OnFileDownloaded, which saves successful results with AudioDataRepository and then
 * starts the next item. Both callbacks and CancelDownload share a per-id cancel flag dictionary.
 * Views follow the work through the FileDownloaded, ProgressChanged and FileDeleted events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Messenger.Core.Exceptions;
using Messenger.Models;
using Messenger.Core.Repositories;
using Messenger.Core.Interfaces;
using Xamarin.Forms;

namespace Messenger.Core
{
    public class DownloadManager
    {
        /// <summary>
        /// Single shared instance, created lazily by Instance.
        /// </summary>
        private static DownloadManager _instance;

        /// <summary>
        /// Cancel flags keyed by download id, where true means a cancel was requested and not yet
        /// consumed. Entries are set back to false rather than removed, except when a lost
        /// connection clears the whole dictionary.
        /// </summary>
        private Dictionary<string, bool> _hashCancels = new Dictionary<string, bool>();

        private DownloadManager()
        {
            Downloads = new List<ProgressModel>();
        }

        /// <summary>
        /// Creates the instance on first read, and every later read returns that same object.
        /// </summary>
        public static DownloadManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DownloadManager();

                return _instance;
            }
        }


        /// <summary>
        /// Pending downloads in FIFO order; StartDownloading removes an item from here when it
        /// becomes Current.
        /// </summary>
        public List<ProgressModel> Downloads { get; set; }
        public ProgressModel Current { get; set; }

        public event EventHandler<DownloadEventArgs> FileDownloaded;
        public event EventHandler<DownloadEventArgs> ProgressChanged;
        public event EventHandler<DownloadEventArgs> FileDeleted;


        /// <summary>
        /// Sets the cancel flag, even for an id that is not known. It then either drops the active
        /// download and starts the next queued one, or removes the id from the pending queue.
        /// </summary>
        public void CancelDownload(string id)
        {
            if (_hashCancels.ContainsKey(id))
            {
                _hashCancels[id] = true;
            }
            else
            {
                _hashCancels.Add(id, true);
            }

            // Cancel current downloading model
            if (Current != null && Current.Id == id)
            {
                // Once Current no longer holds this id, the next progress report from the
                // still-running transfer fails the Current.Id check in OnProgressChanged, which
                // returns true so that transfer stops.
                Current = null;

                StartDownloading();
            }
            else
            {
                // Cancel one of queue models
                var currentDownload = Downloads.Where(dd => dd.Id == id).FirstOrDefault();

                if (currentDownload != null)
                {
                    Downloads.Remove(currentDownload);
                }
            }
        }

        /// <summary>
        /// Null is ignored. The same model added twice is queued twice. A stale true flag left by
        /// an earlier cancel is reset so it cannot abort this new attempt. The download waits in
        /// the queue while another one is Current.
        /// </summary>
        public void DownloadFile(ProgressModel model)
        {
            if (model != null)
            {
                Downloads.Add(model);

                if (_hashCancels.ContainsKey(model.Id))
                {
                    _hashCancels[model.Id] = false;
                }

                if (Current == null)
                    StartDownloading();
            }
        }

        /// <summary>
        /// True if the id is the active download or is anywhere in the pending queue.
        /// </summary>
        public bool IsFileInProgress(string id)
        {
            if (this.Current != null && this.Current.Id == id)
                return true;

            return this.Downloads.Where(f => f.Id == id).Any();
        }

        /// <summary>
        /// Only raises FileDeleted; the queue and Current are left as they are.
        /// </summary>
        public void FileDelete(string id)
        {
            OnFileDeleted(id);
        }

        #region Private Methods

        /// <summary>
        /// Passes both callbacks to the repository. With an empty queue, Current becomes null,
        /// which lets the next DownloadFile call start at once.
        /// </summary>
        private void StartDownloading()
        {
            if (Downloads.Count > 0)
            {
                Current = Downloads[0];
                Downloads.Remove(Current);

                FileRepository.DownloadFileAsync(Current.URL, Current.Id, OnProgressChanged, OnFileDownloaded);
            }
            else
            {
                Current = null;
            }
        }

        /// <summary>
        /// The result goes back to the repository. It is true when the id is no longer Current or
        /// has a pending cancel flag. Example: if "a" is cancelled while "b" waits in the queue,
        /// CancelDownload makes "b" Current, so the next report for "a" returns true.
        /// </summary>
        private bool OnProgressChanged(string id, int percentage)
        {
            try
            {
                bool isCanceled = false;

                // Handle canceling by user
                if (Current == null || Current.Id != id)
                {
                    return true;
                }
                else if (_hashCancels.ContainsKey(id) && _hashCancels[id])
                {
                    // The flag is consumed and the queue advances here, because this transfer is
                    // being told to stop.
                    isCanceled = true;
                    _hashCancels[id] = false;

                    StartDownloading();
                }
                else if (ProgressChanged != null)
                {
                    ProgressChanged(this, new DownloadEventArgs() { Id = id, Percent = percentage });
                }

                return isCanceled;
            }
            catch(Exception err)
            {
                // Just handle exception
                ExceptionManager.ProcessException(err);
                // Exceptions from this method or from ProgressChanged subscribers are reported,
                // and the download continues because false is returned.
                return false;
            }
        }

        /// <summary>
        /// Completion callback. A failed result or a pending cancel is handled by result type; a
        /// success saves the file and reports it. Every branch except out-of-space ends by calling
        /// StartDownloading.
        /// </summary>
        private async void OnFileDownloaded(DownloadResult result, string id, string savedPath)
        {
            try
            {
                // Handle Error in download file or cancel
                if (result != DownloadResult.Success || (_hashCancels.ContainsKey(id) && _hashCancels[id]))
                {
                    // Out of space: the failed item and every queued item are reported as undone
                    // with Percent 0, the queue is emptied, and Current is cleared without
                    // starting anything.
                    if (result == DownloadResult.NoFreeSpace)
                    {
                        // Show warning message to user
                        ExceptionManager.ProcessWarning("There is not enough space available to download this message", null);

                        // Notify to views
                        if (FileDownloaded != null)
                        {
                            FileDownloaded(this, new DownloadEventArgs() { Id = id, Percent = 0 });
                        }

                        // Clear downloads queue
                        if (FileDownloaded != null)
                        {
                            // Undone downloaded files
                            foreach (var item in Downloads)
                            {
                                FileDownloaded(this, new DownloadEventArgs() { Id = item.Id, Percent = 0 });
                            }
                        }

                        // Clear models
                        Downloads.Clear();

                        Current = null;
                    }
                    else if (result == DownloadResult.Cancel)
                    {
                        // Disable canceling flag and call progress
                        if (_hashCancels.ContainsKey(id))
                        {
                            // Resetting the flag lets the same id be queued and downloaded again
                            // later.
                            _hashCancels[id] = false;
                        }

                        if (FileDownloaded != null)
                        {
                            FileDownloaded(this, new DownloadEventArgs() { Id = id, Percent = 0 });
                        }

                        // Check if current, we have to start next since onProgress is not called (returns before)
                        if (Current != null && Current.Id == id)
                        {
                            StartDownloading();
                        }
                    }
                    else if (result == DownloadResult.Exception || result == DownloadResult.NetworkError)
                    {
                        // The response depends on the network state. With a connection, only this
                        // item fails and the queue goes on. Without one, the whole queue and all
                        // cancel flags are dropped.
                        var networkConnection = DependencyService.Get<INetworkConnection>();
                        networkConnection.CheckNetworkConnection();

                        if (networkConnection.IsConnected)
                        {
                            ExceptionManager.ProcessException(new Exception("Message Error Downloading. "));

                            // Disable canceling flag and call progress
                            if (_hashCancels.ContainsKey(id))
                            {
                                _hashCancels[id] = false;
                            }

                            if (FileDownloaded != null)
                            {
                                FileDownloaded(this, new DownloadEventArgs() { Id = id, Percent = 0 });
                            }

                            // Check if current, we have to start next since onProgress is not called (returns before)
                            if (Current != null && Current.Id == id)
                            {
                                StartDownloading();
                            }
                        }
                        else
                        {
                            ExceptionManager.ProcessException(new Exception("Error Downloading. Please check your internet connection and try again."));

                            // Clear hashed cancels
                            _hashCancels.Clear();

                            // Notify to views
                            if (FileDownloaded != null)
                            {
                                FileDownloaded(this, new DownloadEventArgs() { Id = id, Percent = 0 });
                            }

                            // Clear downloads queue
                            if (FileDownloaded != null)
                            {
                                // Undone downloaded files
                                foreach (var item in Downloads)
                                {
                                    FileDownloaded(this, new DownloadEventArgs() { Id = item.Id, Percent = 0 });
                                }
                            }

                            // Clear models
                            Downloads.Clear();

                            // The queue was just emptied, so this only sets Current to null.
                            StartDownloading();
                        }
                    }
                }
                else
                {
                    // Path of the saved local copy; null means saving gave no path, and the file
                    // is then reported as undone with Percent 0.
                    var localPath = await AudioDataRepository.SaveAudioLocalData(id, savedPath);

                    // Notify to controls
                    if (FileDownloaded != null)
                    {
                        // On success, subscribers first get Percent 100 without a path, then a
                        // second event that either carries FilePath or resets Percent to 0.
                        FileDownloaded(this, new DownloadEventArgs() { Id = id, Percent = 100 });
                    }

                    if (localPath != null)
                    {
                        if (FileDownloaded != null)
                        {
                            FileDownloaded(this, new DownloadEventArgs() { Id = id, Percent = 100, FilePath = localPath });
                        }
                    }
                    else if (FileDownloaded != null)
                    {
                        FileDownloaded(this, new DownloadEventArgs() { Id = id, Percent = 0 });
                    }

					// Continue the Queue
                    StartDownloading();
                }
            }
            catch (DatabaseException dbErr)
            {
                // Database and file-system failures are reported and the queue moves on; these two
                // catch clauses handle no other exception types.
                ExceptionManager.ProcessException(new Exception("Database error occurred", dbErr));
                StartDownloading();
            }
            catch (FileSystemException fErr)
            {
                ExceptionManager.ProcessException(new Exception("Cannot save file. File System problem occurred", fErr));
                StartDownloading();
            }
        }

        /// <summary>
        /// The event carries only the id, with no percent or path.
        /// </summary>
        private void OnFileDeleted(string id)
        {
            if (FileDeleted != null)
            {
                FileDeleted(this, new DownloadEventArgs() { Id = id });
            }
        }
        #endregion
    }
}
