/*
 * Builds a circulation report from a filter object: it loads monthly circulation per publication
 * from MySQL and turns it into ranked shares or month-by-month growth figures, plus display labels
 * for every filter. Post resolves the geographic filter, sets the date window on filtros, calls
 * GetListaVeiculos (once, or twice for a year-earlier window), then averages or compares the rows
 * and fills ResultadoRelatorio. GetListaVeiculos assembles SQL text from the filters, picks which
 * newspaper and magazine queries to run, and merges their rows through GetAggregate. When a state
 * or localidade filter is set, newspaper rows come from a regional table and their circulation is
 * computed in C# by CalculateMetrics and CalculateCirculacao. Post changes filtros.geoEstado,
 * periodoAnterior.completo and periodo.completo before each query, so the order of these
 * assignments decides which months each query reads.
 */
using Dapper;
using Entities.PosicaoParticipacao;
using Repository._Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace Repository.PosicaoParticipacao
{
    /// <summary>
    /// Holds no fields; every method opens its own connection or helper repository when called, so
    /// one instance can serve many calls.
    /// </summary>
    public class FiltrosRepository
    {
        /// <summary>
        /// Returns the filled report and leaves filtros modified (geoEstado,
        /// periodoAnterior.completo, periodo.completo). When relatorio is null or empty no query
        /// runs, listaVeiculos is an empty list and totalVeiculo is 0.
        /// </summary>
        public ResultadoRelatorio Post(Filtros filtros)
        {
            ResultadoRelatorio model = new ResultadoRelatorio();
            List<ListaVeiculos> result = new List<ListaVeiculos>();
            // A region filter takes priority: the region label is shown, the state label is
            // cleared, and geoEstado is replaced by every state in those regions, so any states
            // the caller chose are discarded and the SQL filters by the expanded state list.
            if (filtros.geoRegiao != null && filtros.geoRegiao.Count > 0) {
                model.regiao = GetRegiao(filtros.geoRegiao);
                model.estado = null;
                // Region ids become a comma list for the SQL IN clause, for example ids 1 and 3
                // give "1,3".
                var regioes = string.Join(",", filtros.geoRegiao.ToArray());
                var estados = GetEstados(regioes);
                filtros.geoEstado = estados.ToList();
            }
            else if (filtros.geoEstado == null)
            {
                model.regiao = GetRegiao(filtros.geoRegiao);
                model.estado = GetEstado(filtros.geoEstado);
            }
            else
            {
                // Reached when geoRegiao is null or empty and geoEstado is set, so only the state
                // label is shown.
                model.regiao = null;
                model.estado = GetEstado(filtros.geoEstado);
            }

            // Only the first relatorio value counts: 1 selects the period average, any other value
            // selects month by month.
            if (filtros.relatorio != null && filtros.relatorio.Count > 0)
            {
                if (filtros.relatorio.First() == 1)
                {
                    model.relatorio = "Média do Período";
                    // The window spans meses months including the end month: with meses 3 the
                    // start is two months before the end month, so the query covers three months.
                    filtros.periodoAnterior.completo = filtros.periodo.completo.AddMonths(-(filtros.meses - 1));
                    // Snaps the start to day 1 so the SQL BETWEEN, which compares first-of-month
                    // dates, includes the whole first month.
                    filtros.periodoAnterior.completo = new DateTime(filtros.periodoAnterior.completo.Year, filtros.periodoAnterior.completo.Month, 1);

                    // GetListaVeiculos reads the two dates just set as its lower and upper bound,
                    // so they must be assigned before this call.
                    var listaVeiculos = GetListaVeiculos(filtros);
                    // Produces one row per publication, filiado, periodicity and state; periodo is
                    // set to the current time rather than a data month, and circulacao starts at 0
                    // and is filled in by the loop below.
                    var query = (from x in listaVeiculos
                                 group x by new { x.nomeFiliado, x.veiculo, x.periodicidade, x.uf }
                                 into s
                                 select new ListaVeiculos
                                 {
                                     periodo = DateTime.Now,
                                     veiculo = s.Key.veiculo,
                                     nomeFiliado = s.Key.nomeFiliado,
                                     periodicidade = s.Key.periodicidade,
                                     uf = s.Key.uf,
                                     circulacao = 0
                                 }).ToList();

                    foreach (var item in query)
                    {
                        // Matches on veiculo, periodicidade and uf but not nomeFiliado; because
                        // item came from listaVeiculos, at least one row always matches, so Count
                        // is never zero here.
                        var result_aggregated = listaVeiculos.Where(x => x.veiculo == item.veiculo && x.periodicidade == item.periodicidade && x.uf == item.uf);

                        // qtdIJA is the number of monthly rows found, and circulacao is their sum
                        // divided by that count, for example 100, 200 and 300 give 600 / 3 = 200.
                        result.Add(new ListaVeiculos
                        {
                            veiculo = item.veiculo,
                            nomeFiliado = item.nomeFiliado,
                            periodicidade = item.periodicidade,
                            periodo = item.periodo,
                            uf = item.uf,
                            qtdIJA = result_aggregated.Count(),
                            circulacao = result_aggregated.Sum(s => s.circulacao) / result_aggregated.Count()
                        });
                    }

                    // Highest average first; the position numbers assigned below follow this
                    // order.
                    result = result.OrderByDescending(o => o.circulacao).ToList();

                    // The total of the averages is the base for each row's share.
                    model.totalCirculacao = result.Sum(s => s.circulacao);

                    int posicao = 0;
                    foreach (ListaVeiculos item_veiculo in result)
                    {
                        posicao++;
                        item_veiculo.posicao = posicao;
                        // Share of the total in percent, for example 250 out of a total of 1000
                        // gives 25.
                        item_veiculo.participacao = (Convert.ToDouble(item_veiculo.circulacao) / Convert.ToDouble(model.totalCirculacao)) * 100;
                    }
                }
                else
                {
                    // Month-by-month mode: one output row per publication and month, with growth
                    // against the previous edition and against the same month a year earlier.
                    model.relatorio = "Mês a Mês";
                    // Goes back meses months, one more than the average mode, so the query also
                    // fetches the month before the first shown month as the base for
                    // month-over-month growth.
                    filtros.periodoAnterior.completo = filtros.periodo.completo.AddMonths(-filtros.meses);
                    // The cutoff is one day after that extra start; the first-of-month rows of the
                    // extra month fall below it and are not output. With periodo.completo on day 1
                    // of month M and meses 3, the query reads M-3 to M, the cutoff is day 2 of
                    // M-3, and M-2, M-1 and M are shown.
                    DateTime ultimoDiaMesAnterior = new DateTime(filtros.periodoAnterior.completo.Ticks);
                    ultimoDiaMesAnterior = ultimoDiaMesAnterior.AddDays(1);
                    // The start is snapped to day 1 after the cutoff was taken, so the SQL reads
                    // the whole extra month.
                    filtros.periodoAnterior.completo = new DateTime(filtros.periodoAnterior.completo.Year, filtros.periodoAnterior.completo.Month, 1);

                    // Current window, including the extra earlier month.
                    var listaVeiculos = GetListaVeiculos(filtros);

                    // Shifts the end back one year and sets the start meses months before it, so
                    // the second query covers the same months a year earlier for evolucaoAno;
                    // filtros.periodo stays shifted after Post returns.
                    filtros.periodo.completo = filtros.periodo.completo.AddYears(-1);
                    filtros.periodoAnterior.completo = filtros.periodo.completo.AddMonths(-filtros.meses);
                    var listaVeiculosAnoAnterior = GetListaVeiculos(filtros);


                    // Same one-row-per-publication grouping as the average mode, used only as the
                    // list of keys to walk.
                    var query = (from x in listaVeiculos
                                 group x by new { x.nomeFiliado, x.veiculo, x.periodicidade, x.uf }
                                 into s
                                 select new ListaVeiculos
                                 {
                                     periodo = DateTime.Now,
                                     veiculo = s.Key.veiculo,
                                     nomeFiliado = s.Key.nomeFiliado,
                                     periodicidade = s.Key.periodicidade,
                                     uf = s.Key.uf,
                                     circulacao = 0
                                 }).ToList();



                    foreach (var item in query)
                    {
                        // Rows of one publication in month order, matched without nomeFiliado like
                        // the average mode.
                        var ordemPorVeiculo = listaVeiculos.Where(x => x.veiculo == item.veiculo && x.periodicidade == item.periodicidade && x.uf == item.uf).OrderBy(o => o.periodo);
                        // The same publication's rows from the year-earlier window.
                        var ordemPorVeiculoAnoAnterior = listaVeiculosAnoAnterior.Where(x => x.veiculo == item.veiculo && x.periodicidade == item.periodicidade && x.uf == item.uf).OrderBy(o => o.periodo);

                        foreach (var ordem in ordemPorVeiculo)
                        {

                            // Skips the extra earlier month, which serves only as the base for the
                            // first shown month.
                            if (ordem.periodo.Date >= ultimoDiaMesAnterior.Date)
                            {

                                // Step back, in months, to the previous edition; the periodicity
                                // text is compared in lower case, and any text not listed,
                                // including monthly, steps back one month. For example, a
                                // trimestral row for month M is compared with M-3.
                                var mesesAMenosPorPeriodicidade = -1;

                                switch (ordem.periodicidade.ToLower())
                                {
                                    case "bimestral":
                                        mesesAMenosPorPeriodicidade = -2;
                                        break;
                                    case "trimestral":
                                        mesesAMenosPorPeriodicidade = -3;
                                        break;
                                    case "quadrimestral":
                                        mesesAMenosPorPeriodicidade = -4;
                                        break;
                                    case "semestral":
                                        mesesAMenosPorPeriodicidade = -6;
                                        break;
                                    default:
                                        mesesAMenosPorPeriodicidade = -1;
                                        break;
                                }

                                // Exact first-of-month date of the previous edition, looked up in
                                // the same publication's rows.
                                var mesAnterior = ordem.periodo.AddMonths(mesesAMenosPorPeriodicidade);
                                // When no row has exactly that date, evolucaoMes below is 0.
                                var porVeiculoMesAnterior = ordemPorVeiculo.FirstOrDefault(x => x.periodo == mesAnterior);

                                // Same month one year earlier, looked up in the second query's
                                // rows; when it is missing evolucaoAno is 0.
                                var anoAnterior = ordem.periodo.AddYears(-1);
                                var porVeiculoAnoAnterior = ordemPorVeiculoAnoAnterior.FirstOrDefault(x => x.periodo == anoAnterior);
                                // Growth is (current / base - 1) * 100, for example 110 against
                                // 100 gives 10 and 90 against 100 gives -10; rows with zero
                                // circulacao were already removed in GetAggregate.
                                result.Add(new ListaVeiculos
                                {
                                    veiculo = ordem.veiculo,
                                    nomeFiliado = ordem.nomeFiliado,
                                    periodicidade = ordem.periodicidade,
                                    periodo = ordem.periodo,
                                    uf = ordem.uf,
                                    evolucaoMes = porVeiculoMesAnterior == null ? 0 : ((Convert.ToDouble(ordem.circulacao) / Convert.ToDouble(porVeiculoMesAnterior.circulacao)) - 1) * 100,
                                    evolucaoAno = porVeiculoAnoAnterior == null ? 0 : ((Convert.ToDouble(ordem.circulacao) / Convert.ToDouble(porVeiculoAnoAnterior.circulacao)) - 1) * 100,
                                    circulacao = ordem.circulacao
                                });
                            }
                        }
                    }

                    // Sums every output row, so with several months the total spans all of them.
                    model.totalCirculacao = result.Sum(s => s.circulacao);

                    // Only a single-month report gets positions and shares; with several months
                    // the rows keep the default posicao and participacao.
                    if (filtros.meses == 1)
                    {
                        result = result.OrderByDescending(o => o.circulacao).ToList();

                        int posicao = 0;
                        foreach (ListaVeiculos item_veiculo in result)
                        {
                            posicao++;
                            item_veiculo.posicao = posicao;
                            item_veiculo.participacao = (Convert.ToDouble(item_veiculo.circulacao) / Convert.ToDouble(model.totalCirculacao)) * 100;
                        }
                    }
                    else
                    {
                        // Multi-month rows are grouped visually by publication name, then state,
                        // then month.
                        result = result.OrderBy(o => o.veiculo).ThenBy(t => t.uf).ThenBy(t => t.periodo).ToList();
                    }
                }
            }

            // The remaining fields are display labels built from the filters.
            model.tipoMedia = GetTipoMedia(filtros.tipoMedia);
            // Lists the names found in the result, not the requested ids, and without removing
            // repeats, so in month-by-month mode two publications over three months give six
            // names.
            model.veiculos = filtros.veiculos == null || filtros.veiculos.Count() == 0 ? "Todas" : GetVeiculos(result.Select(s => s.veiculo));
            // Counts distinct publication names, so the same name in two states counts once.
            model.totalVeiculo = result.Select(s => s.veiculo).Distinct().Count();
            model.listaVeiculos = result;
            model.categoria = GetCategoria(filtros.categoria);
            model.status = GetStatus(filtros.status);
            model.edicao = GetEdicao(filtros.tipoFormato);
            model.distribuicao = GetDistribuicao(filtros.tipoVenda);
            model.periodicidade = GetPeriodicidade(filtros.tipoPeriodicidade, filtros.categoria);
            model.localidade = GetLocalidade(filtros.tipoLocalidade);

            return model;
        }

        /// <summary>
        /// Returns "Todas" for a null or empty sequence, otherwise a comma-separated list.
        /// </summary>
        private String GetVeiculos(IEnumerable<String> veiculos)
        {
            if (veiculos == null || veiculos.Count() == 0)
                return "Todas";

            return string.Join(", ", veiculos.ToArray());
        }

        /// <summary>
        /// Maps a day-type code to its label, using the same codes as GetStringSelectJornalDefault;
        /// 9 is Monday to Saturday, and any unknown code is labelled like 0.
        /// </summary>
        private String GetTipoMedia(int tipoMedia)
        {
            var tipoMediaDescricao = String.Empty;
            switch (tipoMedia)
            {
                case 0:
                    tipoMediaDescricao = "Edição";
                    break;
                case 1:
                    tipoMediaDescricao = "Segunda a Sexta";
                    break;
                case 9:
                    tipoMediaDescricao = "Segunda a Sábado";
                    break;
                case 2:
                    tipoMediaDescricao = "Domingo";
                    break;
                case 3:
                    tipoMediaDescricao = "Segunda";
                    break;
                case 4:
                    tipoMediaDescricao = "Terça";
                    break;
                case 5:
                    tipoMediaDescricao = "Quarta";
                    break;
                case 6:
                    tipoMediaDescricao = "Quinta";
                    break;
                case 7:
                    tipoMediaDescricao = "Sexta";
                    break;
                case 8:
                    tipoMediaDescricao = "Sábado";
                    break;
                default:
                    tipoMediaDescricao = "Edição";
                    break;
            }

            return tipoMediaDescricao;
        }

        private string GetEstado(List<int> geoEstado)
        {
            if (geoEstado == null || geoEstado.Count == 0)
                return "Todos";

            var repository = new EstadoRepository();
            var list = repository.Get(geoEstado);
            return string.Join(", ", list.ToArray());
        }

        /// <summary>
        /// Same as GetEstado, using RegiaoRepository for region names.
        /// </summary>
        private string GetRegiao(List<int> geoRegiao)
        {
            if (geoRegiao == null || geoRegiao.Count == 0)
                return "Todos";

            var repository = new RegiaoRepository();
            var list = repository.Get(geoRegiao);
            return string.Join(", ", list.ToArray());
        }

        /// <summary>
        /// Only the first value counts: true gives "Capital", false gives "Interior", and no value
        /// gives both.
        /// </summary>
        private string GetLocalidade(List<bool> tipoLocalidade)
        {
            if (tipoLocalidade == null || tipoLocalidade.Count == 0)
                return "Capital, Interior";

            if (tipoLocalidade.First() == true)
                return "Capital";

            return "Interior";
        }

        /// <summary>
        /// The first lookup with an empty list supplies the text for a null filter; a non-null
        /// filter, even an empty one, triggers a second lookup with that list whose result is
        /// returned instead.
        /// </summary>
        private string GetPeriodicidade(List<int> tipoPeriodicidade, List<int> categoria)
        {
            var repository = new TipoPeriodicidadeRepository();
            var periodicidade = repository.Get(new List<int>()).ToList();

            if (tipoPeriodicidade == null)
                return string.Join(", ", periodicidade.ToArray());

            periodicidade = repository.Get(tipoPeriodicidade).ToList();

            return string.Join(", ", periodicidade.ToArray());
        }

        /// <summary>
        /// Starts from every sale type and, when tipoVenda is non-null, keeps only those whose
        /// idTipoVenda is in the list before joining their descriptions.
        /// </summary>
        private string GetDistribuicao(List<int> tipoVenda)
        {
            var repository = new TipoVendaRepository();
            var distribuicao = repository.Get();

            if(tipoVenda != null)
                distribuicao = distribuicao.Where(x => tipoVenda.Contains(x.idTipoVenda));
            
            return string.Join(", ", distribuicao.Select(s => s.descricaoTipoVenda).ToArray());
        }

        /// <summary>
        /// Only the first value counts: 1 gives "Impressa" and any other value "Digital", matching
        /// the query choice in GetListaVeiculos, where 1 runs queryDefault and queryRevista and
        /// other values run queryDefaultSE and queryDigital.
        /// </summary>
        private string GetEdicao(List<int> tipoFormato)
        {
            if (tipoFormato == null || tipoFormato.Count == 0)
                return "Digital, Impressa";

            if (tipoFormato.First() == 1)
                return "Impressa";

            return "Digital";
        }

        /// <summary>
        /// Only the first value counts: "A" gives "Ativas", any other value "Inativas".
        /// </summary>
        private string GetStatus(List<string> status)
        {
            if (status == null || status.Count == 0)
                return "Ativas, Inativas";

            if (status.First() == "A")
                return "Ativas";

            return "Inativas";
        }

        /// <summary>
        /// The label depends only on how many codes categoria holds, not on which codes: any single
        /// code gives "Jornal Pago", and counts 0, 4, 5 or 9 and above fall to the last branch
        /// showing all three.
        /// </summary>
        private string GetCategoria(List<int> categoria)
        {
            if (categoria == null)
                return "Controladas, Jornal Pago, Revista Paga";
            else if (categoria.Count == 1)
                return "Jornal Pago";
            else if (categoria.Count == 2)
                return "Revista Paga";
            else if (categoria.Count == 3)
                return "Jornal Pago, Revista Paga";
            else if (categoria.Count == 6)
                return "Controladas";
            else if (categoria.Count == 7)
                return "Controladas, Jornal Pago";
            else if (categoria.Count == 8)
                return "Controladas, Revista Paga";
            else
                return "Controladas, Jornal Pago, Revista Paga";
        }

        /// <summary>
        /// Returns one row per month, filiado, publication, periodicity and state for the window
        /// from filtros.periodoAnterior.completo to filtros.periodo.completo, so callers must set
        /// both dates first. It builds SQL fragments from the filters, runs the queries the
        /// categoria, tipoFormato and tipoMedia values call for on one connection, and merges the
        /// rows with GetAggregate.
        /// </summary>
        public List<ListaVeiculos> GetListaVeiculos(Filtros filtros)
        {
            using (IDbConnection dbConnection = BaseRepository.ConnectionMySQL())
            {
                // These two flags always hold opposite values: a localidade or state filter turns
                // regional mode on, which switches newspaper queries to the regional table and
                // drops the complementary magazine UNION blocks.
                var departamentosRegionais = true;
                var participantesRegionais = false;

                // The circulacao column expression depends on the day type; regional mode replaces
                // it below.
                var selectCirculacaoJornal = GetStringSelectJornalDefault(filtros.tipoMedia);

                var tableCirculacaoJornal = "circulacao_jornal C";

                // Builds a first-of-month date from C.ano and C.mes (month 3 is padded to "03")
                // and compares it inclusively with both bounds, formatted as yyyy-MM-dd.
                var period = "STR_TO_DATE(CONCAT(C.ano, '-', LPAD(C.mes, 2, '00'), '-', LPAD(1, 2, '00')), '%Y-%m-%d') \r\n                                         BETWEEN '" + filtros.periodoAnterior.completo.ToString("yyyy-MM-dd") + "' AND '" + filtros.periodo.completo.ToString("yyyy-MM-dd") + "'";
                // Applies to the default newspaper table only; regional mode clears it.
                var idTipoMovimento = "AND C.codTipoMovimento NOT IN (6)";

                var veiculos = string.Empty;
                if (filtros.veiculos != null && filtros.veiculos.Count > 0)
                {
                    // Publication ids are joined into the IN list, for example ids 10 and 20 give
                    // "IN (10,20)".
                    veiculos = "AND P.codPublicacao  IN (" + string.Join(",", filtros.veiculos.ToArray()) + ")";
                }

                var status = string.Empty;
                string statusFiltro = null;
                // Only the first status is used, passed as the Dapper parameter statusFiltro;
                // without a status the fragment is empty and the parameter is null.
                if (filtros.status != null && filtros.status.Count > 0)
                {
                    statusFiltro = filtros.status.First();
                    status = "AND P.status = @statusFiltro";
                }

                var tipoPeriodicidade = string.Empty;
                var tipoPeriodicidadeRevistas = string.Empty;
                // Restricts every query to the chosen periodicity codes.
                if (filtros.tipoPeriodicidade != null && filtros.tipoPeriodicidade.Count > 0)
                {
                    tipoPeriodicidade = "AND P.codTipoPeriodicidade IN (" + string.Join(",", filtros.tipoPeriodicidade.ToArray()) + ")";
                    tipoPeriodicidadeRevistas = "AND P.codTipoPeriodicidade IN (" + string.Join(",", filtros.tipoPeriodicidade.ToArray()) + ")";
                }

                // Default circulation-type sets, one for newspaper tables and one for magazine
                // tables.
                var codTipoCirculacao = "AND C.codTipoCirculacao IN (1,2)";
                var codTipoCirculacaoRevista = "AND C.codTipoCirculacao IN (1,2,4,5)";

                // Localidade

                string localidade = null;

                var tipoLocalidade = string.Empty;

                // The first value picks 'S' for true or 'N' for false against C.metropolitana;
                // this fragment is used only by the magazine queries, while newspapers receive
                // localidade through the regional SELECT built below.
                if (filtros.tipoLocalidade != null && filtros.tipoLocalidade.Count > 0)
                {
                    localidade = filtros.tipoLocalidade.First() ? "S" : "N";
                    tipoLocalidade = "AND C.metropolitana = '" + localidade + "'";
                    departamentosRegionais = false;
                    participantesRegionais = true;
                }

                var estado = string.Empty;
                // Uses the state list, including the one Post builds from regions, and switches to
                // regional mode.
                if (filtros.geoEstado != null && filtros.geoEstado.Count > 0)
                {
                    estado = "AND C.codEstado IN (" + string.Join(",", filtros.geoEstado.ToArray()) + ")";
                    departamentosRegionais = false;
                    participantesRegionais = true;
                }

                // Magazines always use the chosen sale types; in regional mode the newspaper
                // circulation-type filter is dropped, because the sale types then reach
                // CalculateCirculacao through the regional SELECT.
                if (filtros.tipoVenda != null && filtros.tipoVenda.Count > 0)
                {
                    codTipoCirculacao = participantesRegionais ? string.Empty : "AND C.codTipoCirculacao IN (" + string.Join(",", filtros.tipoVenda.ToArray()) + ")";
                    codTipoCirculacaoRevista = "AND C.codTipoCirculacao IN (" + string.Join(",", filtros.tipoVenda.ToArray()) + ")";
                }
                else
                {
                    // Without sale types, regional mode still drops the newspaper circulation-type
                    // filter and non-regional mode keeps the default.
                    codTipoCirculacao = participantesRegionais ? string.Empty : codTipoCirculacao;
                }

                // Regional newspaper rows return raw counts and 0 as circulacao, which
                // CalculateMetrics replaces in C#.
                if (participantesRegionais)
                {
                    selectCirculacaoJornal = GetStringSelectJornalRegion(filtros.geoEstado, filtros.tipoVenda, localidade);
                    tableCirculacaoJornal = "circulacao_jornal_regional_avulsa_assinatura C";
                    idTipoMovimento = string.Empty;
                }

                // The category filter appears only in the magazine queries; the newspaper queries
                // do not use it.
                var categoria = "AND P.codCirculacao IN (1,2,3,5,6,9,10,11)";

                // An empty categoria list keeps the default category set.
                if (filtros.categoria != null && filtros.categoria.Count > 0)
                    categoria = "AND P.codCirculacao IN (" + string.Join(",", filtros.categoria.ToArray()) + ")";

                var permissaoEstado = string.Empty;
                // Adds a restriction to the publication's home state when permissao.estados is set
                // and not "0,0,0"; entries are trimmed and only integer ones kept, for example "
                // 11, 12,x" gives "AND P.codUfSede IN (11,12)". Any exception while reading it
                // leaves permissaoEstado empty, so no restriction is added.
                try
                {
                    if (filtros.permissao.estados != null && !filtros.permissao.estados.Equals("0,0,0"))
                    {
                        var estadosPermitidos = filtros.permissao.estados.Split(',').Select(e => e.Trim()).Where(e => int.TryParse(e, out int codUf));
                        permissaoEstado = "AND P.codUfSede IN (" + string.Join(",", estadosPermitidos) + ")";
                    }
                }
                catch
                {
                }


                // Newspaper rows: circulation from the chosen table joined to publication,
                // periodicity, filiado, state code and the month's day counts (CJDS, used as
                // divisor by the average expressions). Column aliases match ListaVeiculos
                // properties so Dapper maps them by name; rows are grouped by the first six
                // columns.
                var queryDefault = @" 
                    SELECT SQL_CACHE
                            STR_TO_DATE(CONCAT(C.ano, '-', LPAD(C.mes, 2, '00'), '-', LPAD(1, 2, '00')), '%Y-%m-%d') AS periodo,
                            P.codPublicacao AS idVeiculo, 
                            GUC.uf,
                            CASE
                                WHEN P.codTipoPublicacao IN(5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            F.nomeFiliado,
                            TPE.descricaoTipoPeriodicidade AS periodicidade,
                            " + selectCirculacaoJornal + @"
                    FROM  
                            " + tableCirculacaoJornal + @"
                    INNER JOIN
                            publicacao P ON P.codPublicacao = C.codPublicacao
                    INNER JOIN
                            tipo_periodicidade TPE ON TPE.codTipoPeriodicidade = P.codTipoPeriodicidade
                    INNER JOIN
                            filiado_impresso F ON F.codFiliado = P.codFiliado
                    INNER JOIN 
							geo_uf_cods GUC ON GUC.cod_uf = P.CodUfSede  
                    INNER JOIN
                            circulacao_jornal_dias_da_semana CJDS ON CJDS.codPublicacao = C.codPublicacao AND CJDS.mes = C.mes AND CJDS.ano = C.ano                           
                    WHERE
                            " + period + @" 
                            " + status + @"
                            " + estado + @"
                            " + codTipoCirculacao + @"
                            " + idTipoMovimento + @"
                            " + tipoPeriodicidade + @"
                            " + permissaoEstado + @"
                            " + veiculos + @"
                            AND P.codPublicacao NOT IN (942)
                            AND P.codTipoPublicacao NOT IN (3,4,5,6,7,8,11,15)
                    GROUP BY 1,2,3,4,5,6
                    ORDER BY 4,3,1";

                // Newspaper rows recorded under a second publication record (PD) are reported
                // under a base publication (P) with the same home state whose name equals PD's
                // name up to " -", trimmed; for example "Abc - Xyz" maps to "Abc". The derived
                // table exposes PD's id as codPublicacaoDigital for the join, but P's id, filiado
                // and periodicity for the output.
                var queryDefaultSE = @" 
                    SELECT SQL_CACHE
                            STR_TO_DATE(CONCAT(C.ano, '-', LPAD(C.mes, 2, '00'), '-', LPAD(1, 2, '00')), '%Y-%m-%d') AS periodo,
                            P.codPublicacao AS idVeiculo, 
                            GUC.uf,
                            CASE
                                WHEN P.codTipoPublicacao IN(5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            F.nomeFiliado,
                            TPE.descricaoTipoPeriodicidade AS periodicidade,
                            " + selectCirculacaoJornal + @"
                    FROM  
                            " + tableCirculacaoJornal + @"
                    INNER JOIN
                            (
                              SELECT
                                  PD.codPublicacao AS codPublicacaoDigital,
                                  P.codPublicacao,
                                  P.codFiliado,
                                  P.codTipoPeriodicidade,
                                  TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -'))) AS nomePublicacao,
                                  (SELECT
                                      codTipoPublicacao
                                  FROM
                                      publicacao
                                  WHERE
                                      TRIM(nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -')))
                                      AND codUfSede = PD.codUfSede 
                                  ORDER BY codTipoPublicacao
                                  LIMIT 1
                                  ) AS codTipoPublicacao,
                                  PD.codTipoPublicacao AS codTipoPublicacaoDigital, 
                                  P.codUfSede,
                                  P.codCidadeSede,
                                  P.status
                              FROM 
                                    publicacao PD
                                INNER JOIN
                                    publicacao P ON TRIM(P.nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao,1,INSTR(PD.nomePublicacao, ' -')))
                                    AND P.codUfSede = PD.codUfSede
                                    AND P.codCirculacao = 4
                                    AND P.codTipoPublicacao = 1
                                WHERE
                                    PD.codTipoPublicacao = 11
                                    AND PD.codCirculacao = 4
                                    AND P.codCirculacao = 4
                                    AND P.codPublicacao NOT IN (942)
                              ) P ON P.codPublicacaoDigital = C.codPublicacao
                    INNER JOIN
                            tipo_periodicidade TPE ON TPE.codTipoPeriodicidade = P.codTipoPeriodicidade
                    INNER JOIN
                            filiado_impresso F ON F.codFiliado = P.codFiliado
                    INNER JOIN
                            circulacao_jornal_dias_da_semana CJDS ON CJDS.codPublicacao = C.codPublicacao AND CJDS.mes = C.mes AND CJDS.ano = C.ano  
                    INNER JOIN 
							geo_uf_cods GUC ON GUC.cod_uf = P.CodUfSede  
                    WHERE
                            " + period + @" 
                            " + status + @"
                            " + estado + @"
                            " + codTipoCirculacao + @"
                            " + tipoPeriodicidade + @"
                            " + permissaoEstado + @"
                            " + veiculos + @"
                            AND P.codTipoPublicacao NOT IN (5,6,7,8) 
                    GROUP BY 1,2,3,4,5,6
                    ORDER BY 4,3,1";
                // Appended to queryRevista only when not in regional mode; adds
                // vendaAvulsaNaoLocalizavel from the complementary magazine table, takes
                // periodicity from that table, and applies no state or localidade filter.
                var queryDefaultSECE = @"
                    UNION
                    SELECT 
                            STR_TO_DATE(CONCAT(C.ano, '-', LPAD(C.mes, 2, '00'), '-', LPAD(1, 2, '00')), '%Y-%m-%d') AS periodo,
                            P.codPublicacao AS idVeiculo, 
                            GUC.uf,
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            F.nomeFiliado,
                            TPE.descricaoTipoPeriodicidade AS periodicidade,
                            SUM(C.vendaAvulsaNaoLocalizavel) AS circulacao
                    FROM 
                            circulacao_revista_complementar C
                    INNER JOIN
                            publicacao P ON P.codPublicacao = C.codPublicacao 
                    INNER JOIN
                            filiado_impresso F ON F.codFiliado = P.codFiliado
                    INNER JOIN
                            tipo_periodicidade TPE ON TPE.codTipoPeriodicidade = C.codTipoPeriodicidade
                    INNER JOIN 
							geo_uf_cods GUC ON GUC.cod_uf = P.CodUfSede
                    WHERE
                            " + period + @" 
                            " + status + @"
                            " + tipoPeriodicidade + @"
                            " + codTipoCirculacaoRevista + @"
                            " + permissaoEstado + @"
                            " + categoria + @"
                            " + veiculos + @"
                            AND P.codTipoPublicacao NOT IN (3,4,5,6,7,8,11,15)
                    GROUP BY 1,2,3,4,5,6";

                // Magazine rows summing qtdeCirculacao, optionally followed by the complementary
                // UNION block; the final ORDER BY sorts the combined result.
                var queryRevista = @"SELECT SQL_CACHE
                            STR_TO_DATE(CONCAT(C.ano, '-', LPAD(C.mes, 2, '00'), '-', LPAD(1, 2, '00')), '%Y-%m-%d') AS periodo,
                            P.codPublicacao AS idVeiculo, 
                            GUC.uf,
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            F.nomeFiliado,
                            TPE.descricaoTipoPeriodicidade AS periodicidade,
                            SUM(C.qtdeCirculacao) AS circulacao
                    FROM 
                            circulacao_revista C
                    INNER JOIN
                            publicacao P ON P.codPublicacao = C.codPublicacao 
                    INNER JOIN
                            filiado_impresso F ON F.codFiliado = P.codFiliado
                    INNER JOIN
                            tipo_periodicidade TPE ON TPE.codTipoPeriodicidade = P.codTipoPeriodicidade
                    INNER JOIN 
							geo_uf_cods GUC ON GUC.cod_uf = P.CodUfSede
                    WHERE
                            " + period + @" 
                            " + status + @"
                            " + tipoPeriodicidade + @"
                            " + tipoLocalidade + @"
                            " + estado + @"
                            " + codTipoCirculacaoRevista + @"
                            " + permissaoEstado + @"
                            " + categoria + @"
                            " + veiculos + @"
                            AND P.codTipoPublicacao NOT IN (3,4,5,6,7,8,11,15)
                    GROUP BY 1,2,3,4,5,6
                    " + (departamentosRegionais ? queryDefaultSECE : string.Empty) + @"
                    ORDER BY 4,1";

                // Like queryRevista, but for circulation recorded under a second publication
                // record mapped to its base publication by name prefix; unlike queryDefaultSE this
                // join does not require the same home state, which is used only in the subquery
                // that picks the smallest codTipoPublicacao. In non-regional mode the
                // complementary table is added through the same mapping.
                var queryDigital = @"
                    SELECT SQL_CACHE
                            STR_TO_DATE(CONCAT(C.ano, '-', LPAD(C.mes, 2, '00'), '-', LPAD(1, 2, '00')), '%Y-%m-%d') AS periodo,
                            P.codPublicacao AS idVeiculo, 
                            GUC.uf,
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            F.nomeFiliado,
                            TPE.descricaoTipoPeriodicidade AS periodicidade,
                            SUM(C.qtdeCirculacao) AS circulacao
                    FROM 
                            circulacao_revista C
                    INNER JOIN
                            (
                              SELECT
                                  PD.codPublicacao AS codPublicacaoDigital,
                                  P.codPublicacao,
                                  P.codFiliado,
                                  TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -'))) AS nomePublicacao,
                                  (SELECT
                                      codTipoPublicacao
                                  FROM
                                      publicacao
                                  WHERE
                                      TRIM(nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -')))
                                      AND codUfSede = PD.codUfSede 
                                  ORDER BY codTipoPublicacao
                                  LIMIT 1
                                  ) AS codTipoPublicacao,
                                  P.codTipoPeriodicidade,
                                  PD.codTipoPublicacao AS codTipoPublicacaoDigital, 
                                  P.codUfSede,
                                  P.codCidadeSede,
                                  P.status,
                                  P.codCirculacao
                              FROM
                                  publicacao PD
                              INNER JOIN
                                  publicacao P ON TRIM(P.nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -')))
                                  AND P.codCirculacao IN (1,11)
                                  AND P.codTipoPublicacao = 2
                              WHERE
                                  PD.codTipoPublicacao IN (11,15)
                                  AND PD.codCirculacao IN (1,11)
                                  AND P.codCirculacao IN (1,11)
                              ) P ON P.codPublicacaoDigital = C.codPublicacao
                    INNER JOIN
                            filiado_impresso F ON F.codFiliado = P.codFiliado
                    INNER JOIN
                            tipo_periodicidade TPE ON TPE.codTipoPeriodicidade = P.codTipoPeriodicidade  
                    INNER JOIN 
							geo_uf_cods GUC ON GUC.cod_uf = P.CodUfSede
                    WHERE
                            " + period + @" 
                            " + status + @"
                            " + tipoPeriodicidade + @"
                            " + tipoLocalidade + @"
                            " + estado + @"
                            " + codTipoCirculacaoRevista + @"
                            " + categoria + @"
                            " + permissaoEstado + @"
                            " + veiculos + @"
                    GROUP BY 1,2,3,4,5,6
                    " + (departamentosRegionais ? @"UNION
                   SELECT 
                            STR_TO_DATE(CONCAT(C.ano, '-', LPAD(C.mes, 2, '00'), '-', LPAD(1, 2, '00')), '%Y-%m-%d') AS periodo,
                            P.codPublicacao AS idVeiculo, 
                            GUC.uf,
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            F.nomeFiliado,
                            TPE.descricaoTipoPeriodicidade AS periodicidade,
                            SUM(C.vendaAvulsaNaoLocalizavel) AS circulacao
                    FROM 
                            circulacao_revista_complementar C
                    INNER JOIN
                            (
                              SELECT
                                  PD.codPublicacao AS codPublicacaoDigital,
                                  P.codPublicacao,
                                  P.codFiliado,
                                  TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -'))) AS nomePublicacao,
                                  (SELECT
                                      codTipoPublicacao
                                  FROM
                                      publicacao
                                  WHERE
                                      TRIM(nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -')))
                                      AND codUfSede = PD.codUfSede 
                                  ORDER BY codTipoPublicacao
                                  LIMIT 1
                                  ) AS codTipoPublicacao,
                                  P.codTipoPeriodicidade,
                                  PD.codTipoPublicacao AS codTipoPublicacaoDigital, 
                                  P.codUfSede,
                                  P.codCidadeSede,
                                  P.status,
                                  P.codCirculacao
                              FROM
                                  publicacao PD
                              INNER JOIN
                                  publicacao P ON TRIM(P.nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -')))
                                  AND P.codCirculacao IN (1,11)
                                  AND P.codTipoPublicacao = 2
                              WHERE
                                  PD.codTipoPublicacao IN (11,15)
                                  AND PD.codCirculacao IN (1,11)
                                  AND P.codCirculacao IN (1,11)
                              ) P ON P.codPublicacaoDigital = C.codPublicacao
                    INNER JOIN
                            filiado_impresso F ON F.codFiliado = P.codFiliado
                    INNER JOIN
                            tipo_periodicidade TPE ON TPE.codTipoPeriodicidade = P.codTipoPeriodicidade  
                    INNER JOIN 
							geo_uf_cods GUC ON GUC.cod_uf = P.CodUfSede
                    WHERE
                            " + period + @" 
                            " + status + @"
                            " + tipoPeriodicidade + @"
                            " + codTipoCirculacaoRevista + @"
                            " + categoria + @"
                            " + permissaoEstado + @"
                            " + veiculos + @"
                    GROUP BY 1,2,3,4,5,6
                    " : string.Empty) + @"
                    ORDER BY 4,1";
                // Only statusFiltro is bound as a parameter; every other filter value is already
                // part of the SQL text.
                var parametros = new { statusFiltro };
                var result = new List<ListaVeiculos>();

                // The regional SELECT only yields a Monday-to-Sunday figure, so in regional mode a
                // specific day type returns an empty list without querying.
                if (participantesRegionais && filtros.tipoMedia > 0)
                {
                    return GetAggregate(result).ToList();
                }

                // Null or empty categoria, or a first code of 4 followed by others, runs
                // newspapers and magazines; 4 alone runs newspapers only; anything else runs
                // magazines only. Magazines run only for tipoMedia 0. Within each branch a null or
                // empty tipoFormato runs both formats, 1 runs queryDefault and queryRevista, and
                // other values run queryDefaultSE and queryDigital.
                if (filtros.categoria == null || filtros.categoria.Count == 0 || (filtros.categoria.First().Equals(4) && filtros.categoria.Count > 1))
                {
                    if (filtros.tipoFormato == null || filtros.tipoFormato.Count == 0)
                    {
                        // AddRange enumerates each result immediately, including the lazy
                        // CalculateMetrics projection, so every query finishes before the
                        // connection is disposed.
                        var queryDefaultResult = participantesRegionais ? CalculateMetrics(dbConnection.Query<ListaVeiculos>(queryDefault, parametros)) : dbConnection.Query<ListaVeiculos>(queryDefault, parametros);
                        result.AddRange(queryDefaultResult);

                        var queryDigitalResult = participantesRegionais ? CalculateMetrics(dbConnection.Query<ListaVeiculos>(queryDefaultSE, parametros)) : dbConnection.Query<ListaVeiculos>(queryDefaultSE, parametros);
                        result.AddRange(queryDigitalResult);

                        if (filtros.tipoMedia == 0)
                        {
                            // Magazine rows carry only the all-days figure, so they are added only
                            // for tipoMedia 0.
                            result.AddRange(dbConnection.Query<ListaVeiculos>(queryRevista, parametros));

                            result.AddRange(dbConnection.Query<ListaVeiculos>(queryDigital, parametros));
                        }
                    }
                    else if (filtros.tipoFormato.First().Equals(1))
                    {
                        // Printed-format branch: queryDefault for newspapers and queryRevista for
                        // magazines.
                        var queryDefaultResult = participantesRegionais ? CalculateMetrics(dbConnection.Query<ListaVeiculos>(queryDefault, parametros)) : dbConnection.Query<ListaVeiculos>(queryDefault, parametros);
                        result.AddRange(queryDefaultResult);
                        if (filtros.tipoMedia == 0)
                        {
                            result.AddRange(dbConnection.Query<ListaVeiculos>(queryRevista, parametros));
                        }
                    }
                    else
                    {
                        // Other-format branch: queryDefaultSE for newspapers and queryDigital for
                        // magazines.
                        var queryDigitalResult = participantesRegionais ? CalculateMetrics(dbConnection.Query<ListaVeiculos>(queryDefaultSE, parametros)) : dbConnection.Query<ListaVeiculos>(queryDefaultSE, parametros);
                        result.AddRange(queryDigitalResult);
                        if (filtros.tipoMedia == 0)
                        {
                            result.AddRange(dbConnection.Query<ListaVeiculos>(queryDigital, parametros));
                        }

                    }
                }
                else if (filtros.categoria.First().Equals(4) && filtros.categoria.Count == 1)
                {
                    // Newspaper-only branch, with the same format split as above and no magazine
                    // queries.
                    if (filtros.tipoFormato == null || filtros.tipoFormato.Count == 0)
                    {
                        var queryDefaultResult = participantesRegionais ? CalculateMetrics(dbConnection.Query<ListaVeiculos>(queryDefault, parametros)) : dbConnection.Query<ListaVeiculos>(queryDefault, parametros);
                        result.AddRange(queryDefaultResult);

                        var queryDigitalResult = participantesRegionais ? CalculateMetrics(dbConnection.Query<ListaVeiculos>(queryDefaultSE, parametros)) : dbConnection.Query<ListaVeiculos>(queryDefaultSE, parametros);
                        result.AddRange(queryDigitalResult);
                    }
                    else if (filtros.tipoFormato.First().Equals(1))
                    {
                        var queryDefaultResult = participantesRegionais ? CalculateMetrics(dbConnection.Query<ListaVeiculos>(queryDefault, parametros)) : dbConnection.Query<ListaVeiculos>(queryDefault, parametros);
                        result.AddRange(queryDefaultResult);
                    }
                    else
                    {
                        var queryDigitalResult = participantesRegionais ? CalculateMetrics(dbConnection.Query<ListaVeiculos>(queryDefaultSE, parametros)) : dbConnection.Query<ListaVeiculos>(queryDefaultSE, parametros);
                        result.AddRange(queryDigitalResult);
                    }
                }
                else if (filtros.tipoMedia == 0)
                {
                    // Magazine-only branch; when tipoMedia is not 0 no query runs and the result
                    // stays empty.
                    if (filtros.tipoFormato == null || filtros.tipoFormato.Count == 0)
                    {
                        result.AddRange(dbConnection.Query<ListaVeiculos>(queryRevista, parametros));
                        result.AddRange(dbConnection.Query<ListaVeiculos>(queryDigital, parametros));
                    }
                    else if (filtros.tipoFormato.First().Equals(1))
                    {
                        result.AddRange(dbConnection.Query<ListaVeiculos>(queryRevista, parametros));
                    }
                    else
                    {
                        result.AddRange(dbConnection.Query<ListaVeiculos>(queryDigital, parametros));
                    }
                }

                // Newspaper and magazine rows with the same key are summed into one row here.
                return GetAggregate(result).ToList();
            }
        }

        /// <summary>
        /// Removes zero-circulation rows from the caller's list in place, then sums circulacao per
        /// month, filiado, publication, periodicity and state; for example rows of 100 and 50 with
        /// the same key give 150. idVeiculo is not carried over, and the query runs lazily when the
        /// caller enumerates it.
        /// </summary>
        private IEnumerable<ListaVeiculos> GetAggregate(List<ListaVeiculos> listaVeiculos)
        {
            listaVeiculos.RemoveAll(x => x.circulacao == 0);

            return (from x in listaVeiculos
                    group x by new { x.periodo, x.nomeFiliado, x.veiculo, x.periodicidade, x.uf }
                    into s
                    select new ListaVeiculos
                    {
                        periodo = s.Key.periodo,
                        veiculo = s.Key.veiculo,
                        nomeFiliado = s.Key.nomeFiliado,
                        periodicidade = s.Key.periodicidade,
                        uf = s.Key.uf,
                        circulacao = s.Sum(x => x.circulacao)
                    });
        }

        /// <summary>
        /// Lazy projection that keeps only the key fields and replaces circulacao with the value
        /// computed from the regional raw columns.
        /// </summary>
        private IEnumerable<ListaVeiculos> CalculateMetrics(IEnumerable<ListaVeiculos> listaVeiculos)
        {
            return (from s in listaVeiculos
                    select new ListaVeiculos
                    {
                        periodo = s.periodo,
                        veiculo = s.veiculo,
                        nomeFiliado = s.nomeFiliado,
                        periodicidade = s.periodicidade,
                        uf = s.uf,
                        circulacao = CalculateCirculacao(s.tipoVenda, s.localidade, s.segDomCapital, s.segDomInterior, s.domingoAvulsa, s.segSabAvulsa, s.domingoAssinatura, s.segSabAssinatura, s.qtdeDiasSegSab, s.qtdeDiasSegDom)
                    });
        }

        /// <summary>
        /// Combines the regional single-copy and subscription counts into one daily figure, split
        /// between capital and interior and then filtered by localidade and sale type; excluded
        /// parts are marked NaN and count as 0 in the final sum.
        /// </summary>
        private int CalculateCirculacao(string tipoVenda, bool? localidade, double segDomCapital, double segDomInterior, double domingoAvulsa, double segSabAvulsa, double domingoAssinatura, double segSabAssinatura, double qtdeDiasSegSab, double qtdeDiasSegDom)
        {
            // This is the daily average over Monday to Sunday. For example, segSab 100 over 26
            // days plus Sunday 100 over the other 4 days, spread over 30 days, gives (2600 + 400) /
            // 30 = 100. Single copies are rounded up; subscriptions are not.
            var avulsoDom = Math.Ceiling(((segSabAvulsa * qtdeDiasSegSab) + domingoAvulsa * (qtdeDiasSegDom - qtdeDiasSegSab)) / qtdeDiasSegDom);
            // Subscription daily average, computed the same way as the single-copy one but without
            // rounding.
            var assinaturaDom = ((segSabAssinatura * qtdeDiasSegSab) + domingoAssinatura * (qtdeDiasSegDom - qtdeDiasSegSab)) / qtdeDiasSegDom;

            // Splits the single-copy figure in proportion to the capital and interior segDom
            // totals: with capital 300, interior 100 and avulsoDom 200, capital gets 300 * 100 /
            // 400 = 75 percent of 200, which is 150, and interior 50. When both totals are 0 the
            // division gives NaN, which the final sum counts as 0.
            var segDomCapitalCalc = (segDomCapital * 100 / (segDomCapital + segDomInterior) * (avulsoDom / 100));
            var segDomInteriorCalc = (segDomInterior * 100 / (segDomCapital + segDomInterior) * (avulsoDom / 100));

            // Same proportional split applied to the subscription figure.
            var segDomCapitalCalcAssinatura = (segDomCapital * 100 / (segDomCapital + segDomInterior) * (assinaturaDom / 100));
            var segDomInteriorCalcAssinatura = (segDomInterior * 100 / (segDomCapital + segDomInterior) * (assinaturaDom / 100));

            // true keeps only the capital parts and false only the interior parts; null keeps
            // both.
            if (localidade != null)
            {
                if (localidade == true)
                {
                    segDomInteriorCalc = Double.NaN;
                    segDomInteriorCalcAssinatura = Double.NaN;
                }
                else
                {
                    segDomCapitalCalc = Double.NaN;
                    segDomCapitalCalcAssinatura = Double.NaN;
                }
            }

            // tipoVenda is the dash-joined list built in GetStringSelectJornalRegion, for example
            // "1-2"; without "1" the single-copy parts are dropped and without "2" the
            // subscription parts are dropped.
            if (tipoVenda != null)
            {
                if (!tipoVenda.Contains("1"))
                {
                    segDomInteriorCalc = Double.NaN;
                    segDomCapitalCalc = Double.NaN;
                }
                if (!tipoVenda.Contains("2"))
                {
                    segDomInteriorCalcAssinatura = Double.NaN;
                    segDomCapitalCalcAssinatura = Double.NaN;
                }
                // For exactly these three strings all four parts are dropped, so the result is 0.
                if (tipoVenda == "5" || tipoVenda == "4" || tipoVenda == "5-4") // 5 e 4 corresponde Regional Avulsa e Regional Assinatura
                {
                    segDomInteriorCalc = Double.NaN;
                    segDomCapitalCalc = Double.NaN;
                    segDomInteriorCalcAssinatura = Double.NaN;
                    segDomCapitalCalcAssinatura = Double.NaN;
                }
            }

            // holding values and convert to int
            return Convert.ToInt32(Math.Ceiling(
                GetDoubleValue(segDomCapitalCalc) +
                GetDoubleValue(segDomInteriorCalc) +
                GetDoubleValue(segDomCapitalCalcAssinatura) +
                GetDoubleValue(segDomInteriorCalcAssinatura)
                ));
        }

        /// <summary>
        /// Turns the NaN exclusion marker into 0 so excluded parts add nothing to the sum.
        /// </summary>
        static double GetDoubleValue(double value)
        {
            return Double.IsNaN(value) ? 0 : value;
        }

        /// <summary>
        /// Returns the SQL expression for circulacao by day-type code. Code 0 and unknown codes
        /// total every day's copies and divide by the month's day count from CJDS, rounding up, so
        /// 3000 copies over 30 days gives 100. Codes 1 and 9 average weekdays or Monday to Saturday
        /// in the same way, and codes 2 to 8 return the plain sum for one weekday without dividing.
        /// </summary>
        private static String GetStringSelectJornalDefault(int tipoMedia)
        {
            var _select = string.Empty;

            switch (tipoMedia)
            {
                case 0:
                    _select = "CEILING((SUM(C.domingo) + SUM(C.segunda) + SUM(C.terca) + SUM(C.quarta) + SUM(C.quinta) + SUM(C.sexta) + SUM(C.sabado)) / (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado)) AS circulacao";
                    break;
                case 1:
                    _select = "CEILING((SUM(C.segunda) + SUM(C.terca) + SUM(C.quarta) + SUM(C.quinta) + SUM(C.sexta)) / (CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta)) AS circulacao";
                    break;
                case 9:
                    _select = "CEILING((SUM(C.segunda) + SUM(C.terca) + SUM(C.quarta) + SUM(C.quinta) + SUM(C.sexta) + SUM(C.sabado)) / (CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado)) AS circulacao";
                    break;
                case 2:
                    _select = "SUM(C.domingo) AS circulacao";
                    break;
                case 3:
                    _select = "SUM(C.segunda) AS circulacao";
                    break;
                case 4:
                    _select = "SUM(C.terca) AS circulacao";
                    break;
                case 5:
                    _select = "SUM(C.quarta) AS circulacao";
                    break;
                case 6:
                    _select = "SUM(C.quinta) AS circulacao";
                    break;
                case 7:
                    _select = "SUM(C.sexta) AS circulacao";
                    break;
                case 8:
                    _select = "SUM(C.sabado) AS circulacao";
                    break;
                default:
                    _select = "CEILING((SUM(C.domingo) + SUM(C.segunda) + SUM(C.terca) + SUM(C.quarta) + SUM(C.quinta) + SUM(C.sexta) + SUM(C.sabado)) / (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado)) AS circulacao";
                    break;
            }

            return _select;
        }

        /// <summary>
        /// Builds the SELECT list for the regional newspaper table: constants for sale type and
        /// localidade, capital ('S') and interior ('N') segDom totals for the same publication and
        /// month restricted to the chosen states, the raw single-copy and subscription sums, the
        /// month's day counts, and 0 as circulacao, which CalculateMetrics replaces.
        /// </summary>
        private static String GetStringSelectJornalRegion(List<int> geoEstado, List<int> tipoVenda, string localidade)
        {
            string _tipoVenda = "NULL";
            string _localidade = "NULL";
            string _estado = string.Empty;

            if (geoEstado != null && geoEstado.Count > 0)
            {
                _estado = "AND codEstado IN (" + string.Join(",", geoEstado.ToArray()) + ")";
            }

            if (tipoVenda != null && tipoVenda.Count > 0)
            {
                // Sale types become a quoted dash-joined literal, for example 1 and 2 give '1-2',
                // which CalculateCirculacao tests with Contains.
                _tipoVenda = "'" + string.Join("-", tipoVenda.ToArray()) + "'";
            }

            if (localidade != null)
            {
                // "S" becomes 1 and any other value 0, which Dapper maps to the nullable
                // localidade flag; without a localidade the column is NULL.
                _localidade = localidade == "S" ? "1" : "0";
            }

            var _select = $@" {_tipoVenda} AS tipoVenda,
                       {_localidade} AS localidade,
                       (SELECT 
							SUM(segDom) 
						FROM 
							circulacao_jornal_regional 
						WHERE 
							codPublicacao = C.codPublicacao
							{_estado}
							AND mes = C.mes
							AND ano = C.ano
							AND metropolitana = 'S') AS segDomCapital,
					  (SELECT 
							SUM(segDom) 
						FROM 
							circulacao_jornal_regional 
						WHERE 
							codPublicacao = C.codPublicacao
							{_estado}
							AND mes = C.mes
							AND ano = C.ano
							AND metropolitana = 'N') AS segDomInterior,	
					    SUM(C.domingoAvulsa) AS domingoAvulsa,		
					    SUM(C.segSabAvulsa) AS segSabAvulsa,
					    SUM(C.domingoAssinatura) AS domingoAssinatura,
					    SUM(C.segSabAssinatura) AS segSabAssinatura,
					    (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS qtdeDiasSegDom,
					    (CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS qtdeDiasSegSab,
                        0 AS circulacao";

            return _select;
        }

        /// <summary>
        /// Returns the distinct state codes of every city in the given regions, ordered by code, on
        /// its own connection; regioes is the comma list Post built.
        /// </summary>
        private IEnumerable<int> GetEstados(string regioes)
        {
            using (IDbConnection dbConnection = BaseRepository.ConnectionMySQL())
            {
                var select = @" SELECT SQL_CACHE DISTINCT
                            cod_estado AS geoEstado
                    FROM  
                            geo_city                  
                    WHERE
                            cod_regiao IN (" + regioes + @")
                    ORDER BY 1";

                // The Filtros instance only holds the list between the query and the return.
                var model = new Filtros();
                model.geoEstado = dbConnection.Query<Estado>(select).Select(x => x.geoEstado).ToList();

                return model.geoEstado;
            }
        }
    }
}
