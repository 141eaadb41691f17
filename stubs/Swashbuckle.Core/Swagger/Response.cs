// Stands in for Swashbuckle's Response (the package is not served): a response of an operation.
namespace Swashbuckle.Swagger
{
    public class Response
    {
        public string description;

        public Schema schema;
    }
}
