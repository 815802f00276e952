/*
 * Holds one imported newspaper row: publication codes and name, circulation and movement types, a
 * summary type, a period with month and year, per-weekday figures and a digital edition figure.
 */
namespace Entities.Intranet.Importacao
{
    public class JornaisImportacao
    {
        /// <summary>
        /// This constructor has to be declared explicitly, because adding the copy constructor
        /// removes the implicit parameterless one, and new JornaisImportacao() would then fail to
        /// compile.
        /// </summary>
        public JornaisImportacao()
        {
        }

        /// <summary>
        /// Copies all 18 properties one by one. Each is a value type, a nullable int or a string,
        /// so the copy shares nothing mutable with the source. A property added later must also be
        /// added here, or copies will silently keep its default. A null argument throws
        /// NullReferenceException at the first access.
        /// </summary>
        public JornaisImportacao(JornaisImportacao jornal)
        {
            codPublicacao = jornal.codPublicacao;
            codTipoPublicacao = jornal.codTipoPublicacao;
            nomePublicacao = jornal.nomePublicacao;
            codTipoCirculacao = jornal.codTipoCirculacao;
            // codTipoCirculacaoAlterado sits beside codTipoCirculacao, so a row can carry two
            // circulation type codes at once.
            codTipoCirculacaoAlterado = jornal.codTipoCirculacaoAlterado;
            codTipoMovimento = jornal.codTipoMovimento;
            tipoResumo = jornal.tipoResumo;
            periodo = jornal.periodo;
            mes = jornal.mes;
            ano = jornal.ano;
            domingo = jornal.domingo;
            segunda = jornal.segunda;
            terca = jornal.terca;
            quarta = jornal.quarta;
            quinta = jornal.quinta;
            sexta = jornal.sexta;
            sabado = jornal.sabado;
            edicaoDigital = jornal.edicaoDigital;
        }

        public int codPublicacao { get; set; }
        public int codTipoPublicacao { get; set; }
        public string nomePublicacao { get; set; }
        public int codTipoCirculacao { get; set; }
        public int codTipoCirculacaoAlterado { get; set; }
        public int codTipoMovimento { get; set; }
        public int tipoResumo { get; set; }
        public int periodo { get; set; }
        public int mes { get; set; }
        public int ano { get; set; }
        /// <summary>
        /// The weekday figures are nullable, so null (no value) stays distinct from 0, unlike the
        /// non-nullable ints in JornaisDiasDaSemanaImportacao.
        /// </summary>
        public int? domingo { get; set; }
        public int? segunda { get; set; }
        public int? terca { get; set; }
        public int? quarta { get; set; }
        public int? quinta { get; set; }
        public int? sexta { get; set; }
        public int? sabado { get; set; }
        public int edicaoDigital { get; set; }
    }
}
