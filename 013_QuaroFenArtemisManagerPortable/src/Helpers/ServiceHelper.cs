/*
 * Holds one process-wide service provider that Initialize sets and GetService resolves from, so
 * Initialize must run before any lookup.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace QuaroFen.ArtemisManager.Portable.Helpers
{
    public static class ServiceHelper
    {
        public static IServiceProvider Services { get; private set; }

        public static void Initialize(IServiceProvider serviceProvider)
        {
            Services = serviceProvider;
        }

        public static T GetService<T>() => Services.GetService<T>();
    }
}
