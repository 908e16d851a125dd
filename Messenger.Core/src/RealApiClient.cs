/*
 * Fetches language and audio listings from a web API rooted at the URL given to the constructor,
 * and answers book, chapter and file lookups from the local audio data repository. Each network
 * method creates its own HttpClient over a NativeMessageHandler, appends an endpoint name and path
 * segments to the base URL, and deserializes the JSON body with Newtonsoft.Json. A non-success
 * status code is reported through ExceptionManager and becomes a null result. Audio listings are
 * then post-processed to fill in missing ids, plus book numbers for Bible audio or numbered track
 * names for messages.
 */
using ModernHttpClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Messenger.Core.Data;
using Messenger.Core.Repositories;
using Messenger.Localization;
using Messenger.Models;
using Newtonsoft.Json;

namespace Messenger.Core
{
    public class DownloadEventArgs
    {
        public string Id { get; set; }
        public int Percent { get; set; }
        public string FilePath { get; set; }
    }

    public class RealApiClient : IApiClient
    {
        /// <summary>
        /// Base address for every request; endpoint names are appended by plain concatenation, so
        /// it must already end with whatever separator the API needs, such as a trailing slash.
        /// </summary>
        string _ApiUrl { get; set; }
        public RealApiClient(string apiUrl)
        {
            this._ApiUrl = apiUrl;
        }

