using System.Web;

namespace REST.MediaPlanner.ViewModels
{
    /// <summary>
    /// Carries only a success flag; no error detail travels with it.
    /// </summary>
    public class ResultPutVM
    {

        /// <summary>
        /// Indica se a operação foi processada com sucesso.
        /// </summary>
        public bool Transaction { get; set; }
    }
}
