/*
 * Walks an expression tree recursively and writes SQL text. Comparisons and &&/|| become
 * parenthesised infix operators, ! becomes not (...), and conversions are skipped. Members of the
 * lambda parameter become quoted column names. Any other subtree is evaluated immediately and
 * appended to queryArgs as a '?' parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Veldatix.Base.App.Extensions.Model.Services
{
    /// <summary>Writes a query's where-expression as SQL text, with its values as '?' parameters.</summary>
    public static class ExpressionUtils
    {
        public class CompileResult
        {
            public string CommandText { get; set; }
        }

        private static readonly Dictionary<ExpressionType, string> _operators = new Dictionary<ExpressionType, string>
        {
            [ExpressionType.Equal] = "=",
            [ExpressionType.NotEqual] = "!=",
            [ExpressionType.LessThan] = "<",
            [ExpressionType.LessThanOrEqual] = "<=",
            [ExpressionType.GreaterThan] = ">",
            [ExpressionType.GreaterThanOrEqual] = ">=",
            [ExpressionType.AndAlso] = "and",
            [ExpressionType.OrElse] = "or"
        };

        public static CompileResult CompileExpr(Expression expression, List<object> queryArgs)
        {
            switch (expression)
            {
                // The left side is compiled before the right, so values enter queryArgs in the
                // same order as their '?' marks. A node type that is not in the table falls to the
                // default branch.
                case BinaryExpression binary when _operators.TryGetValue(binary.NodeType, out var op):
                    return new CompileResult
                    {
                        CommandText = $"({CompileExpr(binary.Left, queryArgs).CommandText} {op} {CompileExpr(binary.Right, queryArgs).CommandText})"
                    };
                case UnaryExpression unary when unary.NodeType == ExpressionType.Not:
                    return new CompileResult { CommandText = $"not ({CompileExpr(unary.Operand, queryArgs).CommandText})" };
                case UnaryExpression unary when unary.NodeType == ExpressionType.Convert:
                    return CompileExpr(unary.Operand, queryArgs);
                case MemberExpression member when member.Expression is ParameterExpression:
                    return new CompileResult { CommandText = $"\"{member.Member.Name}\"" };
                default:
                    // For example, x => x.Name == name with name = "a" gives ("Name" = ?) and
                    // appends "a" to queryArgs.
                    var value = Expression.Lambda(expression).Compile().DynamicInvoke();
                    // A null value is written as the literal null and adds nothing to queryArgs.
                    if (value == null)
                    {
                        return new CompileResult { CommandText = "null" };
                    }

                    queryArgs.Add(value);
                    return new CompileResult { CommandText = "?" };
            }
        }
    }
}