        public async Task<List<LanguageModel>> ListLanguagesAsync()
        {
            try
            {
                using var client = new HttpClient(new NativeMessageHandler());
                // Caps the buffered response body at 256000 bytes; a larger listing makes the
                // request fail instead of being truncated.
                client.MaxResponseContentBufferSize = 256000;

                string requestUri = string.Format("{0}{1}", _ApiUrl, "ListLanguages");

                using var response = await client.GetAsync(new Uri(requestUri));

                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<List<LanguageModel>>(json);
                    
                }
                else
                {
                    Core.Exceptions.ExceptionManager.ProcessException("We had an issue trying to get the Languages Available. Please try again later");
                    return null;
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, so network and JSON errors reach the caller, while a
                // non-success status only produces null.
                throw;
            }
        }
        public List<LanguageModel> ListLanguages()
        {
            try
            {
                using var client = new HttpClient(new NativeMessageHandler());
                client.MaxResponseContentBufferSize = 256000;

                string requestUri = string.Format("{0}{1}", _ApiUrl, "ListLanguages");

                // Blocks on the task, so a failed request surfaces here wrapped in an
                // AggregateException rather than as the inner exception.
                using var response = client.GetAsync(new Uri(requestUri)).Result;

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<LanguageModel>>(response.Content.ReadAsStringAsync().Result);

                }
                else
                {
                    Core.Exceptions.ExceptionManager.ProcessException("We had an issue trying to get the Languages Available. Please try again later");
                    return null;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<LookupModel> GetBooksList(string languageId)
        {
            return CreateBooks(languageId);
        }

        public List<LookupModel> GetChaptersList(string languageId, string bookId)
        {
            return CreateChaptersList(languageId, bookId);
        }


        public List<LookupModel> GetMessagesList()
        {
            throw new NotImplementedException();
        }

        class RegisterUserModel
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
        }

        public async void RegisterUser(string name, string email)
        {
            try
            {
                // A missing name or email ends the call quietly, before any request is made.
                if (String.IsNullOrEmpty(name) || String.IsNullOrEmpty(email))
                {
                    return;
                }

                RegisterUserModel user = new RegisterUserModel();

                using var client = new HttpClient(new NativeMessageHandler());
                client.MaxResponseContentBufferSize = 256000;

                string[] names = name.Split(' ');

                // Two or more words use the first and the last, so "Ann Marie Lee" gives "Ann" and
                // "Lee" and the middle word is dropped; a single word becomes the last name and
                // leaves FirstName null.
                if (names.Count() > 1)
                {
                    user.FirstName = names.First();
                    user.LastName = names.Last();
                }
                else
                {
                    user.LastName = name;
                }

                user.Email = email;

                var json = JsonConvert.SerializeObject(user);

                // The values travel as escaped path segments, not as a body; a null FirstName is
                // sent as an empty segment, giving ".../AddEmail//Cher/..." for a one-word name.
                string requestUri = string.Format("{0}{1}/{2}/{3}/{4}", _ApiUrl, "AddEmail", Uri.EscapeDataString(user.FirstName ?? ""), Uri.EscapeDataString(user.LastName), Uri.EscapeDataString(user.Email));

                using var response = await client.PostAsync(requestUri, null);

            }
            catch (Exception ex)
            {
                // Any failure, including the request itself, is only reported as a warning;
                // because the method is async void, callers cannot await it or observe its
                // outcome.
                Exceptions.ExceptionManager.ProcessWarning(ex.Message, this);
            }
        }


        public async Task<List<AudioFileModel>> ListAudioFilesAsync(string languageId, AudioTypeEnum audioType)
        {
            try
            {
                using var client = new HttpClient(new NativeMessageHandler());
                client.MaxResponseContentBufferSize = 256000;

                List<AudioFileModel> models = new List<AudioFileModel>();
                
                if (audioType == AudioTypeEnum.Bible)
                {
                    // The final path segment selects the list kind: "0" for Bible chapters,
                    // "1" for messages.
                    string requestUri = string.Format("{0}{1}/{2}/{3}", _ApiUrl, "ListAudio", languageId, "0");

                    using var response = await client.GetAsync(new Uri(requestUri));

                    if (response.IsSuccessStatusCode)
                    {
                        string json = await response.Content.ReadAsStringAsync();

                        models = JsonConvert.DeserializeObject<List<AudioFileModel>>(json);

                    }
                    else
                    {
                        Core.Exceptions.ExceptionManager.ProcessException("Unable to retrieve audio data from api");
                        return null;
                    }

                    // Book numbers start at 0 and go up by one each time BookName differs from the
                    // previous entry, ignoring case, so the list must arrive grouped by book:
                    // Genesis, Genesis, Exodus gives 0, 0, 1, while a book that reappears later
                    // gets a new number.
                    int bookNumber = 0;
                    string bookName = string.Empty;

                    foreach (AudioFileModel model in models)
                    {
                        // An entry with no id gets one joined from language, DamId, BookId and
                        // ChapterId with hyphens; for example "eng", "D1", "Gen", "1" gives
                        // "eng-D1-Gen-1".
                        if (string.IsNullOrEmpty(model.Id))
                        {
                            model.LanguageId = languageId;
                            model.Id = model.LanguageId + "-" + model.DamId + "-" + model.BookId + "-" + model.ChapterId;
                        }

                        // Seeds the comparison from the first entry so that it does not count as a
                        // book change.
                        if (string.IsNullOrEmpty(bookName))
                        {
                            bookName = model.BookName;
                        }

                        if (String.Compare(model.BookName, bookName, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            bookName = model.BookName;
                            bookNumber++;
                        }

                        model.BookNumber = bookNumber;
                    }
                }
                else
                {
                    // Audio Type in for Messages
                    string requestUri = string.Format("{0}{1}/{2}/{3}", _ApiUrl, "ListAudio", languageId, "1");

                    using var response = await client.GetAsync(new Uri(requestUri));

                    if (response.IsSuccessStatusCode)
                    {
                        string json = await response.Content.ReadAsStringAsync();

                        models = JsonConvert.DeserializeObject<List<AudioFileModel>>(json);

                    }
                    else
                    {
                        Core.Exceptions.ExceptionManager.ProcessException("Unable to retrieve audio data from api");
                        return null;
                    }

                    int AudioFileNum = 1;
					foreach(AudioFileModel model in models)
					{
						// Only a null id is replaced here, not an empty one, and the language and
						// MediaId are joined with no separator.
						if (model.Id == null)
						{
							model.LanguageId = languageId;
							model.Id = model.LanguageId + model.MediaId;
						}

						// Track names follow list order starting at 1, so the third message is
						// named with the localized Message text followed by " 3".
						model.TrackName = string.Format("{0} {1}", AppResources.Message, AudioFileNum.ToString());
						AudioFileNum++;
					}
                
                }

                return models;
            }
            catch 
            {
                // Any exception from either branch is reported and turned into a null result,
                // including a JSON body that deserializes to null and then fails in the loop.
                Core.Exceptions.ExceptionManager.ProcessException("Unable to retrieve audio data from api");
                return null;
            }
        }

        public LookupModel GetBookById(string languageId, string bookId)
        {
            // The repository result is read through Key and Value, which become the lookup's Id
            // and Name.
            var book = AudioDataRepository.GetBibleBook(languageId, bookId);

            LookupModel model = new LookupModel
            {
                Id = book.Key,
                Name = book.Value
            };

            return model;
        }

        public AudioFileModel GetAudioFileById(string fileId)
        {
            return AudioDataRepository.GetModelById(fileId);
        }

        private List<LookupModel> CreateBooks(string languageId)
        {
            List<KeyValuePair<string, string>> booksList = AudioDataRepository.ListBibleBooks(languageId);

			List<LookupModel> models = new List<LookupModel>();
            foreach (KeyValuePair<string, string> pair in booksList)
            {
                models.Add(new LookupModel {Id = pair.Key, Name = pair.Value});
            }

            return models;
        }

        private List<LookupModel> CreateChaptersList(string languageId, string bookId)
        {

	        // Each chapter lookup takes its Id from the audio file id and its display name from
	        // the ChapterId as stored.
	        List<AudioFileModel> chaptersList = AudioDataRepository.ListBookChapters(languageId, bookId);

			return chaptersList
				.Select(audioFileModel => new LookupModel { Id = audioFileModel.Id, Name = audioFileModel.ChapterId }).ToList();
        }
    }
}
