/*
 * Reads and writes the certificate period rows through the repository, turning failures into a
 * null result on reads and a message string on writes.
 */
using Entities.Intranet.PeriodoCertificados;
using Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Services
{
    public class PeriodoCertificadosServices
    {
        private readonly PeriodoCertificadosRepository _periodoCertificadosRepository;

        public PeriodoCertificadosServices()
        {
            _periodoCertificadosRepository = new PeriodoCertificadosRepository();
        }

        /// <summary>
        /// Any exception yields null, so callers must tell null (failure) apart from an empty
        /// sequence.
        /// </summary>
        public async Task<IEnumerable<PeriodoCertificados>> Get()
        {
            try
            {
                var response = await _periodoCertificadosRepository.Get();

                return response;
            }
            catch (Exception)
            {
                return null;
            }

        }

        public async Task<string> Post(IEnumerable<PeriodoCertificados> periodoCertificados)
        {
            try
            {
                var retorno = string.Empty;

                // A null or empty input returns the fixed message without calling the repository.
                if (periodoCertificados != null && periodoCertificados.Count() > 0)
                {
                    // The repository reports success with "OK"; any other text is passed back to
                    // the caller unchanged.
                    retorno = await _periodoCertificadosRepository.Post(periodoCertificados);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    return "OK";
                }

                return "Não foram encontrados dados para atualizar a tablea periodo_certificados";
            }
            catch (Exception e)
            {
                // Exceptions come back as their message text.
                return e.Message;
            }

        }
    }
}
