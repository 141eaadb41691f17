/*
 * Returns the member name from a lambda of the form () => obj.Prop. It throws when the lambda is
 * null, when the body is not a member access, when the member is not a property, or when the
 * property's getter is static.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Sytaro.Core.Utils
{
    public static class PropertySupport
    {
        /// <summary>
        /// Extracts the name of the property from a Linq Expression
        /// </summary>
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException("propertyExpression");

            // Conversions are not unwrapped, so a body wrapped in a cast is a UnaryExpression and
            // is rejected.
            var memberExpression = propertyExpression.Body as MemberExpression;

            if (memberExpression == null)
                throw new ArgumentException("memberExpression");


            var property = memberExpression.Member as PropertyInfo;
            if (property == null)
                throw new ArgumentException("property");

            // Passing true lets non-public getters count too.
            var getMethod = property.GetGetMethod(true);
            if (getMethod.IsStatic)
                throw new ArgumentException("static method");

            return memberExpression.Member.Name;
        }
    }
}
