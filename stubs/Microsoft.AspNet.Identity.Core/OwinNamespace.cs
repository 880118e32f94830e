// Part of the stand-in for ASP.NET Identity: CommonParamsGLASService.AgentsAndProducts.cs has "using Microsoft.AspNet.Identity.Owin;"
// (whose real home is the assembly Microsoft.AspNet.Identity.Owin) but calls nothing of it. This internal type only
// makes that namespace exist, so the line compiles without a second stand-in assembly.
namespace Microsoft.AspNet.Identity.Owin
{
    internal static class NamespaceMarker
    {
    }
}
