/*
 * Answers the IApiClient calls with literal sample data, apart from the two language lists, which
 * read the local LanguageModel table and fall back to three built-in entries when it is empty. The
 * class has no fields, so nothing carries from one call to the next and calls may come in any
 * order. Books, messages and chapters share one Id scheme: a two-digit prefix followed by one
 * fixed suffix. Ids from any of those lists can therefore be passed to GetBookById. Audio tracks
 * are built per call and then given Ids composed from their own fields, with one rule for the
 * Bible type and another for all other types.
 */
using System;
using System.Collections.Generic;
using Messenger.Core.Data;
using Messenger.Core.Exceptions;
using Messenger.Models;
using Xamarin.Forms;

namespace Messenger.Core
{
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Implements IApiClient with fixed sample data instead of calling a remote service. Only the
    /// language list reads from the local database; every other method builds its result in memory
    /// on each call.
    /// </summary>
    public class ProxyApiClient : IApiClient
    {
        /// <summary>
        /// Returns the same sample books for every language, because languageId is not used. A new
        /// list is built on each call, so callers may change it without affecting later calls.
        /// </summary>
        public List<LookupModel> GetBooksList(string languageId)
        {
            // CreateBooks runs again here, so two calls return separate lists and separate
            // LookupModel instances with equal contents. Because languageId never reaches
            // CreateBooks, a null or unknown language still yields all 25 books in the same order.
            return CreateBooks();
        }

        /// <summary>
        /// Returns 25 chapters whatever languageId and bookId are passed. The order and the Ids are
        /// the same on every call.
        /// </summary>
        public List<LookupModel> GetChaptersList(string languageId, string bookId)
        {
            // The list starts empty and the loop fills it in index order, so position i always
            // holds the chapter named i + 1. Neither argument is read, so a null bookId, or a book
            // Id that GetBookById would not find, still yields the full 25 chapters.
            var chapters = new List<LookupModel>();
            // The Id starts with the loop index padded to two digits, followed by a fixed suffix.
            // For example, i = 0 gives "00f0c1a1-..." and i = 24 gives "24f0c1a1-...". The Name is
            // one-based, so these two are named "1" and "25". Changing the loop bound to 100 or
            // more would give three-digit prefixes and Ids of a different length.
            for (int i = 0; i < 25; i++)
            {
                // Chapter Ids sit one place off from the book Ids. For example, i = 1 produces
                // "01f0c1a1-...", which is also the Id of book "aaa", yet this chapter is named
                // "2". Only the chapter with i = 0 has no matching book, and only book "25..." has
                // no matching chapter. A chapter Id passed to GetBookById therefore returns a
                // book, not null, for 24 of the 25 chapters.
                chapters.Add(new LookupModel
                {
                    Id = i.ToString("00") + "f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                    Name = (i + 1).ToString()
                });

            }

            // The list is created inside this call. A caller that sorts it, removes entries or
            // edits a Name does not change what the next call returns.
            return chapters;
        }

