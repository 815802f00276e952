/*
 * Reads and writes word-order data in SQL Server through Dapper, mostly in the WORDS database,
 * with a few lookups in WEB and CYSATIX. Buyers ask for access through NewBuyer, and EditBuyer
 * grants or refuses it. An order then spreads across Order, WeeklyOrder, Word, StopWord,
 * Permission and Purchase rows, and each weekly insert or reprocess is followed by a call to
 * InsertPurchase for that week. The cancel and rollback methods undo these rows by order id, and
 * for words and stop words also by an exact batch timestamp. The metric queries build their WHERE
 * clauses from a WordsFilter through private helpers that quote values with
 * ConvertStringArrayToSQL.
 */
using Entities._Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Data.SqlClient;
using Dapper;
using Entities.Words;
using Entities;
using Repository.Common;

namespace Repository.Words
{
    /// <summary>
    /// Has no fields. Every method that touches the database opens and disposes its own connection
    /// from BaseRepository.ConnectionSQL, so calls share nothing but the database. Methods that
    /// call each other, such as InsertWeeklyOrder calling InsertPurchase, open a second connection.
    /// </summary>
    public class WordsRepository
    {
        #region Permission

        /// <summary>
        /// Returns the Permission column of the Buyer row for this company and user. FirstOrDefault
        /// gives false when no row matches.
        /// </summary>
        public async Task<bool> HasAuthorization(int idCompany, int idUser)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                try
                {
                    string sql = $@" SELECT [Permission]                                      
                                FROM [words].[dbo].[Buyer]
                                WHERE [IdCompany] = {idCompany}
                                      AND [IdUser] = {idUser}";
                    var ret = await connection.QueryAsync<bool>(sql);
                    return ret.FirstOrDefault();
                }
                catch (Exception E)
                {
                    // Any exception also gives false, so the caller gets the same answer for a
                    // query failure as for an unknown user.
                    return false;
                }
            }
        }

        /// <summary>
        /// Lists buyers, each with a readable PermissionDescription next to the raw Permission
        /// value. Returns null rather than an empty sequence when the query throws, so callers must
        /// check for null before enumerating.
        /// </summary>
        public async Task<IEnumerable<Buyer>> FetchBuyers(int idCompany)
        {
            string where = "";
            // idCompany chooses the filter. A negative value leaves the WHERE empty and returns
            // every buyer. Zero returns only requests whose Permission is still NULL, the pending
            // rows NewBuyer creates. A positive value returns that company's buyers whatever their
            // state.
            if (idCompany >= 0)
            {
                where = idCompany == 0 ? "WHERE [Permission] IS NULL" : $"WHERE [IdCompany] = {idCompany}";
            }

            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                try
                {
                    // The nested IIF maps Permission 1 and 0 to two fixed labels. NULL fails both
                    // comparisons and falls through to the third label, as does any other value.
                    string sql = $@" SELECT  
	                                   [IdCompany]
                                      ,[Company]
                                      ,[IdUser]
                                      ,[Username]
                                      ,[Email]
                                      ,[Permission]
                                      ,IIF([Permission] = 1,'PERMITIDA', IIF([Permission] = 0, 'RECUSADA', 'SOLICITADA')) AS [PermissionDescription]
                                      ,[DateRequest]
                                      ,[DatePermission]
                                FROM [words].[dbo].[Buyer]
                                {where}";
                    var ret = await connection.QueryAsync<Buyer>(sql);
                    return ret;
                }
                catch (Exception E)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Grants or refuses a buyer's request. It writes Permission as 1 or 0 and sets
        /// DatePermission to the local time, matching the row on both IdUser and IdCompany.
        /// Exceptions are not caught here and reach the caller. The buyer is returned even when no
        /// row matched.
        /// </summary>
        public async Task<Buyer> EditBuyer(Buyer buyer)
        {
            // Permission is a bool here, so this method can only grant or refuse. It cannot put a
            // row back into the pending NULL state that FetchBuyers(0) selects.
            char permission = buyer.Permission ? '1' : '0';

            // One DateTime is used for both the object and the SQL text, so the returned buyer
            // carries the same second that was written.
            DateTime now = DateTime.Now;
            buyer.DatePermission = now;

            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" UPDATE [dbo].[Buyer]
                    SET  [Permission] = {permission}
                        ,[DatePermission] = '{now.ToString("yyyy-MM-dd HH:mm:ss")}'
                     WHERE [IdUser] = {buyer.IdUser}
                           AND [IdCompany] = {buyer.IdCompany};";


                await connection.ExecuteAsync(sql);

                return buyer;
            }
        }

        #endregion

        /// <summary>
        /// Creates the Order row. IdOrder, Company, Buyer and Title go as Dapper parameters, while
        /// the numeric ids, the purchase time and the weekly flag are written into the SQL text.
        /// Title lands in the Description column. Returns false on any exception. RollBackNewOrder
        /// deletes this row together with the order's rows in the other tables.
        /// </summary>
        public async Task<bool> InsertOrder(WordsNewOrder wordsNewOrder)
        {
            // The bool becomes 1 or 0 so it can sit in the statement as a literal bit value.
            int isWeekly = wordsNewOrder.IsWeekly ? 1 : 0;

            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                // Dates in this class are rendered as yyyy-MM-dd HH:mm:ss, so every stored
                // timestamp loses its fraction of a second. Methods that later match a stored time
                // rebuild the same text from a DateTime.
                string sql = $@" INSERT INTO [dbo].[Order]
                            ([IdOrder]
			                ,[IdCompany]
			                ,[Company]
                            ,[IdBuyer]
			                ,[Buyer]
                            ,[Description]
                            ,[OrderDateTime]
                            ,[IsWeekly])
                     VALUES
                           (@IdOrder
                           ,{wordsNewOrder.IdCompany}
                           ,@Company
                           ,{wordsNewOrder.IdBuyer}
                           ,@Buyer
                           ,@Title
                           ,'{wordsNewOrder.PurchaseTime.ToString("yyyy-MM-dd HH:mm:ss")}'
                           ,{isWeekly});";
                try
                {
                    await connection.ExecuteAsync(sql, new { wordsNewOrder.IdOrder, wordsNewOrder.Company, wordsNewOrder.Buyer, wordsNewOrder.Title });
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Raises QttUpdate by one and sets LastUpdate to the purchase time and Description to the
        /// title. CheckConfirmationOrder compares QttUpdate with the number after '*' in a
        /// confirmation id, so each update changes which id confirms the order. CancelProcessOrder
        /// lowers the counter again.
        /// </summary>
        public async Task<bool> UpdateOrder(WordsNewOrder wordsNewOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" UPDATE [dbo].[Order]
                    SET  [QttUpdate] = [QttUpdate] + 1
                        ,[LastUpdate] = '{wordsNewOrder.PurchaseTime.ToString("yyyy-MM-dd HH:mm:ss")}'
                        ,[Description] = @Title
                    WHERE [IdOrder] = @IdOrder;";
                try
                {
                    await connection.ExecuteAsync(sql, new { wordsNewOrder.Title, wordsNewOrder.IdOrder });
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Does what UpdateOrder does, and also rewrites IsWeekly and clears RunLastUpdate, the
        /// flag that CancelProcessOrder sets to 1.
        /// </summary>
        public async Task<bool> UpdateCompletelyOrder(WordsNewOrder wordsNewOrder)
        {
            int isWeekly = wordsNewOrder.IsWeekly ? 1 : 0;

            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" UPDATE [dbo].[Order]
                    SET  [QttUpdate] = [QttUpdate] + 1
                        ,[LastUpdate] = '{wordsNewOrder.PurchaseTime.ToString("yyyy-MM-dd HH:mm:ss")}'
                        ,[Description] = @Title
                        ,[IsWeekly] = {isWeekly}
                        ,[RunLastUpdate] = 0
                     WHERE [IdOrder] = @IdOrder;";
                try
                {
                    await connection.ExecuteAsync(sql, new { wordsNewOrder.Title, wordsNewOrder.IdOrder });
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Raises QttUpdate and rewrites IsWeekly only. LastUpdate, Description and RunLastUpdate
        /// keep their values, but the confirmation id still changes because the counter moves.
        /// </summary>
        public async Task<bool> UpdateCompletelyOrderOnlyWeekly(WordsNewOrder wordsNewOrder)
        {
            int isWeekly = wordsNewOrder.IsWeekly ? 1 : 0;

            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" UPDATE [dbo].[Order]
                    SET  [QttUpdate] = [QttUpdate] + 1                        
                        ,[IsWeekly] = {isWeekly}
                     WHERE [IdOrder] = @IdOrder;";
                try
                {
                    await connection.ExecuteAsync(sql, new { wordsNewOrder.IdOrder });
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// For each Period in WeeksList, inserts a WeeklyOrder row under a new Guid with
        /// RunNextHour set to 1, then records a Purchase for that week. A failing week is skipped
        /// and the loop goes on. The method returns true whatever happened, so the result does not
        /// show how many weeks were stored.
        /// </summary>
        public async Task<bool> InsertWeeklyOrder(WordsNewOrder wordsNewOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                foreach (Period week in wordsNewOrder.WeeksList)
                {
                    // A fresh Guid per week is the link between the WeeklyOrder row and its
                    // Purchase row. It is handed to InsertPurchase as text.
                    Guid IdWeeklyOrder = Guid.NewGuid();

                    string sql = $@"INSERT INTO [dbo].[WeeklyOrder]
                                           ([IdOrder]
                                           ,[IdWeeklyOrder]
                                           ,[IdWeek]
                                           ,[StartPeriod]
                                           ,[EndPeriod]
                                           ,[Words]
                                           ,[StopWords]
                                           ,[RunNextHour])
                                     VALUES
                                           (@IdOrder
                                           ,'{IdWeeklyOrder}'
                                           ,{week.Week}
                                           ,'{week.Start.ToString("yyyy-MM-dd HH:mm:ss")}'
                                           ,'{week.End.ToString("yyyy-MM-dd HH:mm:ss")}'
                                           ,@Words
                                           ,@StopWords
                                           ,1)";
                    // Every week of the order gets the same comma-joined words and stop words. For
                    // WordsList {"a", "b"} the Words column holds "a,b". The joins run outside the
                    // try, so a null list throws to the caller.
                    var parameters = new { wordsNewOrder.IdOrder, Words = string.Join(",", wordsNewOrder.WordsList), StopWords = string.Join(",", wordsNewOrder.WordsRejectedList) };
                    try
                    {
                        await connection.ExecuteAsync(sql, parameters);
                        // InsertPurchase opens its own connection and returns false instead of
                        // throwing on a database error. Its result is not checked, so a failed
                        // purchase does not stop the loop.
                        await InsertPurchase(wordsNewOrder, IdWeeklyOrder.ToString());

                    }
                    catch (Exception E)
                    {

                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Lists one buyer's purchases in the month and year of filter.Period. Cancelled purchases
        /// and unconfirmed orders are left out. Each row is joined with its type name and its
        /// week's period, and both billed and unbilled rows are returned with a Billed column. Rows
        /// are dynamic, so the selected column names are what callers read.
        /// </summary>
        public async Task<IEnumerable<object>> PurchaseByBuyer(FilterPurchase filter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                // WordAmount is Amount divided by QttWords on each row: an Amount of 50 for 10
                // words gives 5. Both MONTH and YEAR are compared, so the same month of another
                // year is excluded.
                string sql = $@" SELECT 
	                        TP.PurchaseType
	                        ,P.DateTimePurchase
	                        ,WO.IdWeek
	                        ,WO.StartPeriod
	                        ,WO.EndPeriod
	                        ,P.[Description]
	                        ,P.Words
	                        ,P.QttWords
	                        ,(P.Amount/P.QttWords) AS WordAmount
	                        ,P.Amount
                            ,P.Billed
                    FROM Purchase P
                    INNER JOIN TypePurchase TP ON P.IdPurchaseType = TP.IdPurchaseType
                    INNER JOIN [Order] O ON P.IdOrder = O.IdOrder
                    INNER JOIN WeeklyOrder WO ON P.IdWeeklyOrder = WO.IdWeeklyOrder
                    WHERE 
	                    P.IdBuyer = {filter.IdBuyer}
                        AND P.IdPurchaseType <> {(int)PurchaseTypeEnum.Cancel}
                        AND O.Confirmation = 1
	                    AND MONTH(P.DateTimePurchase) = {filter.Period.Month} AND YEAR(P.DateTimePurchase) = {filter.Period.Year};";
                var ret = await connection.QueryAsync(sql);
                return ret;
            }
        }

        /// <summary>
        /// Calls RevenueCommon.GetValueUbc synchronously for the current local time. Nothing is
        /// awaited, so the returned task has already completed.
        /// </summary>
        public async Task<float> GetLastUbc()
        {
            return RevenueCommon.GetValueUbc(/*data atual*/ DateTime.Now,false);
        }

        /// <summary>
        /// Returns RevenueCommon.GetWordPrice for the current local time. It runs synchronously
        /// despite the async signature.
        /// </summary>
        public async Task<float> GetWordPrice()
        {
            return RevenueCommon.GetWordPrice(DateTime.Now);
        }

        /// <summary>
        /// Same report as PurchaseByBuyer, scoped to a company instead of a buyer, with each row's
        /// buyer name added. It keeps only billed purchases (Billed = 1), which is why it does not
        /// return the Billed column.
        /// </summary>
        public async Task<IEnumerable<object>> PurchaseByCompany(FilterPurchase filter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" SELECT   P.Buyer
                            ,TP.PurchaseType
	                        ,P.DateTimePurchase
	                        ,WO.IdWeek
	                        ,WO.StartPeriod
	                        ,WO.EndPeriod
	                        ,P.[Description]
	                        ,P.Words
	                        ,P.QttWords
	                        ,(P.Amount/P.QttWords) AS WordAmount
	                        ,P.Amount
                    FROM Purchase P
                    INNER JOIN TypePurchase TP ON P.IdPurchaseType = TP.IdPurchaseType
                    INNER JOIN [Order] O ON P.IdOrder = O.IdOrder
                    INNER JOIN WeeklyOrder WO ON P.IdWeeklyOrder = WO.IdWeeklyOrder
                    WHERE 
	                    P.IdCompany = {filter.IdCompany}
                        AND P.IdPurchaseType <> {(int)PurchaseTypeEnum.Cancel}
                        AND P.Billed = 1
                        AND O.Confirmation = 1
	                    AND MONTH(P.DateTimePurchase) = {filter.Period.Month} AND YEAR(P.DateTimePurchase) = {filter.Period.Year};";
                var ret = await connection.QueryAsync(sql);
                return ret;
            }
        }

        /// <summary>
        /// Totals billed, non-cancelled purchases of confirmed orders for the filter's month, with
        /// one row per IdCompany and Company. filter.IdCompany is not used, so every company
        /// appears. QttWeeks counts the purchase rows that have a weekly order id.
        /// </summary>
        public async Task<IEnumerable<object>> PurchaseConsolidateByCompany(FilterPurchase filter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                // WordAmount is the ratio of the totals, not an average of per-row prices. Rows of
                // 20 words for 100 and 60 words for 60 give 160/80 = 2, while their own prices, 5
                // and 1, average 3.
                string sql = $@" SELECT 	   
		                     P.IdCompany
	                        ,P.Company
		                    ,COUNT(IdWeeklyOrder) AS QttWeeks
	                        ,SUM(P.QttWords) AS QttWords
	                        ,(SUM(P.Amount)/SUM(P.QttWords)) AS WordAmount
	                        ,SUM(P.Amount) AS Amount
                    FROM Purchase P
                    INNER JOIN [Order] O ON P.IdOrder = O.IdOrder
                    WHERE 
                        P.IdPurchaseType <> {(int)PurchaseTypeEnum.Cancel}
	                    AND O.Confirmation = 1
                        AND P.Billed = 1
	                    AND MONTH(DateTimePurchase) = {filter.Period.Month} AND YEAR(DateTimePurchase) = {filter.Period.Year}
                    GROUP BY 
	                    P.IdCompany, P.Company;";
                var ret = await connection.QueryAsync(sql);
                return ret;
            }
        }

        /// <summary>
        /// Writes one Purchase row for one weekly order. PurchaseType, the purchase time, the buyer
        /// and company ids and AmountWeek go into the text; names, ids, title and joined words go
        /// as parameters. QttWords is the length of WordsList only, stop words are not counted, and
        /// Amount is the per-week amount.
        /// </summary>
        public async Task<bool> InsertPurchase(WordsNewOrder wordsNewOrder, string idWeeklyOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@"INSERT INTO [dbo].[Purchase]
                                           ([IdPurchaseType]
                                           ,[DateTimePurchase]
                                           ,[IdBuyer]
                                           ,[Buyer]
                                           ,[IdCompany]
                                           ,[Company]
                                           ,[IdOrder]
                                           ,[IdWeeklyOrder]
                                           ,[Description]
                                           ,[QttWords]
                                           ,[Words]
                                           ,[Amount])
                                     VALUES
                                           ({wordsNewOrder.PurchaseType}
                                           ,'{wordsNewOrder.PurchaseTime.ToString("yyyy-MM-dd HH:mm:ss")}'
                                           ,{wordsNewOrder.IdBuyer}
                                           ,@Buyer
                                           ,{wordsNewOrder.IdCompany}
                                           ,@Company
                                           ,@IdOrder
                                           ,@IdWeeklyOrder
                                           ,@Title
                                           ,{wordsNewOrder.WordsList.Length}
                                           ,@Words
                                           ,{wordsNewOrder.AmountWeek})";
                // WordsList.Length above and this join both run before the try. A null WordsList
                // therefore throws to the caller instead of returning false.
                var parameters = new { wordsNewOrder.Buyer, wordsNewOrder.Company, wordsNewOrder.IdOrder, IdWeeklyOrder = idWeeklyOrder, wordsNewOrder.Title, Words = string.Join(",", wordsNewOrder.WordsList) };
                try
                {
                    await connection.ExecuteAsync(sql, parameters);
                    return true;

                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Handles weeks newly added to an existing order. It inserts WeeklyOrder rows only for
        /// WeeklyOrderList entries without an IdWeeklyOrder, and records a New purchase for each.
        /// Unlike InsertWeeklyOrder, it does not set RunNextHour. Failures are skipped and the
        /// method always returns true.
        /// </summary>
        public async Task<bool> UpdateNewWeeklyOrder(WordsNewOrder wordsNewOrder)
        {
            // The change to PurchaseType stays on the caller's object. It must happen before the
            // loop because InsertPurchase reads PurchaseType from this same object.
            wordsNewOrder.PurchaseType = (int)PurchaseTypeEnum.New;

            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                // A null IdWeeklyOrder marks a week that has no database row yet.
                // UpdateReprocessWeeklyOrder takes the opposite filter, so running both methods
                // covers each entry of WeeklyOrderList once.
                IEnumerable<WeeklyOrder> list = wordsNewOrder.WeeklyOrderList.Where(x => x.IdWeeklyOrder == null);
                foreach (WeeklyOrder week in list)
                {
                    Guid IdWeeklyOrder = Guid.NewGuid();

                    string sql = $@"INSERT INTO [dbo].[WeeklyOrder]
                                           ([IdOrder]
                                           ,[IdWeeklyOrder]
                                           ,[IdWeek]
                                           ,[StartPeriod]
                                           ,[EndPeriod]
                                           ,[Words]
                                           ,[StopWords])
                                     VALUES
                                           (@IdOrder
                                           ,'{IdWeeklyOrder}'
                                           ,{week.IdWeek}
                                           ,'{week.StartPeriod.ToString("yyyy-MM-dd HH:mm:ss")}'
                                           ,'{week.EndPeriod.ToString("yyyy-MM-dd HH:mm:ss")}'
                                           ,@Words
                                           ,@StopWords)";
                    var parameters = new { wordsNewOrder.IdOrder, Words = string.Join(",", wordsNewOrder.WordsList), StopWords = string.Join(",", wordsNewOrder.WordsRejectedList) };
                    try
                    {
                        await connection.ExecuteAsync(sql, parameters);
                        await InsertPurchase(wordsNewOrder, IdWeeklyOrder.ToString());

                    }
                    catch (Exception E)
                    {

                    }
                }

            }
            return true;
        }

        /// <summary>
        /// For weeks that already exist, this overwrites Words and StopWords, sets RunReprocess to
        /// 1 and records an Update purchase against the existing week id. CancelProcessWeeklyOrder
        /// clears the RunReprocess flag again. Failures are skipped and the method always returns
        /// true.
        /// </summary>
        public async Task<bool> UpdateReprocessWeeklyOrder(WordsNewOrder wordsNewOrder)
        {
            // Set before the loop because InsertPurchase reads it. If UpdateNewWeeklyOrder later
            // runs on the same object, it switches the type back to New.
            wordsNewOrder.PurchaseType = (int)PurchaseTypeEnum.Update;


            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                // Only entries that already carry an IdWeeklyOrder are updated. Their existing id,
                // not a new Guid, goes to InsertPurchase.
                IEnumerable<WeeklyOrder> list = wordsNewOrder.WeeklyOrderList.Where(x => x.IdWeeklyOrder != null);
                foreach (WeeklyOrder week in list)
                {
                    string sql = $@"UPDATE [dbo].[WeeklyOrder]
                                     SET    [Words] = @Words
                                           ,[StopWords] = @StopWords
                                           ,[RunReprocess] = 1
                                     WHERE [idWeeklyOrder] = @IdWeeklyOrder;";
                    var parameters = new { Words = string.Join(",", wordsNewOrder.WordsList), StopWords = string.Join(",", wordsNewOrder.WordsRejectedList), week.IdWeeklyOrder };
                    try
                    {
                        await connection.ExecuteAsync(sql, parameters);
                        await InsertPurchase(wordsNewOrder, week.IdWeeklyOrder);
                    }
                    catch (Exception E)
                    {

                    }
                }
            }
            return true;
        }




        /// <summary>
        /// Returns true when any Buyer row exists for the user's company and id, whatever its
        /// Permission. A pending or refused request therefore counts too; HasAuthorization is the
        /// method that reads the Permission value itself. Errors give false.
        /// </summary>
        public async Task<bool> VerifyBuyer(User user)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@"SELECT [Permission]
                                    FROM [words].[dbo].[Buyer]
                                    WHERE
                                        [IdCompany] = {user.IdCompany}
                                        AND [IdUser] = {user.IdUsername}";
                try
                {
                    // Counts the returned rows rather than reading their values, because a pending
                    // row has a NULL Permission and should still count as existing.
                    int ret = (await connection.QueryAsync(sql)).Count();
                    if (ret > 0)
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Records an access request. Permission and DatePermission stay NULL and DateRequest is
        /// the local time, which puts the row in FetchBuyers(0) until EditBuyer resolves it.
        /// Nothing here checks for an existing row first; VerifyBuyer does that check. Errors give
        /// false.
        /// </summary>
        public async Task<bool> NewBuyer(User user)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" INSERT INTO [words].[dbo].[Buyer]
                                        ([IdCompany]
                                        ,[Company]
                                        ,[IdUser]
                                        ,[Username]
                                        ,[Email]
                                        ,[Permission]
                                        ,[DateRequest]
                                        ,[DatePermission])
                                VALUES
                                   ({user.IdCompany}
                                    ,@Company
                                    ,{user.IdUsername}
                                    ,@Username
                                    ,@Email
                                    ,NULL
                                    ,'{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}'
                                    ,NULL);";
                try
                {
                    await connection.ExecuteAsync(sql, new { user.Company, user.Username, user.Email });
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Inserts one Permission row for each user id in UsersList, under this order and company.
        /// Returns true when at least one insert succeeded. It returns false for an empty list or
        /// when every insert failed, and apart from that individual failures are ignored.
        /// </summary>
        public async Task<bool> InsertPermission(WordsNewOrder wordsNewOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                bool ret = false;
                // UsersList must not be null, because Length is read outside any try.
                for (int i = 0; i < wordsNewOrder.UsersList.Length; i++)
                {

                    string sql = $@" INSERT INTO [dbo].[Permission]
                                        ([IdOrder]
                                        ,[IdCompany]
                                        ,[IdUser])
                                     VALUES
                                           (@IdOrder
                                           ,{wordsNewOrder.IdCompany}
                                           ,{wordsNewOrder.UsersList[i]});";
                    try
                    {
                        await connection.ExecuteAsync(sql, new { wordsNewOrder.IdOrder });
                        ret = true;
                    }
                    catch (Exception E)
                    {
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Replaces an order's permissions: it deletes all of its Permission rows, then inserts
        /// UsersList again through InsertPermission on a second connection. An empty UsersList
        /// therefore clears the order's permissions and returns false, since InsertPermission
        /// reports false when nothing was inserted.
        /// </summary>
        public async Task<bool> UpdatePermission(WordsNewOrder wordsNewOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@"DELETE [dbo].[Permission] WHERE [idOrder] = @IdOrder";
                try
                {
                    await connection.ExecuteAsync(sql, new { wordsNewOrder.IdOrder });
                    return await InsertPermission(wordsNewOrder);
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Finds the newest LastUpdate across the order's Word and StopWord rows. Each batch of
        /// words or stop words shares one LastUpdate, so this value identifies the latest batch.
        /// WordsList, WordsRejectedList and the CancelProcess methods take such a value to select
        /// one batch. On an exception it returns the current local time.
        /// </summary>
        public async Task<DateTime> LastUpdateWordsAndStopWords(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                // UNION merges the two per-table maxima and the outer MAX keeps the later one. MAX
                // ignores the NULL produced by a table with no rows for the order.
                string sql = @"SELECT MAX([LastUpdate]) AS [LastUpdate]
                    FROM (
	                    SELECT MAX([LastUpdate]) AS [LastUpdate]
	                    FROM [words].[dbo].[Word]
	                    WHERE IdOrder = @IdOrder
	                    UNION
	                    SELECT MAX([LastUpdate]) AS [LastUpdate]
	                    FROM [words].[dbo].[StopWord]
	                    WHERE IdOrder = @IdOrder
                    ) AS T;";
                try
                {
                    DateTime ret = await connection.ExecuteScalarAsync<DateTime>(sql, new { IdOrder = idOrder });
                    return ret;
                }
                catch (Exception E)
                {
                    return DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Returns the words of one batch: the Word rows whose LastUpdate equals the given time at
        /// second precision. For example, InsertWord writes a PurchaseTime of 10:15:30.750 as
        /// 10:15:30. Passing that same DateTime here renders the same text and matches the batch.
        /// </summary>
        public async Task<string[]> WordsList(string idOrder, DateTime lastUpdate)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"SELECT 
                         [Word]
                        ,[LastUpdate]
                    FROM 
                        [words].[dbo].[Word]
                    WHERE 
                        [IdOrder] = @IdOrder
                        AND [LastUpdate] = '" + lastUpdate.ToString("yyyy-MM-dd HH:mm:ss") + @"';";
                // Rows map to Entities.Words.Words and only Word is kept. The selected LastUpdate
                // column is read and then dropped.
                var ret = (await connection.QueryAsync<Entities.Words.Words>(sql, new { IdOrder = idOrder })).Select(s => s.Word);

                return ret.ToArray();
            }
        }

        /// <summary>
        /// Same batch lookup as WordsList, run against StopWord and returning the StopWord column.
        /// </summary>
        public async Task<string[]> WordsRejectedList(string idOrder, DateTime lastUpdate)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"SELECT 
                                 [StopWord]
                                ,[LastUpdate]
                            FROM 
                                [words].[dbo].[StopWord]
                            WHERE 
                                [IdOrder] = @IdOrder
                                AND [LastUpdate] = '" + lastUpdate.ToString("yyyy-MM-dd HH:mm:ss") + @"';";
                var ret = (await connection.QueryAsync<StopWords>(sql, new { IdOrder = idOrder })).Select(s => s.StopWord);

                return ret.ToArray();
            }
        }

        /// <summary>
        /// Builds the selectable weeks, newest first. The range runs from the week containing a
        /// fixed start date to the week containing today, but never starts earlier than one year
        /// before the end of the current week. It steps seven days at a time and asks
        /// GetPeriodOfWeek for the period of each step.
        /// </summary>
        public IEnumerable<Period> WeekList()
        {
            DateTime startDate = new DateTime(2017, 06, 01).GetPeriodOfWeek().Start;
            DateTime endDate = DateTime.Now.GetPeriodOfWeek().End;

            // With current week end E, the limit is E minus one year. When the loop starts there,
            // it steps to E in 52 or 53 seven-day steps, giving about 53 periods.
            DateTime limit = endDate.AddYears(-1);

            // The clamped start is the limit itself, which need not fall on the first day of a
            // week. Each step is still normalised through GetPeriodOfWeek before it is added.
            if (startDate.Date < limit.Date)
            {
                startDate = limit;
            }

            List<Period> list = new List<Period>();

            // Compares dates without time, so a step that lands on the last day of the current
            // week is still included.
            for (DateTime dt = startDate; dt.Date <= endDate; dt = dt.AddDays(7))
            {
                list.Add(dt.GetPeriodOfWeek());
            }
            return list.OrderByDescending(o => o.Start);
        }

        /// <summary>
        /// Returns the order's weekly rows with their run state (Executed, RunReprocess,
        /// RunStartDateTime) but without words. WeeklyOrderList returns the fuller set of columns.
        /// </summary>
        public async Task<IEnumerable<WeeklyOrder>> GetWeeklyOrders(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @" SELECT 
                          [IdWeeklyOrder]
                         ,[IdWeek]
                         ,[StartPeriod]
                         ,[EndPeriod]
                         ,[Executed]
                         ,[RunReprocess]
                         ,[RunStartDateTime]
                    FROM
                        [words].[dbo].[WeeklyOrder]
                    WHERE
                        [IdOrder] = @IdOrder";
                var ret = await connection.QueryAsync<WeeklyOrder>(sql, new { IdOrder = idOrder });
                return ret;
            }

        }

        /// <summary>
        /// Returns the user ids granted on the order, as written by InsertPermission. An order with
        /// no Permission rows gives an empty array.
        /// </summary>
        public async Task<int[]> UsersList(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @" SELECT [IdUser]
                    FROM [words].[dbo].[Permission]
                    WHERE [IdOrder] = @IdOrder;";

                var ret = await connection.QueryAsync<int>(sql, new { IdOrder = idOrder });

                return ret.ToArray();
            }
        }

        /// <summary>
        /// Inserts each rejected word as its own StopWord row stamped with PurchaseTime. That
        /// timestamp becomes the batch key read by WordsRejectedList and removed by
        /// CancelProcessStopWord. Returns true if any row was written, and false for an empty list
        /// or when every insert failed.
        /// </summary>
        public async Task<bool> InsertStopWord(WordsNewOrder wordsNewOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                bool ret = false;
                for (int i = 0; i < wordsNewOrder.WordsRejectedList.Length; i++)
                {
                    string sql = $@" INSERT INTO [dbo].[StopWord]
                                        ([IdOrder]                                        
                                        ,[StopWord]
                                        ,[LastUpdate])
                                     VALUES
                                           (@IdOrder
                                           ,@StopWord
                                           ,'{wordsNewOrder.PurchaseTime.ToString("yyyy-MM-dd HH:mm:ss")}');";
                    try
                    {
                        // Each word goes as a parameter. A duplicate word in the list produces a
                        // second row with the same timestamp unless the table rejects it, and a
                        // rejected insert is skipped.
                        await connection.ExecuteAsync(sql, new { wordsNewOrder.IdOrder, StopWord = wordsNewOrder.WordsRejectedList[i] });
                        ret = true;
                    }
                    catch (Exception E)
                    {
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Deletes only the StopWord batch whose LastUpdate equals this time to the second, so
        /// older batches stay. Returns true even when no row matched.
        /// </summary>
        public async Task<bool> CancelProcessStopWord(string idOrder, DateTime lastUpdate)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"DELETE 
                                        [dbo].[StopWord] 
                                    WHERE 
                                        [idOrder] = @IdOrder
                                        AND [LastUpdate] = '" + lastUpdate.ToString("yyyy-MM-dd HH:mm:ss") + @"'";
                try
                {
                    await connection.ExecuteAsync(sql, new { IdOrder = idOrder });
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Inserts each word as its own Word row stamped with PurchaseTime. That stamp is the key
        /// WordsList and CancelProcessWord use for the batch. Returns true if any row was written,
        /// and false for an empty list or when every insert failed.
        /// </summary>
        public async Task<bool> InsertWord(WordsNewOrder wordsNewOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                bool ret = false;
                for (int i = 0; i < wordsNewOrder.WordsList.Length; i++)
                {
                    string sql = $@" INSERT INTO [dbo].[Word]
                                        ([IdOrder]                                        
                                        ,[Word]
                                        ,[LastUpdate])
                                     VALUES
                                            (@IdOrder
                                            ,@Word
                                            ,'{wordsNewOrder.PurchaseTime.ToString("yyyy-MM-dd HH:mm:ss")}');";
                    try
                    {
                        await connection.ExecuteAsync(sql, new { wordsNewOrder.IdOrder, Word = wordsNewOrder.WordsList[i] });
                        ret = true;
                    }
                    catch (Exception E)
                    {
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Deletes only the Word batch with exactly this LastUpdate. Returns true even when nothing
        /// matched.
        /// </summary>
        public async Task<bool> CancelProcessWord(string idOrder, DateTime lastUpdate)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"DELETE 
                                        [dbo].[Word] 
                                    WHERE 
                                        [idOrder] = @IdOrder
                                        AND [LastUpdate] = '" + lastUpdate.ToString("yyyy-MM-dd HH:mm:ss") + @"'";
                try
                {
                    await connection.ExecuteAsync(sql, new { IdOrder = idOrder });
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Checks a confirmation id of the form IdOrder*QttUpdate, split at the first '*'. For
        /// example, "abc*3" checks order "abc" at update count "3". Returns true only when the
        /// order exists for this buyer with that same count and is not yet confirmed. An id issued
        /// before a later update, or an already confirmed order, gives false.
        /// </summary>
        public async Task<bool> CheckConfirmationOrder(int idUser, string idConfirmation)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" SELECT [Confirmation]
                    FROM [dbo].[Order]
                    WHERE [IdOrder] = @IdOrder
                    AND [IdBuyer] = {idUser}
                    AND [QttUpdate] = @QttUpdate;";
                // Without a '*', IndexOf returns -1 and Substring(0, -1) throws
                // ArgumentOutOfRangeException. This method does not catch it.
                var parameters = new { IdOrder = idConfirmation.Substring(0, idConfirmation.IndexOf('*')), QttUpdate = idConfirmation.Substring(idConfirmation.IndexOf('*') + 1) };

                IEnumerable<bool> ret = await connection.QueryAsync<bool>(sql, parameters);

                // Any() separates a missing row from a row whose Confirmation is false.
                // FirstOrDefault alone would return false in both cases.
                if (ret.Any() && !ret.FirstOrDefault())
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sets Confirmation to 1, the flag the purchase reports require, then moves
        /// DateTimePurchase of all the order's purchases to now. Because the reports filter by the
        /// month of DateTimePurchase, the purchases then count in the month of confirmation. The
        /// result of UpdateDateTimePurchase is not checked.
        /// </summary>
        public async Task<bool> ConfirmationOrder(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"UPDATE [dbo].[Order] SET [Confirmation] = 1 WHERE [idOrder] = @IdOrder;";
                try
                {
                    await connection.ExecuteAsync(sql, new { IdOrder = idOrder });
                    await UpdateDateTimePurchase(idOrder);
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Overwrites DateTimePurchase on every Purchase row of the order, whatever its type or
        /// billing state. The value is the local time to the second.
        /// </summary>
        public async Task<bool> UpdateDateTimePurchase(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"UPDATE [dbo].[Purchase] SET [DateTimePurchase] = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"' WHERE [idOrder] = @IdOrder;";
                try
                {
                    await connection.ExecuteAsync(sql, new { IdOrder = idOrder });
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reverses one QttUpdate increment, stamps LastUpdate with now and sets RunLastUpdate to
        /// 1. For example, if UpdateOrder moved QttUpdate from 2 to 3, this brings it back to 2,
        /// and a confirmation id ending in *2 matches again.
        /// </summary>
        public async Task<bool> CancelProcessOrder(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"UPDATE [dbo].[Order] 
                                    SET  [QttUpdate] = [QttUpdate] - 1
                                        ,[LastUpdate] = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"'
                                        ,[RunLastUpdate] = 1
                                    WHERE [idOrder] = @IdOrder;";
                try
                {
                    await connection.ExecuteAsync(sql, new { IdOrder = idOrder });
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Counts the order's rows that have a non-null LastUpdate. ExecuteScalarAsync&lt;bool&gt;
        /// converts the count, so 0 gives false and any nonzero count gives true. Errors also give
        /// false.
        /// </summary>
        public async Task<bool> CanCancelProcessOrder(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"SELECT COUNT(*)
                                    FROM [dbo].[Order]                                    
                                    WHERE 
                                        [idOrder] = @IdOrder
	                                    AND LastUpdate IS NOT NULL";
                try
                {
                    return await connection.ExecuteScalarAsync<bool>(sql, new { IdOrder = idOrder });
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Removes weeks of the order that never started running, meaning RunStartDateTime is NULL;
        /// that includes existing weeks only flagged for reprocess. Weeks already started are kept
        /// and only lose the RunReprocess flag set by UpdateReprocessWeeklyOrder.
        /// </summary>
        public async Task<bool> CancelProcessWeeklyOrder(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"DELETE [dbo].[WeeklyOrder]                                    
                                    WHERE 
                                        [idOrder] = @IdOrder
                                        AND [RunStartDateTime] IS NULL;";
                string sql2 = @"UPDATE [dbo].[WeeklyOrder] 
                                    SET  [RunReprocess] = 0
                                    WHERE 
                                        [idOrder] = @IdOrder
                                        AND [RunReprocess] = 1;";
                try
                {
                    // The two statements share one connection but run as separate commands. If the
                    // second fails, the deletes from the first stay and the method returns false.
                    await connection.ExecuteAsync(sql, new { IdOrder = idOrder });
                    await connection.ExecuteAsync(sql2, new { IdOrder = idOrder });
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Switches the order's purchases to Cancel only when they are unbilled and dated today by
        /// the server's calendar date. The reports exclude Cancel, so those purchases drop out.
        /// Billed purchases and purchases from earlier days are left as they are.
        /// </summary>
        public async Task<bool> CancelPurchaseOrder(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@"UPDATE [dbo].[Purchase] 
                                    SET  [IdPurchaseType] = {(int)PurchaseTypeEnum.Cancel}
                                        ,[LastUpdate] = '{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}'
                                    WHERE 
                                        [idOrder] = @IdOrder
                                        AND Billed = 0
                                        AND CONVERT(DATE,[DateTimePurchase]) = '{DateTime.Now.ToString("yyyy-MM-dd")}';";
                try
                {
                    await connection.ExecuteAsync(sql, new { IdOrder = idOrder });
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Sets the Cancel flag and LastUpdate on the order row only. Weekly rows, words,
        /// permissions and purchases are not touched here.
        /// </summary>
        public async Task<bool> CancelOrder(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"UPDATE [dbo].[Order] 
                                    SET  [Cancel] = 1
                                        ,[LastUpdate] = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"' 
                                    WHERE [idOrder] = @IdOrder;";
                try
                {
                    await connection.ExecuteAsync(sql, new { IdOrder = idOrder });
                    return true;
                }
                catch (Exception E)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Deletes every row of the order from six tables in turn. Each delete has its own try, so
        /// a table that fails does not stop the rest. It runs synchronously and reports nothing, so
        /// callers cannot tell which deletes took effect.
        /// </summary>
        public void RollBackNewOrder(Guid idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = string.Empty;

                string[] tables = new string[] { "Order", "WeeklyOrder", "Permission", "StopWord", "Word", "Purchase" };

                for (int i = 0; i < tables.Count(); i++)
                {
                    try
                    {
                        // The Guid is embedded between quotes. Its default string form contains
                        // only hexadecimal digits and hyphens.
                        sql = $"DELETE [dbo].[{tables[i]}] WHERE [idOrder] = '{idOrder}';";
                        connection.Execute(sql);
                    }
                    catch (Exception E)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Returns the first Order row with this id, or null when none exists or the query throws.
        /// </summary>
        public async Task<WordsOrder> FetchOrder(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" SELECT [Id]
                          ,[IdOrder]
                          ,[IdBuyer]
                          ,[Description]
                          ,[OrderDateTime]
                          ,[IsWeekly]
                          ,[Cancel]
                          ,[QttUpdate]
                          ,[LastUpdate]
                          ,[Confirmation]
                    FROM [words].[dbo].[Order]
                    WHERE
	                    [IdOrder] = @IdOrder";

                try
                {
                    var ret = await connection.QueryAsync<WordsOrder>(sql, new { IdOrder = idOrder });
                    return ret.FirstOrDefault();
                }
                catch (Exception E)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the id and description of orders whose IdRequester equals the given value, as
        /// dynamic rows, or null when the query throws.
        /// </summary>
        public async Task<IEnumerable<object>> OrderListAntigo(int idBuyer)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" SELECT 
	                       O.[IdOrder]
                          ,O.[Description]
                    FROM [words].[dbo].[Order] O
                    WHERE
	                    O.[IdRequester] = {idBuyer}";
                try
                {
                    var ret = await connection.QueryAsync(sql);
                    return ret;
                }
                catch (Exception E)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns all of a buyer's orders, including cancelled and unconfirmed ones, with the
        /// counters and flags the update and cancel methods maintain. A buyer with no orders gives
        /// an empty sequence; a failure gives null.
        /// </summary>
        public async Task<IEnumerable<WordsOrder>> OrderList(int idBuyer)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" SELECT 
	                       O.[IdOrder]
                          ,O.[IdBuyer]
                          ,O.[Description]
                          ,O.[OrderDateTime]
                          ,O.[Confirmation]                          
                          ,O.[IsWeekly]
                          ,O.[Cancel]
                          ,O.[QttUpdate]
                          ,O.[LastUpdate]
                          ,O.[RunLastUpdate]
                    FROM [words].[dbo].[Order] O
                    WHERE
	                    O.[IdBuyer] = {idBuyer}";
                try
                {
                    var ret = await connection.QueryAsync<WordsOrder>(sql);
                    return ret;
                }
                catch (Exception E)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the run window of the order's most recently finished week, mapping
        /// RunStartDateTime to Start and RunEndDateTime to End of a Period. When no week has a
        /// RunEndDateTime, FirstOrDefault gives the type's default.
        /// </summary>
        public async Task<Period> GetLastWeeklyOrder(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @" SELECT TOP (1)	   	                     
                         [RunStartDateTime] AS [Start]
                        ,[RunEndDateTime] AS [End]
                    FROM 
                        [words].[dbo].[WeeklyOrder]
                    WHERE 
                        IdOrder = @IdOrder
                        AND [RunEndDateTime] IS NOT NULL
                    ORDER BY
                        [RunEndDateTime] DESC;";

                var ret = await connection.QueryAsync<Period>(sql, new { IdOrder = idOrder });
                return ret.FirstOrDefault();
            }
        }

        /// <summary>
        /// Counts every Word row of the order across all batches, not just the newest. COUNT(*)
        /// with no GROUP BY always returns exactly one row, so the first row exists here.
        /// </summary>
        public async Task<int> GetQtdWords(Guid idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" SELECT 
                           COUNT(*) AS [Qtt]
	                      ,MAX([LastUpdate]) AS [LastUpdate]
                    FROM [words].[dbo].[Word] 
                    WHERE IdOrder = '{idOrder}'";
                var ret = await connection.QueryAsync(sql);
                // Reads Qtt from the dynamic row. The LastUpdate column from the query is not
                // used.
                return ret.FirstOrDefault().Qtt;
            }
        }

        /// <summary>
        /// Returns a fixed first month and year and today's month and year as the selectable
        /// reporting range. No database is read.
        /// </summary>
        public async Task<Entities._Shared.PeriodRevenue> GetPeriod()
        {
            DateTime now = DateTime.Today;
            return new PeriodRevenue()
            {
                primeiroMes = 1,
                primeiroAno = 2018,
                ultimoMes = now.Month,
                ultimoAno = now.Year

            };
        }


        /// <summary>
        /// Lists device types from TypeDevice, leaving out the one with IdDeviceType 1.
        /// </summary>
        public async Task<IEnumerable<object>> DeviceList()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" SELECT 
	                       [IdDeviceType]
                          ,[Device]                          
                    FROM [words].[dbo].[TypeDevice]
                    WHERE [IdDeviceType] NOT IN (1);";
                var ret = await connection.QueryAsync(sql);
                return ret;
            }
        }

        /// <summary>
        /// Reads countries from the WEB database rather than WORDS.
        /// </summary>
        public async Task<IEnumerable<object>> CountryList()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WEB.ToString()))
            {
                string sql = $@" SELECT
                           [countryShortName]
                          ,[countryLongName]
                    FROM [dbo].[geo_country];";
                var ret = await connection.QueryAsync(sql);
                return ret;
            }
        }

        /// <summary>
        /// Returns every first-level area from WEB, without filtering by country.
        /// </summary>
        public async Task<IEnumerable<object>> StateList()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WEB.ToString()))
            {
                string sql = $@" SELECT 
                           [idAdminAreaLevel1]
                          ,[adminAreaLevel1LongName]
                    FROM [dbo].[geo_admin_area_level_1];";
                var ret = await connection.QueryAsync(sql);
                return ret;
            }
        }

        /// <summary>
        /// Prefix search on second-level area names: "Por" becomes "Por%". The text goes as a
        /// parameter, but % or _ inside it still act as LIKE wildcards. A null city becomes "%" and
        /// matches every row.
        /// </summary>
        public async Task<IEnumerable<object>> CityList(string city)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WEB.ToString()))
            {
                string sql = @" SELECT 
                           [idAdminAreaLevel2]
                          ,[adminAreaLevel1LongName]
                          ,[adminAreaLevel2LongName]
                    FROM [dbo].[geo_admin_area_level_2]
                    WHERE
                        [adminAreaLevel2LongName] LIKE @City;";
                var ret = await connection.QueryAsync(sql, new { City = city + "%" });
                return ret;
            }
        }

        /// <summary>
        /// Loads every website id from the webaudit database, with its Brand as the Website name.
        /// WebsiteList uses this to name its metric rows. The command timeout is set very high.
        /// </summary>
        public async Task<List<Websites>> GetWebsites()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WEB.ToString()))
            {
                string sql = $@" SELECT 
	                       IdWebsite
                          ,Brand AS Website
                    FROM
                        [webaudit].[dbo].[website]";
                var ret = await connection.QueryAsync<Websites>(sql, commandTimeout: 999999999);
                return ret.ToList();
            }
        }

        /// <summary>
        /// Joins orders to Permission, so an order appears once for each permitted user. Only the
        /// requester's orders with IsNew = 0 are kept.
        /// </summary>
        public async Task<IEnumerable<object>> OrderDashboardList(int idRequester)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = $@" SELECT 
	                       O.[IdOrder]
                          ,O.[IdRequester]
                          ,O.[Description]
                    FROM [words].[dbo].[Order] O
                    INNER JOIN[words].[dbo].[Permission] P ON O.[IdOrder] = P.[IdOrder]
                    WHERE
	                    O.[IdRequester] = {idRequester}
                        AND O.[IsNew] = 0;";
                var ret = await connection.QueryAsync(sql);
                return ret;
            }
        }

        /// <summary>
        /// Returns only the identity and period columns of the order's weekly rows.
        /// </summary>
        public async Task<IEnumerable<WeeklyOrder>> WeeklyOrderListAntigo(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @" SELECT [Id]
                          ,[IdOrder]
                          ,[IdWeeklyOrder]
                          ,[IdWeek]
                          ,[StartPeriod]
                          ,[EndPeriod]                          
                    FROM 
                        [words].[dbo].[WeeklyOrder]
                    WHERE 
                        IdOrder = @IdOrder;";
                var ret = await connection.QueryAsync<WeeklyOrder>(sql, new { IdOrder = idOrder });
                return ret;
            }
        }

        /// <summary>
        /// Returns the order's weekly rows with words, stop words and run state.
        /// </summary>
        public async Task<IEnumerable<WeeklyOrder>> WeeklyOrderList(string idOrder)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @" SELECT [Id]
                          ,[IdOrder]
                          ,[IdWeeklyOrder]
                          ,[IdWeek]
                          ,[StartPeriod]
                          ,[EndPeriod]
                          ,[Words]
                          ,[StopWords]
                          ,[Executed]
                          ,[RunNextHour]
                          ,[RunStartDateTime]
                          ,[RunEndDateTime]
                    FROM 
                        [words].[dbo].[WeeklyOrder]
                    WHERE 
                        IdOrder = @IdOrder;";
                var ret = await connection.QueryAsync<WeeklyOrder>(sql, new { IdOrder = idOrder });
                return ret;
            }
        }

        /// <summary>
        /// Sums page views, unique browsers and sessions per device over the selected weekly
        /// orders, from MetricsTotal. No word, device or geographic filter applies here.
        /// </summary>
        public async Task<IEnumerable<Entities.Words.GrandTotal>> GrandTotal(WordsFilter wordsFilter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"   SELECT
	                       M.IdDeviceType 
                          ,TD.Device
                          ,SUM(M.PageViews) AS PageViews
                          ,SUM(M.UniqueBrowsers) AS UniqueBrowsers
                          ,SUM(M.Sessions) AS Sessions
                      FROM words.dbo.MetricsTotal M
                      INNER JOIN words.dbo.TypeDevice TD ON M.IdDeviceType = TD.IdDeviceType 
                      WHERE M.IdWeeklyOrder IN (" + ConvertStringArrayToSQL(wordsFilter.IdWeeklyOrder) + @") 
                      GROUP BY
                      	 M.IdDeviceType                 
	                    ,TD.Device
                      ORDER BY
                        M.IdDeviceType;";
                var ret = await connection.QueryAsync<GrandTotal>(sql, commandTimeout: 999999999);
                return ret;
            }

        }

        /// <summary>
        /// Returns per-word, per-device totals from MetricsMap. GetWhereStr is called with
        /// ignoreWord true, so every word of the selected weeks is returned, while the device,
        /// country and area filters still apply.
        /// </summary>
        public async Task<IEnumerable<WordList>> WordList(WordsFilter wordsFilter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"   SELECT 
                           M.Word
	                      ,M.IdDeviceType 
                          ,TD.Device
                          ,SUM(M.PageViews) AS PageViews
                          ,SUM(M.UniqueBrowsers) AS UniqueBrowsers
                          ,SUM(M.Sessions) AS Sessions                          
                      FROM words.dbo.MetricsMap M
                      INNER JOIN words.dbo.TypeDevice TD ON M.IdDeviceType = TD.IdDeviceType 
                      " + GetWhereStr(wordsFilter, true) + @"
                      GROUP BY
                         M.Word
                        ,M.IdDeviceType
	                    ,TD.Device
                      ORDER BY
                        M.IdDeviceType;";
                var ret = await connection.QueryAsync<WordList>(sql, commandTimeout: 999999999);
                return ret;
            }

        }

        /// <summary>
        /// Returns the terms with the most page views for the selected weeks. It first drops the
        /// order's own search words, the shared stop-word list from CYSATIX, and eight-character
        /// numeric terms. The stop words are loaded on a separate connection before the query text
        /// is built.
        /// </summary>
        public async Task<IEnumerable<WordCloudList>> WordCloud(WordsFilter wordsFilter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                // The whole list is read on every call and embedded in the SQL text as a quoted IN
                // list.
                List<string> stopWords = await GetStopWords();

                // wordsFilter.Word is passed straight to ConvertStringArrayToSQL here, so it must
                // be non-null, unlike in GetSimpleWhereStr. ORDER BY 2 sorts on the summed
                // PageViews, so TOP (200) keeps the largest.
                string sql = @"   SELECT TOP (200)
                             WordCloud
                            ,SUM(M.PageViews) AS PageViews
                      FROM words.dbo.MetricsWordCloud M                      
                        " + GetSimpleWhereStr(wordsFilter) + @"
                        AND WordCloud NOT IN (" + ConvertStringArrayToSQL(wordsFilter.Word) + @")
                        AND WordCloud NOT IN (" + ConvertStringArrayToSQL(stopWords.ToArray()) + @")
                        AND NOT (IsNumeric(WordCloud) = 1 AND LEN(WordCloud) = 8)
                      GROUP BY
                         M.WordCloud
                      ORDER BY
                         2 DESC;";
                var ret = await connection.QueryAsync<WordCloudList>(sql, commandTimeout: 999999999);
                return ret;
            }

        }



        /// <summary>
        /// Sums metrics per IdWebsite in WORDS, then names each row from the website list loaded
        /// from WEB. Rows whose id has no website there are dropped from the result.
        /// </summary>
        public async Task<IEnumerable<Websites>> WebsiteList(WordsFilter wordsFilter)
        {
            List<Websites> websites = await GetWebsites();
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                // '' AS Website fills the column so every row maps to Websites. The real name is
                // assigned in the loop below.
                string sql = $@" SELECT 
	                       IdWebsite
                          ,'' AS Website
                          ,SUM(M.PageViews) AS PageViews
                          ,SUM(M.UniqueBrowsers) AS UniqueBrowsers
                          ,SUM(M.Sessions) AS Sessions
                    FROM 
                        [words].[dbo].[MetricsWebsite] M                    
                    {GetSimpleWhereStr(wordsFilter)}
                    GROUP BY
                        [IdWebsite]";
                var ret = await connection.QueryAsync<Websites>(sql, commandTimeout: 999999999);



                List<Websites> s = new List<Websites>();
                foreach (Websites item in ret)
                {
                    // If GetWebsites returned the same id twice, the first Website name wins.
                    string site = websites.Where(x => x.IdWebsite == item.IdWebsite).Select(x => x.Website).FirstOrDefault();
                    if (site != null)
                    {
                        item.Website = site;
                        s.Add(item);
                    }
                }

                return s;
            }

        }


        /// <summary>
        /// Aggregates MetricsMap by a geographic key chosen in MapQuery, filtered by MapQuery's
        /// WHERE clause.
        /// </summary>
        public async Task<IEnumerable<MapDbModel>> HeatMap(WordsFilter wordsFilter)
        {
            MapQuery mapQuery = MapQuery(wordsFilter);
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                // The key is lower-cased only in the [Key] output. GROUP BY uses the raw
                // expression, so grouping follows the column's own comparison rules.
                string sql = @"   SELECT 
                           LOWER(" + mapQuery.Key + @") AS [Key]
                          ,M.IdDeviceType
                          ,D.Device
                          ,SUM(M.PageViews) AS PageViews
                          ,SUM(M.UniqueBrowsers) AS UniqueBrowsers
                          ,SUM(M.Sessions) AS Sessions 
                      FROM words.dbo.MetricsMap M
                      INNER JOIN words.dbo.TypeDevice D ON D.IdDeviceType = M.IdDeviceType
                      " + mapQuery.Where + @"
                      GROUP BY
                           " + mapQuery.Key + @"
                          ,M.IdDeviceType
                          ,D.Device
                      ORDER BY
                        M.IdDeviceType;";
                var ret = await connection.QueryAsync<MapDbModel>(sql, commandTimeout: 999999999);
                return ret;
            }
        }

        /// <summary>
        /// Fetches second-level areas for the map's current scope. The filter is by country when
        /// the view is at country or DMA level, and by first-level area id otherwise, which
        /// includes the world level. GeoKey is passed as a parameter.
        /// </summary>
        public async Task<IEnumerable<MapAdminAreaLevel>> HeatMapAdminAreaLevel(WordsFilter wordsFilter)
        {
            string geoKey = wordsFilter.WordsHeatMapFilter.GeoKey;
            string where = "WHERE IdAdminAreaLevel1 = @GeoKey";
            if (wordsFilter.WordsHeatMapFilter.IsCountry || wordsFilter.WordsHeatMapFilter.IsDma)
            {
                where = "WHERE CountryShortName = @GeoKey";
            }
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WEB.ToString()))
            {
                string sql = @"   SELECT 
                             [countryShortName]
                            ,[idAdminAreaLevel1]
                            ,[adminAreaLevel1ShortName]
                            ,[adminAreaLevel1LongName]
                            ,[idAdminAreaLevel2]
                            ,[adminAreaLevel2LongName]
                            ,[idAdminAreaLevel3]
                      FROM 
                            [webaudit].[dbo].[geo_admin_area_level_2]
                      " + where + @";";
                // The positional arguments are the parameters, no transaction, and the command
                // timeout.
                var ret = await connection.QueryAsync<MapAdminAreaLevel>(sql, new { GeoKey = geoKey }, null, 999999999);
                return ret;
            }
        }

        /// <summary>
        /// Sums metrics per hour, day-part type and device, ordered by device, then day part, then
        /// hour. Only the week and word filters apply.
        /// </summary>
        public async Task<IEnumerable<DayPartsMetrics>> DayParts(WordsFilter wordsFilter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"   SELECT 
                           M.HourDay
                          ,M.IdDayPartType
	                      ,TDP.DayPart
	                      ,M.IdDeviceType 
                          ,TD.Device
                          ,SUM(M.PageViews) AS PageViews
                          ,SUM(M.UniqueBrowsers) AS UniqueBrowsers
                          ,SUM(M.Sessions) AS Sessions                    
                      FROM words.dbo.MetricsDayPart M
                      INNER JOIN words.dbo.TypeDevice TD ON M.IdDeviceType = TD.IdDeviceType
                      INNER JOIN words.dbo.TypeDayPart TDP ON M.IdDayPartType = TDP.IdDayPartType 
                      " + GetSimpleWhereStr(wordsFilter) + @"
                      GROUP BY
	                       M.HourDay
                          ,M.IdDayPartType
	                      ,TDP.DayPart
	                      ,M.IdDeviceType 
                          ,TD.Device
                      ORDER BY
	                       M.IdDeviceType
	                      ,M.IdDayPartType
	                      ,M.HourDay;";
                var ret = await connection.QueryAsync<DayPartsMetrics>(sql, commandTimeout: 999999999);
                return ret;
            }
        }


        /// <summary>
        /// Sums metrics per DateTag across all devices and places, in date order.
        /// </summary>
        public async Task<IEnumerable<DailyModel>> DailyList(WordsFilter wordsFilter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"   SELECT 
                           M.DateTag
                          ,SUM(M.PageViews) AS PageViews
                          ,SUM(M.UniqueBrowsers) AS UniqueBrowsers
                          ,SUM(M.Sessions) AS Sessions 
                      FROM words.dbo.MetricsDaily M
                      " + GetSimpleWhereStr(wordsFilter) + @"
                      GROUP BY
	                       M.DateTag
                      ORDER BY
	                       M.DateTag;";
                var ret = await connection.QueryAsync<DailyModel>(sql, commandTimeout: 999999999);
                return ret;
            }
        }

        /// <summary>
        /// Returns the 100 title and URL pairs with the most page views. A URL seen with two titles
        /// produces two rows.
        /// </summary>
        public async Task<IEnumerable<UrlList>> UrlList(WordsFilter wordsFilter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.WORDS.ToString()))
            {
                string sql = @"   SELECT TOP (100)
                           M.Title
                          ,M.Url
                          ,SUM(M.PageViews) AS PageViews
                          ,SUM(M.UniqueBrowsers) AS UniqueBrowsers
                          ,SUM(M.Sessions) AS Sessions 
                      FROM words.dbo.MetricsUrl M
                      " + GetSimpleWhereStr(wordsFilter) + @"
                      GROUP BY
                            M.Title
	                       ,M.Url
                      ORDER BY
	                       PageViews DESC;";
                var ret = await connection.QueryAsync<UrlList>(sql, commandTimeout: 999999999);
                return ret;
            }
        }



        /// <summary>
        /// Loads the full shared stop-word list from the CYSATIX database on every call, with no
        /// caching.
        /// </summary>
        async Task<List<string>> GetStopWords()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL(DataBase.CYSATIX.ToString()))
            {
                string sql = @"SELECT Word FROM cysatix.dbo.StopWord";
                var ret = await connection.QueryAsync<string>(sql, commandTimeout: 999999999);
                return ret.ToList();
            }
        }


        /// <summary>
        /// Picks HeatMap's grouping key and extra filter by testing IsWorld, then IsDma, then
        /// IsCountry; the first true flag wins. Example: IsCountry with GeoKey "BR" gives the key
        /// M.IdAdminAreaLevel1 and appends AND M.CountryShortName = 'BR'.
        /// </summary>
        MapQuery MapQuery(WordsFilter wordsFilter)
        {
            string key = "M.IdAdminAreaLevel2";
            string where = GetSimpleWhereStr(wordsFilter);

            string geoKey = wordsFilter.WordsHeatMapFilter.GeoKey;

            // The world level groups by country and adds nothing to the week and word filter, so
            // GeoKey is ignored.
            if (wordsFilter.WordsHeatMapFilter.IsWorld)
            {
                key = "M.CountryShortName";
                return new MapQuery() { Key = key, Where = where };
            }

            if (wordsFilter.WordsHeatMapFilter.IsDma)
            {
                // The appended AND has no leading space. It still parses because the base clause
                // ends either with ")" or with the newline that AppendLine adds after a word
                // filter.
                key = "M.IdAdminAreaLevel3";
                where += "AND M.CountryShortName = " + ConvertStringArrayToSQL(new[] { geoKey });
                return new MapQuery() { Key = key, Where = where };
            }

            // The country level groups by first-level area within the GeoKey country. When no flag
            // is set, grouping falls through to second-level areas within the GeoKey first-level
            // area.
            if (wordsFilter.WordsHeatMapFilter.IsCountry)
            {
                key = "M.IdAdminAreaLevel1";
                where += "AND M.CountryShortName = " + ConvertStringArrayToSQL(new[] { geoKey });
                return new MapQuery() { Key = key, Where = where };
            }

            where += "AND M.IdAdminAreaLevel1 = " + ConvertStringArrayToSQL(new[] { geoKey });
            return new MapQuery() { Key = key, Where = where };
        }


        /// <summary>
        /// Builds the shared WHERE clause. It always limits rows to the selected weekly orders, and
        /// adds a word filter only when Word has entries. IdWeeklyOrder must be non-null. Device
        /// and geographic lists are not applied here; GetWhereStr adds those.
        /// </summary>
        string GetSimpleWhereStr(WordsFilter wordsFilter)
        {
            StringBuilder where = new StringBuilder();
            where.Append("WHERE M.IdWeeklyOrder IN (" + ConvertStringArrayToSQL(wordsFilter.IdWeeklyOrder) + ")");
            if (wordsFilter.Word != null && wordsFilter.Word.Any()) { where.AppendLine(" AND M.Word IN (" + ConvertStringArrayToSQL(wordsFilter.Word) + ")"); }




            return where.ToString();
        }

        /// <summary>
        /// The full filter builder used by WordList. Each optional list adds an AND … IN clause
        /// only when it is non-null and non-empty, and ignoreWord drops the word clause. AppendLine
        /// separates the conditions with newlines.
        /// </summary>
        string GetWhereStr(WordsFilter wordsFilter, bool ignoreWord = false)
        {
            StringBuilder where = new StringBuilder();

            where.Append("WHERE M.IdWeeklyOrder IN (" + ConvertStringArrayToSQL(wordsFilter.IdWeeklyOrder) + ")");
            if (!ignoreWord && wordsFilter.Word != null && wordsFilter.Word.Any()) { where.AppendLine(" AND M.Word IN (" + ConvertStringArrayToSQL(wordsFilter.Word) + ")"); }
            if (wordsFilter.IdDeviceType != null && wordsFilter.IdDeviceType.Any()) { where.AppendLine(" AND M.IdDeviceType IN (" + ConvertIntArrayToSQL(wordsFilter.IdDeviceType) + ")"); }
            if (wordsFilter.CountryShortName != null && wordsFilter.CountryShortName.Any()) { where.AppendLine(" AND M.CountryShortName IN (" + ConvertStringArrayToSQL(wordsFilter.CountryShortName) + ")"); }
            if (wordsFilter.IdAdminAreaLevel1 != null && wordsFilter.IdAdminAreaLevel1.Any()) { where.AppendLine(" AND M.IdAdminAreaLevel1 IN (" + ConvertStringArrayToSQL(wordsFilter.IdAdminAreaLevel1) + ")"); }
            if (wordsFilter.IdAdminAreaLevel2 != null && wordsFilter.IdAdminAreaLevel2.Any()) { where.AppendLine(" AND M.IdAdminAreaLevel2 IN (" + ConvertStringArrayToSQL(wordsFilter.IdAdminAreaLevel2) + ")"); }
            if (wordsFilter.IdAdminAreaLevel3 != null && wordsFilter.IdAdminAreaLevel3.Any()) { where.AppendLine(" AND M.IdAdminAreaLevel3 IN (" + ConvertStringArrayToSQL(wordsFilter.IdAdminAreaLevel3) + ")"); }


            return where.ToString();
        }

        /// <summary>
        /// Builds a quoted, comma-separated literal list and doubles single quotes inside values:
        /// {"a", "it's"} gives 'a','it''s'. A null element becomes '' and an empty array gives a
        /// bare ''. A null array throws.
        /// </summary>
        string ConvertStringArrayToSQL(string[] array)
        {
            return "'" + string.Join("','", array.Select(s => s?.Replace("'", "''"))) + "'";
        }

        /// <summary>
        /// Joins ints with commas and no quotes: {1, 3} gives 1,3. An empty array would give empty
        /// text, and GetWhereStr calls it only for non-empty lists.
        /// </summary>
        string ConvertIntArrayToSQL(int[] array)
        {
            return string.Join(",", array);
        }
    }
}
