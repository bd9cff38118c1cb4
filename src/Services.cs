using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Scaffold
{
	/// <summary>
	/// Class for registering and getting services from anywhere without direct coupling.
	/// The services can be set using an interface instead of a concrete type.
	/// </summary>
	/// <example>
	/// <see href="xref:services_usage"/>
	/// </example>
	/// <seealso cref="ServiceRef{T}"/>
	/// <seealso cref="Service"/>
	public static class Services
	{
		/// <summary>
		/// Event parameters are the registered type.
		/// </summary>
		public static event Action<Type> Registered;
		
		/// <summary>
		/// Event parameters are the registered type.
		/// </summary>
		public static event Action<Type> Unregistered;

		/// <summary>
		/// Registers an interface as a service.
		/// </summary>
		/// <typeparam name="T"> Type of the strictly-typed service </typeparam>
		/// <param name="service"> Instance of the service </param>
		public static void Register<T>(T service) where T : class
		{
			ms_Services.Add(typeof(T), service);
			Registered?.Invoke(typeof(T));
		}

		/// <summary>
		/// Unregisters an interface as a service, only when the given instance is the one registered.
		/// </summary>
		/// <typeparam name="T"> Type of the strictly-typed service </typeparam>
		/// <param name="service"> Instance of the service </param>
		public static void Unregister<T>(T service) where T : class
		{
			if (ms_Services.TryGetValue(typeof(T), out var current) && current == service)
			{
				ms_Services.Remove(typeof(T));
				Unregistered?.Invoke(typeof(T));
			}
		}

		/// <summary>
		/// Gets the service of a strictly-typed interface.
		/// </summary>
		/// <param name="assert">
		/// True if you want to assert.
		/// Asserts are disabled by default and only used in builds with the DEBUG compiler directive.
		/// </param>
		/// <typeparam name="T"> Type of the strictly-typed service </typeparam>
		/// <returns> Instance of the service </returns>
		public static T Get<T>(bool assert = false) where T : class
		{
#if DEBUG
			UnityEngine.Debug.Assert(!assert || ms_Services.ContainsKey(typeof(T)));
#endif
			ms_Services.TryGetValue(typeof(T), out var service);
			return (T)service;
		}

		/// <summary>
		/// Gets the service of a loosely-typed interface.
		/// </summary>
		/// <param name="type"> Type of the generic service </param>
		/// <param name="assert">
		/// True if you want to assert.
		/// Asserts are disabled by default and only used in builds with the DEBUG compiler directive.
		/// </param>
		/// <returns> Instance of the service.</returns>
		public static object Get(Type type, bool assert = false)
		{
#if DEBUG
			UnityEngine.Debug.Assert(!assert || ms_Services.ContainsKey(type));
#endif
			ms_Services.TryGetValue(type, out var service);
			return service;
		}

		/// <summary>
		/// Gets all the services that are registered.
		/// </summary>
		public static IEnumerable<Type> AllTypes => ms_Services.Keys;

		private static readonly Dictionary<Type, object> ms_Services = new Dictionary<Type, object>();
	}
}
