// Stands in for the EntityFramework6.Npgsql package (not served): writes PostgreSQL for the query, insert,
// update and delete command trees that Entity Framework hands its provider.
//
// Each relational expression becomes a table or a sub-SELECT whose columns are named by the path of
// properties that leads to them in the expression's element type, so joined and projected rows of any
// depth resolve to plain columns. Sort keys travel outwards as extra columns, so the outermost SELECT
// orders by them even when projections and filters lie between the sort and the top.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using System.Text;
using NpgsqlTypes;

namespace Npgsql
{
    internal sealed class NpgsqlSqlGenerator
    {
        private readonly List<Tuple<string, string, List<SqlColumn>>> _scopes = new List<Tuple<string, string, List<SqlColumn>>>();
        private readonly bool _constantsAsParameters;
        private int _aliasCount;
        private int _orderCount;

        /// <param name="constantsAsParameters">
        /// True for commands that Entity Framework runs with parameters (inserts, updates, deletes); false
        /// where the SQL has to stand alone, such as migration history rows.
        /// </param>
        public NpgsqlSqlGenerator(bool constantsAsParameters)
        {
            _constantsAsParameters = constantsAsParameters;
        }

        /// <summary>The parameters made from constants of modification commands.</summary>
        public List<NpgsqlParameter> Parameters { get; } = new List<NpgsqlParameter>();

        public string Generate(DbCommandTree tree)
        {
            switch (tree)
            {
                case DbQueryCommandTree query:
                    return GenerateQuery(query.Query);
                case DbInsertCommandTree insert:
                    return GenerateInsert(insert);
                case DbUpdateCommandTree update:
                    return GenerateUpdate(update);
                case DbDeleteCommandTree delete:
                    return GenerateDelete(delete);
                default:
                    throw new NotSupportedException($"The Npgsql provider does not support command trees of type '{tree.GetType().Name}'.");
            }
        }

        private string GenerateQuery(DbExpression query)
        {
            var relation = Relation(query);
            string alias = NextAlias();
            var sql = new StringBuilder("SELECT ");
            sql.Append(string.Join(", ", relation.Columns.Select(c => alias + "." + SqlText.Quote(c.Alias))));
            sql.Append(" FROM ").Append(relation.From).Append(" AS ").Append(alias);
            if (relation.Order.Count > 0)
            {
                sql.Append(" ORDER BY ").Append(string.Join(", ", relation.Order.Select(o => alias + "." + SqlText.Quote(o.Alias) + " " + o.Direction)));
            }

            return sql.ToString();
        }

        private string GenerateInsert(DbInsertCommandTree tree)
        {
            string table = Table(tree.Target);
            PushTarget(tree.Target);
            var clauses = tree.SetClauses.Cast<DbSetClause>().ToList();
            var sql = new StringBuilder("INSERT INTO ").Append(table);
            if (clauses.Count == 0)
            {
                sql.Append(" DEFAULT VALUES");
            }
            else
            {
                sql.Append(" (").Append(string.Join(", ", clauses.Select(c => SqlText.Quote(((DbPropertyExpression)c.Property).Property.Name)))).Append(")");
                sql.Append(" VALUES (").Append(string.Join(", ", clauses.Select(c => Scalar(c.Value)))).Append(")");
            }

            AppendReturning(sql, tree.Returning);
            _scopes.Clear();
            return sql.ToString();
        }

        private string GenerateUpdate(DbUpdateCommandTree tree)
        {
            string table = Table(tree.Target);
            PushTarget(tree.Target);
            var clauses = tree.SetClauses.Cast<DbSetClause>().ToList();
            var sql = new StringBuilder("UPDATE ").Append(table).Append(" SET ");
            if (clauses.Count == 0)
            {
                // Nothing changes, yet the row must still be matched and counted: set a column to itself.
                string column = SqlText.Quote(((EntitySetBase)((DbScanExpression)tree.Target.Expression).Target).ElementType.Members.OfType<EdmProperty>().First().Name);
                sql.Append(column).Append(" = ").Append(column);
            }
            else
            {
                sql.Append(string.Join(", ", clauses.Select(c => SqlText.Quote(((DbPropertyExpression)c.Property).Property.Name) + " = " + Scalar(c.Value))));
            }

            sql.Append(" WHERE ").Append(Scalar(tree.Predicate));
            AppendReturning(sql, tree.Returning);
            _scopes.Clear();
            return sql.ToString();
        }

