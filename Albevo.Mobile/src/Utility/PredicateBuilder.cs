using System;
using System.Linq;
using System.Linq.Expressions;

namespace Albevo.Mobile.Utility
{
	public static class PredicateBuilder
	{
		/// <summary>
		/// A shortcut to an expression to include all items
		/// </summary>
		public static Expression<Func<T, bool>> True<T>() { return f => true; }

		/// <summary>
		/// A shortcut to an expression to exclude all items
		/// </summary>
		public static Expression<Func<T, bool>> False<T>() { return f => false; }

		/// <summary>
		/// Takes in two expressions and ORs the two using PredicateBuilder
		/// </summary>
		/// <returns>A new expression that ORs the two expression</returns>
		public static Expression<Func<T, bool>> Or<T>(
			this Expression<Func<T, bool>> expr1,
			Expression<Func<T, bool>> expr2)
		{
			// Invoking expr2 with expr1's parameters binds both lambdas to one shared input, so
			// the result takes a single parameter.
			var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
			// OrElse short-circuits, so expr2 runs only when expr1 is false; seed Or chains with
			// False<T>() so the seed never matches on its own.
			return Expression.Lambda<Func<T, bool>>
				  (Expression.OrElse(expr1.Body, invokedExpr), expr1.Parameters);
		}

		/// <summary>
		/// Takes in two expressions and ANDs the two using PredicateBuilder
		/// </summary>
		/// <returns>A new expression that ANDs the two expression</returns>
		public static Expression<Func<T, bool>> And<T>(
			this Expression<Func<T, bool>> expr1,
			Expression<Func<T, bool>> expr2)
		{
			// AndAlso evaluates expr2 only when expr1 is true; seed And chains with True<T>() so
			// the seed never excludes anything.
			var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
			return Expression.Lambda<Func<T, bool>>
				  (Expression.AndAlso(expr1.Body, invokedExpr), expr1.Parameters);
		}
	}
}
