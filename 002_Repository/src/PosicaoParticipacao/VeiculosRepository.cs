/*
 * Builds the publication picker list from MySQL as id and label pairs. It merges three queries
 * with UNION, which also removes duplicate rows, and sorts by the label column (ORDER BY 2).
 */
using Dapper;
using Entities.PosicaoParticipacao;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.PosicaoParticipacao
{
    public class VeiculosRepository
    {
        public IEnumerable<Veiculos> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The first two branches take publications that have rows in circulacao_jornal or
                // circulacao_revista after the year filter, adding " (Suplemento)" for type 3 or
                // type 4 respectively, and each branch excludes the other's type code. The third
                // branch maps publications of type 11 or 15 to a publication in the same state
                // whose name equals their name up to " -". For example, "Abc - X" gives INSTR 4,
                // SUBSTRING "Abc " and the trimmed prefix "Abc", and the row uses that
                // publication's id and affiliate. A name with no " -" gives INSTR 0 and an empty
                // prefix.
                return connection.Query<Veiculos>
                (@"SELECT DISTINCT SQL_CACHE
						P.codPublicacao AS idVeiculo,
						CASE P.codTipoPublicacao
							WHEN 3 THEN CONCAT(P.nomePublicacao, ' (Suplemento) - ', F.nomeFiliado)
							ELSE CONCAT(P.nomePublicacao, ' - ', F.nomeFiliado)
						END AS veiculo
					FROM
						publicacao P
					INNER JOIN
						filiado_impresso F ON F.codFiliado = P.codFiliado
					INNER JOIN 
						circulacao_jornal C ON C.codPublicacao = P.codPublicacao
					WHERE
						P.codTipoPublicacao NOT IN (4,5,6,7,8,9,10,11,12,13,14,15)
						AND P.codPublicacao NOT IN (942)
						AND C.ano > 2014
					UNION
					SELECT
						P.codPublicacao AS idVeiculo,
						CASE P.codTipoPublicacao
							WHEN 4 THEN CONCAT(P.nomePublicacao, ' (Suplemento) - ', F.nomeFiliado)
							ELSE CONCAT(P.nomePublicacao, ' - ', F.nomeFiliado)
						END AS veiculo
					FROM
						publicacao P
					INNER JOIN
						filiado_impresso F ON F.codFiliado = P.codFiliado
					INNER JOIN 
						circulacao_revista C ON C.codPublicacao = P.codPublicacao
					WHERE
						P.codTipoPublicacao NOT IN (3,5,6,7,8,9,10,11,12,13,14,15)
						AND P.codPublicacao NOT IN (942)
						AND C.ano > 2014
					UNION
					SELECT
							P.codPublicacao AS idVeiculo,
							CONCAT(TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -'))), ' - ', F.nomeFiliado) AS veiculo
					FROM 
							publicacao PD
					INNER JOIN
							publicacao P ON TRIM(P.nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao,1,INSTR(PD.nomePublicacao, ' -')))
							AND P.codUfSede = PD.codUfSede
					INNER JOIN
						filiado_impresso F ON F.codFiliado = P.codFiliado
					WHERE
							PD.codTipoPublicacao IN (11, 15)
							AND P.codTipoPublicacao NOT IN (3,4,5,6,7,8,9,10,11,12,13,14,15)
							AND P.codPublicacao NOT IN (942, 957)
					ORDER BY 2;"
                ).ToList();
            }
        }
    }
}