        private string GenerateDelete(DbDeleteCommandTree tree)
        {
            string table = Table(tree.Target);
            PushTarget(tree.Target);
            string sql = "DELETE FROM " + table + " WHERE " + Scalar(tree.Predicate);
            _scopes.Clear();
            return sql;
        }

        private void AppendReturning(StringBuilder sql, DbExpression returning)
        {
            if (returning != null)
            {
                sql.Append(" RETURNING ").Append(string.Join(", ", Value(returning).Flatten().Select(f => f.Value)));
            }
        }

        private void PushTarget(DbExpressionBinding target)
        {
            // The target's columns are named bare, as UPDATE and DELETE see them.
            _scopes.Add(Tuple.Create(target.VariableName, (string)null, Relation(target.Expression).Columns));
        }

        private static string Table(DbExpressionBinding target)
        {
            return TableOf((EntitySetBase)((DbScanExpression)target.Expression).Target);
        }

        private static string TableOf(EntitySetBase set)
        {
            if (set.DefiningQuery != null)
            {
                return "(" + set.DefiningQuery + ")";
            }

            return SqlText.Quote(set.Schema ?? "dbo") + "." + SqlText.Quote(set.Table ?? set.Name);
        }

        // ---- relational expressions ----

        private SqlRelation Relation(DbExpression expression)
        {
            switch (expression)
            {
                case DbScanExpression scan:
                    var set = (EntitySetBase)scan.Target;
                    return new SqlRelation(TableOf(set), set.ElementType.Members.OfType<EdmProperty>().Select(p => new SqlColumn(new[] { p.Name }, p.Name)).ToList());
                case DbFilterExpression filter:
                    return Filter(filter);
                case DbProjectExpression project:
                    return Project(project);
                case DbJoinExpression join:
                    return Join(join);
                case DbCrossJoinExpression crossJoin:
                    return CrossJoin(crossJoin);
                case DbApplyExpression apply:
                    return Apply(apply);
                case DbSortExpression sort:
                    return Sort(sort.Input, sort.SortOrder, null);
                case DbSkipExpression skip:
                    return Sort(skip.Input, skip.SortOrder, skip.Count);
                case DbLimitExpression limit:
                    return Limit(limit);
                case DbDistinctExpression distinct:
                    return Distinct(distinct);
                case DbGroupByExpression groupBy:
                    return GroupBy(groupBy);
                case DbNewInstanceExpression rows when rows.ResultType.EdmType is CollectionType && rows.Arguments.Count > 0:
                    return Rows(rows);
                case DbUnionAllExpression _:
                case DbIntersectExpression _:
                case DbExceptExpression _:
                    return SetOperation((DbBinaryExpression)expression);
                default:
                    throw new NotSupportedException($"The Npgsql provider does not support the relational expression '{expression.ExpressionKind}'.");
            }
        }

        private SqlRelation Filter(DbFilterExpression filter)
        {
            var input = Relation(filter.Input.Expression);
            string alias = NextAlias();
            Push(filter.Input.VariableName, alias, input);
            string predicate = Scalar(filter.Predicate);
            Pop();
            return Select(input.Columns.Select(c => Item(alias, c)), input.Columns, alias, input, " WHERE " + predicate);
        }

        private SqlRelation Project(DbProjectExpression project)
        {
            var input = Relation(project.Input.Expression);
            string alias = NextAlias();
            Push(project.Input.VariableName, alias, input);
            var value = Value(project.Projection);
            Pop();

            var items = new List<KeyValuePair<string, string>>();
            var columns = new List<SqlColumn>();
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var field in value.Flatten())
            {
                string name = UniqueAlias(field.Key, used);
                items.Add(new KeyValuePair<string, string>(field.Value, name));
                columns.Add(new SqlColumn(field.Key, name));
            }

            return Select(items, columns, alias, input, string.Empty);
        }

