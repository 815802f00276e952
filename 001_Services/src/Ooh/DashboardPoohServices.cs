/*
 * Turns a dashboard filter into figures for the Ooh dashboard by passing it to
 * DashboardPoohRepository and, for the advertiser detail view, reshaping the rows it returns.
 * Anunciantes and DadosAnunciantes first swap the filter's state list for the uf codes that
 * GetEstados matches, and they change the caller's filter object in place. DadosAnunciantes then
 * groups one set of detail rows several ways: by campaign, city, day, state, city map key and
 * point. Each group gets percentage shares of the grand totals. It also builds a 24-slot hourly
 * breakdown from a second repository call. Any exception in that method yields an empty
 * DashboardDados.
 */
using Entities._Shared;
using Entities.Ooh;
using Repository.Ooh;
using Services.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Repository.FollowUp;

namespace Services.Ooh
{
    using Utility = Helpers.Utility;

    /// <summary>
    /// Builds the dashboard figures from the Ooh repository. Every method passes the filter
    /// straight through, except that Anunciantes and DadosAnunciantes may rewrite it first.
    /// </summary>
    public class DashboardPoohServices
    {
        private readonly DashboardPoohRepository _dashboardPoohRepository;
        private readonly FollowUpPainelRepository _followUpPainelRepository;
        /// <summary>
        /// Builds its own repository instance, so every service object has its own repository.
        /// </summary>
        public DashboardPoohServices()
        {
            _dashboardPoohRepository = new DashboardPoohRepository();
        }
        public async Task<PeriodRevenue> GetPeriod()
        {
            return await _dashboardPoohRepository.GetPeriod();
        }
        public async Task<IEnumerable<Setor>> GetSetores()
        {
            return await _dashboardPoohRepository.GetSetores();
        }

