/*
 * Three selectable sections, implicitly numbered 0 (Home) to 2 (Stores).
 */
namespace JaldeTix
{
    enum SelectedItem
    {
        Home,
        Products,
        Stores
    }
}
