/*
 * Pairs a status code with a reference-type result in a new ApiResult<T>, which the controllers
 * return from their actions.
 */
using REST.MediaPlanner.ViewModels;
using System.Net;

namespace REST.Cysatix.Infrastructure
{
    public static class ApiResultFactory<T>
        where T: class
    {
        public static ApiResult<T> Builder(HttpStatusCode statusCode, T result)
        {
            return new ApiResult<T>
            {
                StatusCode = statusCode,
                Result = result
            };
        }
    }
}
