/*
 * Fluent helpers for AutoMapper map configuration; each returns the expression it was given, so
 * calls can be chained.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using AutoMapper;

namespace Albevo.Mobile.Mapping
{
	public static class AutoMapperExtensions
	{
		public static IMappingExpression<TSource, TDestination> Ignore<TSource, TDestination>(
			this IMappingExpression<TSource, TDestination> map, Expression<Func<TDestination, object>> selector)
		{
			map.ForMember( selector, config => config.Ignore () );
			return map;
		}

		public static IMappingExpression<TSource, TDestination> IgnoreAllNonExisting<TSource, TDestination>(
			this IMappingExpression<TSource, TDestination> expression)
		{
			var sourceType = typeof(TSource);
			var destinationType = typeof(TDestination);
			// Finds the map already registered in the static Mapper configuration for this exact
			// source and destination pair. First throws if there is none, so that map must exist
			// before this call. Each destination member with no source match is then marked as
			// ignored.
			var typemap = Mapper.Configuration.GetAllTypeMaps().First(x => x.SourceType.Equals(sourceType) && x.DestinationType.Equals(destinationType));

			foreach (string propName in typemap.GetUnmappedPropertyNames())
				expression.ForMember(propName, opt => opt.Ignore());
			
			return expression;
		}
	}
}
