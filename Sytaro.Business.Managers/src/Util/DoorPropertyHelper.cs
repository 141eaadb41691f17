/*
 * Turns a nested advanced-filter tree into one LINQ expression predicate over T, composed with
 * LinqKit. ParseFilter seeds each group with True for And or False for Or and recurses into
 * sub-groups first. It then builds one predicate per filter, choosing a two-parameter template
 * lambda (entity, value) from the named property's CLR type and the selected rule. The value
 * parameter in the template body is swapped for an access to that property on the entity
 * parameter, which leaves a one-parameter lambda. All sub-group and filter predicates of a group
 * are joined with that group's operator.
 */
using LinqKit;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Sytaro.Business.Managers.Util
{
    public static class DoorPropertyHelper
    {
        /// <summary>
        /// Returns the seed unchanged for a group with no sub-groups and no filters, which matches
        /// everything for And and nothing for Or. Example: an And group with filters Name
        /// StartsWith "A" and a bool property IsTrue yields roughly x =&gt; true &amp;&amp;
        /// x.Name.StartsWith("A") &amp;&amp; x.Flag == true. An unsupported property type or rule
        /// throws.
        /// </summary>
        public static Expression<Func<T, bool>> ParseFilter<T>(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup)
        {
            // True is the identity for And and False for Or, so seeding with them leaves the first
            // joined predicate's result unchanged.
            var predicate = filterGroup.LogicalOperator == LogicalOperatorType.And ? PredicateBuilder.True<T>() : PredicateBuilder.False<T>();

            //parse any sub filter groups first
            if (filterGroup.SubFilterGroups != null && filterGroup.SubFilterGroups.Count() > 0)
            {
                foreach (var subFilterGroup in filterGroup.SubFilterGroups)
                {
                    // Expand inlines LinqKit invocations from the recursive result so the combined
                    // tree stays a plain expression that a query provider can translate.
                    predicate = filterGroup.LogicalOperator == LogicalOperatorType.And ? PredicateBuilder.And(predicate, ParseFilter<T>(subFilterGroup).Expand()) : PredicateBuilder.Or(predicate, ParseFilter<T>(subFilterGroup).Expand());
                }
            }

            if (filterGroup.Filters != null && filterGroup.Filters.Count() > 0)
            {
                foreach (var filter in filterGroup.Filters)
                {
                    var localFilter = filter; //this is so that we're passing a copy instead of the same reference to the below expressions.
                    // Parameter 0 of this placeholder is used right away to look up the property's
                    // type, before any rule-specific lambda exists. The Trim here is not carried
                    // into any string case below.
                    Expression<Func<T, string, bool>> eString = (ex, value) => value.Trim() == localFilter.SearchValue; //initialize to something regardless of what it's going to be converted to
                    // Expression.Property throws if T has no property with the enum value's name,
                    // so SearchProperty names must match T's property names exactly.
                    var typeOfSourceObject = Expression.Property(eString.Parameters[0], localFilter.SearchProperty.ToString());
                    var nameOfProperty = localFilter.SearchProperty.ToString();
                    Expression<Func<T, bool>> filterPredicate;

                    //string switch
                    if (typeOfSourceObject.Type == typeof(string))
                    {
                        // Each case captures localFilter, so SearchValue is read when the
                        // predicate runs, not now. Equal and the compare cases take the stored
                        // value without trimming.
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                eString = (ex, value) => value == localFilter.SearchValue;
                                break;
                            case UsingRule.StartsWith:
                                eString = (ex, value) => value.StartsWith(localFilter.SearchValue);
                                break;
                            case UsingRule.EndsWith:
                                eString = (ex, value) => value.EndsWith(localFilter.SearchValue);
                                break;
                            case UsingRule.GreaterThan:
                                eString = (ex, value) => String.Compare(value, localFilter.SearchValue) > 0;
                                break;
                            case UsingRule.LessThan:
                                eString = (ex, value) => String.Compare(value, localFilter.SearchValue) < 0;
                                break;
                            case UsingRule.Contains:
                                eString = (ex, value) => value.Contains(localFilter.SearchValue);
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }
                        // Rebuilt on the chosen lambda's own parameter 0, because each lambda
                        // declares a distinct parameter object and the final lambda must reference
                        // the one it declares.
                        typeOfSourceObject = Expression.Property(eString.Parameters[0], nameOfProperty);
                        // The value parameter in the body is replaced by the property access, e.g.
                        // value.StartsWith(s) becomes ex.Name.StartsWith(s).
                        var objSearchBody = PropertyHelper.Replace(eString.Body, eString.Parameters[1], typeOfSourceObject);
                        filterPredicate = Expression.Lambda<Func<T, bool>>(objSearchBody, eString.Parameters[0]);
                    }
                    //int32 switch
                    else if (typeOfSourceObject.Type == typeof(int?)) //tip, when in doubt try typeof(int)
                    {
                        // Convert.ToInt32 throws on non-numeric text and gives 0 for a null
                        // SearchValue; parsing happens once, here, not per row.
                        int? numberConvertedValue = Convert.ToInt32(localFilter.SearchValue);
                        Expression<Func<T, int?, bool>> eNullableInt;
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                // With lifted comparisons, a null property value is false for
                                // Equal, GreaterThan and LessThan, because the parsed search value
                                // is never null.
                                eNullableInt = (ex, value) => value == numberConvertedValue;
                                break;
                            case UsingRule.GreaterThan:
                                eNullableInt = (ex, value) => value > numberConvertedValue;
                                break;
                            case UsingRule.LessThan:
                                eNullableInt = (ex, value) => value < numberConvertedValue;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }
                        typeOfSourceObject = Expression.Property(eNullableInt.Parameters[0], nameOfProperty);
                        var objSearchBody = PropertyHelper.Replace(eNullableInt.Body, eNullableInt.Parameters[1], typeOfSourceObject);
                        filterPredicate = Expression.Lambda<Func<T, bool>>(objSearchBody, eNullableInt.Parameters[0]);
                    }
                    //integer switch
                    else if (typeOfSourceObject.Type == typeof(byte) || typeOfSourceObject.Type == typeof(short) || typeOfSourceObject.Type == typeof(int) || typeOfSourceObject.Type == typeof(long))
                    {
                        // Parsed as Int64 so the search number is read once and compared as long;
                        // e.g. "42" becomes 42L.
                        long numberConvertedValue = Convert.ToInt64(localFilter.SearchValue);
                        Expression<Func<T, int, bool>> eInt;

                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                eInt = (ex, value) => value == numberConvertedValue;
                                break;
                            case UsingRule.GreaterThan:
                                eInt = (ex, value) => value > numberConvertedValue;
                                break;
                            case UsingRule.LessThan:
                                eInt = (ex, value) => value < numberConvertedValue;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }
                        typeOfSourceObject = Expression.Property(eInt.Parameters[0], nameOfProperty);
                        var objSearchBody = PropertyHelper.Replace(eInt.Body, eInt.Parameters[1], typeOfSourceObject);
                        filterPredicate = Expression.Lambda<Func<T, bool>>(objSearchBody, eInt.Parameters[0]);
                    }
                    //int32 switch with defaults
                    else if (typeOfSourceObject.Type == typeof(PropertyWithDefault<int?, int>)) 
                    { 
                        // This type is filtered through a sibling property named with a "Local"
                        // suffix, e.g. SearchProperty Foo reads FooLocal. A null local value falls
                        // back to the App.Configuration property named Foo.
                        int numberConvertedValue = Convert.ToInt32(localFilter.SearchValue);
                        //un/fortunately, we need to set it back to who it was.. (sigh)...
                        var localBackupName = $"{localFilter.SearchProperty.ToString()}{"Local"}";

                        // This reassignment is replaced again after the switch on the chosen
                        // lambda's parameter.
                        typeOfSourceObject = Expression.Property(eString.Parameters[0], localBackupName);
                        // The default is read from configuration once, while the predicate is
                        // built, and captured as a constant, so later configuration changes don't
                        // reach it. The cast throws if that property isn't an int.
                        var configDefaultValue = (int)PropertyHelper.GetPropertyValue(App.Configuration, localFilter.SearchProperty.ToString());
                        Expression<Func<T, int?, int, bool>> eIntWithDefault;
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                // Example: localValue null, config default 5, search "5" gives
                                // (null ?? 5) == 5, true.
                                eIntWithDefault = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) == numberConvertedValue;
                                break;
                            case UsingRule.GreaterThan:
                                eIntWithDefault = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) > numberConvertedValue;
                                break;
                            case UsingRule.LessThan:
                                eIntWithDefault = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) < numberConvertedValue;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }
                        typeOfSourceObject = Expression.Property(eIntWithDefault.Parameters[0], localBackupName);
                        // Only parameter 1, the local value, is replaced; the resulting lambda
                        // keeps parameter 0 as its single parameter.
                        var objSearchBody = PropertyHelper.Replace(eIntWithDefault.Body, eIntWithDefault.Parameters[1], typeOfSourceObject);
                        filterPredicate = Expression.Lambda<Func<T, bool>>(objSearchBody, eIntWithDefault.Parameters[0]);
                    }
                    //decimal / double / float switch
                    else if (typeOfSourceObject.Type == typeof(float) || typeOfSourceObject.Type == typeof(double) || typeOfSourceObject.Type == typeof(decimal))
                    {
                        // Convert.ToDecimal throws on non-numeric text; parsing follows the
                        // current culture.
                        var decimalConvertedValue = Convert.ToDecimal(localFilter.SearchValue);
                        Expression<Func<T, decimal, bool>> eDecimal;

                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                eDecimal = (ex, value) => value == decimalConvertedValue;
                                break;
                            case UsingRule.GreaterThan:
                                eDecimal = (ex, value) => value > decimalConvertedValue;
                                break;
                            case UsingRule.LessThan:
                                eDecimal = (ex, value) => value < decimalConvertedValue;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }
                        typeOfSourceObject = Expression.Property(eDecimal.Parameters[0], nameOfProperty);
                        // Float and double properties are wrapped in a conversion to decimal so
                        // one decimal template serves all three types; a decimal property is used
                        // directly.
                        var objSearchBody = PropertyHelper.Replace(eDecimal.Body, eDecimal.Parameters[1], typeOfSourceObject.Type == typeof(decimal) ? (Expression)typeOfSourceObject : Expression.Convert(typeOfSourceObject, typeof(decimal)));
                        filterPredicate = Expression.Lambda<Func<T, bool>>(objSearchBody, eDecimal.Parameters[0]);
                    }
                    //bool switch
                    else if (typeOfSourceObject.Type == typeof(bool))
                    {
                        Expression<Func<T, bool, bool>> eBool;
                        // Only IsTrue and IsFalse apply to bool; Equal and the compare rules throw
                        // here.
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.IsTrue:
                                eBool = (ex, value) => value == true;
                                break;
                            case UsingRule.IsFalse:
                                eBool = (ex, value) => value == false;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type for bool");
                        }
                        typeOfSourceObject = Expression.Property(eBool.Parameters[0], nameOfProperty);
                        var objSearchBody = PropertyHelper.Replace(eBool.Body, eBool.Parameters[1], typeOfSourceObject);
                        filterPredicate = Expression.Lambda<Func<T, bool>>(objSearchBody, eBool.Parameters[0]);
                    }
                    else if (typeOfSourceObject.Type == typeof(PropertyWithDefault<bool?, bool>))
                    {
                        //un/fortunately, we need to set it back to who it was.. (sigh)...
                        var localBackupName = $"{localFilter.SearchProperty.ToString()}{"Local"}";
                        typeOfSourceObject = Expression.Property(eString.Parameters[0], localBackupName);
                        // As with the int case, the config default is fixed at build time, and the
                        // cast throws if the configuration property isn't a bool.
                        var configDefaultValue = (bool)PropertyHelper.GetPropertyValue(App.Configuration, localFilter.SearchProperty.ToString());
                        Expression<Func<T, bool?, bool, bool>> eBoolWithDefault;

                        switch (filter.SelectedRule)
                        {
                            case UsingRule.IsTrue:
                                // Example: localValue null with config default true gives (null ??
                                // true) == true, so IsTrue matches.
                                eBoolWithDefault = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) == true;
                                break;
                            case UsingRule.IsFalse:
                                eBoolWithDefault = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) == false;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }
                        //we do this so the replace lines up
                        typeOfSourceObject = Expression.Property(eBoolWithDefault.Parameters[0], localBackupName);
                        var objSearchBody = PropertyHelper.Replace(eBoolWithDefault.Body, eBoolWithDefault.Parameters[1], typeOfSourceObject);
                        filterPredicate = Expression.Lambda<Func<T, bool>>(objSearchBody, eBoolWithDefault.Parameters[0]);
                    }
                    //date switch
                    else if (typeOfSourceObject.Type == typeof(DateTime))
                    {
                        // DateTime.Parse throws on unreadable text and follows the current
                        // culture. The next midnight is computed once for the Equal case.
                        var dateConvertedValue = DateTime.Parse(localFilter.SearchValue);
                        var convertedValue_NextDay = dateConvertedValue.Date.AddDays(1);
                        Expression<Func<T, DateTime, bool>> eDate;
                        switch (filter.SelectedRule)
                        {
                            case UsingRule.Equal:
                                // Equal matches the whole calendar day of the parsed value, from
                                // its midnight inclusive to the next midnight exclusive, ignoring
                                // any time in the search text. GreaterThan and LessThan use the
                                // full parsed time.
                                eDate = (ex, value) => value >= dateConvertedValue.Date && value < convertedValue_NextDay;
                                break;
                            case UsingRule.GreaterThan:
                                eDate = (ex, value) => value > dateConvertedValue;
                                break;
                            case UsingRule.LessThan:
                                eDate = (ex, value) => value < dateConvertedValue;
                                break;
                            default:
                                throw new Exception("Unrecognized compare type");
                        }
                        typeOfSourceObject = Expression.Property(eDate.Parameters[0], nameOfProperty);
                        var objSearchBody = PropertyHelper.Replace(eDate.Body, eDate.Parameters[1], typeOfSourceObject);
                        filterPredicate = Expression.Lambda<Func<T, bool>>(objSearchBody, eDate.Parameters[0]);
                    }
                    else
                        throw new ArgumentException($"Need to code for type {typeOfSourceObject.Type.ToString()}");

                    // Each filter predicate joins the running predicate with the group's operator,
                    // after all sub-groups were joined.
                    predicate = filterGroup.LogicalOperator == LogicalOperatorType.And ? PredicateBuilder.And(predicate, filterPredicate) : PredicateBuilder.Or(predicate, filterPredicate);
                }
            }

            return predicate;
        }
    }
}
