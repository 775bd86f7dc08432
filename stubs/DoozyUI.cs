// Stand-in for the DoozyUI package: only its namespace is used.
namespace DoozyUI
{
    internal static class UIManager
    {
    }
}
