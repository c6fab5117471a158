// Stand-in for the recognizer's plate stencil type from the missing Recar2 assemblies, written from
// this library's calls. It must live in namespace Recar2.Algorithms, where Plate.cs finds it.
namespace Recar2.Algorithms
{
    public class PlateStencil
    {
        public PlateStencil(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static PlateStencil Undefined { get; } = new PlateStencil("Undefined");

        public override string ToString() => Name;
    }
}
