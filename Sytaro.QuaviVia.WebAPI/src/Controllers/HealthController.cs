/*
 * Answers GET api/health with a 200 JSON body holding a fixed "healthy" status, the current UTC
 * time and the running assembly's version, and logs every call.
 */
using Sytaro.Communication.Logging;
using System;
using System.Web.Http;

namespace Sytaro.QuaviVia.WebAPI.Controllers
{
    public class HealthController : ApiController, ILoggable
    {
        [HttpGet]
        [Route("api/health")]
        public IHttpActionResult Get()
        {
            try
            {
                this.Log("Health check endpoint accessed");
                
                return Ok(new 
                { 
                    status = "healthy", 
                    timestamp = DateTime.UtcNow,
                    version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()
                });
            }
            catch (Exception ex)
            {
                // Any exception while building the reply is logged as an error with the exception
                // attached, then returned as a 500.
                this.Log(new LogEntry(LoggingEventType.Error, $"Health check failed: {ex.Message}", ex));
                return InternalServerError(ex);
            }
        }
    }
}
