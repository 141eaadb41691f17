/*
 * Marks a class, at most once and not inherited; carries no data.
 */
using System;

namespace OneOf {
	[AttributeUsage (AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	sealed class GenerateOneOfAttribute : Attribute
	{
		public GenerateOneOfAttribute ()
		{
		}
	}
}
