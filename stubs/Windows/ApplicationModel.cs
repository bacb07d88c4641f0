// Stand-in for Windows.ApplicationModel (UWP): the package's identity, whose version is the
// running program's assembly version.
using System.Reflection;

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        public static Package Current
        {
            get { return new Package(); }
        }

        public PackageId Id
        {
            get { return new PackageId(); }
        }
    }

    public sealed class PackageId
    {
        public PackageVersion Version
        {
            get
            {
                System.Version version = Assembly.GetEntryAssembly().GetName().Version;
                return new PackageVersion { Major = (ushort)version.Major, Minor = (ushort)version.Minor, Build = (ushort)version.Build, Revision = (ushort)version.Revision };
            }
        }
    }

    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }
}
