/*
 * Forwards the website revenue reads to one WebsitesRevenueRepository built in the constructor.
 * These cover the period, the revenue and per-website figures for a filter, platforms, companies
 * and discounted companies. CreateListCompanies hands the companies shown on screen to the
 * repository and returns its string. Only the bonus Create and Edit add logic. They replace a set
 * EndPeriod with the End of PeriodHelper.GetPeriodOfMonth for that date, then turn any repository
 * exception into a fixed message string.
 */
using Entities._Shared;
using Entities.Revenue;
using Repository.Revenue;
using Services.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services.Revenue
{
    public class WebsitesRevenueServices
    {
        private WebsitesRevenueRepository _revenueRepository;

        public WebsitesRevenueServices()
        {
            _revenueRepository = new WebsitesRevenueRepository();
        }

        public async Task<PeriodRevenue> GetPeriod()
        {
            return await _revenueRepository.GetPeriod();
        }

        /// <summary>
        /// Passar as empresas que estão na tela par calcular a previsão
        /// </summary>
        /// <param name="listCompanies">Lista de empresas</param>
        /// <returns></returns>
        public async Task<string> CreateListCompanies(IEnumerable<CompanyRevenueWebsite> listCompanies)
        {
            return await _revenueRepository.CreateListCompanies(listCompanies);
        }

        public async Task<Entities.Revenue.Revenue> GetRevenue(FilterRevenue filter)
        {
            return await _revenueRepository.GetRevenue(filter);
        }

        public async Task<RevenueWebsites> GetWebsitesRevenue(FilterRevenue filter)
        {
            return await _revenueRepository.GetWebsitesRevenue(filter);
        }

        public async Task<IEnumerable<Plataforma>> GetPlatform()
        {
            return await _revenueRepository.GetPlatform();
        }

        public async Task<IEnumerable<Company>> GetCompanies()
        {
            return await _revenueRepository.GetCompanies();
        }

        public async Task<IEnumerable<Company>> GetCompaniesDiscounts()
        {
            return await _revenueRepository.GetCompaniesDiscounts();
        }

        /// <summary>
        /// Reads through the repository's ListCompaniesBonus for the given company and platform.
        /// </summary>
        public async Task<IEnumerable<CompanyBonus>> GetCompaniesBonus(int idCompany, int idPlataform)
        {
            return await _revenueRepository.ListCompaniesBonus(idCompany, idPlataform);
        }

        public async Task<string> Create(CompanyBonus company)
        {
            // A null EndPeriod is left as it is. This step runs outside the try, so an exception
            // here reaches the caller instead of becoming a message.
            if (company.EndPeriod.HasValue)
            {
                company.EndPeriod = PeriodHelper.GetPeriodOfMonth(Convert.ToDateTime(company.EndPeriod)).End;
            }

            try
            {
                await _revenueRepository.Create(company);

                return "Desconto cadastrado com sucesso";
            }
            catch (Exception e)
            {
                return "Erro ao cadastrar o desconto";
            }
        }

        public async Task<string> Edit(CompanyBonus company)
        {
            // Same EndPeriod step as Create, applied before the edit is saved.
            if (company.EndPeriod.HasValue)
            {
                company.EndPeriod = PeriodHelper.GetPeriodOfMonth(Convert.ToDateTime(company.EndPeriod)).End;
            }

            try
            {
                await _revenueRepository.Edit(company);

                return "Desconto alterado com sucesso";
            }
            catch (Exception e)
            {
                return "Ocorreu um erro ao alterar o desconto";
            }
        }
    }
}
