// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.Extensions.
namespace Siemens.Automation.Basics.Extensions
{
    public static class ArrayExtensions
    {
        public static bool IsNullOrEmpty<T>(this T[] array) => array == null || array.Length == 0;
    }
}
