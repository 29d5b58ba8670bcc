/*
 * Picks a creation route by whether T is a value or a reference type. Structs go through this
 * class's own Creators registry, which holds only LinkTypeFactory.Create's result type. Classes
 * are forwarded to Factory<T>.Parse and get its null-on-error behaviour.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts
{
	/// <summary>
	///     Alternative to Factory.
	/// </summary>
	public static class Manufactory
	{
		#region Fields

		static IDictionary<Type, Creator> Creators =
			new Dictionary<Type, Creator>();

		#endregion

		#region Methods

		static void InitIfRequired()
		{
			if( Creators.Count > 0 ) return;

			Add( LinkTypeFactory.Create );
		}

		static void Add<T>( Func<IJSonObject, T> creator )
		{
			Creators.Add( typeof( T ), ( obj ) => creator( obj ) );
		}

		public static T CreateFrom<T>( IJSonObject obj, StructConstraint<T> ignored = null ) where T : struct
		{
			InitIfRequired();

			var t = typeof( T );
			if( Creators.ContainsKey( t ) ) return  (T)Creators[ t ]( obj );
			// Any struct other than LinkTypeFactory's result type ends here with an exception,
			// unlike the class route.
			throw new Exception( "No parser registered for type " + t );
		}

		public static T CreateFrom<T>( IJSonObject obj, ClassConstraint<T> ignored = null )  where T : class
		{
			return Factory<T>.Parse( obj );
		}

		delegate object Creator (  IJSonObject obj  );

		/// <summary>
		/// These empty classes serve only as optional parameter types; their differing constraints
		/// let the two CreateFrom overloads coexist and be chosen by whether T is a struct or a
		/// class.
		/// </summary>
		public class StructConstraint<T> where T : struct {}
		public class ClassConstraint<T> where T : class {}

		#endregion
	}
}
