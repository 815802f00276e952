/*
 * Lists the certified vehicles of a plataform and the certificates for a set of vehicle ids. Both
 * calls are awaited from one repository owned by the service.
 */
using Entities.Certificates;
using Repository.Certificates;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services.Certificates
{
    /// <summary>
    /// Pass-through over CertificatesRepository.
    /// </summary>
    public class CertificatesServices
    {
        private CertificatesRepository _certificatesRepository;

        public CertificatesServices()
        {
            _certificatesRepository = new CertificatesRepository();
        }

        public async Task<IEnumerable<VehiclesCertified>> FetchListVehicles(int idPlataform)
        {
            return await _certificatesRepository.FetchListVehicles(idPlataform);
        }

        /// <summary>
        /// The idsVehicles array is handed over as given, so an empty or null array is not caught
        /// here.
        /// </summary>
        public async Task<IEnumerable<Entities.Certificates.Certificates>> FetchListCertificates(int idPlataform, string[] idsVehicles)
        {
            return await _certificatesRepository.FetchListCertificates(idPlataform, idsVehicles);
        }
    }
}