        private SqlRelation Join(DbJoinExpression join)
        {
            var left = Relation(join.Left.Expression);
            var right = Relation(join.Right.Expression);
            string leftAlias = NextAlias();
            string rightAlias = NextAlias();
            Push(join.Left.VariableName, leftAlias, left);
            Push(join.Right.VariableName, rightAlias, right);
            string condition = Scalar(join.JoinCondition);
            Pop();
            Pop();

            string kind = join.ExpressionKind == DbExpressionKind.LeftOuterJoin ? " LEFT OUTER JOIN "
                : join.ExpressionKind == DbExpressionKind.FullOuterJoin ? " FULL OUTER JOIN "
                : " INNER JOIN ";
            string from = left.From + " AS " + leftAlias + kind + right.From + " AS " + rightAlias + " ON " + condition;
            return Combine(new[] { Tuple.Create(join.Left.VariableName, leftAlias, left), Tuple.Create(join.Right.VariableName, rightAlias, right) }, from);
        }

        private SqlRelation CrossJoin(DbCrossJoinExpression crossJoin)
        {
            var inputs = crossJoin.Inputs.Select(i => Tuple.Create(i.VariableName, NextAlias(), Relation(i.Expression))).ToList();
            string from = string.Join(" CROSS JOIN ", inputs.Select(i => i.Item3.From + " AS " + i.Item2));
            return Combine(inputs, from);
        }

        private SqlRelation Apply(DbApplyExpression apply)
        {
            var input = Relation(apply.Input.Expression);
            string inputAlias = NextAlias();
            Push(apply.Input.VariableName, inputAlias, input);
            var applied = Relation(apply.Apply.Expression);
            Pop();
            string appliedAlias = NextAlias();

            string lateral = applied.From.StartsWith("(", StringComparison.Ordinal) ? "LATERAL " : string.Empty;
            string from = input.From + " AS " + inputAlias
                + (apply.ExpressionKind == DbExpressionKind.OuterApply
                    ? " LEFT OUTER JOIN " + lateral + applied.From + " AS " + appliedAlias + " ON TRUE"
                    : " CROSS JOIN " + lateral + applied.From + " AS " + appliedAlias);
            return Combine(new[] { Tuple.Create(apply.Input.VariableName, inputAlias, input), Tuple.Create(apply.Apply.VariableName, appliedAlias, applied) }, from);
        }

        /// <summary>The row of a join: each input's columns under the input's variable name.</summary>
        private SqlRelation Combine(IEnumerable<Tuple<string, string, SqlRelation>> inputs, string from)
        {
            var items = new List<KeyValuePair<string, string>>();
            var columns = new List<SqlColumn>();
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var input in inputs)
            {
                foreach (var column in input.Item3.Columns)
                {
                    string[] path = new[] { input.Item1 }.Concat(column.Path).ToArray();
                    string name = UniqueAlias(path, used);
                    items.Add(new KeyValuePair<string, string>(input.Item2 + "." + SqlText.Quote(column.Alias), name));
                    columns.Add(new SqlColumn(path, name));
                }
            }

