/*
 * Keeps a local database cache of language lists and audio file lists (Bible chapters and
 * messages) in step with the remote API, and records which audio files have been downloaded to the
 * device. The list methods read cached rows first and call ApiRepository only when the cache is
 * empty or older than the refresh interval, stamping the matching SettingsManager date after each
 * reload. A row counts as downloaded while its LocalStorageLocation is set: SaveAudioLocalData
 * sets it, RemoveItemLocalData clears it, and the list refresh keeps rows that carry it. Most
 * methods hand errors to ExceptionManager and return null or nothing instead of throwing.
 */
namespace Messenger.Core.Repositories
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Exceptions;
    using Models;

    using Data;

    #endregion

    /// <summary>
    /// All members are static and work through Connection.Database and the SettingsManager stamps,
    /// so the class holds no state of its own beyond one constant.
    /// </summary>
    public class AudioDataRepository
    {
        #region Constants

        /// <summary>
        /// Cache age limit in days, compared with TotalDays using strict greater-than: a list
        /// stamped 31 days ago reloads, one stamped exactly 30 days ago does not.
        /// </summary>
        private const double _CacheRefreshInterval = 30;

        #endregion

        #region Methods

        /// <summary>
        /// Blocking language lookup: returns the cached languages, reloading from the API when the
        /// cache is stale or empty, and returns null after reporting any failure.
        /// </summary>
        public static List<LanguageModel> ListLanguages()
        {
            try
            {
                var localData = Connection.Database.Table<LanguageModel>().ToList();

                // reload language list once the cache is older than the refresh interval
                DateTime? lastUpdate = SettingsManager.LastLanguageListUpdate;
                // Stays 0 when no stamp has been stored, so a missing stamp never counts as stale;
                // a populated cache with no stamp is not reloaded here unless it becomes empty.
                double cacheAgeInDays = 0;

                if (lastUpdate != null)
                {
                    cacheAgeInDays = DateTime.Today.Subtract(lastUpdate.Value).TotalDays;
                }

                List<LanguageModel> apiData = null;

                // A stale refresh only runs when rows already exist, since an empty cache is
                // fetched in the block below anyway. Example: stamp 40 days old and 12 cached
                // rows, so the API is called.
                if (cacheAgeInDays > _CacheRefreshInterval
                    && localData != null
                    && localData.Count() > 0)
                {
                    apiData = ApiRepository.ListLanguages();
                    // Old rows are dropped only when the API returns something; a null or empty
                    // reply leaves the stale cache in place and the stamp untouched, so the next
                    // call tries again.
                    if (apiData != null && apiData.Count > 0)
                    {
                        Connection.Database.DeleteAll<LanguageModel>();
                        // Emptying the list sends control into the store block below, which then
                        // saves apiData instead of fetching again.
                        localData.Clear();
                    }
                }

                if (localData == null || localData.Count() == 0)
                {
                    // Reuses the reply from the stale refresh when there is one, so the API is
                    // called at most once per call.
                    if (apiData != null && apiData.Count > 0)
                    {
                        localData = apiData;

                    }
                    else
                    {
                        localData = ApiRepository.ListLanguages();
                    }

                    Connection.Database.InsertAll(localData, true);
                    // The stamp is written only after the rows are stored, so the age counts from
                    // the last reload that got this far.
                    SettingsManager.LastLanguageListUpdate = DateTime.Today;
                }

                return localData;
            }
            catch (ApiException)
            {
                // Failures are reported and turned into a null return, so callers must check for
                // null rather than catch.
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.");
                return null;
            }
            catch (Exception)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.");
                return null;
            }
        }

        /// <summary>
        /// Same cache rules as ListLanguages, awaiting the API instead of blocking; isManual forces
        /// a reload of a populated cache whatever its age.
        /// </summary>
        public async static Task<List<LanguageModel>> ListLanguagesAsync(bool isManual = false)
        {
            try
            {
                var localData = Connection.Database.Table<LanguageModel>().ToList();

                // reload language list once the cache is older than the refresh interval
                DateTime? lastUpdate = SettingsManager.LastLanguageListUpdate;
                double cacheAgeInDays = 0;

                if (lastUpdate != null)
                {
                    cacheAgeInDays = DateTime.Today.Subtract(lastUpdate.Value).TotalDays;
                }

                List<LanguageModel> apiData = null;

                // isManual only widens the age test; the populated-cache condition still applies,
                // and an empty cache is fetched below either way.
                if ((cacheAgeInDays > _CacheRefreshInterval 
                    || isManual)
                    && localData != null
                    && localData.Count() > 0)
                {
                    apiData = await ApiRepository.ListLanguagesAsync();
                    if (apiData != null && apiData.Count > 0)
                    {
                        Connection.Database.DeleteAll<LanguageModel>();
                        localData.Clear();
                    }
                }

                if (localData == null || localData.Count() == 0)
                {
                    if (apiData != null && apiData.Count > 0)
                    {
                        localData = apiData;
                    }
                    else
                    {
                        localData = await ApiRepository.ListLanguagesAsync();
                    }

                    Connection.Database.InsertAll(localData, true);
                    SettingsManager.LastLanguageListUpdate = DateTime.Today;
                }

                return localData;
            }
            catch (ApiException apiEx)
            {
                // The caught exception is passed along with the message here, unlike in the
                // blocking version.
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", apiEx);
                return null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", ex);
                return null;
            }
        }

        /// <summary>
        /// Downloaded messages of one language: Message rows whose LocalStorageLocation is set,
        /// which is the mark SaveAudioLocalData leaves and RemoveItemLocalData clears.
        /// </summary>
        public static List<AudioFileModel> ListLocalMessages(string langId)
        {
            try
            {
                return Connection.Database.Table<AudioFileModel>()
                                            .Where(af => af.AudioType == AudioTypeEnum.Message)
                                            .Where(af => af.LocalStorageLocation != null)
                                            .Where(af => af.LanguageId == langId).ToList();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", ex);
                return null;
            }
        }

        /// <summary>
        /// Same filter across all languages, with the query run on a thread-pool task.
        /// </summary>
        public static Task<List<AudioFileModel>> ListLocalMessages()
        {
            try
            {
                return Task.Run(() => 
                    Connection.Database.Table<AudioFileModel>()
                                        .Where(af => af.AudioType == AudioTypeEnum.Message)
                                        .Where(af => af.LocalStorageLocation != null).ToList());
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", ex);
                return null;
            }
        }

        /// <summary>
        /// Cached list of one language's Bible chapters or messages, reloaded from the API when
        /// stale or empty, with download paths carried across the reload.
        /// </summary>
        public async static Task<List<AudioFileModel>> ListAudioFilesAsync(string languageId, AudioTypeEnum audioType)
        {
            try
            {
                var localData = Connection.Database.Table<AudioFileModel>()
                                                   .Where(af => af.LanguageId == languageId
                                                                && af.AudioType == audioType)
                                                   .ToList();

                // reload message/bible list once the cache is older than the refresh interval
                DateTime? lastUpdate = audioType == AudioTypeEnum.Bible? 
                    SettingsManager.LastBibleListUpdate : SettingsManager.LastMessageListUpdate;
                
                // The stamp is per audio type, not per language: reloading Bible files for one
                // language also resets the age of every other language's Bible list. Any type
                // other than Bible uses the message stamp.
                double cacheAgeInDays = 0;

                if (lastUpdate != null)
                {
                    cacheAgeInDays = DateTime.Today.Subtract(lastUpdate.Value).TotalDays;
                }

                List<AudioFileModel> apiData = null;

                // Unlike ListLanguagesAsync there is no manual override here; only age triggers a
                // refresh of a populated cache.
                if (cacheAgeInDays > _CacheRefreshInterval
                    && localData != null
                    && localData.Count() > 0)
                {
                    apiData = await ApiRepository.ListAudioFilesAsync(languageId, audioType);
                    if (apiData != null && apiData.Count > 0)
                    {
                        // Deletes only the rows for this language and type. Other languages and
                        // types stay cached. A downloaded file stays listed: its fresh row takes
                        // over the local storage location, and a row the reply no longer holds is
                        // kept until its download is removed.
                        foreach (var m in localData)
                        {
                            var fresh = apiData.FirstOrDefault(a => a.Id == m.Id);
                            if (fresh != null)
                            {
                                // The cached path is copied even when it is null, so for every
                                // matched row the reply's own value is replaced by the cached one.
                                fresh.LocalStorageLocation = m.LocalStorageLocation;
                            }
                            if (m.LocalStorageLocation == null)
                            {
                                Connection.Database.Delete(m);
                            }
                        }

                        // Only the in-memory list is emptied, not the kept rows, which sends
                        // control into the store block below with apiData.
                        localData.Clear();
                    }
                }

                if (localData == null || localData.Count() == 0)
                {
                    if (apiData != null && apiData.Count > 0)
                    {
                        localData = apiData;
                    }
                    else
                    {
                        localData = await ApiRepository.ListAudioFilesAsync(languageId, audioType);
                    }

                    foreach (var m in localData)
                    {
                        // Replacing rather than plainly inserting matters because rows kept above
                        // can share an Id with reply rows; the fresh row, now carrying the copied
                        // path, takes their place.
                        Connection.Database.InsertOrReplace(m);
                    }

                    // Writes the same per-type stamp that was read above.
                    if (audioType == AudioTypeEnum.Bible)
                    {
                        SettingsManager.LastBibleListUpdate = DateTime.Today;
                    }
                    else
                    {
                        SettingsManager.LastMessageListUpdate = DateTime.Today;
                    }
                }

                // After a refresh this is the reply itself, so kept rows missing from it stay
                // stored but only show up on a later call that reads the cache.
                return localData;
            }
            catch (ApiException apiEx)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", apiEx);
                return null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", ex);
                return null;
            }
        }

        /// <summary>
        /// Distinct books of one language's cached Bible chapters as (BookId, BookName) pairs, the
        /// name taken from the first row of each book. It reads only the cache, so it is empty
        /// until ListAudioFilesAsync has stored Bible rows, and with no catch here errors reach the
        /// caller.
        /// </summary>
        public static List<KeyValuePair<string, string>> ListBibleBooks(string languageId)
        {
            var audioFiles = Connection.Database.Table<AudioFileModel>().Where(af => af.LanguageId == languageId
                                                                && af.AudioType == AudioTypeEnum.Bible);

            if (audioFiles != null)
            {
                return audioFiles.GroupBy(af => af.BookId).Select(af => af.First()).
                    Select(af => new KeyValuePair<string, string>(af.BookId, af.BookName)).ToList();
            }
            return new List<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Single-book form of ListBibleBooks; when no chapter of that book is cached the result is
        /// the default pair, with null key and value.
        /// </summary>
        public static KeyValuePair<string, string> GetBibleBook(string languageId, string bookId)
        {
            var audioFiles = Connection.Database.Table<AudioFileModel>().Where(af => af.LanguageId == languageId
                                                                && af.AudioType == AudioTypeEnum.Bible
                                                                && af.BookId == bookId);

            if (audioFiles != null)
            {
                return audioFiles.GroupBy(af => af.BookId).Select(af => af.First()).
                    Select(af => new KeyValuePair<string, string>(af.BookId, af.BookName)).FirstOrDefault();
            }
            return default(KeyValuePair<string, string>);
        }

        /// <summary>
        /// All cached chapter rows of one book as the query returns them; empty when none are
        /// cached.
        /// </summary>
        public static List<AudioFileModel> ListBookChapters(string languageId, string bookId)
        {
            var audioFiles = Connection.Database.Table<AudioFileModel>().Where(af => af.LanguageId == languageId
                                                                && af.AudioType == AudioTypeEnum.Bible
                                                                && af.BookId == bookId);

            if (audioFiles != null)
            {
                return audioFiles.ToList();
            }
            return new List<AudioFileModel>();
        }

        /// <summary>
        /// Marks a download as removed: clears the row's path, saves the row, then asks
        /// FileRepository to delete the file at the old path. An unknown id does nothing.
        /// </summary>
        public static void RemoveItemLocalData(string id)
        {
            try
            {
                var model = Connection.Database.Table<AudioFileModel>()
                                               .Where(af => af.Id == id)
                                               .FirstOrDefault();
                if (model != null)
                {
                    // The path is read before it is cleared, since the file removal below still
                    // needs it after the row update.
                    string modelLocation = model.LocalStorageLocation;

                    // The row is kept with a null path, which drops it from ListLocalMessages and
                    // lets the next stale refresh in ListAudioFilesAsync delete it.
                    model.LocalStorageLocation = null;
                    Connection.Database.Update(model);

                    FileRepository.RemoveAudioAsync(modelLocation);
                }
            }
            catch (FileSystemException fileEx)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", fileEx);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", ex);
            }
        }

        /// <summary>
        /// Records a download on a Message row and returns the path it was given; Bible rows are
        /// never matched, and the path comes back even when no row matched.
        /// </summary>
        public static Task<string> SaveAudioLocalData(string id, string filePath)
        {
            return Task.Run(() =>
            {
                try
                {
                    var model = Connection.Database.Table<AudioFileModel>()
                                               .Where(af => af.Id == id
                                               && af.AudioType == AudioTypeEnum.Message)
                                               .FirstOrDefault();

                    // A null path leaves the row unchanged, and null is returned.
                    if (model != null && filePath != null)
                    {
                        model.LocalStorageLocation = filePath;
                        Connection.Database.Update(model);
                    }

                    return filePath;
                }
                catch (FileSystemException fileEx)
                {
                    ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", fileEx);
                    // Inside the task, failures become a null result rather than a faulted task.
                    return null;
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", ex);
                    return null;
                }
            });
        }

        /// <summary>
        /// Rows whose Id appears in ids; ids not in the cache are simply absent from the result,
        /// and repeated ids do not repeat rows.
        /// </summary>
        public static List<AudioFileModel> GetModelsByIds(List<string> ids)
        {
            try
            {
                return Connection.Database.Table<AudioFileModel>()
                                               .Where(af => ids.Contains(af.Id)).ToList();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", ex);
                return null;
            }
        }

        /// <summary>
        /// Null when no row has that id, as well as after a reported failure.
        /// </summary>
        public static AudioFileModel GetModelById(string id)
        {
            try
            {
                return Connection.Database.Table<AudioFileModel>()
                                               .Where(af => af.Id == id)
                                               .FirstOrDefault();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", ex);
                return null;
            }
        }

        /// <summary>
        /// Deletes every cached audio row but leaves languages, the SettingsManager stamps and
        /// files on disk alone; the next ListAudioFilesAsync call sees an empty cache and fetches
        /// whatever the stamp says.
        /// </summary>
        public static void ClearData()
        {
            try
            {
                Connection.Database.DeleteAll<AudioFileModel>();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again.", ex);
            }
        }

        #endregion
    }
}
