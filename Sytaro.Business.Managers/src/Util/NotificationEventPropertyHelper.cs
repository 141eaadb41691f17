/*
 * Turns a tree of advanced filter groups into one LINQ expression predicate over T. ParseFilter
 * recurses into sub-groups first and then handles each filter by its target property's type. For
 * each filter it builds a two-parameter template lambda (entity, value), then swaps the value
 * parameter for a property access on the entity through PropertyHelper.Replace, giving a Func<T,
 * bool>. Every result is joined with the group's logical operator using LinqKit's
 * PredicateBuilder. Nullable-with-default properties read a "Local" property and fall back to a
 * value taken from App.Configuration when the predicate is built.
 */
using System;
using System.Linq;
using LinqKit;
using System.Linq.Expressions;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.Business.Managers.Util
{
    public static class NotificationEventPropertyHelper
    {
        public static Expression<Func<T, bool>> ParseFilter<T>(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup)
        {
            // Seeding with True for And and False for Or makes the seed neutral, so combining it
            // with the first clause leaves just that clause. A group with no sub-groups and no
            // filters therefore matches every item under And and no item under Or.
            var outerExpression = filterGroup.LogicalOperator == LogicalOperatorType.And ? PredicateBuilder.True<T>() : PredicateBuilder.False<T>();

            if (filterGroup.SubFilterGroups != null && filterGroup.SubFilterGroups.Count() > 0)
            {
                // Each sub-group is parsed by the same method to any depth. Expand inlines the
                // nested predicate's invocations so the combined tree stays a single expression
                // rather than calls to other lambdas.
                foreach (var subfilterGroup in filterGroup.SubFilterGroups)
                    outerExpression = filterGroup.LogicalOperator == LogicalOperatorType.And ? outerExpression.And(ParseFilter<T>(subfilterGroup).Expand()) : outerExpression.Or(ParseFilter<T>(subfilterGroup).Expand());


            }

            if (filterGroup.Filters != null && filterGroup.Filters.Count() > 0)
            {
                foreach (var filter in filterGroup.Filters)
                {
                    // The lambdas below capture localFilter, so SearchValue enters the tree as a
                    // closure member read rather than a constant.
                    var localFilter = filter;
                    // At this point the template only supplies the entity parameter used to
                    // resolve the member and its type. The string branch replaces it with the
                    // rule-specific version.
                    Expression<Func<T, string, bool>> valueCheck = (ex, value) => value.Trim() == localFilter.SearchValue;
                    Expression thisMemberExpr = null;
                    Expression<Func<T, bool>> finalLambda = null;

                    // The enum member's name is used directly as a property name on T.
                    // Expression.Property throws ArgumentException if T has no such property.
                    var subProperty = localFilter.SearchProperty.ToString();
                    // The EventCode search property maps to the EventCodeId property on T.
                    if (subProperty == "EventCode")
                    {
                        subProperty = "EventCodeId"; thisMemberExpr = Expression.Property(valueCheck.Parameters[0], subProperty);
                        var idToSearch = 0;
                        Int32.TryParse(localFilter.SearchValue, out idToSearch);
                    }
                    else
                    {
                        thisMemberExpr = Expression.Property(valueCheck.Parameters[0], subProperty);
                    }

                    // Dispatch on the member's CLR type. Each branch accepts only the rules listed
                    // in it and throws for any other, so a rule valid for one type can fail for
                    // another.
                    if (thisMemberExpr.Type == typeof(string))
                    {
                        // Comparisons use SearchValue as given, case-sensitively. For example,
                        // StartsWith with "AB" matches "ABC" but not "abc".
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                valueCheck = (ex, value) => value == localFilter.SearchValue;
                                break;

                            case UsingRule.StartsWith:
                                valueCheck = (ex, value) => value.StartsWith(localFilter.SearchValue);
                                break;

                            case UsingRule.EndsWith:
                                valueCheck = (ex, value) => value.EndsWith(localFilter.SearchValue);
                                break;

                            case UsingRule.GreaterThan:
                                // String.Compare(string, string) orders by the current culture;
                                // "b" compared with "a" is positive, so GreaterThan "a" matches
                                // "b".
                                valueCheck = (ex, value) => String.Compare(value, localFilter.SearchValue) > 0;
                                break;

                            case UsingRule.LessThan:
                                valueCheck = (ex, value) => String.Compare(value, localFilter.SearchValue) < 0;
                                break;

                            case UsingRule.Contains:
                                valueCheck = (ex, value) => value.Contains(localFilter.SearchValue);
                                break;

                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        // The member access is rebuilt on the chosen template's own entity
                        // parameter, because each lambda owns its parameter objects. Replace then
                        // yields, for example, ex => ex.Name.StartsWith(localFilter.SearchValue).
                        thisMemberExpr = Expression.Property(valueCheck.Parameters[0], subProperty);
                        var finalBody = PropertyHelper.Replace(valueCheck.Body, valueCheck.Parameters[1], thisMemberExpr);
                        finalLambda = Expression.Lambda<Func<T, bool>>(finalBody, valueCheck.Parameters[0]);
                    }
                    else if (thisMemberExpr.Type == typeof(int?))
                    {
                        Expression<Func<T, int?, bool>> valueCheckOnTypedVariable;
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                Int32? numberConvertedValue = Convert.ToInt32(localFilter.SearchValue);
                                valueCheckOnTypedVariable = (ex, value) => value == numberConvertedValue;
                                break;

                            case UsingRule.NotEqual:
                                numberConvertedValue = Convert.ToInt32(localFilter.SearchValue);
                                valueCheckOnTypedVariable = (ex, value) => value != numberConvertedValue;
                                break;

                            case UsingRule.GreaterThan:
                                numberConvertedValue = Convert.ToInt32(localFilter.SearchValue);
                                valueCheckOnTypedVariable = (ex, value) => value > numberConvertedValue;
                                break;

                            case UsingRule.LessThan:
                                numberConvertedValue = Convert.ToInt32(localFilter.SearchValue);
                                valueCheckOnTypedVariable = (ex, value) => value < numberConvertedValue;
                                break;

                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        thisMemberExpr = Expression.Property(valueCheckOnTypedVariable.Parameters[0], subProperty);
                        var finalBody = PropertyHelper.Replace(valueCheckOnTypedVariable.Body, valueCheckOnTypedVariable.Parameters[1], thisMemberExpr);
                        finalLambda = Expression.Lambda<Func<T, bool>>(finalBody, valueCheckOnTypedVariable.Parameters[0]);
                    }
                    else if (thisMemberExpr.Type == typeof(Byte) || thisMemberExpr.Type == typeof(Int16) || thisMemberExpr.Type == typeof(Int32) || thisMemberExpr.Type == typeof(Int64))
                    {
                        Expression<Func<T, int, bool>> valueCheckOnWithDefaultTypedVariable;
                        var numberConvertedValue = Convert.ToInt64(localFilter.SearchValue);
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                valueCheckOnWithDefaultTypedVariable = (ex, value) => value == numberConvertedValue;
                                break;

                            case UsingRule.GreaterThan:
                                valueCheckOnWithDefaultTypedVariable = (ex, value) => value > numberConvertedValue;
                                break;

                            case UsingRule.LessThan:
                                valueCheckOnWithDefaultTypedVariable = (ex, value) => value < numberConvertedValue;
                                break;

                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        thisMemberExpr = Expression.Property(valueCheckOnWithDefaultTypedVariable.Parameters[0], subProperty);
                        var finalBody = PropertyHelper.Replace(valueCheckOnWithDefaultTypedVariable.Body, valueCheckOnWithDefaultTypedVariable.Parameters[1], thisMemberExpr);
                        finalLambda = Expression.Lambda<Func<T, bool>>(finalBody, valueCheckOnWithDefaultTypedVariable.Parameters[0]);
                    }
                    else if (thisMemberExpr.Type == typeof(PropertyWithDefault<int?, int>))
                    {
                        Expression<Func<T, int?, int, bool>> valueCheckOnWithDefaultTypedVariable;
                        var numberConvertedValue = Convert.ToInt32(localFilter.SearchValue);
                        var subPropertyLocal = $"{localFilter.SearchProperty.ToString()}Local";

                        thisMemberExpr = Expression.Property(valueCheck.Parameters[0], subPropertyLocal);
                        // The configuration default is read once, while the predicate is built,
                        // and captured as a local. Later configuration changes do not affect an
                        // existing predicate.
                        var configDefaultValue = (int)PropertyHelper.GetPropertyValue(App.Configuration, localFilter.SearchProperty.ToString());
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                valueCheckOnWithDefaultTypedVariable = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) == numberConvertedValue;
                                break;

                            case UsingRule.GreaterThan:
                                valueCheckOnWithDefaultTypedVariable = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) > numberConvertedValue;
                                break;

                            case UsingRule.LessThan:
                                valueCheckOnWithDefaultTypedVariable = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) < numberConvertedValue;
                                break;

                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        thisMemberExpr = Expression.Property(valueCheckOnWithDefaultTypedVariable.Parameters[0], subPropertyLocal);
                        var finalBody = PropertyHelper.Replace(valueCheckOnWithDefaultTypedVariable.Body, valueCheckOnWithDefaultTypedVariable.Parameters[1], thisMemberExpr);
                        finalLambda = Expression.Lambda<Func<T, bool>>(finalBody, valueCheckOnWithDefaultTypedVariable.Parameters[0]);
                    }
                    else if (thisMemberExpr.Type == typeof(float) || thisMemberExpr.Type == typeof(Double) || thisMemberExpr.Type == typeof(Decimal))
                    {
                        Expression<Func<T, decimal, bool>> valueCheckOnTypedVariable;

                        decimal decimalConvertedValue = Convert.ToDecimal(localFilter.SearchValue);
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                ParameterExpression decimalFirstParam = Expression.Parameter(typeof(T), "ex");
                                ParameterExpression decimalSecondParam = Expression.Parameter(typeof(decimal), "value");
                                valueCheckOnTypedVariable = Expression.Lambda<Func<T, decimal, bool>>(Expression.Equal(decimalSecondParam,
                                    Expression.Constant(decimalConvertedValue)), decimalFirstParam, decimalSecondParam);
                                break;

                            case UsingRule.GreaterThan:
                                decimalConvertedValue = Convert.ToDecimal(localFilter.SearchValue);
                                decimalSecondParam = Expression.Parameter(typeof(T), "ex");
                                decimalFirstParam = Expression.Parameter(typeof(decimal), "value");
                                valueCheckOnTypedVariable = Expression.Lambda<Func<T, decimal, bool>>(Expression.GreaterThan(decimalFirstParam,
                                    Expression.Constant(decimalConvertedValue)), decimalSecondParam, decimalFirstParam);
                                break;

                            case UsingRule.LessThan:
                                decimalConvertedValue = Convert.ToDecimal(localFilter.SearchValue);
                                decimalFirstParam = Expression.Parameter(typeof(T), "ex");
                                decimalSecondParam = Expression.Parameter(typeof(decimal), "value");
                                valueCheckOnTypedVariable = Expression.Lambda<Func<T, decimal, bool>>(Expression.LessThan(decimalSecondParam,
                                    Expression.Constant(decimalConvertedValue)), decimalFirstParam, decimalSecondParam);
                                break;

                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        // The property is wrapped in a conversion to decimal because the
                        // template's value parameter is decimal; without it, Replace would leave a
                        // float or double operand beside a decimal constant.
                        thisMemberExpr = Expression.Convert(Expression.Property(valueCheckOnTypedVariable.Parameters[0], subProperty), typeof(decimal));
                        var finalBody = PropertyHelper.Replace(valueCheckOnTypedVariable.Body, valueCheckOnTypedVariable.Parameters[1], thisMemberExpr);
                        finalLambda = Expression.Lambda<Func<T, bool>>(finalBody, valueCheckOnTypedVariable.Parameters[0]);
                    }
                    else if (thisMemberExpr.Type == typeof(bool))
                    {
                        Expression<Func<T, bool, bool>> valueCheckOnBoolean;
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.IsTrue:
                                valueCheckOnBoolean = (ex, value) => value == true;
                                break;

                            case UsingRule.IsFalse:
                                valueCheckOnBoolean = (ex, value) => value == false;
                                break;

                            default:
                                throw new Exception("Unrecognized compare type for bool");
                        }

                        thisMemberExpr = Expression.Property(valueCheckOnBoolean.Parameters[0], subProperty);
                        var finalBody = PropertyHelper.Replace(valueCheckOnBoolean.Body, valueCheckOnBoolean.Parameters[1], thisMemberExpr);
                        finalLambda = Expression.Lambda<Func<T, bool>>(finalBody, valueCheckOnBoolean.Parameters[0]);
                    }
                    else if (thisMemberExpr.Type == typeof(PropertyWithDefault<bool?, Boolean>))
                    {
                        Expression<Func<T, bool?, bool, bool>> valueCheckOnWithDefaultTypedVariable;
                        var subPropertyLocal = $"{localFilter.SearchProperty.ToString()}Local";

                        thisMemberExpr = Expression.Property(valueCheck.Parameters[0], subPropertyLocal);
                        var configdefaultValue = (bool)PropertyHelper.GetPropertyValue(App.Configuration, localFilter.SearchProperty.ToString());
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.IsTrue:
                                valueCheckOnWithDefaultTypedVariable = (ex, localValue, defaultValue) => (localValue ?? configdefaultValue) == true;
                                break;

                            case UsingRule.IsFalse:
                                valueCheckOnWithDefaultTypedVariable = (ex, localValue, defaultValue) => (localValue ?? configdefaultValue) == false;
                                break;

                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        thisMemberExpr = Expression.Property(valueCheckOnWithDefaultTypedVariable.Parameters[0], subPropertyLocal);
                        var finalBody = PropertyHelper.Replace(valueCheckOnWithDefaultTypedVariable.Body, valueCheckOnWithDefaultTypedVariable.Parameters[1], thisMemberExpr);
                        finalLambda = Expression.Lambda<Func<T, bool>>(finalBody, valueCheckOnWithDefaultTypedVariable.Parameters[0]);
                    }
                    else if (thisMemberExpr.Type == typeof(DateTime))
                    {
                        Expression<Func<T, DateTime, bool>> valueCheckOnTypedVariable;

                        DateTime dateConvertedValue = DateTime.Parse(localFilter.SearchValue);

                        var convertedValue_NextDay = dateConvertedValue.Date.AddDays(1);

                        // Equal matches values strictly between midnight of the parsed date and
                        // midnight of the next day. A parsed value of 10:30 on day D gives the
                        // window from D 00:00 to D+1 00:00, while GreaterThan and LessThan compare
                        // against the full 10:30 value.
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                valueCheckOnTypedVariable = (ex, value) => value > dateConvertedValue.Date && value < convertedValue_NextDay;
                                break;

                            case UsingRule.GreaterThan:
                                valueCheckOnTypedVariable = (ex, value) => value > dateConvertedValue;
                                break;

                            case UsingRule.LessThan:
                                valueCheckOnTypedVariable = (ex, value) => value < dateConvertedValue;
                                break;

                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        thisMemberExpr = Expression.Property(valueCheckOnTypedVariable.Parameters[0], subProperty);
                        var finalBody = PropertyHelper.Replace(valueCheckOnTypedVariable.Body, valueCheckOnTypedVariable.Parameters[1], thisMemberExpr);
                        finalLambda = Expression.Lambda<Func<T, bool>>(finalBody, valueCheckOnTypedVariable.Parameters[0]);
                    }
                    else if (thisMemberExpr.Type == typeof(SendState))
                    {
                        Expression<Func<T, SendState, bool>> valueCheckOnTypedVariable;
                        SendState State;
                        var StateInteger = -999;
                        Int32.TryParse(localFilter.SearchValue, out StateInteger);
                        if (Enum.IsDefined(typeof(SendState), StateInteger))
                        {
                            State = (SendState)StateInteger;
                        }
                        else
                        {
                            throw new System.ArgumentException($"Invalid value for SendState");
                        }

                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                // Both sides are cast to int, so the comparison is on the enum's
                                // underlying number.
                                valueCheckOnTypedVariable = (ex, value) => (int)State == (int)value;
                                break;

                            case UsingRule.NotEqual:
                                valueCheckOnTypedVariable = (ex, value) => (int)State != (int)value;
                                break;

                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        thisMemberExpr = Expression.Property(valueCheckOnTypedVariable.Parameters[0], subProperty);
                        var finalBody = PropertyHelper.Replace(valueCheckOnTypedVariable.Body, valueCheckOnTypedVariable.Parameters[1], thisMemberExpr);
                        finalLambda = Expression.Lambda<Func<T, bool>>(finalBody, valueCheckOnTypedVariable.Parameters[0]);
                    }
                    else if (thisMemberExpr.Type == typeof(TriggerSource))
                    {
                        Expression<Func<T, TriggerSource, bool>> valueCheckOnTypedVariable;
                        TriggerSource TriggerSource;
                        var StateInteger = -999;
                        Int32.TryParse(localFilter.SearchValue, out StateInteger);
                        if (Enum.IsDefined(typeof(TriggerSource), StateInteger))
                        {
                            TriggerSource = (TriggerSource)StateInteger;
                        }
                        else
                        {
                            throw new System.ArgumentException($"Invalid value for TriggerSource ");
                        }

                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                valueCheckOnTypedVariable = (ex, value) => (int)TriggerSource == (int)value;
                                break;

                            case UsingRule.NotEqual:
                                valueCheckOnTypedVariable = (ex, value) => (int)TriggerSource != (int)value;
                                break;

                            default:
                                throw new Exception("Unrecognized compare type");
                        }

                        thisMemberExpr = Expression.Property(valueCheckOnTypedVariable.Parameters[0], subProperty);
                        var finalBody = PropertyHelper.Replace(valueCheckOnTypedVariable.Body, valueCheckOnTypedVariable.Parameters[1], thisMemberExpr);
                        finalLambda = Expression.Lambda<Func<T, bool>>(finalBody, valueCheckOnTypedVariable.Parameters[0]);
                    }
                    else
                        throw new ArgumentException("Need to code for type " + thisMemberExpr.Type);

                    // Each filter's predicate joins the running expression with the group's
                    // operator, after all sub-groups have been added.
                    outerExpression = filterGroup.LogicalOperator == LogicalOperatorType.And ? outerExpression.And(finalLambda) : outerExpression.Or(finalLambda);
                }
            }

            return outerExpression;


        }
    }
}
