using Entities.Revenue;
using Repository.Revenue;
using System;
using System.Threading.Tasks;

namespace Services.Revenue
{
    public class WordsRevenueServices
    {
        private WordsRevenueRepository _revenueRepository;

        public WordsRevenueServices()
        {
            _revenueRepository = new WordsRevenueRepository();
        }

        /// <summary>
        /// Buscar o valor do investimento por palavra
        /// </summary>
        /// <param name="qtdWords">Quantidade de palavras</param>
        /// <param name="qtdWeeks">Quantidades de semana</param>
        /// <returns></returns>
        public async Task<double> GetAmount(int qtdWords, int qtdWeeks)
        {
            if (qtdWords == 0)
            {
                return 0;
            }

            // Example: price 1.50, 4 words and 3 weeks gives 1.50*4*3 = 18.
            return await this.GetAmountWeek(qtdWords) * qtdWeeks;
        }

        /// <summary>
        /// Buscar o valor do investimento
        /// </summary>
        /// <param name="qtdWords">Quantidade de palavras</param>
        /// <returns></returns>
        public async Task<double> GetAmountWeek(int qtdWords)
        {
            var valueWord = await _revenueRepository.GetWordPrice();

            // The unit price is rounded to 2 decimals before multiplying, so 1.005 becomes roughly
            // 1.00 or 1.01 first.
            return Math.Round((double)valueWord, 2) * qtdWords;
        }
    }
}
