/*
 * Builds a LINQ expression predicate over type T from a nested audit-log filter group, to be used
 * as a query condition. ParseFilter folds each sub-group, recursively, and then each single filter
 * into one expression, joining them with the group's And or Or operator. For each filter it finds
 * the property on T named by the search-property enum and picks a branch by that property's CLR
 * type. That branch writes a typed lambda for the chosen rule and rewrites it so the rule's value
 * parameter becomes a read of that property. Search values arrive as text and are parsed per
 * branch, so unreadable text or a rule a type does not support throws while the predicate is
 * built, not when it runs.
 */
using LinqKit;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Sytaro.Business.Managers.Util
{
    /// <summary>
    /// Stateless; its one method reads App.Configuration only for properties of type
    /// PropertyWithDefault.
    /// </summary>
    public static class AuditLogPropertyHelper
    {
        /// <summary>
        /// Returns one predicate over T for the whole group, and its recursion depth follows the
        /// nesting of SubFilterGroups. T must expose a public property for every search-property
        /// name used, or Expression.Property throws ArgumentException.
        /// </summary>
        public static Expression<Func<T, bool>> ParseFilter<T>(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup)
        {
            // Seeds with the identity of the group's operator, true for And and false for Or, so
            // the first joined term decides the result. A group with no sub-groups and no filters
            // therefore keeps every row when it is And and none when it is Or.
            Expression<Func<T, bool>> expr = filterGroup.LogicalOperator == LogicalOperatorType.And
                                                ? PredicateBuilder.True<T>()
                                                : PredicateBuilder.False<T>();

            // Sub-groups are joined before the group's own filters; a null or empty collection is
            // skipped.
            if (filterGroup.SubFilterGroups != null && filterGroup.SubFilterGroups.Count() > 0)
            {
                foreach (var sFilterGroup in filterGroup.SubFilterGroups)
                {
                    // Each sub-group is parsed on its own and passed through LinqKit's Expand,
                    // which inlines invoked lambdas so the combined tree does not carry nested
                    // Invoke calls that a query provider would have to translate.
                    expr = filterGroup.LogicalOperator == LogicalOperatorType.And
                            ? PredicateBuilder.And(expr, ParseFilter<T>(sFilterGroup).Expand())
                            : PredicateBuilder.Or(expr, ParseFilter<T>(sFilterGroup).Expand());
                }
            }

            // Filters are joined in list order, each resolved to a property of a handled type or
            // rejected with an exception.
            if (filterGroup.Filters != null && filterGroup.Filters.Count() > 0)
            {
                foreach (var filter in filterGroup.Filters)
                {
                    // Copying to a local makes each lambda below capture this filter's own value
                    // rather than the loop variable.
                    var localFilter = filter;
                    // This lambda mainly supplies a parameter of type T for building the property
                    // access; every branch below replaces it with a rule-specific lambda.
                    Expression<Func<T, string, bool>> stringExpression = (ex, value) => value.Trim() == localFilter.SearchValue;

                    MemberExpression memberExpression = null;
                    // The enum member's name is used as the property name on T.
                    var prop = localFilter.SearchProperty.ToString();
                    // The EventCode search property is read from the EventCodeId property instead;
                    // every other name is used unchanged.
                    if (prop == "EventCode")
                    {
                        prop = "EventCodeId";
                        memberExpression = Expression.Property(stringExpression.Parameters[0], prop);
                    }
                    else
                    {
                        memberExpression = Expression.Property(stringExpression.Parameters[0], prop);
                    }


                    Expression expressionBody = null;
                    Expression<Func<T, bool>> filterExpression;

                    // The property's CLR type picks the branch; each branch parses SearchValue
                    // into that type and accepts only some rules, throwing on the rest.
                    if (memberExpression.Type == typeof(string))
                    {
                        // NotEqual, IsTrue and IsFalse fall to the default throw for strings.
                        // Equal compares the stored value untrimmed.
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                stringExpression = (ex, value) => value == localFilter.SearchValue;
                                break;
                            case UsingRule.StartsWith:
                                stringExpression = (ex, value) => value.StartsWith(localFilter.SearchValue);
                                break;
                            case UsingRule.EndsWith:
                                stringExpression = (ex, value) => value.EndsWith(localFilter.SearchValue);
                                break;
                            case UsingRule.GreaterThan:
                                // GreaterThan and LessThan order whole strings: with search text
                                // "b", a stored "c" passes GreaterThan and a stored "abc" passes
                                // LessThan.
                                stringExpression = (ex, value) => string.Compare(value, localFilter.SearchValue) > 0;
                                break;
                            case UsingRule.LessThan:
                                stringExpression = (ex, value) => string.Compare(value, localFilter.SearchValue) < 0;
                                break;
                            case UsingRule.Contains:
                                stringExpression = (ex, value) => value.Contains(localFilter.SearchValue);
                                break;
                            default:
                                // Thrown while building, so the caller gets no partial predicate.
                                throw new Exception("Unrecognized compare type");
                        }
                        // Rebuilds the property access on the new lambda's own parameter; the
                        // access built earlier used the first lambda's parameter, a different
                        // ParameterExpression object, and would be unbound in the lambda made
                        // below.
                        memberExpression = Expression.Property(stringExpression.Parameters[0], prop);
                        // Replace receives the body, the value parameter and the property access,
                        // so that the one-parameter lambda built next reads the property wherever
                        // the rule used value.
                        expressionBody = PropertyHelper.Replace(stringExpression.Body, stringExpression.Parameters[1], memberExpression);
                        filterExpression = Expression.Lambda<Func<T, bool>>(expressionBody, stringExpression.Parameters[0]);
                    }
                    else if (memberExpression.Type == typeof(int?))
                    {
                        // Parsed once, at build time: non-numeric text throws FormatException and
                        // a null SearchValue converts to 0.
                        int? numberConvertedValue = Convert.ToInt32(localFilter.SearchValue);
                        Expression<Func<T, int?, bool>> ex2 = null;
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                // These are lifted int? comparisons; this is the only numeric
                                // branch that also accepts NotEqual.
                                ex2 = (ex, value) => value == numberConvertedValue;
                                break;
                            case UsingRule.NotEqual:
                                ex2 = (ex, value) => value != numberConvertedValue;
                                break;
                            case UsingRule.GreaterThan:
                                ex2 = (ex, value) => value > numberConvertedValue;
                                break;
                            case UsingRule.LessThan:
                                ex2 = (ex, value) => value < numberConvertedValue;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        memberExpression = Expression.Property(ex2.Parameters[0], prop);
                        expressionBody = PropertyHelper.Replace(ex2.Body, ex2.Parameters[1], memberExpression);
                        filterExpression = Expression.Lambda<Func<T, bool>>(expressionBody, ex2.Parameters[0]);
                    }
                    else if (memberExpression.Type == typeof(byte) || memberExpression.Type == typeof(short) || memberExpression.Type == typeof(int) || memberExpression.Type == typeof(long))
                    {
                        // Parsed as Int64, so search text beyond the int range still parses; each
                        // lambda compares its int parameter with this long after widening it.
                        var numberConvertedValue = Convert.ToInt64(localFilter.SearchValue);
                        Expression<Func<T, int, bool>> ex2 = null;
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                ex2 = (ex, value) => value == numberConvertedValue;
                                break;
                            case UsingRule.GreaterThan:
                                ex2 = (ex, value) => value > numberConvertedValue;
                                break;
                            case UsingRule.LessThan:
                                ex2 = (ex, value) => value < numberConvertedValue;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        // The property access carries the property's actual type, which may be
                        // byte, short, int or long, and stands in for the int parameter.
                        memberExpression = Expression.Property(ex2.Parameters[0], prop);
                        expressionBody = PropertyHelper.Replace(ex2.Body, ex2.Parameters[1], memberExpression);
                        filterExpression = Expression.Lambda<Func<T, bool>>(expressionBody, ex2.Parameters[0]);
                    }
                    else if (memberExpression.Type == typeof(PropertyWithDefault<int?, int>))
                    {
                        // Convert.ToInt32, so text above the int range throws OverflowException
                        // here.
                        var numberConvertedValue = Convert.ToInt32(localFilter.SearchValue);
                        Expression<Func<T, int?, int, bool>> ex2 = null;
                        // The comparison reads a companion property whose name is the search
                        // property's name with Local appended, not the PropertyWithDefault
                        // property itself.
                        var propForLocal = string.Format("{0}{1}", localFilter.SearchProperty.ToString(), "Local");
                        var memberExpressionLocal = Expression.Property(stringExpression.Parameters[0], propForLocal);
                        // The fallback is read from App.Configuration by the same name and unboxed
                        // to int, which throws InvalidCastException if that value is not a boxed
                        // int. It is captured as a constant, so a predicate built earlier keeps
                        // the default it saw then.
                        int configDefaultValue = (int)PropertyHelper.GetPropertyValue(App.Configuration, localFilter.SearchProperty.ToString());

                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                // Example: with the Local value null, a configured default of 30
                                // and search text 30, Equal holds; with a Local value of 10 the
                                // default is not consulted and Equal fails.
                                ex2 = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) == numberConvertedValue;
                                break;
                            case UsingRule.GreaterThan:
                                ex2 = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) > numberConvertedValue;
                                break;
                            case UsingRule.LessThan:
                                ex2 = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) < numberConvertedValue;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        // Rebound to the new lambda's parameter for the same reason as in the
                        // string branch.
                        memberExpressionLocal = Expression.Property(ex2.Parameters[0], propForLocal);

                        // The local-value parameter becomes a read of the Local property, so a
                        // null stored there makes the ?? fall back to the captured default.
                        expressionBody = PropertyHelper.Replace(ex2.Body, ex2.Parameters[1], memberExpressionLocal);
                        filterExpression = Expression.Lambda<Func<T, bool>>(expressionBody, ex2.Parameters[0]);
                    }
                    else if (memberExpression.Type == typeof(float) || memberExpression.Type == typeof(double) || memberExpression.Type == typeof(decimal))
                    {
                        // Float, double and decimal properties all compare as decimal;
                        // Convert.ToDecimal parses with the current culture's number format.
                        var decimalConvertedValue = Convert.ToDecimal(localFilter.SearchValue);
                        Expression<Func<T, decimal, bool>> ex2 = null;
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                ex2 = (ex, value) => value == decimalConvertedValue;
                                break;
                            case UsingRule.GreaterThan:
                                ex2 = (ex, value) => value > decimalConvertedValue;
                                break;
                            case UsingRule.LessThan:
                                ex2 = (ex, value) => value < decimalConvertedValue;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        memberExpression = Expression.Property(ex2.Parameters[0], prop);
                        // Expression.Convert turns the float or double property into decimal so
                        // its type matches the lambda's decimal parameter.
                        expressionBody = PropertyHelper.Replace(ex2.Body, ex2.Parameters[1], Expression.Convert(memberExpression, typeof(decimal)));
                        filterExpression = Expression.Lambda<Func<T, bool>>(expressionBody, ex2.Parameters[0]);
                    }
                    else if (memberExpression.Type == typeof(bool))
                    {
                        // Bool rules ignore SearchValue; only IsTrue and IsFalse are accepted.
                        Expression<Func<T, bool, bool>> ex2 = null;

                        switch (filter.SelectedRule)
                        {
                            case UsingRule.IsTrue:
                                ex2 = (ex, value) => value == true;
                                break;
                            case UsingRule.IsFalse:
                                ex2 = (ex, value) => value == false;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type for bool");
                        }

                        memberExpression = Expression.Property(ex2.Parameters[0], prop);
                        expressionBody = PropertyHelper.Replace(ex2.Body, ex2.Parameters[1], memberExpression);
                        filterExpression = Expression.Lambda<Func<T, bool>>(expressionBody, ex2.Parameters[0]);
                    }
                    else if (memberExpression.Type == typeof(PropertyWithDefault<bool?, bool>))
                    {
                        Expression<Func<T, bool?, bool, bool>> ex2 = null;
                        var propForLocal = string.Format("{0}{1}", localFilter.SearchProperty.ToString(), "Local");
                        var memberExpressionLocal = Expression.Property(stringExpression.Parameters[0], propForLocal);
                        // Same lookup as the int default above, unboxed to bool instead.
                        var configdefaultValue = (bool)PropertyHelper.GetPropertyValue(App.Configuration, localFilter.SearchProperty.ToString());
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.IsTrue:
                                // A null Local value falls back to the default: with Local null
                                // and a configured default of true, IsTrue holds and IsFalse does
                                // not.
                                ex2 = (ex, localValue, defaultValue) => (localValue ?? configdefaultValue) == true;
                                break;
                            case UsingRule.IsFalse:
                                ex2 = (ex, localValue, defaultValue) => (localValue ?? configdefaultValue) == false;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        memberExpressionLocal = Expression.Property(ex2.Parameters[0], propForLocal);

                        expressionBody = PropertyHelper.Replace(ex2.Body, ex2.Parameters[1], memberExpressionLocal);
                        filterExpression = Expression.Lambda<Func<T, bool>>(expressionBody, ex2.Parameters[0]);
                    }
                    else if (memberExpression.Type == typeof(DateTime))
                    {
                        // DateTime.Parse uses the current culture and throws FormatException on
                        // unreadable text.
                        var dateConvertedValue = DateTime.Parse(localFilter.SearchValue);
                        // Midnight that starts the following day, the upper bound for Equal.
                        var convertedValue_NextDay = dateConvertedValue.Date.AddDays(1);
                        Expression<Func<T, DateTime, bool>> ex2 = null;
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                // Equal matches the calendar day of the search value and ignores
                                // its time: strictly after that day's midnight and strictly before
                                // the next one, so a stored value at exactly midnight is not
                                // matched.
                                ex2 = (ex, value) => value > dateConvertedValue.Date && value < convertedValue_NextDay;
                                break;
                            case UsingRule.GreaterThan:
                                // GreaterThan and LessThan keep the time of day from the search
                                // text, and both are strict.
                                ex2 = (ex, value) => value > dateConvertedValue;
                                break;
                            case UsingRule.LessThan:
                                ex2 = (ex, value) => value < dateConvertedValue;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        memberExpression = Expression.Property(ex2.Parameters[0], prop);
                        expressionBody = PropertyHelper.Replace(ex2.Body, ex2.Parameters[1], memberExpression);
                        filterExpression = Expression.Lambda<Func<T, bool>>(expressionBody, ex2.Parameters[0]);
                    }
                    else if (memberExpression.Type == typeof(EventCodeType?))
                    {
                        Nullable<EventCodeType> convertedValue = null;
                        var val = -999;
                        // TryParse writes 0 to val when the text is not an integer, so the
                        // starting -999 never reaches IsDefined.
                        int.TryParse(localFilter.SearchValue, out val);

                        // Only integers that are defined members of EventCodeType pass.
                        if (Enum.IsDefined(typeof(EventCodeType), val))
                        {
                            convertedValue = (EventCodeType)val;
                        }
                        else
                        {
                            // An undefined code throws ArgumentException, unlike the plain
                            // Exception used for unsupported rules.
                            throw new ArgumentException("Invalid value for EventType ");
                        }
                        Expression<Func<T, Nullable<EventCodeType>, bool>> ex2 = null;
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                // Both sides are cast to int? so the comparison becomes an integer
                                // comparison. A row with a null event code never equals a defined
                                // value, and it does not pass NotEqual either, because null
                                // comparisons are false after SQL translation.
                                ex2 = (ex, value) => (int?)convertedValue == (int?)value;
                                break;
                            case UsingRule.NotEqual:
                                // NotEqual is the only other rule accepted for this type.
                                ex2 = (ex, value) => (int?)convertedValue != (int?)value;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        memberExpression = Expression.Property(ex2.Parameters[0], prop);
                        expressionBody = PropertyHelper.Replace(ex2.Body, ex2.Parameters[1], memberExpression);
                        filterExpression = Expression.Lambda<Func<T, bool>>(expressionBody, ex2.Parameters[0]);

                    }
                    else if (memberExpression.Type == typeof(EventSourceType?))
                    {
                        Nullable<EventSourceType> convertedValue = null;
                        var val = -999;
                        // Parsed and validated the same way as the event code above, against
                        // EventSourceType.
                        int.TryParse(localFilter.SearchValue, out val);

                        if (Enum.IsDefined(typeof(EventSourceType), val))
                        {
                            convertedValue = (EventSourceType)val;
                        }
                        else
                        {
                            throw new ArgumentException("Invalid value for EventType ");
                        }
                        Expression<Func<T, Nullable<EventSourceType>, bool>> ex2 = null;
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                // Cast to int? as in the event-code branch, with Equal and
                                // NotEqual as the only rules.
                                ex2 = (ex, value) => (int?)convertedValue == (int?)value;
                                break;
                            case UsingRule.NotEqual:
                                ex2 = (ex, value) => (int?)convertedValue != (int?)value;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        memberExpression = Expression.Property(ex2.Parameters[0], prop);
                        expressionBody = PropertyHelper.Replace(ex2.Body, ex2.Parameters[1], memberExpression);
                        filterExpression = Expression.Lambda<Func<T, bool>>(expressionBody, ex2.Parameters[0]);

                    }
                    else
                        throw new ArgumentException(string.Format("Need to code for type {0}", memberExpression.Type));
                    // Joins this filter's predicate to the accumulated one with the group's
                    // operator, after all sub-groups.
                    expr = filterGroup.LogicalOperator == LogicalOperatorType.And
                            ? PredicateBuilder.And(expr, filterExpression)
                            : PredicateBuilder.Or(expr, filterExpression);
                }// end filters foreach
            }
            // Example: an And group holding one sub-group S and filters F1 and F2 returns true AND
            // S AND F1 AND F2.
            return expr;
        }
    }
}
