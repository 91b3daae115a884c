/*
 * Wraps an enum value so element kinds from any enum type can be compared, hashed and named.
 * Equality and hashing both go through the wrapped value.
 */
using System;

namespace Albevo.Mobile.UI.Forms
{
	public class CustomElementType
	{
		public readonly Enum Value;

		public CustomElementType (Enum value)
		{
			Value = value;
		}

		public string Name
		{
			// Enum.GetName returns null when the value matches no named member, such as a combined
			// flags value.
			get{ return Enum.GetName (Value.GetType (), Value); }
		}

		public static CustomElementType From(Enum value)
		{
			return new CustomElementType (value);
		}

		public static bool operator ==(CustomElementType a, CustomElementType b)
		{
			if (object.ReferenceEquals (a, b))
				return true;
			
			if (((object)a == null) ||((object)b == null))
				return false;

			return a.Equals (b);
		}

		public static bool operator !=(CustomElementType a, CustomElementType b)
		{
			return !(a == b);
		}

		public override bool Equals (object obj)
		{
			if (obj is CustomElementType)
				return ((CustomElementType)obj).Value.Equals (this.Value);
			
			// Objects that are not CustomElementType fall back to reference equality here.
			return base.Equals (obj);
		}

		public override int GetHashCode ()
		{
			return Value.GetHashCode ();
		}
	}
}
