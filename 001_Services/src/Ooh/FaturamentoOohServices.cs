using Entities._Shared;
using Entities.Ooh;
using Repository.Ooh;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Entities._Enum;

namespace Services.Ooh
{
    /// <summary>
    /// Campaign billing over FaturamentoOohRepository. The lists come back with their
    /// consolidation; a failed query gives a null list and an empty consolidation.
    /// </summary>
    public class FaturamentoOohServices
    {
        private readonly FaturamentoOohRepository _faturamentoOohRepository;

        public FaturamentoOohServices()
        {
            _faturamentoOohRepository = new FaturamentoOohRepository();
        }

        public async Task<PeriodRevenue> GetPeriod()
        {
            return await _faturamentoOohRepository.GetPeriod();
        }

        /// <summary>
        /// Campaigns of the month, consolidated as one campaign per row.
        /// </summary>
        public async Task<Tuple<IEnumerable<Faturamento>, FaturamentoConsolidadoOoh>> Faturamento(FilterFaturamento filter)
        {
            var campanhas = await _faturamentoOohRepository.Faturamento(filter);

            var consolidado = new FaturamentoConsolidadoOoh();
            if (campanhas != null)
            {
                consolidado.QtdCampanhas = campanhas.Count();
                consolidado.ValorTotal = campanhas.Sum(s => s.ValorCampanha);
            }

            return Tuple.Create(campanhas, consolidado);
        }

        /// <summary>
        /// Invoices of the month and the affiliates still to bill. The rows still to bill (Id 0)
        /// get the affiliate's name and CNPJ from MySQL: profile 3 from the vehicles' affiliates,
        /// the others from the consumers'.
        /// </summary>
        public async Task<Tuple<IEnumerable<Faturamento>, FaturamentoConsolidadoOoh>> FaturamentoNotas(FilterFaturamento filter)
        {
            var notas = await _faturamentoOohRepository.FaturamentoNotas(filter);

            var consolidado = new FaturamentoConsolidadoOoh();
            if (notas != null)
            {
                notas = notas.ToList();

                foreach (var grupo in notas.Where(w => w.Id == 0).GroupBy(g => g.TipoPerfil == (int)ProfileEnum.Veiculo))
                {
                    var filiados = await _faturamentoOohRepository.DetalheFiliado(string.Join(",", grupo.Select(s => s.CodigoFiliado)), grupo.Key);
                    if (filiados == null)
                        continue;

                    foreach (var nota in grupo)
                    {
                        var filiado = filiados.FirstOrDefault(f => f.CodigoFiliado.ToString() == nota.CodigoFiliado.ToString());
                        if (filiado != null)
                        {
                            nota.Contratante = filiado.Contratante;
                            nota.CNPJ = filiado.CNPJ;
                        }
                    }
                }

                consolidado.QtdCampanhas = notas.Sum(s => s.QtdCampanhas);
                consolidado.ValorTotal = notas.Sum(s => s.ValorCampanha);
            }

            return Tuple.Create(notas, consolidado);
        }

        public async Task<dynamic> DetalheCampanhas(FilterFaturamento filter)
        {
            return await _faturamentoOohRepository.DetalheCampanhas(filter);
        }

        /// <summary>
        /// Issues one invoice for the given campaigns: the invoice row, its campaigns and the
        /// campaigns marked billed. Returns the new invoice id, or 0 when a step failed; a failure
        /// after the invoice row deletes that row again.
        /// </summary>
        public async Task<int> Faturar(Faturar faturar)
        {
            var campanhas = faturar.Campanhas.ToList();

            faturar.Faturamento.QtdCampanhas = campanhas.Count;
            faturar.Faturamento.ValorCampanha = campanhas.Sum(s => s.ValorCampanha);

            int idFaturamento = await _faturamentoOohRepository.InsertFaturamento(faturar.Faturamento);
            if (idFaturamento == 0)
                return 0;

            campanhas.ForEach(c => c.Id = idFaturamento);

            if (!await _faturamentoOohRepository.InsertFaturamentoCampanha(campanhas)
                || !await _faturamentoOohRepository.UpdateCampanha(string.Join(",", campanhas.Select(s => s.IdCampanha))))
            {
                await _faturamentoOohRepository.DeleteFaturamento(idFaturamento);
                return 0;
            }

            return idFaturamento;
        }
    }
}
