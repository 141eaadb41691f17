/// <summary>Provides constant strings with MSBuild project metadata.</summary>
[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.133.12845")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>The value 14.8.0.0.</summary>
    internal const string AssemblyVersion = "14.8.0.0";
    /// <summary>The value 14.8.12.56860.</summary>
    internal const string AssemblyFileVersion = "14.8.12.56860";
    /// <summary>The value 14.8.12+de1cc1e631.</summary>
    internal const string AssemblyInformationalVersion = "14.8.12+de1cc1e631";

    /// <summary>The value Splat.Serilog.</summary>
    internal const string AssemblyTitle = "Splat.Serilog";
    /// <summary>The value Splat.Serilog.</summary>
    internal const string AssemblyName = "Splat.Serilog";
    /// <summary>The value Splat.</summary>
    internal const string RootNamespace = "Splat";

    /// <summary>The value Release.</summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>The value de1cc1e631011f879bc4cb661feb92746c8102d3.</summary>
    internal const string GitCommitId = "de1cc1e631011f879bc4cb661feb92746c8102d3";

    /// <summary>The value 12/5/2023 8:47:56 PM +00:00.</summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638374060760000000L, global::System.DateTimeKind.Utc);
    /// <summary>The value false.</summary>
    internal const bool IsPrerelease = false;
    /// <summary>The value true.</summary>
    internal const bool IsPublicRelease = true;
}
