// Stands in for Swashbuckle's Swagger document handler (the package is not served): builds the Swagger 2.0 document
// from Web API's ApiExplorer: one operation an action, with its tags and id (SwaggerOperation), parameters, responses
// (SwaggerResponse, else the action's response type), summary (XML comments), then the operation filters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Description;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Swashbuckle.Swagger;
using Swashbuckle.Swagger.Annotations;

namespace Swashbuckle.Application
{
    public class SwaggerDocsHandler : HttpMessageHandler
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        private static readonly string[] JsonMediaTypes = { "application/json", "text/json" };

        private readonly HttpConfiguration _httpConfig;
        private readonly SwaggerDocsConfig _docsConfig;

        public SwaggerDocsHandler(HttpConfiguration httpConfig, SwaggerDocsConfig docsConfig)
        {
            _httpConfig = httpConfig;
            _docsConfig = docsConfig;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.GetRouteData().Values.TryGetValue("apiVersion", out var apiVersion);
            if (!string.Equals(apiVersion as string, _docsConfig.Version, StringComparison.OrdinalIgnoreCase))
                return Task.FromResult(request.CreateResponse(HttpStatusCode.NotFound));

            var document = GetSwagger(request);
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(document.ToString(Formatting.Indented), Encoding.UTF8, "application/json")
            });
        }

        private JObject GetSwagger(HttpRequestMessage request)
        {
            var rootUrl = new Uri(_docsConfig.RootUrlResolver(request));
            var registry = new SchemaRegistry(_docsConfig.EnumsAsStrings, _docsConfig.CamelCaseEnums, _docsConfig.Comments);
            var paths = new SortedDictionary<string, SortedDictionary<string, Operation>>(StringComparer.Ordinal);
            foreach (var description in _httpConfig.Services.GetApiExplorer().ApiDescriptions)
            {
                var path = "/" + Regex.Replace(description.RelativePath.Split('?')[0], @"\{(\w+)(:[^}]*)?\}", "{$1}");
                var operation = CreateOperation(description, path, registry);
                foreach (var filter in _docsConfig.OperationFilters)
                    filter.Apply(operation, registry, description);
                if (!paths.TryGetValue(path, out var operations))
                    paths[path] = operations = new SortedDictionary<string, Operation>(StringComparer.Ordinal);
                operations[description.HttpMethod.Method.ToLowerInvariant()] = operation;
            }

            var document = new JObject
            {
                ["swagger"] = "2.0",
                ["info"] = new JObject { ["version"] = _docsConfig.Version, ["title"] = _docsConfig.Title },
                ["host"] = rootUrl.Authority,
                ["basePath"] = request.GetRequestContext()?.VirtualPathRoot ?? "/",
                ["schemes"] = new JArray(rootUrl.Scheme),
                ["paths"] = JObject.FromObject(paths, Serializer),
                ["definitions"] = JObject.FromObject(registry.Definitions, Serializer)
            };
            if (_docsConfig.OAuth2Schemes.Count > 0)
                document["securityDefinitions"] = new JObject(_docsConfig.OAuth2Schemes.Select(scheme => new JProperty(scheme.Key, scheme.Value.Build())));
            return document;
        }

        private Operation CreateOperation(ApiDescription description, string path, SchemaRegistry registry)
        {
            var action = description.ActionDescriptor;
            var method = (action as ReflectedHttpActionDescriptor)?.MethodInfo;
            var swaggerOperation = action.GetCustomAttributes<SwaggerOperationAttribute>().FirstOrDefault();
            var controllerName = action.ControllerDescriptor.ControllerName;

            var operation = new Operation
            {
                tags = swaggerOperation?.Tags ?? new[] { controllerName },
                operationId = swaggerOperation?.OperationId ?? controllerName + "_" + action.ActionName,
                summary = (method == null ? null : _docsConfig.Comments.MethodSummary(method)) ?? description.Documentation,
                parameters = new List<Parameter>(),
                produces = JsonMediaTypes,
                responses = new SortedDictionary<string, Response>(StringComparer.Ordinal),
                deprecated = method?.GetCustomAttribute<ObsoleteAttribute>() != null ? true : (bool?)null
            };

            foreach (var parameter in description.ParameterDescriptions.Where(p => p.ParameterDescriptor != null))
            {
                var type = parameter.ParameterDescriptor.ParameterType;
                if (parameter.Source == ApiParameterSource.FromBody)
                {
                    operation.consumes = JsonMediaTypes;
                    operation.parameters.Add(new Parameter { name = parameter.Name, @in = "body", required = !parameter.ParameterDescriptor.IsOptional, schema = registry.GetOrRegister(type) });
                    continue;
                }
                var inPath = path.Contains("{" + parameter.Name + "}");
                var schema = registry.GetOrRegister(type);
                if (schema.@ref != null)
                {
                    // A complex type from the query string: one parameter a property.
                    foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
                        operation.parameters.Add(SimpleParameter(property.Name, "query", false, registry.GetOrRegister(property.PropertyType)));
                    continue;
                }
                operation.parameters.Add(SimpleParameter(parameter.Name, inPath ? "path" : "query", inPath || !parameter.ParameterDescriptor.IsOptional, schema));
            }

            var documented = method?.GetCustomAttributes<SwaggerResponseAttribute>().ToList() ?? new List<SwaggerResponseAttribute>();
            foreach (var response in documented)
                operation.responses[((int)response.StatusCode).ToString()] = new Response
                {
                    description = response.StatusCode.ToString(),
                    schema = response.Type == null ? null : registry.GetOrRegister(response.Type)
                };
            if (documented.Count == 0)
            {
                var responseType = description.ResponseDescription.ResponseType ?? description.ResponseDescription.DeclaredType;
                if (responseType == null || responseType == typeof(void))
                    operation.responses["204"] = new Response { description = "No Content" };
                else if (typeof(IHttpActionResult).IsAssignableFrom(responseType) || typeof(HttpResponseMessage).IsAssignableFrom(responseType))
                    operation.responses["200"] = new Response { description = "OK" };
                else
                    operation.responses["200"] = new Response { description = "OK", schema = registry.GetOrRegister(responseType) };
            }
            return operation;
        }

        private static Parameter SimpleParameter(string name, string location, bool required, Schema schema)
        {
            return new Parameter { name = name, @in = location, required = required, type = schema.type ?? "string", format = schema.format, items = schema.items };
        }
    }
}
