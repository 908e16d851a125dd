/*
 * Contract for a service client that lists languages, books, chapters, messages and audio files,
 * and registers a user. Languages can be listed synchronously or as a Task. Audio files are
 * fetched by language and AudioTypeEnum, or by file id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Messenger.Models;

namespace Messenger.Core
{
    public interface IApiClient
    {
        Task<List<LanguageModel>> ListLanguagesAsync();
        List<LanguageModel> ListLanguages();
        List<LookupModel> GetBooksList(string languageId);
        List<LookupModel> GetChaptersList(string languageId, string bookId);
        List<LookupModel> GetMessagesList();
        LookupModel GetBookById(string languageId, string bookId);
        Task<List<AudioFileModel>> ListAudioFilesAsync(string languageId, AudioTypeEnum audioType);
        void RegisterUser(string name, string email);
        AudioFileModel GetAudioFileById(string fileId);
    }
}
