namespace Services.Helpers
{
    /// <summary>
    /// Tipo de modalidade do veículo
    /// </summary>
    public enum ModalidadeEnum
    {
        /// <summary>
        /// The values are fixed codes; changing a number changes what stored data means.
        /// </summary>
        VendaAvulsa = 1,
        Assinaturas = 2,
        Controlada = 3,
        Paga = 4,
        Gratuita = 5,
        Brasil = 6,
        Exterior = 7,
        Digital = 8,
        DigitalSemSobreposicao = 9
    }
}
