/*
 * Serves tag-cloud words and manages stop-word lists through one TagCloudServices instance. Each
 * read action awaits a service query and projects the entities into TagCloudVM. The projection
 * maps Word to Text and PageViews to Weight and leaves Link empty; only the top-N reads also copy
 * Date. The stop-word endpoints combine permanent and date-bound temporary lists when reading.
 * When writing, they split one posted view model into two save requests.
 */
using System;
using System.Linq;
using Quavomex = REST.Cysatix;
using Entities.TagCloud;
using Services.TagCloud;
using REST.MediaPlanner.ViewModels.TagCloud;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Http.Cors;
using System.Security.Claims;

namespace REST.MediaPlanner.Controllers.TagCloud
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class TagCloudController : ApiController
    {
        readonly TagCloudServices _tagCloudService;
        public TagCloudController()
        {
            _tagCloudService = new TagCloudServices();
        }

        [HttpGet]
        [Route("tagcloud/obter")]
        public async Task<IEnumerable<TagCloudVM>> Get()
        {
            var result = await _tagCloudService.GetAll();

            // Select is deferred, so the projection runs only when the serializer enumerates the
            // result.
            return result.Select(x => new TagCloudVM { Text = x.Word, Weight = x.PageViews, Link = string.Empty });
        }

        [HttpGet]
        [Route("tagcloud/obterativo")]
        public async Task<IEnumerable<TagCloudVM>> GetActive()
        {
            var result = await _tagCloudService.GetActive();

            return result.Select(x => new TagCloudVM { Text = x.Word, Weight = x.PageViews, Link = string.Empty });
        }

        [HttpGet]
        [Route("tagcloud/obterfiltrado")]
        public async Task<IEnumerable<TagCloudVM>> GetFiltered()
        {
            var result = await _tagCloudService.GetFiltered();

            return result.Select(x => new TagCloudVM { Text = x.Word, Weight = x.PageViews, Link = string.Empty });
        }

        [HttpGet]
        [Route("tagcloud/obterfiltradoativo")]
        public async Task<IEnumerable<TagCloudVM>> GetFilteredActive()
        {
            var result = await _tagCloudService.GetFilteredActive();

            return result.Select(x => new TagCloudVM { Text = x.Word, Weight = x.PageViews, Link = string.Empty });
        }

        [HttpGet]
        [Route("tagcloud/obtertop/{top}")]
        public async Task<IEnumerable<TagCloudVM>> GetTop(int top)
        {
            var result = await _tagCloudService.GetByTop(top);

            // Unlike the unfiltered reads, this one passes Date through so the client can tell
            // entries apart by day.
            return result.Select(x => new TagCloudVM { Text = x.Word, Weight = x.PageViews, Link = string.Empty, Date = x.Date });
        }

        [HttpGet]
        [Route("tagcloud/obterdata/{top}/{date}")]
        public async Task<IEnumerable<TagCloudVM>> GetByDate(int top, DateTime date)
        {
            var result = await _tagCloudService.GetByTop(top, date);

            // The service already receives the date, but the rows are filtered again against
            // date.Date, which is midnight. A row whose Date holds a time of day, such as 14:30,
            // does not compare equal and is dropped.
            return result.Where(b => b.Date == date.Date).Select(x => new TagCloudVM { Text = x.Word, Weight = x.PageViews, Link = string.Empty, Date = x.Date });
        }

        [HttpGet]
        [Route("tagcloud/stopwords/{date}")]
        public async Task<StopWordListVM> GetStopWords(DateTime date)
        {
            // Permanent stop words have no date, so the route's date only selects the temporary
            // list.
            var stopWord = await _tagCloudService.GetStopWords();
            var sw = stopWord.Select(x => new StopWordVM { Id = x.IdStopWord, Text = x.Word });

            var tempStopWord = await _tagCloudService.GetTempStopWords(date);
            var tsw = tempStopWord.Select(y => new TempStopWordVM { Id = y.IdTempStopWord, Text = y.Word, Date = y.Date });

            return new StopWordListVM { StopWord = sw, TempStopWord = tsw };
        }

        [HttpPost]
        [Route("tagcloud/stopwords")]
        public bool SaveStopWords([FromBody] SaveStopWordsVM viewmodel)
        {
            // New permanent stop words carry only their text, while removals also carry the id.
            // Select throws ArgumentNullException at once if any of the posted lists is null.
            var save1 = new Entities.TagCloud.SaveStopWords
            {
                AddStopWord = viewmodel.AddStopWord.Select(x => new StopWord
                {
                    Word = x.Text
                }),
                RemoveStopWord = viewmodel.RemoveStopWord.Select(x => new StopWord
                {
                    IdStopWord = x.Id,
                    Word = x.Text
                })
            };

            // Temporary removals are identified by id and text, and their Date is not copied.
            var save2 = new Entities.TagCloud.SaveTempStopWords
            {
                AddTempStopWord = viewmodel.AddTempStopWord.Select(x => new TempStopWord
                {
                    Word = x.Text,
                    Date = x.Date
                }),
                RemoveTempStopWord = viewmodel.RemoveTempStopWord.Select(x => new TempStopWord
                {
                    IdTempStopWord = x.Id,
                    Word = x.Text
                })
            };

            // Permanent changes are saved before temporary ones, and any exception from either
            // call propagates to the client.
            _tagCloudService.SaveStopWords(save1);
            _tagCloudService.SaveTempStopWords(save2);

            // True is returned whatever the two save calls report, as long as neither throws.
            return true;
        }
    }
}
