using LinqKit;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using System;
using System.Globalization;
using System.Linq.Expressions;

namespace Sytaro.Business.Managers.Util
{
    /// <summary>
    /// Turns a filter group over any entity into one predicate the query provider can translate,
    /// in the way of the entity-specific helpers: each search property names a property of T, and
    /// that property's type picks the comparison. A property that holds another entity (such as a
    /// credential's User) is compared by its id, the property named after it plus "Id".
    /// </summary>
    public static class GenericPropertyHelper
    {
        public static Expression<Func<T, bool>> ParseFilter<T, TProperty>(AdvancedFilterGroup<TProperty, UsingRule, string> filterGroup)
        {
            bool and = filterGroup.LogicalOperator == LogicalOperatorType.And;
            // An empty group matches every row under And and no row under Or.
            Expression<Func<T, bool>> expression = and ? PredicateBuilder.True<T>() : PredicateBuilder.False<T>();

            if (filterGroup.SubFilterGroups != null)
            {
                foreach (var subFilterGroup in filterGroup.SubFilterGroups)
                {
                    var subExpression = ParseFilter<T, TProperty>(subFilterGroup).Expand();
                    expression = and ? expression.And(subExpression) : expression.Or(subExpression);
                }
            }

            if (filterGroup.Filters != null)
            {
                foreach (var filter in filterGroup.Filters)
                {
                    var predicate = ParseFilter<T>(filter.SearchProperty.ToString(), filter.SelectedRule, filter.SearchValue);
                    expression = and ? expression.And(predicate) : expression.Or(predicate);
                }
            }

            return expression;
        }

        private static Expression<Func<T, bool>> ParseFilter<T>(string propertyName, UsingRule rule, string searchValue)
        {
            var row = Expression.Parameter(typeof(T), "x");
            Expression member = Expression.Property(row, propertyName);

            if (member.Type != typeof(string) && !member.Type.IsValueType)
            {
                // A related entity is searched by its id.
                member = Expression.Property(row, propertyName + "Id");
            }

            Expression body;
            var type = Nullable.GetUnderlyingType(member.Type) ?? member.Type;
            if (type == typeof(string))
            {
                body = CompareText(member, rule, searchValue);
            }
            else if (type == typeof(bool))
            {
                switch (rule)
                {
                    case UsingRule.IsTrue:
                        body = Expression.Equal(member, Expression.Constant(true, member.Type));
                        break;
                    case UsingRule.IsFalse:
                        body = Expression.Equal(member, Expression.Constant(false, member.Type));
                        break;
                    default:
                        throw new Exception("Unrecognized compare type");
                }
            }
            else if (type == typeof(DateTime))
            {
                var date = DateTime.Parse(searchValue, CultureInfo.InvariantCulture);
                if (rule == UsingRule.Equal)
                {
                    // Equal matches the whole day of the search value.
                    body = Expression.AndAlso(
                        Expression.GreaterThanOrEqual(member, Expression.Constant(date.Date, member.Type)),
                        Expression.LessThan(member, Expression.Constant(date.Date.AddDays(1), member.Type)));
                }
                else
                {
                    body = CompareOrdered(member, rule, Expression.Constant(date, member.Type));
                }
            }
            else if (type.IsEnum)
            {
                var value = Enum.Parse(type, searchValue);
                body = CompareOrdered(member, rule, Expression.Constant(value, member.Type));
            }
            else
            {
                var value = Convert.ChangeType(searchValue, type, CultureInfo.InvariantCulture);
                body = CompareOrdered(member, rule, Expression.Constant(value, member.Type));
            }

            return Expression.Lambda<Func<T, bool>>(body, row);
        }

        private static Expression CompareText(Expression member, UsingRule rule, string searchValue)
        {
            var value = Expression.Constant(searchValue, typeof(string));
            switch (rule)
            {
                case UsingRule.Equal:
                    return Expression.Equal(member, value);
                case UsingRule.NotEqual:
                    return Expression.NotEqual(member, value);
                case UsingRule.Contains:
                    return Expression.Call(member, typeof(string).GetMethod(nameof(string.Contains), new[] { typeof(string) }), value);
                case UsingRule.StartsWith:
                    return Expression.Call(member, typeof(string).GetMethod(nameof(string.StartsWith), new[] { typeof(string) }), value);
                case UsingRule.EndsWith:
                    return Expression.Call(member, typeof(string).GetMethod(nameof(string.EndsWith), new[] { typeof(string) }), value);
                default:
                    throw new Exception("Unrecognized compare type");
            }
        }

        private static Expression CompareOrdered(Expression member, UsingRule rule, Expression value)
        {
            switch (rule)
            {
                case UsingRule.Equal:
                    return Expression.Equal(member, value);
                case UsingRule.NotEqual:
                    return Expression.NotEqual(member, value);
                case UsingRule.GreaterThan:
                    return Expression.GreaterThan(member, value);
                case UsingRule.LessThan:
                    return Expression.LessThan(member, value);
                default:
                    throw new Exception("Unrecognized compare type");
            }
        }
    }
}
