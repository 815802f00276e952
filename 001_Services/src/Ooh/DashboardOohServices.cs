/*
 * Turns repository query results for out-of-home campaigns into dashboard view models: campaign
 * lists limited by the user's advertiser access, campaign detail totals, per-circuit breakdowns by
 * city, day, hour, state and point, and per-status invalidation figures. Most public methods await
 * calls on the two repositories built in the constructor, then group and sum the returned rows in
 * memory with LINQ. Percentages are realized times 100 over planned, set to 0 when the divisor is
 * zero, and in the circuit view rounded up to two decimals by ArredondarParaCima.
 * DetalhesCampanha, DadosCircuitos and DadosInvalidado catch any exception and return an empty
 * model instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Entities;
using Entities._Enum;
using Entities.Ooh;
using Repository.Ooh;
using Entities._Shared;
using Repository.FollowUp;
using Services.Helpers;

namespace Services.Ooh
{
    using Utility = Helpers.Utility;

    public class DashboardOohServices
    {
        private readonly DashboardOohRepository _dashboardOohRepository;

        private readonly FollowUpPainelRepository _followUpPainelRepository;

        /// <summary>
        /// Builds both repositories directly, so every instance of this service owns its own
        /// repository objects and nothing is injected.
        /// </summary>
        public DashboardOohServices()
        {
            _dashboardOohRepository = new DashboardOohRepository();

            _followUpPainelRepository = new FollowUpPainelRepository();
        }

        /// <summary>
        /// Passes the repository's period result through unchanged.
        /// </summary>
        public async Task<PeriodRevenue> GetPeriod()
        {
            return await _dashboardOohRepository.GetPeriod();
        }
        /// <summary>
        /// Returns a fixed list of two label/value pairs, built in memory. There is no await, so
        /// the task completes synchronously.
        /// </summary>
        public async Task<object> GetInformacao()
        {
            var informacoes = new List<object>
            {
                new
                {
                    Label = "Realizado",
                    Value = "Válida"
                },
                new
                {
                    Label = "Invalidado",
                    Value = "Inválida"
                }
            };

            return informacoes;
        }
        /// <summary>
        /// Works out which advertisers the user may see, then asks the repository for the campaigns
        /// of the given month and year with that advertiser list and a bypass flag.
        /// </summary>
        public async Task<IEnumerable<dynamic>> Campanhas(FilterDashboard filter)
        {
            // Stays false unless a vehicle-profile user with no advertisers is confirmed as
            // responsible by the follow-up repository.
            var bypassAnunciante = false;
            bool veiculo = (filter.User.IdProfile == (int)ProfileEnum.Veiculo);
            var anunciantes = new List<int>();

            // Users of this company id, and Auditor-profile users, skip the lookup entirely and
            // reach the repository with an empty advertiser list and bypass false.
            if (filter.User.IdCompany != (int)CompanyEnum.DaldeTor)
            {
                if (filter.User.IdProfile != (int)ProfileEnum.Auditor)
                {
                    var anunciantesAcesso = await _followUpPainelRepository.GetIdAnunciantes(filter.User);
                    // A null result leaves the list empty rather than failing in ToList.
                    if (anunciantesAcesso != null)
                    {
                        anunciantes = anunciantesAcesso.ToList();
                    }

                    if (veiculo)
                    {
                        // The responsibility check runs only when the access lookup found no
                        // advertisers, so a vehicle user who has advertisers never gets the
                        // bypass.
                        if (anunciantes.Count() == 0)
                        {
                            bypassAnunciante = await _followUpPainelRepository.CheckUsuarioOOHVeiculoResponsavel(filter.User);
                        }
                    }
                }
            }

            return await _dashboardOohRepository.Campanhas(filter.Mes, filter.Ano, filter.User, anunciantes, bypassAnunciante);
        }


        /// <summary>
        /// Loads campaign info, its operation codes and its circuits, then fills the header totals
        /// from the circuit rows. Any failure, including null info from the repository, yields an
        /// empty InfoCampanha.
        /// </summary>
        public async Task<InfoCampanha> DetalhesCampanha(string table, int idCampanha)
        {
            try
            {
                var detalhescampanha = await _dashboardOohRepository.InfoCampanha(idCampanha);

                var codigoOp = await _dashboardOohRepository.CodigosOp(idCampanha);

                var listCircuitos = await _dashboardOohRepository.Circuitos(table, idCampanha);

                // Codes are joined with a pipe, for example ["A1","B2"] gives "A1|B2". Null or
                // empty input gives an empty string instead of a join over nothing.
                detalhescampanha.CodigosOp = codigoOp == null || codigoOp.Count() == 0 ? string.Empty : string.Join("|", codigoOp);

                detalhescampanha.TotalPontos = listCircuitos.Sum(s => s.Pontos);
                detalhescampanha.TotalTelas = listCircuitos.Sum(s => s.Telas);

                detalhescampanha.TotalPrevisto = listCircuitos.Sum(s => s.Previsto);
                detalhescampanha.TotalRealizado = listCircuitos.Sum(s => s.Realizado);
                // This total is not rounded, unlike the circuit-view percentages. For example, 45
                // realized of 60 planned gives 4500 / 60 = 75.
                detalhescampanha.TotalPercentual = detalhescampanha.TotalPrevisto == 0 ? 0 : Convert.ToDecimal(detalhescampanha.TotalRealizado * 100) / detalhescampanha.TotalPrevisto;

                detalhescampanha.Circuitos = listCircuitos.ToList();

                return detalhescampanha;
            }
            catch (Exception)
            {
                return new InfoCampanha();
            }
        }
        /// <summary>
        /// Rounds up to two decimal places by scaling by 100, taking the ceiling and scaling back.
        /// For example, 33.3333 becomes 3333.33, then 3334, then 33.34. A negative input rounds
        /// toward zero: -1.234 gives -123.4, then -123, then -1.23.
        /// </summary>
        private decimal ArredondarParaCima(decimal numero)
        {
            decimal naoTruncar2Casas = Convert.ToDecimal(Math.Pow(10, 2));
            return Math.Ceiling(numero * naoTruncar2Casas) / naoTruncar2Casas;
        }
        /// <summary>
        /// Builds the full dashboard for the chosen circuits of one campaign. The table argument's
        /// first letter picks the extra sections: "I" adds invalidation indicators and history, "R"
        /// adds unreported points and names the series "Realizadas" instead of "Inválidas".
        /// </summary>
        public async Task<DashboardDados> DadosCircuitos(string table, int idCampanha, int[] idCircuitos)
        {
            try
            {
                var result = new DashboardDados();
                var circuitos = await _dashboardOohRepository.Circuitos(table, idCampanha);
                var mediaTempoOp = await _dashboardOohRepository.MediaTempoOP(idCampanha);
                // Screen total is summed only over the selected circuits, and later feeds the
                // hourly capacity figure.
                var telasCircuito = circuitos.Where(w => idCircuitos.Contains(w.IdCircuito)).Sum(s => s.Telas);
                // The trailing 0 is the invalidation-status argument. DadosInvalidado passes a
                // real status in the same position.
                var circuitoDados = await _dashboardOohRepository.DadosCircuitos(table, idCampanha, idCircuitos, 0);

                if (circuitoDados == null || !circuitoDados.Any())
                {
                    return new DashboardDados();
                }

                // GroupBy yields one group per distinct date, so this counts the days that have
                // rows.
                int qtdDias = circuitoDados.GroupBy(g => g.Data).Distinct().Count();

                if (qtdDias == 0)
                {
                    return new DashboardDados();
                }

                if (table.StartsWith("I"))
                {
                    // The first row's vehicle id is used for the history lookup, so all rows are
                    // treated as belonging to the same vehicle.
                    var historicoCampanhas = await _dashboardOohRepository.HistoricoIndicadores(circuitoDados.First().IdVeiculo, idCampanha);
                    var totaisInvalidados = await CalculateTotaisInvalidados(idCampanha, idCircuitos);
                    result.IndicadoresInvalidados = totaisInvalidados;
                    // In this branch, the day count from the invalidation totals replaces the one
                    // counted from rows. It is the value later passed to DayPartsCircuitos.
                    qtdDias = totaisInvalidados.QtdDias;
                    var totaisInvalidadosChart = new ChartLine();
                    // Campaign ids from the history, sorted ascending, label the x-axis. The loop
                    // below walks them in the same order, so labels and data points line up.
                    totaisInvalidadosChart.SerieName = historicoCampanhas.OrderBy(o => o).Select(s => s.ToString()).ToArray();

                    var porAtrasoChart = new Chart() { Name = "Por Atraso" };
                    var porDupliciadeChart = new Chart() { Name = "Por Duplicidade" };
                    var porSemanaChart = new Chart() { Name = "Por Dia Semana" };
                    var porHorarioChart = new Chart() { Name = "Por Horário" };
                    var porTempoOPChart = new Chart() { Name = "Por Tempo OP" };

                    foreach (var item in historicoCampanhas.OrderBy(o => o))
                    {
                        // Each historical campaign is totalled with an empty circuit array, unlike
                        // the current campaign above, which uses the selected circuits.
                        var totaisInvalidadosItem = await CalculateTotaisInvalidados(item, new int[0]);
                        // Math.Round on decimal uses banker's rounding by default, so 12.5 becomes
                        // 12 and 13.5 becomes 14, before the narrowing to Int16.
                        porAtrasoChart.Data.Add(Convert.ToInt16(Math.Round(totaisInvalidadosItem.PorAtrasoPercentual, 0)));
                        porDupliciadeChart.Data.Add(Convert.ToInt16(Math.Round(totaisInvalidadosItem.PorDuplicidadePercentual, 0)));
                        porSemanaChart.Data.Add(Convert.ToInt16(Math.Round(totaisInvalidadosItem.PorSemanaPercentual, 0)));
                        porHorarioChart.Data.Add(Convert.ToInt16(Math.Round(totaisInvalidadosItem.PorHorarioPercentual, 0)));
                        porTempoOPChart.Data.Add(Convert.ToInt16(Math.Round(totaisInvalidadosItem.PorTempoOpPercentual, 0)));
                    }

                    totaisInvalidadosChart.SerieData.Add(porAtrasoChart);
                    totaisInvalidadosChart.SerieData.Add(porDupliciadeChart);
                    totaisInvalidadosChart.SerieData.Add(porSemanaChart);
                    totaisInvalidadosChart.SerieData.Add(porHorarioChart);
                    totaisInvalidadosChart.SerieData.Add(porTempoOPChart);


                    result.TotaisInvalidadosChart = totaisInvalidadosChart;
                }

                // Groups rows by state and city. The city percentage here is by screens
                // (TelasRealizado over TelasPrevisto), rounded up. The query is deferred, so each
                // enumeration rebuilds the groups and calls GenarateId again.
                var cidades = circuitoDados.GroupBy(g => new { g.AdminAreaLevel1ShortName, g.AdminAreaLevel2LongName }).Select(s => new CircuitoCidade
                {
                    Id = Utility.GenarateId(),
                    Uf = s.Key.AdminAreaLevel1ShortName,
                    Cidade = s.Key.AdminAreaLevel2LongName,
                    TelasPrevisto = s.Sum(su => su.TelasPrevisto),
                    Previsto = s.Sum(su => su.Previsto),
                    TelasRealizado = s.Sum(su => su.TelasRealizado),
                    Realizado = s.Sum(su => su.Realizado),
                    Percentual = s.Sum(su => su.TelasPrevisto) == 0 ? 0 : ArredondarParaCima((Convert.ToDecimal(s.Sum(su => su.TelasRealizado) * 100) / s.Sum(su => su.TelasPrevisto)))
                });
                result.CidadesTelas = cidades;

                var cidadesRealizadas = new List<CircuitoCidade>();
                var i = 0;
                // Copies each city into a second list whose percentage is by exhibitions instead
                // of screens. For example, 30 realized of 40 planned gives 75.00. A new Id keeps
                // it separate from the screen-based row.
                foreach (var item in cidades)
                {
                    cidadesRealizadas.Add(new CircuitoCidade(item));
                    cidadesRealizadas[i].Id = Utility.GenarateId();
                    cidadesRealizadas[i].Percentual = (item.Realizado == 0 || item.Previsto == 0) ? 0 : ArredondarParaCima((Convert.ToDecimal(item.Realizado) * 100) / item.Previsto);
                    i++;
                }
                result.CidadesRealizados = cidadesRealizadas;

                // One row per date and weekday name. DiaOrdenacao in yyyyMMdd form gives a
                // sortable key, since the dd/MM/yyyy label does not sort chronologically as text.
                var dias = circuitoDados.GroupBy(g => new { g.Data, g.DiaDaSemana })
                .Select(s => new CircuitoDia
                {
                    Id = Utility.GenarateId(),
                    DiaOrdenacao = s.Key.Data.ToString("yyyyMMdd"),
                    Dia = s.Key.Data.ToString("dd/MM/yyyy") + " (" + s.Key.DiaDaSemana + ")",
                    TelasPrevisto = s.Sum(su => su.TelasPrevisto),
                    Previsto = s.Sum(su => su.Previsto),
                    TelasRealizado = s.Sum(su => su.TelasRealizado),
                    Realizado = s.Sum(su => su.Realizado),
                    Percentual = s.Sum(su => su.Previsto) == 0 ? 0 : ArredondarParaCima(Convert.ToDecimal(s.Sum(su => su.Realizado)) * 100 / s.Sum(su => su.Previsto)),
                    PercentualTelas = s.Sum(su => su.TelasPrevisto) == 0 ? 0 : ArredondarParaCima((Convert.ToDecimal(s.Sum(su => su.TelasRealizado)) * 100 / s.Sum(su => su.TelasPrevisto)))
                });

                result.ExibicoesDias = dias;

                // The totals row re-sums the per-day rows and recomputes the percentages from
                // those sums, instead of averaging the daily percentages.
                result.TotalExibicoesDias = new CircuitoDia()
                {
                    Id = Utility.GenarateId(),
                    Dia = "Totais",
                    TelasPrevisto = dias.Sum(su => su.TelasPrevisto),
                    Previsto = dias.Sum(su => su.Previsto),
                    TelasRealizado = dias.Sum(su => su.TelasRealizado),
                    Realizado = dias.Sum(su => su.Realizado),
                    Percentual = dias.Sum(su => su.Previsto) == 0 ? 0 : ArredondarParaCima(Convert.ToDecimal(dias.Sum(su => su.Realizado)) * 100 / dias.Sum(su => su.Previsto)),
                    PercentualTelas = dias.Sum(su => su.TelasPrevisto) == 0 ? 0 : ArredondarParaCima((Convert.ToDecimal(dias.Sum(su => su.TelasRealizado)) * 100 / dias.Sum(su => su.TelasPrevisto)))

                };

                var exibicoesDiasChart = new ChartLine();
                exibicoesDiasChart.SerieName = dias.Select(s => s.Dia).ToArray();
                // The realized and planned series both come from the same day sequence, so their
                // points match the x-axis labels taken from dias.
                var realizadasDiasChart = new Chart() { Name = table.StartsWith("R") ? "Realizadas" : "Inválidas", Data = dias.Select(s => s.Realizado).ToList() };
                var previstaDiasChart = new Chart() { Name = "Previstas", Data = dias.Select(s => s.Previsto).ToList() };

                exibicoesDiasChart.SerieData.Add(realizadasDiasChart);
                exibicoesDiasChart.SerieData.Add(previstaDiasChart);

                result.ExibicoesDiasChart = exibicoesDiasChart;

                // Builds all 24 hourly buckets up front, so hours with no data still appear with
                // the values they were constructed with.
                var circuitoDayPartsCompleto = new List<CircuitoDayParts>();
                for (int hour = 0; hour < 24; hour++)
                {
                    circuitoDayPartsCompleto.Add(new CircuitoDayParts()
                    {
                        Hora = new TimeSpan(hour, 0, 0),
                    });
                }

                var circuitoDayParts = await _dashboardOohRepository.DayPartsCircuitos(table, idCampanha, idCircuitos, qtdDias);

                if (circuitoDayParts != null && circuitoDayParts.Any())
                {
                    foreach (var item in circuitoDayPartsCompleto)
                    {
                        // Matches repository rows to buckets by exact TimeSpan. Rows not on a
                        // whole hour match no bucket, and empty buckets keep their existing
                        // Realizado.
                        var dayPartCircuito = circuitoDayParts.FirstOrDefault(f => f.Hora.Equals(item.Hora));
                        item.Realizado = dayPartCircuito == null ? item.Realizado : dayPartCircuito.Realizado;
                        // Hourly capacity is seconds per hour over the average operation time,
                        // times the selected screens. For example, 3600 / 15 * 10 = 2400, so 600
                        // realized gives 25.00 percent. It is set only when the repository
                        // returned hourly rows.
                        item.MaxPrevistoNoDia = 3600 / mediaTempoOp * telasCircuito;
                        item.PercentualMaxPrevistoNoDia = item.Realizado == 0 ? 0 : ArredondarParaCima(Convert.ToDecimal(item.Realizado * 100) / item.MaxPrevistoNoDia);
                    }
                }

                var dayPartsChart = new ChartLine();
                dayPartsChart.SerieName = circuitoDayPartsCompleto.Select(s => s.HoraFormatada).ToArray();
                var realizadasDayPartsChart = new Chart() { Name = table.StartsWith("R") ? "Realizadas" : "Inválidas", Data = circuitoDayPartsCompleto.Select(s => s.Realizado).ToList() };

                result.CircuitoDayParts = circuitoDayPartsCompleto;
                dayPartsChart.SerieData.Add(realizadasDayPartsChart);

                result.CircuitoDayPartsChart = dayPartsChart;

                result.TotalCircuitoDayParts = new CircuitoDayParts()
                {
                    Realizado = circuitoDayPartsCompleto.Sum(su => su.Realizado),
                };


                // State map: Uf and Key both hold the lower-cased state id, and Value sums
                // realized exhibitions.
                result.CircuitoEstadoMap = circuitoDados.GroupBy(g => g.IdAdminAreaLevel1)
                .Select(s => new ChartMap
                {
                    Uf = s.Key.ToLower(),
                    Key = s.Key.ToLower(),
                    Value = s.Sum(su => su.Realizado)
                });

                // City map: only the state id is lower-cased, and the city id is used as the key
                // unchanged.
                result.CircuitoCidadeMap = circuitoDados.GroupBy(g => new { g.IdAdminAreaLevel1, g.IdAdminAreaLevel2 })
                .Select(s => new ChartMap
                {
                    Uf = s.Key.IdAdminAreaLevel1.ToLower(),
                    Key = s.Key.IdAdminAreaLevel2,
                    Value = s.Sum(su => su.Realizado)
                });

                if (table.StartsWith("R"))
                {
                    // Unreported points are rows with nothing realized, something planned and a
                    // date not after the current local time, grouped per day, point and player.
                    // Realized sums here are zero, so their percentages come out 0.
                    var pontosNaoReportados = circuitoDados.Where(w => w.Realizado == 0 && w.Previsto > 0 && w.Data <= DateTime.Now).GroupBy(g => new { g.Data, g.DiaDaSemana, g.CodigoPontoOohFiliado, g.Ponto, g.CodigoPlayerPontoOoh })
                    .Select(s => new CircuitoPonto
                    {
                        DiaOrdenacao = s.Key.Data.ToString("yyyyMMdd"),
                        Dia = s.Key.Data.ToString("dd/MM/yyyy") + " (" + s.Key.DiaDaSemana + ")",
                        Codigo = s.Key.CodigoPontoOohFiliado,
                        Ponto = s.Key.Ponto,
                        Player = s.Key.CodigoPlayerPontoOoh,
                        TelasPrevisto = s.Sum(su => su.TelasPrevisto),
                        Previsto = s.Sum(su => su.Previsto),
                        TelasRealizado = s.Sum(su => su.TelasRealizado),
                        Realizado = s.Sum(su => su.Realizado),
                        Percentual = s.Sum(su => su.Previsto) == 0 ? 0 : ArredondarParaCima(Convert.ToDecimal(s.Sum(su => su.Realizado)) * 100 / s.Sum(su => su.Previsto)),
                        PercentualTelas = s.Sum(su => su.TelasPrevisto) == 0 ? 0 : ArredondarParaCima((Convert.ToDecimal(s.Sum(su => su.TelasRealizado)) * 100 / s.Sum(su => su.TelasPrevisto)))
                    });

                    result.PontosNaoReportados = pontosNaoReportados;
                    result.TotalPontosNaoReportados = new CircuitoPonto()
                    {
                        Dia = "Totais",
                        TelasPrevisto = pontosNaoReportados.Sum(su => su.TelasPrevisto),
                        Previsto = pontosNaoReportados.Sum(su => su.Previsto),
                        TelasRealizado = pontosNaoReportados.Sum(su => su.TelasRealizado),
                        Realizado = pontosNaoReportados.Sum(su => su.Realizado),
                        Percentual = pontosNaoReportados.Sum(su => su.Previsto) == 0 ? 0 : ArredondarParaCima(Convert.ToDecimal(pontosNaoReportados.Sum(su => su.Realizado)) * 100 / pontosNaoReportados.Sum(su => su.Previsto)),
                        PercentualTelas = pontosNaoReportados.Sum(su => su.TelasPrevisto) == 0 ? 0 : ArredondarParaCima((Convert.ToDecimal(pontosNaoReportados.Sum(su => su.TelasRealizado)) * 100 / pontosNaoReportados.Sum(su => su.TelasPrevisto)))
                    };
                }

                // Reported points are rows with realized exhibitions above zero, grouped per day,
                // point and sector rather than player. This section is built for both table kinds.
                var pontosReportados = circuitoDados.Where(w => w.Realizado > 0).GroupBy(g => new { g.Data, g.DiaDaSemana, g.CodigoPontoOohFiliado, g.Ponto, g.Setor })
                .Select(s => new CircuitoPonto
                {
                    DiaOrdenacao = s.Key.Data.ToString("yyyyMMdd"),
                    Dia = s.Key.Data.ToString("dd/MM/yyyy") + " (" + s.Key.DiaDaSemana + ")",
                    Codigo = s.Key.CodigoPontoOohFiliado,
                    Ponto = s.Key.Ponto,
                    Setor = s.Key.Setor,
                    TelasPrevisto = s.Sum(su => su.TelasPrevisto),
                    Previsto = s.Sum(su => su.Previsto),
                    TelasRealizado = s.Sum(su => su.TelasRealizado),
                    Realizado = s.Sum(su => su.Realizado),
                    Percentual = s.Sum(su => su.Previsto) == 0 ? 0 : ArredondarParaCima(Convert.ToDecimal(s.Sum(su => su.Realizado)) * 100 / s.Sum(su => su.Previsto)),
                    PercentualTelas = s.Sum(su => su.TelasPrevisto) == 0 ? 0 : ArredondarParaCima((Convert.ToDecimal(s.Sum(su => su.TelasRealizado)) * 100 / s.Sum(su => su.TelasPrevisto)))
                });
                result.TotalPontosReportados = new CircuitoPonto()
                {
                    Dia = "Totais",
                    TelasPrevisto = pontosReportados.Sum(su => su.TelasPrevisto),
                    Previsto = pontosReportados.Sum(su => su.Previsto),
                    TelasRealizado = pontosReportados.Sum(su => su.TelasRealizado),
                    Realizado = pontosReportados.Sum(su => su.Realizado),
                    Percentual = pontosReportados.Sum(su => su.Previsto) == 0 ? 0 : ArredondarParaCima(Convert.ToDecimal(pontosReportados.Sum(su => su.Realizado)) * 100 / pontosReportados.Sum(su => su.Previsto)),
                    PercentualTelas = pontosReportados.Sum(su => su.TelasPrevisto) == 0 ? 0 : ArredondarParaCima((Convert.ToDecimal(pontosReportados.Sum(su => su.TelasRealizado)) * 100 / pontosReportados.Sum(su => su.TelasPrevisto)))

                };
                result.PontosReportados = pontosReportados;

                return result;

            }
            catch (Exception)
            {
                return new DashboardDados();
            }
        }

        /// <summary>
        /// Combines the invalidation totals with per-status indicator rows into counts, realized
        /// figures and percentages. If either result is null or the indicator list is empty, it
        /// returns a fresh TotaisInvalidados.
        /// </summary>
        private async Task<TotaisInvalidados> CalculateTotaisInvalidados(int idCampanha, int[] idCircuitos)
        {
            var totaisInvalidados = await _dashboardOohRepository.DadosCircuitosInvalidados(idCampanha, idCircuitos);
            var totalRealzadoIndicadores = await _dashboardOohRepository.TotalRealizadoPorIndicadores(idCampanha, idCircuitos);

            if (totaisInvalidados != null && totalRealzadoIndicadores != null && totalRealzadoIndicadores.Count() > 0)
            {
                // Each status is matched by comparing IdStatusInvalidado with the enum member's
                // GetHashCode value. If several rows share a status, only the first is used. A
                // status with no row keeps the value already in totaisInvalidados.
                var porDuplicidade = totalRealzadoIndicadores.FirstOrDefault(w => w.IdStatusInvalidado == InvalidadoEnum.PorDuplicidade.GetHashCode());
                if (porDuplicidade != null)
                {
                    totaisInvalidados.PorDuplicidade = porDuplicidade.QtdeIndicador;
                    totaisInvalidados.PorDuplicidadeRealizado = porDuplicidade.Realizado;
                }
                var porTempoOp = totalRealzadoIndicadores.FirstOrDefault(w => w.IdStatusInvalidado == InvalidadoEnum.PorTempoOp.GetHashCode());
                if (porTempoOp != null)
                {
                    totaisInvalidados.PorTempoOp = porTempoOp.QtdeIndicador;
                    totaisInvalidados.PorTempoOpRealizado = porTempoOp.Realizado;
                }
                var porSemana = totalRealzadoIndicadores.FirstOrDefault(w => w.IdStatusInvalidado == InvalidadoEnum.PorSemana.GetHashCode());
                if (porSemana != null)
                {
                    totaisInvalidados.PorSemana = porSemana.QtdeIndicador;
                    totaisInvalidados.PorSemanaRealizado = porSemana.Realizado;
                }          
                var porHorario = totalRealzadoIndicadores.FirstOrDefault(w => w.IdStatusInvalidado == InvalidadoEnum.PorHorario.GetHashCode());
                if (porHorario != null)
                {
                    totaisInvalidados.PorHorario = porHorario.QtdeIndicador;
                    totaisInvalidados.PorHorarioRealizado = porHorario.Realizado;
                }   
                var porAtraso = totalRealzadoIndicadores.FirstOrDefault(w => w.IdStatusInvalidado == InvalidadoEnum.PorAtraso.GetHashCode());
                if (porAtraso != null)
                {
                    totaisInvalidados.PorAtraso = porAtraso.QtdeIndicador;
                    totaisInvalidados.PorAtrasoRealizado = porAtraso.Realizado;
                }

                // Each percentage is the status count over Total. For example, 50 delayed out of
                // 200 gives 25.
                totaisInvalidados.PorDuplicidadePercentual = Convert.ToDecimal(totaisInvalidados.PorDuplicidade) * 100 / totaisInvalidados.Total;
                totaisInvalidados.PorTempoOpPercentual = Convert.ToDecimal(totaisInvalidados.PorTempoOp) * 100 / totaisInvalidados.Total;
                totaisInvalidados.PorSemanaPercentual = Convert.ToDecimal(totaisInvalidados.PorSemana) * 100 / totaisInvalidados.Total;
                totaisInvalidados.PorHorarioPercentual = Convert.ToDecimal(totaisInvalidados.PorHorario) * 100 / totaisInvalidados.Total;
                totaisInvalidados.PorAtrasoPercentual = Convert.ToDecimal(totaisInvalidados.PorAtraso) * 100 / totaisInvalidados.Total;
                // The incoming MediaQtdDiasAtrasado is treated as a sum and replaced by its
                // per-item average, rounded. For example, 350 / 200 = 1.75 gives 2.
                totaisInvalidados.MediaQtdDiasAtrasado = Convert.ToInt32(Math.Round(Convert.ToDecimal(totaisInvalidados.MediaQtdDiasAtrasado) / totaisInvalidados.Total));

                return totaisInvalidados;
            }

            return new TotaisInvalidados();
        }

        /// <summary>
        /// Lists the points for one invalidation status, grouped per day, point and player, with a
        /// totals row. Unlike DadosCircuitos, the percentages here are left unrounded.
        /// </summary>
        public async Task<DashboardDados> DadosInvalidado(string table, int idCampanha, int idStatusInvalidado, int[] idCircuitos)
        {
            try
            {
                var result = new DashboardDados();
                // A null result makes the GroupBy below throw, which the catch turns into an empty
                // DashboardDados.
                var pontosInvalidados = await _dashboardOohRepository.DadosCircuitos(table, idCampanha, idCircuitos, idStatusInvalidado);
               

                var pontosReportados = pontosInvalidados.GroupBy(g => new { g.Data, g.DiaDaSemana, g.CodigoPontoOohFiliado, g.Ponto, g.CodigoPlayerPontoOoh })
                .Select(s => new CircuitoPonto
                {
                    DiaOrdenacao = s.Key.Data.ToString("yyyyMMdd"),
                    Dia = s.Key.Data.ToString("dd/MM/yyyy") + " (" + s.Key.DiaDaSemana + ")",
                    Codigo = s.Key.CodigoPontoOohFiliado,
                    Ponto = s.Key.Ponto,
                    Player = s.Key.CodigoPlayerPontoOoh,
                    TelasPrevisto = s.Sum(su => su.TelasPrevisto),
                    Previsto = s.Sum(su => su.Previsto),
                    TelasRealizado = s.Sum(su => su.TelasRealizado),
                    Realizado = s.Sum(su => su.Realizado),
                    Percentual = s.Sum(su => su.Previsto) == 0 ? 0 : Convert.ToDecimal(s.Sum(su => su.Realizado)) * 100 / s.Sum(su => su.Previsto),
                    PercentualTelas = s.Sum(su => su.TelasPrevisto) == 0 ? 0 : Convert.ToDecimal(s.Sum(su => su.TelasRealizado)) * 100 / s.Sum(su => su.TelasPrevisto)
                });

                // The totals are re-summed from the grouped rows, and the percentages are
                // recomputed from those sums.
                result.TotalPontosReportados = new CircuitoPonto()
                {
                    Dia = "Totais",
                    TelasPrevisto = pontosReportados.Sum(su => su.TelasPrevisto),
                    TelasRealizado = pontosReportados.Sum(su => su.TelasRealizado),
                    PercentualTelas = pontosReportados.Sum(su => su.TelasPrevisto) == 0 ? 0 : Convert.ToDecimal(pontosReportados.Sum(su => su.TelasRealizado)) * 100 / pontosReportados.Sum(su => su.TelasPrevisto),
                    Previsto = pontosReportados.Sum(su => su.Previsto),
                    Realizado = pontosReportados.Sum(su => su.Realizado),
                    Percentual = pontosReportados.Sum(su => su.Previsto) == 0 ? 0 : Convert.ToDecimal(pontosReportados.Sum(su => su.Realizado)) * 100 / pontosReportados.Sum(su => su.Previsto)
                };

                result.PontosReportados = pontosReportados;

                return result;

            }
            catch (Exception)
            {
                return new DashboardDados();
            }
        }
    }
}
