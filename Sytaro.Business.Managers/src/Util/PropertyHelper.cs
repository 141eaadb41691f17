using System.Linq.Expressions;

namespace Sytaro.Business.Managers.Util
{
    /// <summary>
    /// Building blocks of the advanced filter helpers: swapping a lambda parameter for another
    /// expression, and reading a property by name.
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// The expression with every use of the parameter replaced by the replacement, for example
        /// value.StartsWith(s) with value replaced by x.Name gives x.Name.StartsWith(s).
        /// </summary>
        public static Expression Replace(Expression expression, ParameterExpression parameter, Expression replacement)
        {
            return new ParameterReplacer(parameter, replacement).Visit(expression);
        }

        /// <summary>
        /// The value of the named public property of source; throws when source has no such
        /// property.
        /// </summary>
        public static object GetPropertyValue(object source, string propertyName)
        {
            var property = source.GetType().GetProperty(propertyName);
            if (property == null)
                throw new System.ArgumentException($"{source.GetType().Name} has no property {propertyName}", nameof(propertyName));
            return property.GetValue(source);
        }

        private class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression _parameter;
            private readonly Expression _replacement;

            public ParameterReplacer(ParameterExpression parameter, Expression replacement)
            {
                _parameter = parameter;
                _replacement = replacement;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                return node == _parameter ? _replacement : base.VisitParameter(node);
            }
        }
    }
}
