/*
 * Reads and maintains a tag cloud's per-word page-view data and the two stop-word lists that hide
 * words from it, using Dapper over a SQL Server connection from BaseRepository.ConnectionSQL. Each
 * method opens its own connection, runs one statement and disposes the connection afterwards, so
 * calls share no state. GetAll sums page views over every date, while GetByTop and GetFiltered
 * keep one date and drop words listed in StopWord (and, for GetByTop, in TempStopWord for that
 * date). The save and remove methods edit those lists, which changes what the filtered reads
 * return.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Entities.TagCloud;

namespace Repository.TagCloud
{
    public class TagCloudRepository
    {
        public async Task<IEnumerable<Entities.TagCloud.TagCloud>> GetAll()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                string sql = @"
                    SELECT  
	                    Word,
	                    SUM(PageViews) as PageViews
                    FROM TagCloud
                    GROUP BY Word
                    ORDER BY PageViews DESC";

                // Only Word and PageViews are selected, so other TagCloud properties keep their
                // defaults. Each word appears once, with page views summed over every date
                // regardless of Active. Dapper buffers rows by default, so the result is complete
                // before the connection is disposed.
                return await connection.QueryAsync<Entities.TagCloud.TagCloud>(sql);
            }
        }

        public async Task<IEnumerable<Entities.TagCloud.TagCloud>> GetActive()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                // Grouping by Word, Date and Active makes a word appear once per date rather than
                // once overall, so a word active on two dates yields two rows.
                string sql = @"
                    SELECT  Date,
                            Word,
                            SUM(PageViews) as PageViews,
                            Active
                    FROM TagCloud
                    WHERE Active = 1
                    GROUP BY Word, Date, Active
                    ORDER BY PageViews DESC";

                return await connection.QueryAsync<Entities.TagCloud.TagCloud>(sql);
            }
        }

        public async Task<IEnumerable<Entities.TagCloud.TagCloud>> GetByTop(int top)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                // top is interpolated as an int, so 0 returns no rows. The date used is the latest
                // Date among active rows. The last condition drops an eight-character numeric word
                // whose characters 5 to 8 equal the row's year: for a row in year 2020, '11112020'
                // is dropped and '11112019' is kept.
                string sql = $@"
                    SELECT TOP {top} Date,
                                     Word,
                                     SUM(PageViews) as PageViews,
                                     Active
                    FROM TagCloud tc
                    WHERE Date = (SELECT MAX(Date) FROM TagCloud WHERE Active = 1)
                          AND Word NOT IN (SELECT Word FROM TempStopWord WHERE Date = tc.Date)
                          AND Word NOT IN (SELECT Word FROM StopWord)
                          AND Active = 1
                          AND NOT (IsNumeric(Word) = 1 AND LEN(Word) = 8 AND SUBSTRING(Word,5,4) = CONVERT(varchar(4), Year(Date)))
                    GROUP BY Word, Date, Active
                    ORDER BY PageViews DESC";

                return await connection.QueryAsync<Entities.TagCloud.TagCloud>(sql);
            }
        }

        public async Task<IEnumerable<StopWord>> GetStopWords()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                string sql = @"
                    SELECT IdStopWord, Word 
                    FROM StopWord";

                // Returns the ids alongside the words, and RemoveStopWords needs those ids.
                return await connection.QueryAsync<StopWord>(sql);
            }
        }

        public async Task<IEnumerable<TempStopWord>> GetTempStopWords(System.DateTime date)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                // Only the day part of date is used, as a yyyy-MM-dd literal matching what
                // SaveTempStopWords writes.
                string sql = @"
                    SELECT IdTempStopWord, Word, Date
                    FROM TempStopWord
                    WHERE Date = '" + date.ToString("yyyy-MM-dd") + "'";

                return await connection.QueryAsync<TempStopWord>(sql);
            }
        }

        /// <summary>
        /// Applies the same filters as the other GetByTop, but to the given day instead of the
        /// latest active date; the time of day has no effect.
        /// </summary>
        public async Task<IEnumerable<Entities.TagCloud.TagCloud>> GetByTop(
            int top,
            System.DateTime date)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                string sql = $@"
                    SELECT TOP {top} Date,
                                     Word,
                                     SUM(PageViews) as PageViews,
                                     Active
                    FROM TagCloud tc
                    WHERE Date = '{date.ToString("yyyy-MM-dd")}'
                          AND Word NOT IN (SELECT Word FROM TempStopWord WHERE Date = tc.Date)
                          AND Word NOT IN (SELECT Word FROM StopWord)
                          AND Active = 1
                          AND NOT (IsNumeric(Word) = 1 AND LEN(Word) = 8 AND SUBSTRING(Word,5,4) = CONVERT(varchar(4), Year(Date)))
                    GROUP BY Word, Date, Active
                    ORDER BY PageViews DESC";

                return await connection.QueryAsync<Entities.TagCloud.TagCloud>(sql);
            }
        }

        /// <summary>
        /// Unlike GetByTop, it has no row limit and does not exclude TempStopWord entries.
        /// </summary>
        public async Task<IEnumerable<Entities.TagCloud.TagCloud>> GetFiltered()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                string sql = @"
                    SELECT  Date,
                            Word,
                            SUM(PageViews) as PageViews,
                            Active
                    FROM TagCloud
                    WHERE Date = (SELECT MAX(Date) FROM TagCloud WHERE Active = 1)
                          AND Word NOT IN (SELECT Word FROM StopWord)
                          AND Active = 1
                          AND NOT (IsNumeric(Word) = 1 AND LEN(Word) = 8 AND SUBSTRING(Word,5,4) = CONVERT(varchar(4), Year(Date)))
                    GROUP BY Word, Date, Active
                    ORDER BY PageViews DESC";

                return await connection.QueryAsync<Entities.TagCloud.TagCloud>(sql);
            }
        }

        /// <summary>
        /// The query text is the same as GetFiltered's, so both return the same rows.
        /// </summary>
        public async Task<IEnumerable<Entities.TagCloud.TagCloud>> GetFilteredActive()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                string sql = @"
                    SELECT  Date,
                            Word,
                            SUM(PageViews) as PageViews,
                            Active
                    FROM TagCloud
                    WHERE Date = (SELECT MAX(Date) FROM TagCloud WHERE Active = 1)
                          AND Word NOT IN (SELECT Word FROM StopWord)
                          AND Active = 1
                          AND NOT (IsNumeric(Word) = 1 AND LEN(Word) = 8 AND SUBSTRING(Word,5,4) = CONVERT(varchar(4), Year(Date)))
                    GROUP BY Word, Date, Active
                    ORDER BY PageViews DESC";

                return await connection.QueryAsync<Entities.TagCloud.TagCloud>(sql);
            }
        }

        public async Task SaveStopWords(IEnumerable<StopWord> add)
        {
            // Materialising once lets Any and Select share one enumeration. Empty input returns
            // without opening a connection.
            var list = add.ToList();

            if (list.Any())
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
                {
                    string sql = @"
                    INSERT INTO StopWord
                    VALUES (@Word)";

                    // Dapper runs the INSERT once per element. VALUES supplies only @Word, so no
                    // IdStopWord is sent and no new id is read back.
                    await connection.ExecuteAsync(sql, list.Select(x => new { x.Word }));
                }
            }
        }

        public async Task RemoveStopWords(IEnumerable<StopWord> remove)
        {
            var list = remove.ToList();

            if (list.Any())
            {
                var idStopWord = list.Select(x => x.IdStopWord);
                // Ids 3 and 7 become IN (3,7). A repeated id still deletes its row only once.
                var str = string.Join(",", idStopWord);

                using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
                {
                    string sql = $@"
                    DELETE FROM StopWord
                    WHERE IdStopWord IN ({str})";

                    await connection.ExecuteAsync(sql);
                }
            }
        }

        public async Task SaveTempStopWords(IEnumerable<TempStopWord> add)
        {
            var list = add.ToList();

            if (list.Any())
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
                {
                    string sql = @"
                    INSERT INTO TempStopWord
                    VALUES (@Word, @Date)";

                    // Date is sent as yyyy-MM-dd, dropping the time so the stored value matches
                    // the day comparisons in GetTempStopWords and GetByTop.
                    await connection.ExecuteAsync(sql, list.Select(row => new { row.Word, Date = row.Date.ToString("yyyy-MM-dd") }));
                }
            }
        }

        public async Task RemoveTempStopWords(IEnumerable<TempStopWord> remove)
        {
            var list = remove.ToList();

            if (list.Any())
            {
                var idStopWord = list.Select(x => x.IdTempStopWord);
                // Builds the IN list as RemoveStopWords does, from IdTempStopWord values.
                var str = string.Join(",", idStopWord);

                using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
                {
                    string sql = $@"
                    DELETE FROM TempStopWord
                    WHERE IdTempStopWord IN ({str})";

                    await connection.ExecuteAsync(sql);
                }
            }
        }
    }
}
