using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Mono.Cecil;

namespace Sytaro.Core.ServiceModel
{
    /// <summary>
    /// Runs the declarative demands of a service ([ClaimPermission(SecurityAction.Demand, ...)] and
    /// every other CodeAccessSecurityAttribute with SecurityAction.Demand, on the service class or
    /// on the method that implements an operation) before each call, so a caller that lacks a
    /// permission gets a SecurityException. The .NET Framework runtime does this itself; Mono has
    /// no code access security and ignores these attributes, and reflection does not show them
    /// (the compiler stores them as permission sets in the metadata), so they are read from the
    /// assembly's metadata.
    /// </summary>
    public class DeclarativeDemandBehavior : IServiceBehavior
    {
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Gives each operation with demands an operation behavior; operation behaviors are applied
        /// after the service behaviors, once the operation has its invoker.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            var modules = new Dictionary<Module, ModuleDefinition>();
            try
            {
                foreach (var operation in serviceDescription.Endpoints.SelectMany(x => x.Contract.Operations))
                {
                    if (operation.Behaviors.Find<DeclarativeDemandOperationBehavior>() != null)
                    {
                        continue;
                    }

                    var method = FindServiceMethod(serviceDescription.ServiceType, operation);
                    var permissions = method == null ? new IPermission[0] : ReadDemands(method, modules);
                    if (permissions.Length > 0)
                    {
                        operation.Behaviors.Add(new DeclarativeDemandOperationBehavior(permissions));
                    }
                }
            }
            finally
            {
                foreach (var module in modules.Values)
                {
                    module?.Dispose();
                }
            }
        }

        /// <summary>
        /// The method of the service class that implements the operation's contract method.
        /// </summary>
        private static MethodInfo FindServiceMethod(Type serviceType, OperationDescription operation)
        {
            var contractMethod = operation.SyncMethod ?? operation.TaskMethod ?? operation.BeginMethod;
            if (contractMethod == null || serviceType == null)
            {
                return null;
            }

            var contractType = contractMethod.DeclaringType;
            if (!contractType.IsInterface)
            {
                return contractMethod;
            }
            if (!contractType.IsAssignableFrom(serviceType))
            {
                return null;
            }

            var map = serviceType.GetInterfaceMap(contractType);
            for (var i = 0; i < map.InterfaceMethods.Length; i++)
            {
                if (map.InterfaceMethods[i].MetadataToken == contractMethod.MetadataToken)
                {
                    return map.TargetMethods[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The permissions of the Demand declarations of the method and of its class.
        /// </summary>
        private static IPermission[] ReadDemands(MethodInfo method, Dictionary<Module, ModuleDefinition> modules)
        {
            if (!modules.TryGetValue(method.Module, out var module))
            {
                var path = method.Module.Assembly.IsDynamic ? null : method.Module.FullyQualifiedName;
                module = string.IsNullOrEmpty(path) || !System.IO.File.Exists(path) ? null : ModuleDefinition.ReadModule(path);
                modules[method.Module] = module;
            }

            var methodDefinition = module?.LookupToken(method.MetadataToken) as MethodDefinition;
            if (methodDefinition == null)
            {
                return new IPermission[0];
            }

            return methodDefinition.DeclaringType.SecurityDeclarations
                .Concat(methodDefinition.SecurityDeclarations)
                .Where(x => x.Action == Mono.Cecil.SecurityAction.Demand)
                .SelectMany(x => x.SecurityAttributes)
                .Select(x => CreatePermission(x, method.Module.Assembly))
                .Where(x => x != null)
                .ToArray();
        }

        /// <summary>
        /// Builds the attribute as the compiler recorded it (its action, properties and fields)
        /// and asks it for its permission.
        /// </summary>
        private static IPermission CreatePermission(Mono.Cecil.SecurityAttribute declaration, Assembly declaringAssembly)
        {
            var typeName = declaration.AttributeType.FullName.Replace('/', '+');
            var assemblyName = declaration.AttributeType.Scope is AssemblyNameReference reference
                ? reference.FullName
                : declaringAssembly.FullName;
            var type = Type.GetType(typeName + ", " + assemblyName, true);
            if (!typeof(CodeAccessSecurityAttribute).IsAssignableFrom(type))
            {
                return null;
            }

            var attribute = (CodeAccessSecurityAttribute)Activator.CreateInstance(type, System.Security.Permissions.SecurityAction.Demand);
            foreach (var property in declaration.Properties)
            {
                var info = type.GetProperty(property.Name);
                info.SetValue(attribute, ToValue(property.Argument.Value, info.PropertyType));
            }
            foreach (var field in declaration.Fields)
            {
                var info = type.GetField(field.Name);
                info.SetValue(attribute, ToValue(field.Argument.Value, info.FieldType));
            }
            return attribute.CreatePermission();
        }

        private static object ToValue(object value, Type type)
        {
            return value != null && type.IsEnum ? Enum.ToObject(type, value) : value;
        }
    }
}
