/*
 * Stand-in for the Windows app model's Package, built where no Windows Runtime is present: the
 * process counts as one unpackaged app named after its entry assembly, version 1.0.0.0.
 */
namespace Windows.ApplicationModel
{
    internal sealed class Package
    {
        public static Package Current { get; } = new Package();

        public PackageId Id { get; } = new PackageId();
    }

    internal sealed class PackageId
    {
        public string Name { get; } = global::System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "SeldaLor";

        public string FamilyName => Name + "_local";

        public PackageVersion Version { get; } = new PackageVersion { Major = 1 };
    }
}
