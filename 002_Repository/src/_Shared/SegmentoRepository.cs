/*
 * Lists every public subcategory together with its parent category as Segmento objects. It reads
 * them over a MySQL connection that is opened and disposed inside Get.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;

namespace Repository._Shared
{
    public class SegmentoRepository
    {

        public IEnumerable<Segmento> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Gives one row per subcategory, with the category id and name repeated on each.
                // The inner join drops subcategories without a matching category. Rows are sorted
                // by category name, then subcategory name.
                string query = " SELECT\r\n                          SP.id_categoria AS IdSegmento\r\n                         ,CP.ds_categoria AS DescricaoSegmento\r\n                         ,SP.Id AS IdSubsegmento\r\n                         ,SP.ds_subcategoria AS DescricaoSubsegmento\r\n                    FROM\r\n                          tb_subcategoria_publica SP\r\n                    INNER JOIN\r\n                          tb_categoria_publica CP ON CP.Id = SP.id_categoria     \r\n                    ORDER BY\r\n                          DescricaoSegmento\r\n                         ,DescricaoSubsegmento;";
                return connection.Query<Segmento>(query);
            }
        }
    }
}
