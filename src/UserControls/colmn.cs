/*
 * Declares an empty class, colmn, that has no fields or methods.
 */
namespace Windows.UserControls
{
    class colmn
    {
    }
}