        /// <summary>
        /// Returns 25 fixed entries, built fresh on each call. Their Ids use the same
        /// two-digit-prefix pattern as the books from CreateBooks, so a message Id can match a book
        /// Id with the same number.
        /// </summary>
        public List<LookupModel> GetMessagesList()
        {
            // The entries pair the same Ids with the same Names as CreateBooks, except the
            // thirteenth. Its Name here is the short "some interesting Book", while the book list
            // uses a longer text. Matching messages to books by Id finds a book for every message,
            // but comparing Names fails for that one entry. The Name "lll" appears twice, under
            // prefixes "11" and "25", so Name alone does not pick out one entry.
            return new List<LookupModel>()
                        {
                            new LookupModel
                                {
                                    // The first entry uses prefix "01", not "00", so messages
                                    // number 01 to 25 like the books, while chapters number 00 to
                                    // 24. This same Id therefore also belongs to chapter "2" from
                                    // GetChaptersList and to book "aaa".
                                    Id = "01f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "aaa"
                                },
                            new LookupModel
                                {
                                    Id = "02f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "bbb"
                                },
                            new LookupModel
                                {
                                    Id = "03f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "ccc"
                                },
                            new LookupModel
                                {
                                    Id = "04f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "ddd"
                                },
                            new LookupModel
                                {
                                    Id = "05f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "eee"
                                },
                            new LookupModel
                                {
                                    Id = "06f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "fff"
                                },
                            new LookupModel
                                {
                                    Id = "07f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "ggg"
                                },
                            new LookupModel
                                {
                                    Id = "08f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "hhh"
                                },
                            new LookupModel
                                {
                                    Id = "09f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "jjj"
                                },
                            new LookupModel
                                {
                                    Id = "10f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "kkk"
                                },
                            new LookupModel
                                {
                                    Id = "11f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "lll"
                                },
                            new LookupModel
                                {
                                    Id = "12f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "mmm"
                                },
                            new LookupModel
                                {
                                    Id = "13f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "some interesting Book"
                                },
                            new LookupModel
                                {
                                    Id = "14f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "New Book"
                                },
                            new LookupModel
                                {
                                    Id = "15f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "222"
                                },
                            new LookupModel
                                {
                                    Id = "16f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "333"
                                },
                            new LookupModel
                                {
                                    Id = "17f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "444"
                                },
                            new LookupModel
                                {
                                    Id = "18f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "555"
                                },
                            new LookupModel
                                {
                                    Id = "19f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "666"
                                },
                            new LookupModel
                                {
                                    Id = "20f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "777"
                                },
                            new LookupModel
                                {
                                    Id = "21f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "888"
                                },
                            new LookupModel
                                {
                                    Id = "22f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "999"
                                },
                            new LookupModel
                                {
                                    Id = "23f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "000"
                                },
                            new LookupModel
                                {
                                    Id = "24f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "sss"
                                },
                            new LookupModel
                                {
                                    Id = "25f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "lll"
                                }
                        };
        }

        /// <summary>
        /// Same behaviour as ListLanguages, wrapped in a Task. The database read runs synchronously
        /// on the calling thread before the Task is returned.
        /// </summary>
        public async Task<List<LanguageModel>> ListLanguagesAsync()
        {
            // Reads every row of the local LanguageModel table. The result is used as-is whenever
            // it holds at least one row.
            List<LanguageModel> languages = Connection.Database.Table<LanguageModel>().ToList();
            // Falls back to three built-in languages only when the table read gives nothing. The
            // fallback list is returned but not stored, so the next call reads the table again.
            if (languages == null || languages.Count == 0)
            {
                // A new list is allocated rather than adding to the one the read returned. This
                // also covers the case where the read gave null and there is no list to add to.
                languages = new List<LanguageModel>();
                // The fallback Ids are fixed literals, so code that stores a chosen language by Id
                // keeps matching the same entry across calls while the table stays empty. Once
                // rows exist in the table, these Ids appear only if the stored rows happen to use
                // them too.
                languages.Add(new LanguageModel() { Id = "123-123-123", Code = "en", Name = "English" });
                // Entries are appended in order, so when the fallback is used index 0 is English,
                // index 1 is Afrikaans and index 2 is Spanish.
                languages.Add(new LanguageModel() { Id = "456-456-456", Code = "af", Name = "Afrikaans" });
                languages.Add(new LanguageModel() { Id = "789-789-789", Code = "es", Name = "Spanish" });
            }
            // The method is async and awaits nothing, so the list becomes the result of an already
            // completed Task. Any exception from the database read is stored in that Task and
            // surfaces when the caller awaits it, not at the call itself.
            return languages;
        }

        /// <summary>
        /// Synchronous twin of ListLanguagesAsync. Keep the fallback entries of both methods
        /// identical so that both paths show the same languages.
        /// </summary>
        public List<LanguageModel> ListLanguages()
        {
            // Reads every row of the local LanguageModel table. Any stored row replaces the
            // built-in list entirely.
            List<LanguageModel> languages = Connection.Database.Table<LanguageModel>().ToList();
            // An empty table gives Count 0 and takes the fallback, and the null check also sends a
            // null read into it. There is no try/catch around the read, so an exception from
            // Connection.Database reaches the caller straight from this call. The async version
            // holds it in the returned Task instead.
            if (languages == null || languages.Count == 0)
            {
                // The fallback models are created fresh on each call. A caller that edits Name or
                // Code on one result does not change what the next call returns.
                languages = new List<LanguageModel>();
                languages.Add(new LanguageModel() { Id = "123-123-123", Code = "en", Name = "English" });
                languages.Add(new LanguageModel() { Id = "456-456-456", Code = "af", Name = "Afrikaans" });
                languages.Add(new LanguageModel() { Id = "789-789-789", Code = "es", Name = "Spanish" });
            }
            // The caller gets either the stored rows, in the order the table read yields them, or
            // the three built-in entries. The two sets are never combined.
            return languages;
        }

