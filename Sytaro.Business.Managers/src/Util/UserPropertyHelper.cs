/*
 * Builds one LINQ expression predicate over T from a tree of user-search filter groups.
 * ParseFilter walks a group recursively: it seeds the result with true or false according to the
 * group's logical operator, folds in each nested group's predicate, then folds in one predicate
 * per filter. Each filter predicate comes from the property's static type on T, a comparison
 * lambda chosen for that type and rule, and that lambda's value parameter bound to a property
 * access on the entity. Search text is parsed once per filter while the tree is built and is held
 * in the tree as captured values. Two wrapper property types fall back to a value read from
 * App.Configuration when the entity's own local value is null.
 */
using LinqKit;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Sytaro.Business.Managers.Util
{
	/// <summary>
	/// Holds no state; every call builds a fresh expression tree from the group it is given.
	/// </summary>
	public static class UserPropertyHelper
	{
		/// <summary>
		/// Returns the group's contents joined by its operator. A group with neither sub-groups nor
		/// filters returns a constant true for And and a constant false otherwise, so an empty And
		/// group matches every row and an empty Or group matches none. Any operator value other
		/// than And is handled exactly like Or throughout. A null filterGroup throws
		/// NullReferenceException on the first property read.
		/// </summary>
		public static Expression<Func<T, bool>> ParseFilter<T>(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
		{
			// The seed is the identity for the operator, so folding predicates into it leaves them
			// unchanged: an Or group with filters p and q yields false OR p OR q, which equals p
			// OR q.
			Expression<Func<T, bool>> expression =
				filterGroup.LogicalOperator == LogicalOperatorType.And ?
					PredicateBuilder.True<T>() : (filterGroup.LogicalOperator == LogicalOperatorType.Or ? PredicateBuilder.False<T>() : PredicateBuilder.False<T>());
			// Nested groups are folded in before this group's filters; with AND or OR this order
			// does not change which rows match.
			if (filterGroup.SubFilterGroups != null && filterGroup.SubFilterGroups.Count() > 0)
			{
				foreach (AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> subFilterGroup in filterGroup.SubFilterGroups)
				{
					// Each nested group is parsed recursively and passed through LinqKit's Expand,
					// which inlines invocation nodes in the nested predicate before it is combined
					// here.
					expression =
						filterGroup.LogicalOperator == LogicalOperatorType.And ?
							expression.And(ParseFilter<T>(subFilterGroup).Expand()) : (filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(ParseFilter<T>(subFilterGroup).Expand()) : expression.Or(ParseFilter<T>(subFilterGroup).Expand()));
				}
			}
			if (filterGroup.Filters != null && filterGroup.Filters.Count() > 0)
			{
				// The foreach variable is a fresh variable on each iteration, so each lambda below
				// captures its own filter and search value rather than the last one.
				foreach (AdvancedFilter<UserSearchableProperties, UsingRule, string> filter in filterGroup.Filters)
				{
					// This lambda serves as a probe: only its first parameter, of type T, is used
					// to look up the property type, and in the string branch it is overwritten
					// before use.
					Expression<Func<T, string, bool>> comparator = (ex, value) => value.Trim() == filter.SearchValue;
					// The enum's ToString result is the property name read on T;
					// Expression.Property throws ArgumentException if T has no such property, so
					// each SearchProperty value must name a property of T.
					MemberExpression memberExp = Expression.Property(comparator.Parameters[0], filter.SearchProperty.ToString());
					string propertyName = filter.SearchProperty.ToString();
					// The branch is chosen by the property's exact static type: an int property
					// takes the integer branch, an int? property takes the nullable branch, and a
					// type not listed, such as DateTime?, reaches the ArgumentException at the
					// end.
					if (memberExp.Type == typeof(string))
					{
						switch (filter.SelectedRule)
						{
							case UsingRule.Equal:
								// Equal compares the stored value exactly, with no trimming of
								// either side.
								comparator = (ex, value) => value == filter.SearchValue;
								break;
							case UsingRule.StartsWith:
								// When run in memory, StartsWith and EndsWith with a single string
								// argument compare using culture rules, while Contains compares
								// ordinally.
								comparator = (ex, value) => value.StartsWith(filter.SearchValue);
								break;
							case UsingRule.EndsWith:
								comparator = (ex, value) => value.EndsWith(filter.SearchValue);
								break;
							case UsingRule.GreaterThan:
								// GreaterThan and LessThan on text are ordering comparisons, not date
								// comparisons. For example, "B" is after "Abc".
								comparator = (ex, value) => string.Compare(value, filter.SearchValue) > 0;
								break;
							case UsingRule.LessThan:
								comparator = (ex, value) => string.Compare(value, filter.SearchValue) < 0;
								break;
							case UsingRule.Contains:
								comparator = (ex, value) => value.Contains(filter.SearchValue);
								break;
							default:
								// A rule that text does not support, such as IsTrue, ends the
								// whole parse with an exception instead of skipping the filter.
								throw new Exception("Unrecognized compare type");
						}
						// The property access is rebuilt on the chosen lambda's own first
						// parameter, because each lambda has a distinct ex parameter and the final
						// predicate may refer only to the parameter it declares.
						memberExp = Expression.Property(comparator.Parameters[0], propertyName);
						// The body still refers to the value parameter; it is passed to
						// PropertyHelper.Replace with the property access, and the result becomes
						// the body of a one-parameter lambda over ex, so that body must no longer
						// refer to the value parameter.
						Expression body = PropertyHelper.Replace(comparator.Body, comparator.Parameters[1], memberExp);
						Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, comparator.Parameters[0]);
						// This is the same fold as for sub-groups: And joins with AND, and any
						// other operator joins with OR.
						expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate) : expression.Or(predicate);
					}
					else if (memberExp.Type == typeof(int?))
					{
						// Convert.ToInt32 throws FormatException for non-numeric text and
						// OverflowException outside the int range, and turns a null string into 0;
						// this branch supports only Equal, GreaterThan and LessThan.
						int? numberConvertedValue = Convert.ToInt32(filter.SearchValue);
						switch (filter.SelectedRule)
						{
							case UsingRule.Equal:
								// Under lifted nullable comparison, a row whose property is null
								// fails all three rules, because the search value itself is never
								// null.
								Expression<Func<T, int?, bool>> equal = (ex, value) => value == numberConvertedValue;
								memberExp = Expression.Property(equal.Parameters[0], propertyName);
								Expression body = PropertyHelper.Replace(equal.Body, equal.Parameters[1], memberExp);
								Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, equal.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate) : expression.Or(predicate);
								break;
							case UsingRule.GreaterThan:
								Expression<Func<T, int?, bool>> greater = (ex, value) => value > numberConvertedValue;
								memberExp = Expression.Property(greater.Parameters[0], propertyName);
								Expression body1 = PropertyHelper.Replace(greater.Body, greater.Parameters[1], memberExp);
								Expression<Func<T, bool>> predicate1 = Expression.Lambda<Func<T, bool>>(body1, greater.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate1) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate1) : expression.Or(predicate1);
								break;
							case UsingRule.LessThan:
								Expression<Func<T, int?, bool>> smaller = (ex, value) => value < numberConvertedValue;
								memberExp = Expression.Property(smaller.Parameters[0], propertyName);
								Expression body2 = PropertyHelper.Replace(smaller.Body, smaller.Parameters[1], memberExp);
								Expression<Func<T, bool>> predicate2 = Expression.Lambda<Func<T, bool>>(body2, smaller.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate2) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate2) : expression.Or(predicate2);
								break;
							default:
								throw new Exception("Unrecognized compare type");
						}
					}
					else if (memberExp.Type == typeof(byte) || memberExp.Type == typeof(short) || memberExp.Type == typeof(int) || memberExp.Type == typeof(long))
					{
						// The search text is parsed as a 64-bit integer, and each lambda widens
						// its int value to long for the comparison, so a search value beyond the
						// int range parses here without throwing.
						long numberConvertedValue = Convert.ToInt64(filter.SearchValue);
						switch (filter.SelectedRule)
						{
							case UsingRule.Equal:
								Expression<Func<T, int, bool>> equal = (ex, value) => value == numberConvertedValue;
								memberExp = Expression.Property(equal.Parameters[0], propertyName);
								Expression body = PropertyHelper.Replace(equal.Body, equal.Parameters[1], memberExp);
								Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, equal.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate) : expression.Or(predicate);
								break;
							case UsingRule.GreaterThan:
								Expression<Func<T, int, bool>> greater = (ex, value) => value > numberConvertedValue;
								memberExp = Expression.Property(greater.Parameters[0], propertyName);
								Expression body1 = PropertyHelper.Replace(greater.Body, greater.Parameters[1], memberExp);
								Expression<Func<T, bool>> predicate1 = Expression.Lambda<Func<T, bool>>(body1, greater.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate1) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate1) : expression.Or(predicate1);
								break;
							case UsingRule.LessThan:
								Expression<Func<T, int, bool>> smaller = (ex, value) => value < numberConvertedValue;
								memberExp = Expression.Property(smaller.Parameters[0], propertyName);
								Expression body2 = PropertyHelper.Replace(smaller.Body, smaller.Parameters[1], memberExp);
								Expression<Func<T, bool>> predicate2 = Expression.Lambda<Func<T, bool>>(body2, smaller.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate2) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate2) : expression.Or(predicate2);
								break;
							default:
								throw new Exception("Unrecognized compare type");
						}
					}
					else if (memberExp.Type == typeof(PropertyWithDefault<int?, int>))
					{
						// The entity is read through a companion property whose name is the search
						// property's name with Local appended (X becomes XLocal), and the fallback
						// is read from the property named X on App.Configuration.
						int numberConvertedValue = Convert.ToInt32(filter.SearchValue);
						string localPropertyName = $"{filter.SearchProperty.ToString()}{"Local"}";
						MemberExpression localmemberExp = Expression.Property(comparator.Parameters[0], localPropertyName);
						// The configured value is unboxed to int, which throws
						// InvalidCastException if it holds another type and NullReferenceException
						// if it is null. It is read once here, so the built expression keeps this
						// value even if the configuration changes later.
						int configDefaultValue = (int)PropertyHelper.GetPropertyValue(App.Configuration, filter.SearchProperty.ToString());
						switch (filter.SelectedRule)
						{
							case UsingRule.Equal:
								// A row with no local value is compared by the configured default.
								// If the default is 5 and the search value is 5, every row with a
								// null local value matches Equal.
								Expression<Func<T, int?, int, bool>> equal = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) == numberConvertedValue;
								localmemberExp = Expression.Property(equal.Parameters[0], localPropertyName);
								Expression body = PropertyHelper.Replace(equal.Body, equal.Parameters[1], localmemberExp);
								Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, equal.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate) : expression.Or(predicate);
								break;
							case UsingRule.GreaterThan:
								// With a default of 5 and a search value of 3, GreaterThan matches
								// rows whose local value is null as well as rows whose local value
								// is above 3.
								Expression<Func<T, int?, int, bool>> greater = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) > numberConvertedValue;
								localmemberExp = Expression.Property(greater.Parameters[0], localPropertyName);
								Expression body1 = PropertyHelper.Replace(greater.Body, greater.Parameters[1], localmemberExp);
								Expression<Func<T, bool>> predicate1 = Expression.Lambda<Func<T, bool>>(body1, greater.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate1) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate1) : expression.Or(predicate1);
								break;
							case UsingRule.LessThan:
								Expression<Func<T, int?, int, bool>> smaller = (ex, localValue, defaultValue) => (localValue ?? configDefaultValue) < numberConvertedValue;
								localmemberExp = Expression.Property(smaller.Parameters[0], localPropertyName);
								Expression body2 = PropertyHelper.Replace(smaller.Body, smaller.Parameters[1], localmemberExp);
								Expression<Func<T, bool>> predicate2 = Expression.Lambda<Func<T, bool>>(body2, smaller.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate2) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate2) : expression.Or(predicate2);
								break;
							default:
								throw new Exception("Unrecognized compare type");
						}
					}
					else if (memberExp.Type == typeof(float) || memberExp.Type == typeof(double) || memberExp.Type == typeof(decimal))
					{
						// Convert.ToDecimal parses with the current thread's culture, so that
						// culture decides which decimal separator the search text must use;
						// unreadable text throws FormatException.
						decimal decimalConvertedValue = Convert.ToDecimal(filter.SearchValue);
						switch (filter.SelectedRule)
						{
							case UsingRule.Equal:
								Expression<Func<T, decimal, bool>> equal = (ex, value) => value == decimalConvertedValue;
								memberExp = Expression.Property(equal.Parameters[0], propertyName);
								// The property is wrapped in a conversion to decimal so that its
								// type matches the decimal value parameter. When the expression is
								// evaluated in memory, converting a NaN or infinite float or
								// double, or one outside the decimal range, throws
								// OverflowException.
								Expression body = PropertyHelper.Replace(equal.Body, equal.Parameters[1], Expression.Convert(memberExp, typeof(decimal)));
								Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, equal.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate) : expression.Or(predicate);
								break;
							case UsingRule.GreaterThan:
								Expression<Func<T, decimal, bool>> greater = (ex, value) => value > decimalConvertedValue;
								memberExp = Expression.Property(greater.Parameters[0], propertyName);
								Expression body1 = PropertyHelper.Replace(greater.Body, greater.Parameters[1], Expression.Convert(memberExp, typeof(decimal)));
								Expression<Func<T, bool>> predicate1 = Expression.Lambda<Func<T, bool>>(body1, greater.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate1) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate1) : expression.Or(predicate1);
								break;
							case UsingRule.LessThan:
								Expression<Func<T, decimal, bool>> smaller = (ex, value) => value < decimalConvertedValue;
								memberExp = Expression.Property(smaller.Parameters[0], propertyName);
								Expression body2 = PropertyHelper.Replace(smaller.Body, smaller.Parameters[1], Expression.Convert(memberExp, typeof(decimal)));
								Expression<Func<T, bool>> predicate2 = Expression.Lambda<Func<T, bool>>(body2, smaller.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate2) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate2) : expression.Or(predicate2);
								break;
							default:
								throw new Exception("Unrecognized compare type");
						}
					}
					else if (memberExp.Type == typeof(bool))
					{
						switch (filter.SelectedRule)
						{
							// Boolean filters ignore the search value; the rule alone decides
							// which value is expected.
							case UsingRule.IsTrue:
								Expression<Func<T, bool, bool>> equalTrue = (ex, value) => value == true;
								memberExp = Expression.Property(equalTrue.Parameters[0], propertyName);
								Expression body = PropertyHelper.Replace(equalTrue.Body, equalTrue.Parameters[1], memberExp);
								Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, equalTrue.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate) : expression.Or(predicate);
								break;
							case UsingRule.IsFalse:
								Expression<Func<T, bool, bool>> equalFalse = (ex, value) => value == false;
								memberExp = Expression.Property(equalFalse.Parameters[0], propertyName);
								Expression body1 = PropertyHelper.Replace(equalFalse.Body, equalFalse.Parameters[1], memberExp);
								Expression<Func<T, bool>> predicate1 = Expression.Lambda<Func<T, bool>>(body1, equalFalse.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate1) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate1) : expression.Or(predicate1);
								break;
							default:
								// Equal or any other rule on a plain boolean property throws, with
								// a message distinct from those of the other branches.
								throw new Exception("Unrecognized compare type for bool");
						}
					}
					else if (memberExp.Type == typeof(PropertyWithDefault<bool?, bool>))
					{

						string localPropertyName = $"{filter.SearchProperty.ToString()}{"Local"}";
						MemberExpression localmemberExp = Expression.Property(comparator.Parameters[0], localPropertyName);
						// The default is unboxed to bool and captured once, as in the integer
						// branch. A row matches IsTrue when its local value is true, or when its
						// local value is null and the default is true.
						bool configdefaultValue = (bool)PropertyHelper.GetPropertyValue(App.Configuration, filter.SearchProperty.ToString());
						switch (filter.SelectedRule)
						{
							case UsingRule.IsTrue:
								Expression<Func<T, bool?, bool, bool>> equalTrue = (ex, localValue, defaultValue) => (localValue ?? configdefaultValue) == true;
								localmemberExp = Expression.Property(equalTrue.Parameters[0], localPropertyName);
								Expression body = PropertyHelper.Replace(equalTrue.Body, equalTrue.Parameters[1], localmemberExp);
								Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, equalTrue.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate) : expression.Or(predicate);
								break;
							case UsingRule.IsFalse:
								Expression<Func<T, bool?, bool, bool>> equalFalse = (ex, localValue, defaultValue) => (localValue ?? configdefaultValue) == false;
								localmemberExp = Expression.Property(equalFalse.Parameters[0], localPropertyName);
								Expression body1 = PropertyHelper.Replace(equalFalse.Body, equalFalse.Parameters[1], localmemberExp);
								Expression<Func<T, bool>> predicate1 = Expression.Lambda<Func<T, bool>>(body1, equalFalse.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate1) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate1) : expression.Or(predicate1);
								break;
							default:
								throw new Exception("Unrecognized compare type");
						}

					}
					else if (memberExp.Type == typeof(DateTime))
					{
						// DateTime.Parse uses the current thread's culture and throws
						// FormatException on unreadable text and ArgumentNullException on null.
						DateTime dateConvertedValue = DateTime.Parse(filter.SearchValue);
						// The exclusive upper bound for Equal is midnight at the start of the
						// following day.
						DateTime convertedValue_NextDay = dateConvertedValue.Date.AddDays(1);
						switch (filter.SelectedRule)
						{
							case UsingRule.Equal:
								// Equal ignores the time part of the search value and matches any
								// moment of that calendar day: a search value of that day at 15:30
								// matches stored times from 00:00 of that day, inclusive, up to
								// 00:00 of the next day, exclusive.
								Expression<Func<T, DateTime, bool>> equal = (ex, value) => value >= dateConvertedValue.Date && value < convertedValue_NextDay;
								memberExp = Expression.Property(equal.Parameters[0], propertyName);
								Expression body = PropertyHelper.Replace(equal.Body, equal.Parameters[1], memberExp);
								Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, equal.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate) : expression.Or(predicate);
								break;
							case UsingRule.GreaterThan:
								// GreaterThan and LessThan use the full parsed value, including its
								// time. A date-only search value parses to midnight, so GreaterThan
								// includes later times on that same day.
								Expression<Func<T, DateTime, bool>> greater = (ex, value) => value > dateConvertedValue;
								memberExp = Expression.Property(greater.Parameters[0], propertyName);
								Expression body1 = PropertyHelper.Replace(greater.Body, greater.Parameters[1], memberExp);
								Expression<Func<T, bool>> predicate1 = Expression.Lambda<Func<T, bool>>(body1, greater.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate1) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate1) : expression.Or(predicate1);
								break;
							case UsingRule.LessThan:
								// LessThan is strict, so with a date-only search value, a stored
								// time of exactly 00:00 on that day does not match.
								Expression<Func<T, DateTime, bool>> smaller = (ex, value) => value < dateConvertedValue;
								memberExp = Expression.Property(smaller.Parameters[0], propertyName);
								Expression body2 = PropertyHelper.Replace(smaller.Body, smaller.Parameters[1], memberExp);
								Expression<Func<T, bool>> predicate2 = Expression.Lambda<Func<T, bool>>(body2, smaller.Parameters[0]);
								expression = filterGroup.LogicalOperator == LogicalOperatorType.And ? expression.And(predicate2) : filterGroup.LogicalOperator == LogicalOperatorType.Or ? expression.Or(predicate2) : expression.Or(predicate2);
								break;
							default:
								throw new Exception("Unrecognized compare type");
						}
					}
					else
						throw new ArgumentException($"Need to code for type {memberExp.Type}");
				}
			}

			// The returned tree holds the parsed search values and configuration defaults as
			// captured values, so it can be reused, but it reflects the configuration as it was
			// when the tree was built.
			return expression;
		}
	}
}
