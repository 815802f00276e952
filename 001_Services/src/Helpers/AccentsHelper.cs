using System.Globalization;
using System.Linq;
using System.Text;

namespace Services.Helpers
{
    public class AccentsHelper
    {
        /// <summary>
        /// Takes the accents off the letters: "São Paulo" becomes "Sao Paulo". The letters are
        /// decomposed (FormD) and their combining marks dropped; case and other characters stay.
        /// </summary>
        public static string Remove(string text)
        {
            var letras = text.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                .ToArray();

            return new string(letras).Normalize(NormalizationForm.FormC);
        }
    }
}