            string sql = "SELECT " + string.Join(", ", items.Select(i => i.Key + " AS " + SqlText.Quote(i.Value))) + " FROM " + from;
            return new SqlRelation("(" + sql + ")", columns);
        }

        /// <summary>A sort, or with a count a skip: the keys become extra columns the ordering travels on.</summary>
        private SqlRelation Sort(DbExpressionBinding input, IList<DbSortClause> sortOrder, DbExpression skip)
        {
            var relation = Relation(input.Expression);
            string alias = NextAlias();
            Push(input.VariableName, alias, relation);
            var keys = sortOrder.Select(k => Tuple.Create(Scalar(k.Expression), new SqlOrderKey("__o" + _orderCount++, !k.Ascending))).ToList();
            Pop();

            var items = relation.Columns.Select(c => Item(alias, c)).Concat(keys.Select(k => new KeyValuePair<string, string>(k.Item1, k.Item2.Alias)));
            var order = keys.Select(k => k.Item2).ToList();
            string sql = "SELECT " + List(items) + " FROM " + relation.From + " AS " + alias;
            if (skip != null)
            {
                sql += " ORDER BY " + OrderBy(order) + " OFFSET " + Scalar(skip);
            }

            return new SqlRelation("(" + sql + ")", relation.Columns, order);
        }

        private SqlRelation Limit(DbLimitExpression limit)
        {
            var relation = Relation(limit.Argument);
            string alias = NextAlias();
            string count = Scalar(limit.Limit);
            string tail = relation.Order.Count == 0
                ? " LIMIT " + count
                : " ORDER BY " + OrderBy(relation.Order) + (limit.WithTies ? " FETCH FIRST (" + count + ") ROWS WITH TIES" : " LIMIT " + count);
            return Select(relation.Columns.Select(c => Item(alias, c)), relation.Columns, alias, relation, tail);
        }

        private SqlRelation Distinct(DbDistinctExpression distinct)
        {
            var relation = Relation(distinct.Argument);
            string alias = NextAlias();
            string sql = "SELECT DISTINCT " + List(relation.Columns.Select(c => Item(alias, c))) + " FROM " + relation.From + " AS " + alias;
            return new SqlRelation("(" + sql + ")", relation.Columns);
        }

        private SqlRelation GroupBy(DbGroupByExpression groupBy)
        {
            var input = Relation(groupBy.Input.Expression);
            string alias = NextAlias();
            Push(groupBy.Input.VariableName, alias, input);
            Push(groupBy.Input.GroupVariableName, alias, input);

            var row = (RowType)((CollectionType)groupBy.ResultType.EdmType).TypeUsage.EdmType;
            var items = new List<KeyValuePair<string, string>>();
            var columns = new List<SqlColumn>();
            var keys = new List<string>();
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < groupBy.Keys.Count; i++)
            {
                foreach (var field in Value(groupBy.Keys[i]).Flatten())
                {
                    string[] path = new[] { row.Properties[i].Name }.Concat(field.Key).ToArray();
                    string name = UniqueAlias(path, used);
                    items.Add(new KeyValuePair<string, string>(field.Value, name));
                    columns.Add(new SqlColumn(path, name));
                    keys.Add(SqlText.NotAnOrdinal(field.Value));
                }
            }

            for (int i = 0; i < groupBy.Aggregates.Count; i++)
            {
                string[] path = { row.Properties[groupBy.Keys.Count + i].Name };
                string name = UniqueAlias(path, used);
                items.Add(new KeyValuePair<string, string>(Aggregate(groupBy.Aggregates[i]), name));
                columns.Add(new SqlColumn(path, name));
            }

            Pop();
            Pop();
            string sql = "SELECT " + List(items) + " FROM " + input.From + " AS " + alias;
            if (keys.Count > 0)
            {
                sql += " GROUP BY " + string.Join(", ", keys);
            }

            return new SqlRelation("(" + sql + ")", columns);
        }

        /// <summary>A collection written out element by element, such as the one row a scalar query selects from.</summary>
        private SqlRelation Rows(DbNewInstanceExpression rows)
        {
            var columns = new List<SqlColumn>();
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var selects = new List<string>();
            foreach (var element in rows.Arguments)
            {
                var fields = Value(element).Flatten().ToList();
                if (columns.Count == 0)
                {
                    columns.AddRange(fields.Select(f => new SqlColumn(f.Key, UniqueAlias(f.Key, used))));
                }

                selects.Add("SELECT " + List(fields.Select((f, i) => new KeyValuePair<string, string>(f.Value, columns[i].Alias))));
            }

            return new SqlRelation("(" + string.Join(" UNION ALL ", selects) + ")", columns);
        }

        /// <summary>Both sides have the same row type; their columns line up by position.</summary>
        private SqlRelation SetOperation(DbBinaryExpression operation)
        {
            var left = Relation(operation.Left);
            var right = Relation(operation.Right);
            string leftAlias = NextAlias();
            string rightAlias = NextAlias();

            string keyword = operation.ExpressionKind == DbExpressionKind.UnionAll ? " UNION ALL "
                : operation.ExpressionKind == DbExpressionKind.Intersect ? " INTERSECT "
                : " EXCEPT ";
            string sql = "SELECT " + List(left.Columns.Select(c => Item(leftAlias, c))) + " FROM " + left.From + " AS " + leftAlias
                + keyword
                + "SELECT " + string.Join(", ", right.Columns.Select(c => rightAlias + "." + SqlText.Quote(c.Alias)))
                + " FROM " + right.From + " AS " + rightAlias;
            return new SqlRelation("(" + sql + ")", left.Columns);
        }

        /// <summary>A SELECT over one input that keeps carrying the input's sort-key columns.</summary>
        private static SqlRelation Select(IEnumerable<KeyValuePair<string, string>> items, List<SqlColumn> columns, string alias, SqlRelation input, string tail)
        {
            var all = items.Concat(input.Order.Select(o => new KeyValuePair<string, string>(alias + "." + SqlText.Quote(o.Alias), o.Alias)));
            string sql = "SELECT " + List(all) + " FROM " + input.From + " AS " + alias + tail;
            return new SqlRelation("(" + sql + ")", columns, input.Order);
        }

        private static KeyValuePair<string, string> Item(string alias, SqlColumn column)
        {
            return new KeyValuePair<string, string>(alias + "." + SqlText.Quote(column.Alias), column.Alias);
        }

        private static string List(IEnumerable<KeyValuePair<string, string>> items)
        {
            return string.Join(", ", items.Select(i => i.Key + " AS " + SqlText.Quote(i.Value)));
        }

        private static string OrderBy(IEnumerable<SqlOrderKey> order)
        {
            return string.Join(", ", order.Select(o => SqlText.Quote(o.Alias) + " " + o.Direction));
        }

        private static string UniqueAlias(string[] path, HashSet<string> used)
        {
            string name = path.Length == 0 ? "C" : path[path.Length - 1];
            if (name.Length > 50)
            {
                name = name.Substring(0, 50);
            }

            string candidate = name;
            for (int i = 1; !used.Add(candidate); i++)
            {
                candidate = name + i;
            }

            return candidate;
        }

        private string NextAlias()
        {
            return "t" + _aliasCount++;
        }

        private void Push(string variable, string alias, SqlRelation relation)
        {
            _scopes.Add(Tuple.Create(variable, alias, relation.Columns));
        }

        private void Pop()
        {
            _scopes.RemoveAt(_scopes.Count - 1);
        }

        // ---- scalar expressions ----

        private string Scalar(DbExpression expression)
        {
            var value = Value(expression);
            if (!value.IsScalar)
            {
                throw new NotSupportedException($"The Npgsql provider expected a scalar value for '{expression.ExpressionKind}'.");
            }

            return value.Scalar;
        }

        private SqlValue Value(DbExpression expression)
        {
            switch (expression)
            {
                case DbConstantExpression constant:
                    return SqlValue.Of(_constantsAsParameters ? Parameter(constant.Value, constant.ResultType) : SqlText.Literal(constant.Value));
                case DbNullExpression _:
                    return SqlValue.Of("CAST(NULL AS " + SqlText.TypeName(expression.ResultType) + ")");
                case DbParameterReferenceExpression parameter:
                    return SqlValue.Of("@" + parameter.ParameterName);
                case DbVariableReferenceExpression variable:
                    return Variable(variable.VariableName);
                case DbPropertyExpression property:
                    return Value(property.Instance).Member(property.Property.Name);
                case DbComparisonExpression comparison:
                    return SqlValue.Of("(" + Scalar(comparison.Left) + " " + ComparisonOperator(comparison.ExpressionKind) + " " + Scalar(comparison.Right) + ")");
                case DbAndExpression and:
                    return SqlValue.Of("(" + Scalar(and.Left) + " AND " + Scalar(and.Right) + ")");
                case DbOrExpression or:
                    return SqlValue.Of("(" + Scalar(or.Left) + " OR " + Scalar(or.Right) + ")");
                case DbNotExpression not:
                    return SqlValue.Of("(NOT " + Scalar(not.Argument) + ")");
                case DbIsNullExpression isNull:
                    return SqlValue.Of("(" + string.Join(" AND ", Value(isNull.Argument).Flatten().Select(f => f.Value + " IS NULL")) + ")");
                case DbLikeExpression like:
                    // ILIKE: searches match regardless of case, as under SQL Server's default collation.
                    string escape = like.Escape.ExpressionKind == DbExpressionKind.Null ? "''" : Scalar(like.Escape);
                    return SqlValue.Of("(" + Scalar(like.Argument) + " ILIKE " + Scalar(like.Pattern) + " ESCAPE " + escape + ")");
                case DbInExpression inList:
                    return SqlValue.Of(inList.List.Count == 0
                        ? "FALSE"
                        : "(" + Scalar(inList.Item) + " IN (" + string.Join(", ", inList.List.Select(Scalar)) + "))");
                case DbArithmeticExpression arithmetic:
                    return SqlValue.Of(Arithmetic(arithmetic));
                case DbCaseExpression caseExpression:
                    var sql = new StringBuilder("CASE");
                    for (int i = 0; i < caseExpression.When.Count; i++)
                    {
                        sql.Append(" WHEN ").Append(Scalar(caseExpression.When[i])).Append(" THEN ").Append(Scalar(caseExpression.Then[i]));
                    }

                    sql.Append(" ELSE ").Append(Scalar(caseExpression.Else)).Append(" END");
                    return SqlValue.Of(sql.ToString());
                case DbCastExpression cast:
                    return SqlValue.Of("CAST(" + Scalar(cast.Argument) + " AS " + SqlText.TypeName(cast.ResultType) + ")");
                case DbFunctionExpression function:
                    return SqlValue.Of(Function(function));
                case DbNewInstanceExpression newInstance:
                    return NewInstance(newInstance);
                case DbElementExpression element:
                    return Element(element);
                case DbIsEmptyExpression isEmpty:
                    var emptyInput = Relation(isEmpty.Argument);
                    return SqlValue.Of("(NOT EXISTS (SELECT 1 FROM " + emptyInput.From + " AS " + NextAlias() + "))");
                case DbQuantifierExpression quantifier:
                    return SqlValue.Of(Quantifier(quantifier));
                default:
                    throw new NotSupportedException($"The Npgsql provider does not support the expression '{expression.ExpressionKind}'.");
            }
        }

        private SqlValue Variable(string name)
        {
            for (int i = _scopes.Count - 1; i >= 0; i--)
            {
                if (_scopes[i].Item1 == name)
                {
                    string prefix = _scopes[i].Item2 == null ? string.Empty : _scopes[i].Item2 + ".";
                    return SqlValue.Row(_scopes[i].Item3.Select(c => new KeyValuePair<string[], string>(c.Path, prefix + SqlText.Quote(c.Alias))).ToList());
                }
            }

            throw new InvalidOperationException($"The Npgsql provider found no input named '{name}'.");
        }

        private SqlValue NewInstance(DbNewInstanceExpression newInstance)
        {
            var type = newInstance.ResultType.EdmType as StructuralType;
            if (type == null)
            {
                throw new NotSupportedException($"The Npgsql provider cannot build a value of type '{newInstance.ResultType.EdmType.FullName}'.");
            }

            var members = type.Members.OfType<EdmProperty>().ToList();
            var fields = new List<KeyValuePair<string[], string>>();
            for (int i = 0; i < newInstance.Arguments.Count; i++)
            {
                foreach (var field in Value(newInstance.Arguments[i]).Flatten())
                {
                    fields.Add(new KeyValuePair<string[], string>(new[] { members[i].Name }.Concat(field.Key).ToArray(), field.Value));
                }
            }

            return SqlValue.Row(fields);
        }

        private SqlValue Element(DbElementExpression element)
        {
            var relation = Relation(element.Argument);
            string alias = NextAlias();
            string tail = " FROM " + relation.From + " AS " + alias
                + (relation.Order.Count > 0 ? " ORDER BY " + string.Join(", ", relation.Order.Select(o => alias + "." + SqlText.Quote(o.Alias) + " " + o.Direction)) : string.Empty);
            return SqlValue.Row(relation.Columns.Select(c => new KeyValuePair<string[], string>(c.Path, "(SELECT " + alias + "." + SqlText.Quote(c.Alias) + tail + ")")).ToList());
        }

        private string Quantifier(DbQuantifierExpression quantifier)
        {
            var input = Relation(quantifier.Input.Expression);
            string alias = NextAlias();
            Push(quantifier.Input.VariableName, alias, input);
            string predicate = Scalar(quantifier.Predicate);
            Pop();
            return quantifier.ExpressionKind == DbExpressionKind.Any
                ? "(EXISTS (SELECT 1 FROM " + input.From + " AS " + alias + " WHERE " + predicate + "))"
                : "(NOT EXISTS (SELECT 1 FROM " + input.From + " AS " + alias + " WHERE (" + predicate + ") IS NOT TRUE))";
        }

        private static string ComparisonOperator(DbExpressionKind kind)
        {
            switch (kind)
            {
                case DbExpressionKind.Equals: return "=";
                case DbExpressionKind.NotEquals: return "<>";
                case DbExpressionKind.LessThan: return "<";
                case DbExpressionKind.LessThanOrEquals: return "<=";
                case DbExpressionKind.GreaterThan: return ">";
                case DbExpressionKind.GreaterThanOrEquals: return ">=";
                default: throw new NotSupportedException($"The Npgsql provider does not support the comparison '{kind}'.");
            }
        }

        private string Arithmetic(DbArithmeticExpression arithmetic)
        {
            if (arithmetic.ExpressionKind == DbExpressionKind.UnaryMinus)
            {
                return "(-" + Scalar(arithmetic.Arguments[0]) + ")";
            }

            string op;
            switch (arithmetic.ExpressionKind)
            {
                case DbExpressionKind.Plus: op = " + "; break;
                case DbExpressionKind.Minus: op = " - "; break;
                case DbExpressionKind.Multiply: op = " * "; break;
                case DbExpressionKind.Divide: op = " / "; break;
                case DbExpressionKind.Modulo: op = " % "; break;
                default: throw new NotSupportedException($"The Npgsql provider does not support the operator '{arithmetic.ExpressionKind}'.");
            }

            return "(" + Scalar(arithmetic.Arguments[0]) + op + Scalar(arithmetic.Arguments[1]) + ")";
        }

        private string Aggregate(DbAggregate aggregate)
        {
            var function = aggregate as DbFunctionAggregate;
            if (function == null)
            {
                throw new NotSupportedException($"The Npgsql provider does not support the aggregate '{aggregate.GetType().Name}'.");
            }

            string argument = (function.Distinct ? "DISTINCT " : string.Empty) + string.Join(", ", function.Arguments.Select(Scalar));
            string resultType = SqlText.TypeName(function.ResultType);
            switch (function.Function.Name)
            {
                case "Count": return "CAST(COUNT(" + argument + ") AS int4)";
                case "BigCount": return "COUNT(" + argument + ")";
                case "Sum": return "CAST(SUM(" + argument + ") AS " + resultType + ")";
                case "Avg": return "CAST(AVG(" + argument + ") AS " + resultType + ")";
                case "Min": return "MIN(" + argument + ")";
                case "Max": return "MAX(" + argument + ")";
                case "StDev": return "CAST(stddev_samp(" + argument + ") AS " + resultType + ")";
                case "StDevP": return "CAST(stddev_pop(" + argument + ") AS " + resultType + ")";
                case "Var": return "CAST(var_samp(" + argument + ") AS " + resultType + ")";
                case "VarP": return "CAST(var_pop(" + argument + ") AS " + resultType + ")";
                default: throw new NotSupportedException($"The Npgsql provider does not support the aggregate '{function.Function.FullName}'.");
            }
        }

        private string Function(DbFunctionExpression expression)
        {
            var a = expression.Arguments.Select(Scalar).ToList();
            var function = expression.Function;
            if (function.NamespaceName != "Edm")
            {
                return (function.Schema != null ? SqlText.Quote(function.Schema) + "." : string.Empty) + (function.StoreFunctionNameAttribute ?? function.Name) + "(" + string.Join(", ", a) + ")";
            }

            string resultType = SqlText.TypeName(expression.ResultType);
            switch (function.Name)
            {
                case "Concat": return "(" + a[0] + " || " + a[1] + ")";
                case "Contains": return "(strpos(" + a[0] + ", " + a[1] + ") > 0)";
                case "StartsWith": return "(strpos(" + a[0] + ", " + a[1] + ") = 1)";
                case "EndsWith": return "(right(" + a[0] + ", length(" + a[1] + ")) = " + a[1] + ")";
                case "IndexOf": return "strpos(" + a[1] + ", " + a[0] + ")";
                case "Left": return "left(" + a[0] + ", " + a[1] + ")";
                case "Right": return "right(" + a[0] + ", " + a[1] + ")";
                case "Length": return "length(" + a[0] + ")";
                case "LTrim": return "ltrim(" + a[0] + ")";
                case "RTrim": return "rtrim(" + a[0] + ")";
                case "Trim": return "btrim(" + a[0] + ")";
                case "ToLower": return "lower(" + a[0] + ")";
                case "ToUpper": return "upper(" + a[0] + ")";
                case "Substring": return "substr(" + a[0] + ", " + a[1] + ", " + a[2] + ")";
                case "Replace": return "replace(" + a[0] + ", " + a[1] + ", " + a[2] + ")";
                case "Reverse": return "reverse(" + a[0] + ")";
                case "Year": return DatePart("year", a[0]);
                case "Month": return DatePart("month", a[0]);
                case "Day": return DatePart("day", a[0]);
                case "DayOfYear": return DatePart("doy", a[0]);
                case "Hour": return DatePart("hour", a[0]);
                case "Minute": return DatePart("minute", a[0]);
                case "Second": return "CAST(floor(date_part('second', " + a[0] + ")) AS int4)";
                case "Millisecond": return "(CAST(floor(date_part('milliseconds', " + a[0] + ")) AS int4) % 1000)";
                case "CurrentDateTime": return "LOCALTIMESTAMP";
                case "CurrentUtcDateTime": return "(now() AT TIME ZONE 'UTC')";
                case "CurrentDateTimeOffset": return "now()";
                case "TruncateTime": return "date_trunc('day', " + a[0] + ")";
                case "CreateDateTime": return "make_timestamp(" + string.Join(", ", a) + ")";
                case "AddYears": return AddInterval(a, "1 year");
                case "AddMonths": return AddInterval(a, "1 month");
                case "AddDays": return AddInterval(a, "1 day");
                case "AddHours": return AddInterval(a, "1 hour");
                case "AddMinutes": return AddInterval(a, "1 minute");
                case "AddSeconds": return AddInterval(a, "1 second");
                case "AddMilliseconds": return AddInterval(a, "1 millisecond");
                case "AddMicroseconds": return AddInterval(a, "1 microsecond");
                case "DiffYears": return "CAST(date_part('year', " + a[1] + ") - date_part('year', " + a[0] + ") AS int4)";
                case "DiffMonths": return "CAST((date_part('year', " + a[1] + ") - date_part('year', " + a[0] + ")) * 12 + date_part('month', " + a[1] + ") - date_part('month', " + a[0] + ") AS int4)";
                case "DiffDays": return "CAST(CAST(" + a[1] + " AS date) - CAST(" + a[0] + " AS date) AS int4)";
                case "DiffHours": return DiffUnits("hour", 3600, a);
                case "DiffMinutes": return DiffUnits("minute", 60, a);
                case "DiffSeconds": return DiffUnits("second", 1, a);
                case "DiffMilliseconds": return "CAST(floor(date_part('epoch', " + a[1] + " - " + a[0] + ") * 1000) AS int4)";
                case "Abs": return "abs(" + a[0] + ")";
                case "Ceiling": return "ceil(" + a[0] + ")";
                case "Floor": return "floor(" + a[0] + ")";
                case "Round": return a.Count == 1 ? "round(" + a[0] + ")" : "CAST(round(CAST(" + a[0] + " AS numeric), " + a[1] + ") AS " + resultType + ")";
                case "Truncate": return a.Count == 1 ? "trunc(" + a[0] + ")" : "CAST(trunc(CAST(" + a[0] + " AS numeric), " + a[1] + ") AS " + resultType + ")";
                case "Power": return "CAST(power(" + a[0] + ", " + a[1] + ") AS " + resultType + ")";
                case "BitwiseAnd": return "(" + a[0] + " & " + a[1] + ")";
                case "BitwiseOr": return "(" + a[0] + " | " + a[1] + ")";
                case "BitwiseXor": return "(" + a[0] + " # " + a[1] + ")";
                case "BitwiseNot": return "(~" + a[0] + ")";
                case "NewGuid": return "gen_random_uuid()";
                default: throw new NotSupportedException($"The Npgsql provider does not support the function '{function.FullName}'.");
            }
        }

        private static string DatePart(string part, string argument)
        {
            return "CAST(date_part('" + part + "', " + argument + ") AS int4)";
        }

        private static string AddInterval(IList<string> a, string unit)
        {
            return "(" + a[0] + " + " + a[1] + " * INTERVAL '" + unit + "')";
        }

        private static string DiffUnits(string unit, int seconds, IList<string> a)
        {
            return "CAST(floor(date_part('epoch', date_trunc('" + unit + "', " + a[1] + ") - date_trunc('" + unit + "', " + a[0] + ")) / " + seconds + ") AS int4)";
        }

        private string Parameter(object value, TypeUsage type)
        {
            var parameter = NpgsqlServices.CreateParameter("p" + Parameters.Count, type, value);
            Parameters.Add(parameter);
            return "@" + parameter.ParameterName;
        }
    }
}
