using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Utils
{
	/// <summary>
	/// Helper methodes for enum types including support for custom attributes decorated on the enum fields.
	/// </summary>
	/// <typeparam name="T">Type of the enum used during calls.</typeparam>
	/// <example><code>
	/// public enum Sample : int
	/// {
	///     [Description("Item 1 Decorated")]
	///     Item1 = 1,
	///     [Description("Item 2 Decorated")]
	///     Item2 = 2,
	///     Item3 = 4
	/// }
	/// 
	/// string name    = EnumHelper&lt;Sample&gt;.Name( Sample.Item1 );                // Item1
	/// string desc    = EnumHelper&lt;Sample&gt;.FriendlyName( Sample.Item1 );        // Item 1 Decorated.
	/// bool hasDesc   = EnumHelper&lt;Sample&gt;.HasAttribute&lt;Description&gt;( Sample.Item1 );   // true
	/// bool hasDesc2nd = EnumHelper&lt;Sample&gt;.HasAttribute&lt;Description&gt;( Sample.Item2 );  // true
	/// bool hasDesc3rd = EnumHelper&lt;Sample&gt;.HasAttribute&lt;Description&gt;( Sample.Item3 );  // false
	/// </code></example>
	public static class EnumHelper<T>
	{
		/// <summary>
		/// Gets the unique name of an enumeration value.<br/>
		/// <code>string name = EnumHelper&lt;Enum&gt;.Name( Enum.Value );</code>
		/// </summary>
		/// <typeparam name="T">An enum type.</typeparam>
		/// <param name="value">Value to use for search in the enum type.</param>
		/// <returns>Enum name of the specified value.</returns>
		public static string Name( T value ) { return Enum.GetName( typeof( T ), value ); }

		/// <summary>
		/// Gets a attribute placed on a enum value.<br/>
		/// <code>DescriptionAttribute attr = EnumHelper&lt;Enum&gt;.GetAttribute&lt;DescriptionAttribute&gt;( Enum.Value );</code>
		/// </summary>
		/// <typeparam name="A">Custom attribute type.</typeparam>
		/// <param name="value">Value of the enum.</param>
		/// <returns>Attribute of the specified type or <code>NULL</code> if non is set.</returns>
		public static A GetAttribute<A>( T value ) where A : Attribute
		{
			// Name returns null for a value with no named field, for example a combination of
			// flags, and GetField then throws.
			var info = typeof( T ).GetField( Name( value ) );
			var attr = Attribute.GetCustomAttribute( info, typeof( A ) );
			// When the attribute is absent, GetCustomAttribute returns null and the cast passes
			// the null through.
			return (A)(object)attr;
		}

		/// <summary>
		/// Gets a friendly name of an enumeration value.<br/>
		/// Value is searched for a Description attribute. If it is not
		/// available Enum.Name is called to determine the value.<br/>
		/// Example: 
		/// <code>string name = EnumHelper&lt;Enum&gt;.FriendlyName( Enum.Value );</code>
		/// </summary>
		/// <typeparam name="T">An enum type.</typeparam>
		/// <param name="value">Value to use for search in the enum type.</param>
		/// <returns>Friendly name of the value.</returns>
		public static String FriendlyName( T value )
		{
			// Each call looks up the attribute by reflection again; nothing is cached.
			var info = typeof( T ).GetField( Name( value ) );
			object attr = Attribute.GetCustomAttribute( info, typeof( DescriptionAttribute ) );
			if ( attr is DescriptionAttribute )
			{
				return ( (DescriptionAttribute)attr ).Description;
			}
			else
			{
			    // With no Description, the plain field name is returned, so the result is never
			    // empty for a named value.
			    return Name(value);
			}
		}

		/// <summary>
		/// Gets a boolean value describing if the enum value is decorated with a specific attribute.<br/>
		/// <code>bool val = EnumHelper&lt;Enum&gt;.HasAttribute&lt;Description&gt;( Enum.Value );</code>
		/// </summary>
		/// <typeparam name="A">Custom attribute to look for.</typeparam>
		/// <param name="value">The value to check.</param>
		/// <returns>TRUE if the attribute was found - otherwise FALSE.</returns>
		public static bool HasAttribute<A>( T value ) where A : Attribute { return EnumHelper<T>.GetAttribute<A>( value ) != null; }

		/// <summary>
		/// Gets a list of the enumeration values.
		/// </summary>
		/// <returns>All possible values of the enumeration.</returns>
		public static IEnumerable<T> Values() { return (T[])Enum.GetValues( typeof( T ) ); }
	}
}
