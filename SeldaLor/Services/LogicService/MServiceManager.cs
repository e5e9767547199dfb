/*
 * Hands out one instance of each logic service, created on first use.
 */
using SeldaLor.Services.Core;
using System;
using System.Collections.Concurrent;

namespace SeldaLor.Services.LogicService
{
    internal static class MServiceManager
    {
        private static readonly ConcurrentDictionary<Type, MService> Services = new ConcurrentDictionary<Type, MService>();

        public static T GetService<T>() where T : MService, new()
        {
            return (T)Services.GetOrAdd(typeof(T), _ => new T());
        }
    }
}
