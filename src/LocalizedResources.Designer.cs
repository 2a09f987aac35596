[global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
internal sealed class LocalizedResources
{
    private static global::System.Resources.ResourceManager resourceMan;
    private static global::System.Globalization.CultureInfo resourceCulture;

    internal LocalizedResources()
    {
    }

    internal static global::System.Resources.ResourceManager ResourceManager()
    {
        if ((object.ReferenceEquals(resourceMan, null)))
        {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("newton2.Properties.Resources", typeof(LocalizedResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }

    internal static global::System.Globalization.CultureInfo Culture()
    {
        return resourceCulture;
    }

    internal static void Culture(global::System.Globalization.CultureInfo value)
    {
        resourceCulture = value;
    }
}
