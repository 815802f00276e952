/*
 * Returns the digital-edition circulation, with and without overlap, for each magazine whose
 * validity range covers the requested month. The month from filtros is turned into a yyyymm
 * number. The SQL then compares that number with each row's start and end yyyymm built the same
 * way.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;

namespace Repository.Revistas
{
    public class SobreposicaoRepository
    {
        public IEnumerable<Sobreposicao> Post(Entities._Shared.Filtros filtros)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Pads the month to two digits so that yyyymm values of equal width compare in
                // calendar order: mes 5 gives the year followed by "05", while mes 12 is appended
                // as is.
                var periodo = filtros.periodo.mes < 10 ? filtros.periodo.ano.ToString() + "0" + filtros.periodo.mes.ToString() : filtros.periodo.ano.ToString() + filtros.periodo.mes.ToString();

                // Publication types 5 to 8 get the " - Extraordinária" suffix on their name. Rows
                // are limited to circulation 1 and exclude type 11.
                var sql = @"SELECT SQL_CACHE
                            P.codPublicacao AS idVeiculo,
                            CASE
                                WHEN P.codTipoPublicacao IN (5, 6, 7, 8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo, 
                            CRC.edicaoDigital AS edicaoDigitalComSobreposicao,
                            CRC.edicaoDigitalSemSobreposicao AS edicaoDigitalSemSobreposicao
                    FROM 
                            circulacao_revista_complementar CRC
                    INNER JOIN
                            publicacao P ON P.codPublicacao = CRC.codPublicacao                         
                    WHERE
                            " + periodo + @" BETWEEN CONCAT(CRC.ano,IF(CRC.mes < 10,CONCAT(0,CRC.mes),CRC.mes)) AND CONCAT(CRC.anoFinal,IF(CRC.mesFinal < 10,CONCAT(0,CRC.mesFinal),CRC.mesFinal))
                            AND P.codCirculacao IN (1)
                            AND P.codTipoPublicacao NOT IN (11)
                    ORDER BY
                            idVeiculo;";

return connection.Query<Sobreposicao>(sql);
            }
        
        }
    }
}
