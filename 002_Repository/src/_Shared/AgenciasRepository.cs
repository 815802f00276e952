/*
 * Reads the active affiliates from MySQL as agency entries, each with a state label, city name and
 * website. Each call opens its own connection through BaseRepository and disposes it before
 * returning.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository._Shared
{
    public class AgenciasRepository
    {
        public IEnumerable<Agencia> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The inner joins drop any affiliate whose city or state code has no match in the
                // geo tables. Only status 'A' with consumption profile 1 is kept, and ORDER BY 1
                // sorts by the first column, the id. estado comes out as state name, " - ", then
                // the abbreviation.
                string command = $@"SELECT SQL_CACHE 
                           FC.codFiliado AS id,
                           FC.nomeFiliado AS agencia,
                           CONCAT(GU.estado, ' - ',GU.uf) AS estado,
                           GL.municipio AS cidade,
                           FC.site AS website
                    FROM 
                          filiado_consumo FC
                    INNER JOIN 
                          geo_lat_long_city_br AS GL ON GL.cod_municipio = FC.codCidade AND GL.cod_uf = FC.codUf
                    INNER JOIN 
                          geo_uf_cods AS GU ON GU.cod_uf = FC.codUf
                    WHERE 
                          FC.status = 'A'
                          AND FC.codPerfilConsumo IN (1)                    
                    ORDER BY 
                          1;";

                // ToList reads all rows before the using block disposes the connection.
                return connection.Query<Agencia>(command).ToList();
            }
        }
    }
}
