using Entities.Associe;
using Repository.Common;
using System;
using System.Linq;

namespace Repository.Associe
{
    public class AssocieValorRepository
    {
        /// <summary>
        /// Computes membership fee values for the given id at the current date. Each stored figure
        /// is converted through the current UBC unit value.
        /// </summary>
        public AssocieValor Get(int id)
        {
            //Pegar a data atual
            var now = DateTime.Now;

            //Pegar o valor da UBC da data atual
            var ValorUBC = RevenueCommon.GetValueUbc(now, false);

            //Pegar os ranges de percentual dos veículos para a empresa
            var companyRangeMetricNC = RevenueCommon.GetListCompanyRangeMetric(now, id, false);

            //Pegar o maior valor de um veículo para a empresa
            var companyRangeVehicleNC = RevenueCommon.GetListCompanyMaxRangeVehicle(now, id, false);

            //Pegar os percentuais de edição dos veículos para a empresa
            var companyContributionNC = RevenueCommon.GetListCompanyContribution(now, id, false);

            AssocieValor associeValor = new AssocieValor();
            // The hourly rates come from the first range; when there are no ranges they default to
            // 0 instead of throwing.
            associeValor.ManHour = companyRangeMetricNC.Count() > 0 ? RevenueCommon.GetValue(ValorUBC, companyRangeMetricNC.FirstOrDefault().ManHour) : 0;
            associeValor.ManHourSpecial = companyRangeMetricNC.Count() > 0 ? RevenueCommon.GetValue(ValorUBC, companyRangeMetricNC.FirstOrDefault().ManHourSpecial) : 0;

            //Faixas de preços dos RAMOS
            foreach (var range in companyRangeMetricNC)
            {
                // Every range keeps its metric and has all three of its values converted through
                // the same UBC value.
                associeValor.CompanyRangeMetric.Add(new Entities.Revenue.CompanyRangeMetric
                {
                    Metric = range.Metric,
                    Value = RevenueCommon.GetValue(ValorUBC, range.Value),
                    ManHour = RevenueCommon.GetValue(ValorUBC, range.ManHour),
                    ManHourSpecial = RevenueCommon.GetValue(ValorUBC, range.ManHourSpecial)
                });
            }

            //Valor dos veículos de maior valor
            foreach (var range in companyRangeVehicleNC)
            {
                // Each vehicle value is converted through the same UBC value as the metric ranges,
                // so all figures refer to one reference date.
                associeValor.CompanyRangeVehicle.Add(new Entities.Revenue.CompanyRangeVehicle
                {
                    Vehicle = range.Vehicle,
                    Value = RevenueCommon.GetValue(ValorUBC, range.Value)
                });
            }

            //Valor do Percentual da Editoração
            foreach (var contribution in companyContributionNC)
            {
                // Each contribution keeps its description and code, and only its value is
                // converted.
                associeValor.CompanyContribution.Add(new Entities.Revenue.CompanyContribution
                {
                    Contribution = contribution.Contribution,
                    Description = contribution.Description,
                    Value = RevenueCommon.GetValue(ValorUBC, contribution.Value)
                });
            }

            return associeValor;
        }
    }
}
