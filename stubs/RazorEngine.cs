// Stand-in for the RazorEngine templating library: only Engine.Razor.RunCompile, which hands the
// template and model on to RazorLight and returns the rendered text.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using RazorLight;

namespace RazorEngine
{
    public static class Engine
    {
        public static RazorEngineService Razor { get; } = new RazorEngineService();
    }

    public class RazorEngineService
    {
        /// <summary>
        /// The template compiles against the calling assembly and the assemblies it references.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string RunCompile(string template, string key, Type modelType, object model)
        {
            var engine = new RazorLightEngineBuilder()
                .SetOperatingAssembly(Assembly.GetCallingAssembly())
                .UseNoProject()
                .UseMemoryCachingProvider()
                .Build();
            return engine.CompileRenderStringAsync(key, template, model).GetAwaiter().GetResult();
        }
    }
}
