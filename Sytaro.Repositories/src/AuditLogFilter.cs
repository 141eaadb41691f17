/*
 * Declares an empty public class with no fields, properties or methods.
 */
using Sytaro.Business.Entities;
using System.Linq.Expressions;

namespace Sytaro.Repositories
{
    public class AuditLogFilter
    {
    }
}