        /// <summary>
        /// Only Mes and Ano are read from the filter; the other criteria do not affect the total.
        /// </summary>
        public async Task<dynamic> TotalGeral(FilterDashboard filter)
        {
            return await _dashboardPoohRepository.TotalGeral(filter.Mes, filter.Ano);
        }
        public async Task<dynamic> Anunciantes(FilterDashboard filter)
        {
            if (filter.GeoEstado != null && filter.GeoEstado.Any())
            {
                // If GetEstados finds nothing, the filter keeps the state values the caller sent.
                var estadosFinais = _dashboardPoohRepository.GetEstados(filter.GeoEstado);
                if (estadosFinais != null && estadosFinais.Any())
                {
                    // Replaces the caller's list, so anyone reusing this filter afterwards sees uf
                    // codes instead of the values it passed.
                    filter.GeoEstado = estadosFinais.Select(s => s.uf).ToList();
                }
            }

            return await _dashboardPoohRepository.Anunciantes(filter);
        }
        public async Task<DashboardDados> DadosAnunciantes(FilterDashboard filter)
        {
            try
            {
                DashboardDados dados = new DashboardDados();

                // The state codes become uf codes here too, as in Anunciantes.
                if (filter.GeoEstado != null && filter.GeoEstado.Any())
                {
                    var estadosFinais = _dashboardPoohRepository.GetEstados(filter.GeoEstado);
                    if (estadosFinais != null && estadosFinais.Any())
                    {
                        filter.GeoEstado = estadosFinais.Select(s => s.uf).ToList();
                    }
                }

                // Every grouping below comes from this one row set, so all shares are taken
                // against the same totals.
                IEnumerable<AnunciantesDados> anunciantesDados = await _dashboardPoohRepository.Detalhes(filter);

                // Returns an empty result rather than null, so callers can always read the object.
                if (anunciantesDados == null || !anunciantesDados.Any())
                {
                    return new DashboardDados();
                }

                if (anunciantesDados.GroupBy(g => g.Data).Distinct().Count() == 0)
                {
                    return new DashboardDados();
                }

                // These totals are the denominators for every Realizado and Preco share below. If
                // every row has Realizado zero, the decimal division throws and the catch returns
                // an empty result.
                decimal totalRealizado = Convert.ToDecimal(anunciantesDados.Sum(s => s.Realizado));
                double totalPreco = anunciantesDados.Sum(s => s.Preco);

                // Each campaign's Percentual is its Realizado share and PrecoPercentual its Preco
                // share. For example, 30 of a total of 120 gives 30 * 100 / 120 = 25.
                IEnumerable<CampanhaAnunciante> campanhas = anunciantesDados.GroupBy(g => new { g.Campanha })
                    .Select(s => new CampanhaAnunciante
                    {
                        Campanha = s.Key.Campanha,
                        Realizado = s.Sum(su => su.Realizado),
                        Percentual = Convert.ToDecimal(s.Sum(su => su.Realizado) * 100) / totalRealizado,
                        Preco = s.Sum(su => su.Preco),
                        PrecoPercentual = Convert.ToDecimal(s.Sum(su => su.Preco) * 100 / totalPreco)
                    });

                dados.Campanhas = campanhas;
                // Summing the lazy campanhas query runs the grouping again. With a nonzero total,
                // Percentual and PrecoPercentual add up to about 100 here.
                dados.TotalCampanhas = new CampanhaAnunciante
                {
                    Realizado = campanhas.Sum(su => su.Realizado),
                    Percentual = campanhas.Sum(su => su.Percentual),
                    Preco = campanhas.Sum(su => su.Preco),
                    PrecoPercentual = campanhas.Sum(su => su.PrecoPercentual)
                };

                // Groups by the uf and city pair, and Percentual is the Realizado share. These
                // city queries are deferred and not enumerated here, so they run when the caller
                // reads them, after the try block has ended.
                IEnumerable<CircuitoCidade> anunciantesRealizados = anunciantesDados.GroupBy(g => new { g.AdminAreaLevel1ShortName, g.AdminAreaLevel2LongName })
                    .Select(s => new CircuitoCidade
                    {
                        Id = Utility.GenarateId(),
                        Uf = s.Key.AdminAreaLevel1ShortName,
                        Cidade = s.Key.AdminAreaLevel2LongName,
                        Realizado = s.Sum(su => su.Realizado),
                        Preco = s.Sum(su => su.Preco),
                        Percentual = (decimal)(s.Sum(su => su.Realizado) * 100) / totalRealizado
                    });
                dados.CidadesRealizados = anunciantesRealizados;


                // Same uf and city grouping as CidadesRealizados, but Percentual here is the Preco
                // share instead of the Realizado share.
                IEnumerable<CircuitoCidade> anunciantesTelas = anunciantesDados.GroupBy(g => new { g.AdminAreaLevel1ShortName, g.AdminAreaLevel2LongName })
                    .Select(s => new CircuitoCidade
                    {
                        Id = Utility.GenarateId(),
                        Uf = s.Key.AdminAreaLevel1ShortName,
                        Cidade = s.Key.AdminAreaLevel2LongName,
                        Realizado = s.Sum(su => su.Realizado),
                        Preco = s.Sum(su => su.Preco),
                        Percentual = Convert.ToDecimal(s.Sum(su => su.Preco) * 100 / totalPreco)
                    });
                dados.CidadesTelas = anunciantesTelas;

                // Groups by date and weekday label. DiaOrdenacao is formatted yyyyMMdd so that a
                // plain string sort gives chronological order, while Dia shows dd/MM/yyyy with the
                // weekday in parentheses.
                IEnumerable<CircuitoDia> anunciantesExibicoesDias = anunciantesDados.GroupBy(g => new { g.Data, g.DiaDaSemana })
                    .Select(s => new CircuitoDia
                    {
                        Id = Utility.GenarateId(),
                        DiaOrdenacao = s.Key.Data.ToString("yyyyMMdd"),
                        Dia = $"{s.Key.Data:dd/MM/yyyy} ({s.Key.DiaDaSemana})",
                        Realizado = s.Sum(su => su.Realizado),
                        PercentualTelas = s.Sum(su => su.Realizado) == 0 ? decimal.Zero : (decimal)(s.Sum(su => su.Realizado) * 100) / totalRealizado,
                        Preco = s.Sum(su => su.Preco),
                        Percentual = s.Sum(su => su.Preco) == 0 ? decimal.Zero : Convert.ToDecimal(s.Sum(su => su.Preco) * 100 / totalPreco)
                    }).OrderBy(o => o.DiaOrdenacao);
                dados.ExibicoesDias = anunciantesExibicoesDias;
                // Percentual and PercentualTelas here are sums of the per-day shares, so they come
                // to about 100 each.
                dados.TotalExibicoesDias = new CircuitoDia
                {
                    Id = Utility.GenarateId(),
                    Dia = "Totais",
                    Realizado = anunciantesExibicoesDias.Sum(su => su.Realizado),
                    PercentualTelas = anunciantesExibicoesDias.Sum(su => su.PercentualTelas),
                    Preco = anunciantesExibicoesDias.Sum(su => su.Preco),
                    Percentual = anunciantesExibicoesDias.Sum(su => su.Percentual)
                };

                ChartLine graficoBarras = new ChartLine();
                // The labels and both data series are projected from the same ordered sequence, so
                // index i in each refers to the same day.
                graficoBarras.SerieName = anunciantesExibicoesDias.Select(s => s.Dia).ToArray();

                Chart realizados = new Chart { Name = "Exibições", Data = anunciantesExibicoesDias.Select(s => s.Realizado).ToList() };
                // Convert.ToInt32 rounds Preco to the nearest integer, with halves going to the
                // even neighbour, because the chart series holds integers.
                Chart precos = new Chart { Name = "$", Data = anunciantesExibicoesDias.Select(s => Convert.ToInt32(s.Preco)).ToList() };

                graficoBarras.SerieData.Add(realizados);
                graficoBarras.SerieData.Add(precos);
                dados.ExibicoesDiasChart = graficoBarras;

                /************************Inserir horas nulas***********************/
                List<CircuitoDayParts> anunciantesDayPartsCompleto = new List<CircuitoDayParts>();
                // Seeds one slot per whole hour from 0 to 23, so the hourly chart always has all
                // 24 points even for hours with no data.
                for (int i = 0; i < 24; i++)
                {
                    anunciantesDayPartsCompleto.Add(new CircuitoDayParts { Hora = new TimeSpan(i, 0, 0) });
                }
                /************************Inserir horas nulas***********************/

                IEnumerable<CircuitoDayParts> anunciantesDayParts = await _dashboardPoohRepository.DayPartsAnunciantes(filter);

                // If the day-part query returns nothing, every slot keeps its initial values and
                // the shares are not computed.
                if (anunciantesDayParts != null && anunciantesDayParts.Any())
                {
                    // These day-part totals come from the second query, not from the detail rows,
                    // so the hourly shares are relative only to this data.
                    decimal totRealizado = Convert.ToDecimal(anunciantesDayParts.Sum(su => su.Realizado));
                    double totPrecos = anunciantesDayParts.Sum(su => su.Preco);

                    foreach (var item in anunciantesDayPartsCompleto)
                    {
                        // Rows are matched by exact TimeSpan equality. A repository row whose Hora
                        // is not a whole hour matches no slot and is left out.
                        CircuitoDayParts daypartReferencia = anunciantesDayParts.FirstOrDefault(f => f.Hora.Equals(item.Hora));

                        item.Realizado = daypartReferencia == null ? item.Realizado : daypartReferencia.Realizado;
                        // For example, Realizado 50 at hour 9 with a total of 200 gives 50 * 100 /
                        // 200 = 25.
                        item.Percentual = item.Realizado == 0 ? decimal.Zero : (decimal)(item.Realizado * 100) / totRealizado;

                        item.Preco = daypartReferencia == null ? item.Realizado : daypartReferencia.Preco;
                        item.PrecoPercentual = item.Realizado == 0 ? decimal.Zero : Convert.ToDecimal(item.Preco * 100 / totPrecos);
                    }
                }


                ChartLine graficoBarrasDayPart = new ChartLine();
                // The labels come from HoraFormatada on the same 24 slots that feed both series,
                // so the positions line up.
                graficoBarrasDayPart.SerieName = anunciantesDayPartsCompleto.Select(s => s.HoraFormatada).ToArray();

                Chart realizadosDayPart = new Chart { Name = "Exibições", Data = anunciantesDayPartsCompleto.Select(s => s.Realizado).ToList() };
                Chart precosDayPart = new Chart { Name = "$", Data = anunciantesDayPartsCompleto.Select(s => Convert.ToInt32(s.Preco)).ToList() };

                dados.CircuitoDayParts = anunciantesDayPartsCompleto;
                graficoBarrasDayPart.SerieData.Add(realizadosDayPart);
                graficoBarrasDayPart.SerieData.Add(precosDayPart);
                dados.CircuitoDayPartsChart = graficoBarrasDayPart;
                // The totals are summed over all 24 slots, including slots that had no repository
                // row.
                dados.TotalCircuitoDayParts = new CircuitoDayParts
                {
                    Realizado = anunciantesDayPartsCompleto.Sum(su => su.Realizado),
                    Percentual = anunciantesDayPartsCompleto.Sum(su => su.Percentual),
                    Preco = anunciantesDayPartsCompleto.Sum(su => su.Preco),
                    PrecoPercentual = anunciantesDayPartsCompleto.Sum(su => su.PrecoPercentual)
                };

                // One map entry per state, keyed by the lower-cased state id. The (int) cast cuts
                // each row's Preco down toward zero before summing, unlike the rounding used in
                // the chart series.
                dados.CircuitoEstadoMap = anunciantesDados.GroupBy(g => g.IdAdminAreaLevel1)
                    .Select(s => new ChartMap
                    {
                        Uf = s.Key.ToLower(),
                        Key = s.Key.ToLower(),
                        Value = s.Sum(su => (int)su.Preco)
                    });


                // The city map keeps the state id lower-cased as Uf but uses IdAdminAreaLevel2 as
                // Key unchanged.
                dados.CircuitoCidadeMap = anunciantesDados.GroupBy(g => new { g.IdAdminAreaLevel1, g.IdAdminAreaLevel2 })
                    .Select(s => new ChartMap
                    {
                        Uf = s.Key.IdAdminAreaLevel1.ToLower(),
                        Key = s.Key.IdAdminAreaLevel2,
                        Value = s.Sum(su => (int)su.Preco)
                    });

                // Only rows with Realizado above zero are listed, but shares still use the totals
                // over all rows. The Realizado shares still add to about 100, while the Preco
                // shares fall short by whatever Preco the excluded rows carried.
                IEnumerable<CircuitoPonto> pontos = anunciantesDados.Where(w => w.Realizado > 0)
                    .GroupBy(g => new { g.Data, g.DiaDaSemana, g.CodigoPontoOohFiliado, g.Ponto, g.Setor }).Select(s => new CircuitoPonto
                    {
                        DiaOrdenacao = s.Key.Data.ToString("yyyyMMdd"),
                        Dia = $"{s.Key.Data:dd/MM/yyyy} ({s.Key.DiaDaSemana})",
                        Codigo = s.Key.CodigoPontoOohFiliado,
                        Ponto = s.Key.Ponto,
                        Setor = s.Key.Setor,
                        Realizado = s.Sum(su => su.Realizado),
                        PercentualTelas = s.Sum(su => su.Realizado) == 0 ? decimal.Zero : (decimal)(s.Sum(su => su.Realizado) * 100) / totalRealizado,
                        Preco = s.Sum(su => su.Preco),
                        Percentual = s.Sum(su => su.Preco) == 0 ? decimal.Zero : Convert.ToDecimal(s.Sum(su => su.Preco) * 100 / totalPreco)
                    });


                // These totals enumerate the deferred pontos query, so they use the same filtered
                // and grouped rows as PontosReportados.
                dados.TotalPontosReportados = new CircuitoPonto
                {
                    Dia = "Totais",
                    Realizado = pontos.Sum(su => su.Realizado),
                    PercentualTelas = pontos.Sum(su => su.PercentualTelas),
                    Preco = pontos.Sum(su => su.Preco),
                    Percentual = pontos.Sum(su => su.Percentual)
                };

                dados.PontosReportados = pontos;

                return dados;
            }
            catch (Exception)
            {
                // A failure looks the same to the caller as a filter with no data, because both
                // return an empty DashboardDados.
                return new DashboardDados();
            }
        }
    }
}