        /// <summary>
        /// Builds sample tracks for the given language. The Bible type gets tracks with book and
        /// chapter data, and every other type gets media tracks. The input arguments are copied
        /// onto each track without being checked.
        /// </summary>
        public async Task<List<AudioFileModel>> ListAudioFilesAsync(string languageId, AudioTypeEnum audioType)
        {
            // The try covers both branches, so a failure while building either the Bible tracks or
            // the media tracks reaches the same catch and gives the same null result.
            try
            {


                // Both branches fill this one list, from empty, in the order the Add calls appear
                // below. Reordering the Add calls changes the order callers see, and every index
                // quoted below moves with it.
                var trackList = new List<AudioFileModel>();
                // The Bible branch returns from inside this block, so the media tracks added below
                // are only ever built for the other audio types.
                if (audioType == AudioTypeEnum.Bible)
                {

                    // Chapter tracks carry BookId, ChapterId and DamId, because the Id built after
                    // the list depends on those three values.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "Track 1",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "Matthew",
                                          ChapterId = "1",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://cloud.faithcomesbyhearing.com/mp3audiobibles2/ENGKJVN1DA/B01___01_Matthew_____ENGKJVN1DA.mp3"
                                      });
                    // Track 1 to Track 4 share DamId "ENGKJVN1DA" and BookId "Matt", so only
                    // ChapterId separates their composed Ids. For languageId "af" this entry
                    // becomes "af-ENGKJVN1DA-Matt-2", a different Id from the same chapter under
                    // another language.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "Track 2",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "Matthew",
                                          ChapterId = "2",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://cloud.faithcomesbyhearing.com/mp3audiobibles2/ENGKJVN1DA/B01___02_Matthew_____ENGKJVN1DA.mp3"
                                      });
                    // Track 3 sits at index 2. For languageId "es" its composed Id is
                    // "es-ENGKJVN1DA-Matt-3". The chapter number in the file name of its TrackUrl
                    // agrees with ChapterId "3".
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "Track 3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "Matthew",
                                          ChapterId = "3",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://cloud.faithcomesbyhearing.com/mp3audiobibles2/ENGKJVN1DA/B01___03_Matthew_____ENGKJVN1DA.mp3"
                                      });
                    // Track 4 is the last Matthew chapter, at index 3, so the episode entries that
                    // follow begin at index 4.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "Track 4",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "Matthew",
                                          ChapterId = "4",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://cloud.faithcomesbyhearing.com/mp3audiobibles2/ENGKJVN1DA/B01___04_Matthew_____ENGKJVN1DA.mp3"
                                      });

                    // These entries reuse the Bible fields but use the literal "ChapterId" as
                    // their chapter. Their built Id therefore ends in "-ChapterId" rather than a
                    // chapter number.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "176 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-176.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-176.mp3"
                                      });
                    // The 175 entry sits at index 5. It composes to the same Id as the 176 entry
                    // and every other episode entry in this branch, because all nineteen share
                    // LanguageId, DamId, BookId and ChapterId. For languageId "es" each of them
                    // gets "es-ENGKJVN1DA-Matt-ChapterId". Id alone therefore does not tell these
                    // nineteen apart; only TrackName and TrackUrl differ between them.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "175 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-175.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-175.mp3"
                                      });
                    // In this branch TrackName ends with the same address as TrackUrl. The
                    // media-branch entry with the same number carries only the title text.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "174 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-174.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-174.mp3"
                                      });
                    // BookName here is "BookName " with a trailing space, so an exact comparison
                    // with "BookName" without the space does not match.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "173 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-173.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-173.mp3"
                                      });
                    // The episode numbers fall by one per entry, from 176 at index 4 to 158 at
                    // index 22. The number in each TrackUrl file name agrees with the number that
                    // opens its TrackName.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "172 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-172.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-172.mp3"
                                      });
                    // AudioType is copied from the argument, which inside this branch can only be
                    // AudioTypeEnum.Bible. Every track returned from this branch therefore reports
                    // the Bible type.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "171 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-171.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-171.mp3"
                                      });
                    // LanguageId is copied from the argument on every entry, so a null languageId
                    // leaves LanguageId null on all 23 tracks of this branch.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "170 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-170.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-170.mp3"
                                      });
                    // This branch sets no MediaId, so its composed Ids draw on no Guid. They are
                    // the same on every call for the same language, unlike the media tracks
                    // further down.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "169 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-169.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-169.mp3"
                                      });
                    // Entries in this block differ only in TrackName and TrackUrl. A new entry of
                    // the same shape would receive the shared composed Id described above unless
                    // its ChapterId, BookId or DamId differs.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "168 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-168.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-168.mp3"
                                      });
                    // ChapterId holds the literal text "ChapterId", not a number. int.Parse on
                    // ChapterId succeeds for Track 1 to Track 4 but throws FormatException for
                    // these nineteen entries.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "167 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-167.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-167.mp3"
                                      });
                    // DamId and BookId match the Matthew chapters above, so filtering this list by
                    // BookId "Matt" keeps all 23 entries.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "166 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-166.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-166.mp3"
                                      });
                    // The block runs in descending episode order. Sorting these TrackNames as text
                    // gives ascending order because every number has three digits: "158" compares
                    // lower than "176".
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "165 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-165.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-165.mp3"
                                      });
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "164 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-164.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-164.mp3"
                                      });
                    // The loop that assigns Ids runs only after every Add. An entry added after
                    // that loop, inside this branch, would be returned without a composed Id.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "163 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-163.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-163.mp3"
                                      });
                    // An empty languageId and a null one produce the same composed Id, since both
                    // add nothing before the first "-". The two cases differ only in the
                    // LanguageId field itself.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "162 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-162.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-162.mp3"
                                      });
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "161 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-161.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-161.mp3"
                                      });
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "160 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-160.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-160.mp3"
                                      });
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "159 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-159.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-159.mp3"
                                      });
                    // The 158 entry is the last Add here, giving 23 tracks: four Matthew chapters
                    // and then nineteen episode entries. The foreach that follows only sets a
                    // property on each element and never adds to or removes from trackList. That
                    // is what lets it enumerate a lazy Where over the same list without an
                    // InvalidOperationException.
                    trackList.Add(new AudioFileModel()
                                      {
                                          TrackName = "158 Test InTouch Messanger for Windows Mobile by Telnotor in 2016 http://organ-audio.example/audio/Episode-158.mp3",
                                          AudioType = audioType,
                                          LanguageId = languageId,
                                          BookName = "BookName ",
                                          ChapterId = "ChapterId",
                                          BookId = "Matt",
                                          DamId = "ENGKJVN1DA",
                                          TrackUrl =
                                              @"http://organ-audio.example/audio/Episode-158.mp3"
                                      });

                    // Gives an Id only to tracks that have none, in the form
                    // LanguageId-DamId-BookId-ChapterId. For example, languageId "en" with Track 2
                    // gives "en-ENGKJVN1DA-Matt-2". Because the Id is composed from fields, the Id
                    // stays the same across calls for the same language. When languageId is null,
                    // string concatenation treats it as empty, so the Id starts with "-".
                    foreach (var track in trackList.Where(ba => string.IsNullOrEmpty(ba.Id)))
                        track.Id = track.LanguageId + "-" + track.DamId + "-" + track.BookId + "-" + track.ChapterId;
                    // Returns before the media tracks below are added.
                    return trackList;
                }
                // Each media track gets a new Guid as its MediaId on every call. Its Id, built
                // from that MediaId, therefore differs between calls even for the same language.
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "our_great_encourager",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl = @"http://cloud.faithcomesbyhearing.com/mp3audiobibles2/ENGKJVN1DA/B01___01_Matthew_____ENGKJVN1DA.mp3"
                                  });
                // The first three media entries have their own titles, and the episode titles
                // follow, for 22 tracks in all. The first two point at the same files as Bible
                // Track 1 and Track 2, but here they get Guid-based Ids instead of the composed
                // chapter form.
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "encouraging_one_another 2",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl = @"http://cloud.faithcomesbyhearing.com/mp3audiobibles2/ENGKJVN1DA/B01___02_Matthew_____ENGKJVN1DA.mp3"
                                  });
                // This entry points at a different address from the two before it. TrackUrl is
                // neither checked nor fetched here, so any string is passed through as written.
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "encouraging_ourselves",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl=
                                          @"http://music-samples.example/Music/Allegro%20from%20Duet%20in%20C%20Major.mp3"
                                  });

                // The episode block begins at index 3 in this branch, one place earlier than in
                // the Bible branch, because only three entries come before it here.
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "176 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-176.mp3"
                                  });
                // Every entry draws its own Guid for MediaId. A caller that stores a media track
                // Id and looks for it in a later call's result will not find it, while TrackUrl
                // stays the same between calls.
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "175 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-175.mp3"
                                  });
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "174 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-174.mp3"
                                  });
                // Media tracks set none of BookName, BookId, ChapterId or DamId. Those fields
                // carry whatever AudioFileModel starts with and play no part in the Id built
                // below.
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "173 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-173.mp3"
                                  });
                // TrackName here is the title alone, without the address that the Bible-branch
                // entry with the same number appends.
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "172 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-172.mp3"
                                  });
                // AudioType copies the argument, so every non-Bible value returns these same 22
                // tracks, each reporting the value that was passed.
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "171 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-171.mp3"
                                  });
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "170 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-170.mp3"
                                  });
                // An entry that already sets Id would keep it, because the loop at the end of this
                // branch only fills entries whose Id is null or empty.
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "169 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-169.mp3"
                                  });
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "168 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-168.mp3"
                                  });
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "167 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-167.mp3"
                                  });
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "166 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-166.mp3"
                                  });
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "165 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-165.mp3"
                                  });
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "164 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-164.mp3"
                                  });
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "163 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-163.mp3"
                                  });
                // The list is built by position, so inserting or removing an entry shifts the
                // index of every entry after it. The Ids do not depend on position, only on
                // LanguageId and MediaId.
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "162 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-162.mp3"
                                  });
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "161 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-161.mp3"
                                  });
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "160 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-160.mp3"
                                  });
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "159 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-159.mp3"
                                  });
                // The 158 entry, at index 21, is the last Add, so this branch returns 22 tracks.
                trackList.Add(new AudioFileModel()
                                  {
                                      TrackName = "158 Test InTouch Messanger for Windows Mobile by Telnotor in 2016",
                                      AudioType = audioType,
                                      LanguageId = languageId,
                                      MediaId = Guid.NewGuid().ToString(),
                                      TrackUrl =
                                          "http://organ-audio.example/audio/Episode-158.mp3"
                                  });

                    // Gives an Id only to tracks that have none, by joining LanguageId and MediaId
                    // with no separator. For example, "en" followed by a Guid gives "en" plus the
                    // 36 Guid characters. A null languageId leaves just the Guid.
                    foreach (var track in trackList.Where(ma=> string.IsNullOrEmpty(ma.Id))) 
                        track.Id = track.LanguageId + track.MediaId;
                // Unlike the Bible Ids, these put no separator between LanguageId and MediaId. The
                // language cannot be split off by a delimiter; only the known length of the
                // LanguageId marks where the Guid begins.
                return trackList;
            }
            catch (Exception ex)
            {
                // Any exception raised while building the list is reported through
                // ExceptionManager and not rethrown. The exception itself is not passed on, only
                // the fixed message.
                ExceptionManager.ProcessException("We had an Playing that message. Please try again later. " +
                                                      "If this continues please delete this file and download it again.");
                // Callers of this method get null after a failure, not an empty list, and must
                // check for it.
                return null;
            }

        }

        /// <summary>
        /// Returns the same chapter-one track for any fileId, null included. The result has an
        /// empty LanguageId and no Id set.
        /// </summary>
        public AudioFileModel GetAudioFileById(string fileId)
        {

            // Every field set here matches Track 1 from the Bible branch of ListAudioFilesAsync
            // except LanguageId, which is empty instead of the caller's value. No Id is assigned
            // here, so this object lacks the composed Id, such as "es-ENGKJVN1DA-Matt-1", that the
            // listed Track 1 receives. Matching it against listed tracks by Id therefore finds
            // nothing.
            return  new AudioFileModel()
                        {
                            TrackName = "Track 1",
                            AudioType = AudioTypeEnum.Bible,
                            LanguageId = "",
                            BookName = "Matthew",
                            ChapterId = "1",
                            BookId = "Matt",
                            DamId = "ENGKJVN1DA",
                            TrackUrl =
                                @"http://cloud.faithcomesbyhearing.com/mp3audiobibles2/ENGKJVN1DA/B01___01_Matthew_____ENGKJVN1DA.mp3"
                        };

        }

        /// <summary>
        /// Does nothing with the name or email. It returns without storing or sending them.
        /// </summary>
        public void RegisterUser(string name, string email)
        {

        }

        /// <summary>
        /// Looks up a book by exact, case-sensitive Id match, ignoring languageId. It returns null
        /// when no Id matches, including when bookId is null.
        /// </summary>
        public LookupModel GetBookById(string languageId, string bookId)
        {
            // CreateBooks builds a new list here, so each lookup allocates all 25 entries before
            // filtering.
            return CreateBooks().Where(r => r.Id == bookId).FirstOrDefault();
        }

        /// <summary>
        /// Builds the 25 sample books in a fixed order. The Ids repeat the two-digit-prefix pattern
        /// used for chapters and messages, and a new list is returned each call so callers do not
        /// share one instance.
        /// </summary>
        private List<LookupModel> CreateBooks()
        {
            // GetBooksList and GetBookById both call this, so an edit here changes the listing and
            // the lookup together. GetMessagesList keeps its own literal copy of the same entries,
            // and it needs the same edit to stay aligned.
            return new List<LookupModel>()
                        {
                            new LookupModel
                                {
                                    // For example, with bookId
                                    // "14f0c1a1-ffc3-4528-b773-1dbbc276f0ee", GetBookById passes
                                    // the first thirteen entries and returns "New Book". The same
                                    // digits written with upper-case hex letters match nothing and
                                    // give null.
                                    Id = "01f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "aaa"
                                },
                            new LookupModel
                                {
                                    Id = "02f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "bbb"
                                },
                            new LookupModel
                                {
                                    Id = "03f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "ccc"
                                },
                            new LookupModel
                                {
                                    Id = "04f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "ddd"
                                },
                            new LookupModel
                                {
                                    Id = "05f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "eee"
                                },
                            new LookupModel
                                {
                                    Id = "06f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "fff"
                                },
                            new LookupModel
                                {
                                    Id = "07f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "ggg"
                                },
                            new LookupModel
                                {
                                    Id = "08f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "hhh"
                                },
                            new LookupModel
                                {
                                    Id = "09f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "jjj"
                                },
                            new LookupModel
                                {
                                    Id = "10f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "kkk"
                                },
                            new LookupModel
                                {
                                    Id = "11f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "lll"
                                },
                            new LookupModel
                                {
                                    Id = "12f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "mmm"
                                },
                            new LookupModel
                                {
                                    Id = "13f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "some interesting Book some2 interesting2 Book2 some3 interesting Book "
                                },
                            new LookupModel
                                {
                                    Id = "14f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "New Book"
                                },
                            new LookupModel
                                {
                                    Id = "15f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "222"
                                },
                            new LookupModel
                                {
                                    Id = "16f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "333"
                                },
                            new LookupModel
                                {
                                    Id = "17f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "444"
                                },
                            new LookupModel
                                {
                                    Id = "18f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "555"
                                },
                            new LookupModel
                                {
                                    Id = "19f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "666"
                                },
                            new LookupModel
                                {
                                    Id = "20f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "777"
                                },
                            new LookupModel
                                {
                                    Id = "21f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "888"
                                },
                            new LookupModel
                                {
                                    Id = "22f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "999"
                                },
                            new LookupModel
                                {
                                    Id = "23f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "000"
                                },
                            new LookupModel
                                {
                                    Id = "24f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "sss"
                                },
                            new LookupModel
                                {
                                    Id = "25f0c1a1-ffc3-4528-b773-1dbbc276f0ee",
                                    Name = "lll"
                                }
                        };
        }
    }
}
