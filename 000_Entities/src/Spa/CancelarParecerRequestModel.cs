/*
 * Request to cancel the Parecer with IdParecer as of DataCancelamento.
 */
using System;

namespace Entities.Spa
{
    public class CancelarParecerRequestModel
    {
        public int IdParecer { get; set; }
        public DateTime DataCancelamento { get; set; }
    }
}
