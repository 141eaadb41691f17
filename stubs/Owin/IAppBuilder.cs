// Stands in for the Owin package's IAppBuilder (not served): the builder the OWIN middleware is registered on, in
// the order it runs. A middleware is a Func<AppFunc, AppFunc>, AppFunc being Func<IDictionary<string, object>, Task>
// over the OWIN environment.
using System;
using System.Collections.Generic;

namespace Owin
{
    public interface IAppBuilder
    {
        /// <summary>Values shared by the host and the middleware, e.g. "host.Addresses".</summary>
        IDictionary<string, object> Properties { get; }

        /// <summary>Adds a middleware after those already added.</summary>
        IAppBuilder Use(object middleware, params object[] args);

        /// <summary>Builds the pipeline into a delegate of returnType.</summary>
        object Build(Type returnType);

        /// <summary>A builder for a branch of the pipeline, sharing these properties.</summary>
        IAppBuilder New();
    }
}
