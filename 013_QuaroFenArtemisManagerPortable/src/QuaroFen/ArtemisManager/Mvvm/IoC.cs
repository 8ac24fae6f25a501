/*
 * Thin wrapper over the SimpleIoc default container. Registration happens at most once per type,
 * or per type and key, and Get resolves from that same shared container.
 */
using System;
using GalaSoft.MvvmLight.Ioc;

namespace QuaroFen.ArtemisManager.Mvvm
{
    public static class IoC
    {
        #region registration methods

        /// <summary>
        /// Registers only when the type is still unregistered, so the first factory wins and any
        /// later call for the same type is silently ignored.
        /// </summary>
        public static void RegisterIfNotPresent<TClass>(Func<TClass> factory) where TClass : class
        {
            if (!SimpleIoc.Default.IsRegistered<TClass>())
            {
                SimpleIoc.Default.Register<TClass>(factory);
            }
        }

        public static void RegisterIfNotPresent<TClass>(Func<TClass> factory, string key) where TClass : class
        {
            if (!SimpleIoc.Default.IsRegistered<TClass>(key))
            {
                SimpleIoc.Default.Register<TClass>(factory, key);
            }
        }

        /// <summary>
        /// Leaves construction of TClass to the container itself, since no factory is supplied.
        /// </summary>
        public static void RegisterIfNotPresent<TClass>() where TClass : class
        {
            if (!SimpleIoc.Default.IsRegistered<TClass>())
            {
                SimpleIoc.Default.Register<TClass>();
            }
        }

		/// <summary>
		/// Keyed and unkeyed registrations are separate, so look up with the same key that was used
		/// to register.
		/// </summary>
		public static TService Get<TService>(string key)
		{
			return SimpleIoc.Default.GetInstance<TService>(key);
		}

		public static TService Get<TService>()
		{
			return SimpleIoc.Default.GetInstance<TService>();
		}
        #endregion
    }
}
