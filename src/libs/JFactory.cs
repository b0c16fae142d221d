/*
 * Creates objects from a type name, and returns either the dummy or the real API client depending
 * on the global dummy-mode flag.
 */
using System;
using Jet.Api;

namespace Jet
{
    /// <summary>
    /// インスタンスファクトリ
    /// </summary>
    public class JFactory
    {
        public static Object Create(string className)
        {
            return Activator.CreateInstance(Type.GetType(className));

        }

        public static ApiClient Api()
        {
            if (JConst.DummyMode)
            {
                return new ApiClientDummy();
            }

            return new ApiClientImpl();
        }

        
    }
}
