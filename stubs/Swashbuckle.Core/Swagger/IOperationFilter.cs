// Stands in for Swashbuckle's IOperationFilter (the package is not served): changes an operation of the document
// after it is built.
using System.Web.Http.Description;

namespace Swashbuckle.Swagger
{
    public interface IOperationFilter
    {
        void Apply(Operation operation, SchemaRegistry schemaRegistry, ApiDescription apiDescription);
    }
}
