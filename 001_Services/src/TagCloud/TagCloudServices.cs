/*
 * Serves tag-cloud entries and stop-word lists by forwarding each call to one TagCloudRepository
 * made in the constructor. The read methods await the repository and return its sequences
 * unchanged. The two save methods block the caller until a removal and then an addition have both
 * finished, in that order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Entities.TagCloud;
using Repository.TagCloud;

namespace Services.TagCloud
{
    public class TagCloudServices
    {
        /// <summary>
        /// Created once per service instance and shared by every call, so all methods of one
        /// instance reach the repository through this same object.
        /// </summary>
        private readonly TagCloudRepository _tagCloudRepository;

        public TagCloudServices()
        {
            _tagCloudRepository = new TagCloudRepository();
        }

        public async Task<IEnumerable<Entities.TagCloud.TagCloud>> GetAll()
        {
            return await _tagCloudRepository.GetAll();
        }

        public async Task<IEnumerable<Entities.TagCloud.TagCloud>> GetActive()
        {
            return await _tagCloudRepository.GetActive();
        }

        public async Task<IEnumerable<Entities.TagCloud.TagCloud>> GetFiltered()
        {
            return await _tagCloudRepository.GetFiltered();
        }

        public async Task<IEnumerable<Entities.TagCloud.TagCloud>> GetFilteredActive()
        {
            return await _tagCloudRepository.GetFilteredActive();
        }

        /// <summary>
        /// top is passed on unchecked, so zero or negative values get whatever the repository does
        /// with them.
        /// </summary>
        public async Task<IEnumerable<Entities.TagCloud.TagCloud>> GetByTop(int top)
        {
            return await _tagCloudRepository.GetByTop(top);
        }

        /// <summary>
        /// Same as GetByTop(top), with the date also handed to the repository.
        /// </summary>
        public async Task<IEnumerable<Entities.TagCloud.TagCloud>> GetByTop(int top, DateTime date)
        {
            return await _tagCloudRepository.GetByTop(top, date);
        }

        public async Task<IEnumerable<StopWord>> GetStopWords()
        {
            return await _tagCloudRepository.GetStopWords();
        }

        public async Task<IEnumerable<TempStopWord>> GetTempStopWords(DateTime date)
        {
            return await _tagCloudRepository.GetTempStopWords(date);
        }

        /// <summary>
        /// Removes, then adds the stop words. The controller calls this without awaiting, so it
        /// waits here for both to finish, off the request's context; a failure throws to the
        /// caller.
        /// </summary>
        public void SaveStopWords(SaveStopWords saveStopWords)
        {
            Task.Run(async () =>
            {
                // If the removal throws, the addition is never run, and GetResult rethrows that
                // exception to the caller.
                await _tagCloudRepository.RemoveStopWords(saveStopWords.RemoveStopWord);
                await _tagCloudRepository.SaveStopWords(saveStopWords.AddStopWord);
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Same as SaveStopWords, for the stop words of one date.
        /// </summary>
        public void SaveTempStopWords(SaveTempStopWords saveTempStopWords)
        {
            Task.Run(async () =>
            {
                // The removal runs first here too; a failure there skips the addition.
                await _tagCloudRepository.RemoveTempStopWords(saveTempStopWords.RemoveTempStopWord);
                await _tagCloudRepository.SaveTempStopWords(saveTempStopWords.AddTempStopWord);
            }).GetAwaiter().GetResult();
        }
    }
}
